/*
 * Shows the keys of a FieldCombobox's Data list as the items of a ComboBox and writes the chosen
 * item's text back into the field.
 */
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    public class FieldComboboxControl : FieldControl<ComboBox, FieldCombobox>, IFieldControl
    {
        public FieldComboboxControl(ModelDescriptor model, FieldCombobox field) : base(model, field, true)
        {
            // Only the keys become items; the paired values in Data are not put in the list.
            field.Data.ForEach(kv => InternalControl.Items.Add(kv.Key));
            // The item is selected only if Value equals one of the keys.
            InternalControl.SelectedItem = field.Value;
            // The displayed text is stored, so after a change Field.Value holds the key string.
            InternalControl.SelectedValueChanged += (sender, obj) => SetFieldValue(InternalControl.Text);
        }

        public override void SetValue(object obj)
        {
            // A non-string argument fails this cast with InvalidCastException.
            InternalControl.SelectedItem = (string)obj;
        }

        internal override string FieldValueString
        {
            get
            {
                return Field.Value?.ToString();
            }
            set
            {
                Field.Value = value;
            }
        }

        internal override string ValueToString(object value)
        {
            if (value is string)
                return value as string;
            else
                return string.Empty;
        }
    }
}
