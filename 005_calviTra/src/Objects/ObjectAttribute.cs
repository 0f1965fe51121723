/*
 * Read-only view of a string key and value; the pair is fixed at construction because its setter
 * is private.
 */
using System.Collections.Generic;

namespace _calviTra.Objects
{
    public class ObjectAttribute
    {
        KeyValuePair<string, string> Original { get; set; }

        public string Key => Original.Key;

        public string Value => Original.Value;

        public ObjectAttribute(KeyValuePair<string, string> original)
        {
            Original = original;
        }
    }
}
