/*
 * A bool field edited with FieldCheckboxControl and shown read-only as an HTML checkbox.
 */
using _selraLio.Editor.Fields.Controls;
using System;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldCheckbox : Field<bool>
    {
        public string Text { get; set; }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldCheckboxControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            // The checked attribute is written only when Value is true; gridStyle goes into the
            // div as raw attribute text.
            return "<div "+gridStyle+"><input type='checkbox' " + ( Value == true ? "checked":"") + "></div>";
        }
    }
}
