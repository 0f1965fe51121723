/*
 * Binds a FieldCheckbox's bool to a WinForms CheckBox. The state travels through Checked rather
 * than Text, so the string getter is always empty and the setter turns yes-like words into true.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    public class FieldCheckboxControl : FieldControl<CheckBox, FieldCheckbox>, IFieldControl
    {
        public FieldCheckboxControl(ModelDescriptor model, FieldCheckbox field) : base(model, field, true)
        {
            InternalControl.Checked = field.Value;
            // bool.ToString gives "True" or "False", and the setter lowercases it before matching.
            InternalControl.CheckedChanged += (sender, obj) => SetFieldValue(InternalControl.Checked.ToString());
        }

        internal override string FieldValueString
        {
            get
            {
                return string.Empty;
            }
            set
            {
                // Only these five words, compared case-insensitively, give true; any other text,
                // including "False" and null, gives false.
                Field.Value = !string.IsNullOrEmpty(value) && new string[] { "ja", "j", "true", "1", "waar" }.Contains(value.ToLower());
            }
        }

        internal override string ValueToString(object value)
        {
            if (value is bool )
            {
                // The box shows its state through Checked; the caption stays empty.
                InternalControl.Checked = (bool)value;
                return string.Empty;
            }
            else
                return string.Empty;
        }
    }
}
