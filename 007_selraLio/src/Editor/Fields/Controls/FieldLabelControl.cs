using System;
using System.Drawing;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing a label.
    /// </summary>
    public class FieldLabelControl : FieldControl<Label, FieldLabel>, IFieldControl
    {
        /// <summary>
        /// Constructor for a new label.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field label entry.</param>
        public FieldLabelControl(ModelDescriptor model, FieldLabel field) : base(model, field, false, true)
        {
            // Custom painting only takes effect when an alignment flag is set; otherwise the label
            // draws itself as usual.
            InternalControl.Paint += Label_Paint;
        }

        #region " Property Interface (IFormField) "

        /// <summary>
        /// Value of the field as a string.
        /// </summary>
        internal override string FieldValueString { get => Field.Html; set => throw new NotImplementedException(); }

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

        #endregion

        /// <summary>
        /// Draw the label.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e"></param>
        private void Label_Paint(object sender, PaintEventArgs e)
        {
            // Without the Align flag the handler does nothing and the default label drawing
            // stands.
            if ((this.Field.Formatting & FieldFormatting.Align) > 0)
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;

                // Right alignment takes precedence when both RightAlign and CenterAlign are set.
                if ((this.Field.Formatting & FieldFormatting.AlignRight) > 0)
                    flags |= TextFormatFlags.Right;
                else if ((this.Field.Formatting & FieldFormatting.AlignCenter) > 0)
                    flags |= TextFormatFlags.HorizontalCenter;
                else
                    flags |= TextFormatFlags.Default;

                // Make sure we use all available space.
                e.Graphics.Clear(this.BackColor);

                // Draw some text in the appropriate color and alignment.
                TextRenderer.DrawText(e.Graphics, InternalControl.Text, this.Font, this.ClientRectangle, Color.Black, this.BackColor, flags);
            }
        }
    }
}
