/*
 * A string field with three boolean options, ControlColor, ControlFont and ControlTable, edited
 * with FieldHtmlControl.
 */
using System;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldHtml : Field<string>
    {
        public bool ControlColor { get; set; }
        public bool ControlFont { get; set; }
        public bool ControlTable { get; set; }


        public override Controls.IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new Controls.FieldHtmlControl(desc, this);
        }
    }
}
