/*
 * A string field with a list of allowed file types, edited with FieldFileControl.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldFile : Field<string>
    {
        public List<string> FileTypes { get; set; } = new List<string>();
        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldFileControl(desc, this);
        }
    }
}
