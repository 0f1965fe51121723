/*
 * TextBox editor for a FieldDecimal: it filters keystrokes, parses the typed text with
 * ParseDecimal and formats values through FieldUtils.FormatDecimal.
 */
using _selraLio;
using System;
using System.Linq;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    public class FieldDecimalControl : FieldControl<TextBox, FieldDecimal>, IFieldControl
    {
        static char[] AcceptedExtraChars = new char[] { '€', ',', '.', '-', '+' };
        public FieldDecimalControl(ModelDescriptor model, FieldDecimal field) : base(model, field, true)
        {
            // Setting Handled drops the key. Digits, control keys such as Backspace, and the five
            // extra characters get through.
            InternalControl.KeyPress += (sender, e) => e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && !AcceptedExtraChars.Contains(e.KeyChar);
        }

        internal override string FieldValueString
        {
            get
            {
                return ValueToString(Field.Value);
            }
            set
            {
                // This runs on every TextChanged; the text is parsed on each keystroke but not
                // reformatted.
                Field.Value = value.ParseDecimal();
            }
        }

        internal override string ValueToString(object value)
        {
            if (value is decimal)
                return FieldUtils.FormatDecimal((decimal)value, Field.Type, Field.MaxDecimals);
            else
                return string.Empty;
        }
    }
}
