/*
 * Defines a COM-visible interface that lets callers add untyped key-value pairs one at a time.
 */
using System;
using System.Runtime.InteropServices;

namespace _selraLio
{
    [ComVisible(true)]
    [Guid("7b9cd05f-f086-4454-b5ce-ea6fbcce1567")]
    public interface IComKeyValueList
    {
        void AddKeyValue(object key, object value);
    }
}
