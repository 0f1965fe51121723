using System;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing a string value.
    /// </summary>
    public class FieldStringControl : FieldControl<System.Windows.Forms.TextBox, FieldString>, IFieldControl
    {
        /// <summary>
        /// Constructor for a new string field.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field entry.</param>
        public FieldStringControl(ModelDescriptor model, FieldString field) : base(model, field, true, false)
        {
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
