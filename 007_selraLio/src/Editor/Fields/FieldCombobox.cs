/*
 * An object-valued field with an ordered list of key/value pairs, where the keys are the display
 * text. It is edited with FieldComboboxControl and shown read-only as the key matching Value.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldCombobox : Field<object>
    {
        /// <summary>
        /// This is a list, so the same key may appear more than once and order is kept.
        /// </summary>
        public List<KeyValuePair<string, object>> Data { get; set; } = new List<KeyValuePair<string, object>>();

        public void AddData(string key, object value)
        {
            Data.Add(new KeyValuePair<string, object>(key, value));
        }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldComboboxControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            string display = "";
            // Equals is called on each pair's value, so entries compared here need non-null
            // values.
            if (Value != null && Data.Any(kv => kv.Value.Equals(Value))) display = Data.FirstOrDefault(kv => kv.Value.Equals(Value)).Key;
            // When no pair matches, or the matched key is empty, the first key is shown; Data
            // holding only ("A",1) shows "A" whatever Value is.
            if (string.IsNullOrEmpty(display) && Data.Count > 0) display = Data.First().Key;

            return "<div " + gridStyle + "><input type='text' value='" + WebUtility.HtmlEncode(display) + "' style='width:100%'></div>";
        }
    }
}
