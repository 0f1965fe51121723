/*
 * COM-visible list of object key/value pairs; AddKeyValue appends in insertion order and keeps
 * duplicate keys.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace _selraLio
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IComKeyValueList))]
    public class ComKeyValueList : List<KeyValuePair<object, object>>, IComKeyValueList
    {
        public ComKeyValueList()
        {

        }

        public void AddKeyValue(object key, object value)
        {
            Add(new KeyValuePair<object, object>(key, value));
        }
    }
}
