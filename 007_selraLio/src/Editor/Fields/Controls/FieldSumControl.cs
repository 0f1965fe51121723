using _selraLio;
using System;
using System.Linq;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing a sum field.
    /// </summary>
    public class FieldSumControl : FieldControl<TextBox, FieldSum>, IFieldControl
    {
        /// <summary>
        /// Besides digits and control keys, only these characters can be typed, so euro sign,
        /// separators and signs can appear in the text before parsing.
        /// </summary>
        private static char[] AcceptedExtraChars = new char[] { '€', ',', '.', '-', '+' };

        /// <summary>
        /// Constructor for a new sum field.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field entry.</param>
        public FieldSumControl(ModelDescriptor model, FieldSum field) : base(model, field, true, false)
        {
            // Control characters are let through so Backspace and similar keys still work; pasted
            // text is not filtered by this handler.
            this.InternalControl.KeyPress += (sender, e) => e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) && !AcceptedExtraChars.Contains(e.KeyChar);
        }

        /// <summary>
        /// Value of the field as a string.
        /// </summary>
        internal override string FieldValueString { get => ValueToString(Field.Value); set => Field.Value = value.ParseDecimal(); }

        /// <summary>
        /// Return the value as a string.
        /// </summary>
        /// <returns>String representation of the value.</returns>
        internal override string ValueToString(object value)
        {
            // Only decimal values are formatted; null or any other type yields an empty string.
            if (value is decimal) return FieldUtils.FormatDecimal((decimal)value, Field.Type);
            else return string.Empty;
        }
    }
}
