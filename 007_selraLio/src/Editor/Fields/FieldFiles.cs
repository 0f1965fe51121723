/*
 * A field holding a list of strings plus a list of allowed file types.
 */
using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldFiles : Field<List<string>>
    {
        public List<string> FileTypes { get; set; } = new List<string>();
    }
}
