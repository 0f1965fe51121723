using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing text.
    /// </summary>
    public class FieldTextControl : FieldControl<RichEditControl, FieldText>, IFieldControl
    {
        /// <summary>
        /// Constructor for a New character string for one or more lines.
        /// </summary>
        /// <param name="desc">Parent for calculating other fields.</param>
        /// <param name="fText">Form field entry.</param>
        public FieldTextControl(ModelDescriptor desc, FieldText fText) : base(desc, fText, true, false)
        {
            // The editor grows vertically with its content, so long text is not clipped.
            this.InternalControl.AutoSizeMode = DevExpress.XtraRichEdit.AutoSizeMode.Vertical;
            this.InternalControl.SpellCheck = true;
        }

        /// <summary>
        /// Property for the value of the field.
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
