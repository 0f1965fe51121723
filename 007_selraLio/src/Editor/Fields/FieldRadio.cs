/*
 * A string field with ordered option pairs; AddOption stores the display text as Key and the value
 * as Value.
 */
using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldRadio : Field<string>
    {
        public List<KeyValuePair<string, string>> Options { get; set; } = new List<KeyValuePair<string, string>>();

        public void AddOption(string display, string value)
        {
            Options.Add(new KeyValuePair<string, string>(display, value));
        } 
    }
}
