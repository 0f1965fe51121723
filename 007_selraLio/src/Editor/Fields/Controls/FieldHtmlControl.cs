using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using Newtonsoft.Json;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing HTML text.
    /// </summary>
    public class FieldHtmlControl : FieldControl<RichEditControl, FieldHtml>, IFieldControl
    {
        /// <summary>
        /// Constructor for a new control for HTML fields.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field entry.</param>
        public FieldHtmlControl(ModelDescriptor model, FieldHtml field) : base(model, field, false, false)
        {
            // The control starts from the stored HTML; edits are only written back when focus
            // leaves.
            InternalControl.HtmlText = field.Value;

            // The field value is stored on focus loss rather than per keystroke, so it lags behind
            // typing until the editor loses focus.
            InternalControl.LostFocus += (sender, eventArgs) => SetFieldValue(InternalControl.HtmlText);
        }

        /// <summary>
        /// Override for setting the value.
        /// </summary>
        /// <param name="obj">Value inputted to set.</param>
        public override void SetValue(object obj)
        {
            // SetValue only changes the editor text; the stored value follows on the next focus
            // loss.
            InternalControl.HtmlText = (string)obj;
        }

        /// <summary>
        /// Value of the field as a string.
        /// </summary>
        internal override string FieldValueString { get => Field.Value; set => Field.Value = value; }

        /// <summary>
        /// Return the value as a string.
        /// </summary>
        /// <returns>String representation of the value.</returns>
        internal override string ValueToString(object value)
        {
            // Non-string input, including null, yields an empty string.
            if (value is string) return (string)value;
            else return string.Empty;
        }
    }
}
