using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.Eventing.Reader;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing a file path.
    /// </summary>
    public class FieldFileControl : FieldControl<Panel, FieldFile>, IFieldControl
    {
        /// <summary>
        /// Shows the chosen path; kept as a field so SetValue can update it after the dialog
        /// closes.
        /// </summary>
        private Label Label { get; set; }

        /// <summary>
        /// Constructor for a new form field file.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field entry.</param>
        public FieldFileControl(ModelDescriptor model, FieldFile field) : base(model, field, false, false)
        {
            Label = new Label()
            {
                Text = field.Value,
                Location = new Point(0, 0),
                Dock = DockStyle.None,
                Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right),
            };

            // Height follows the label, so the row is one text line tall whatever the field holds.
            this.Height = Label.Height;
            if (Field.ReadOnly)
            {
                Label.Enabled = false;
                this.Width = Label.Width;
            }
            else
            {
                Label.Enabled = true;

                // The browse button is only created for editable fields, so a read-only field
                // shows the path with no way to change it.
                Button b = new Button()
                {
                    Text = "Blader",
                    Anchor = (AnchorStyles.Top | AnchorStyles.Right),
                };
                // The button is placed against the current right edge and anchored right, so it
                // stays there when the control is resized.
                b.Location = new Point(this.Width - b.Width, 0);
                InternalControl.Controls.Add(b);
                b.Click += BrowseButton_Click;

                this.Width = Label.Width + b.Width;
            }

            // Add the label
            InternalControl.Controls.Add(Label);
        }

        /// <summary>
        /// Browse button for the file dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog f = new OpenFileDialog())
            {
                // Cancelling the dialog leaves both the label and the stored value unchanged.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // The label and the field value are updated separately; calling only one would
                    // let the shown path and the stored path drift apart.
                    SetValue(f.FileName);
                    SetFieldValue(f.FileName);
                }
            }
        }

        /// <summary>
        /// Override for setting the value.
        /// </summary>
        /// <param name="obj">Value inputted to set.</param>
        public override void SetValue(object obj)
        {
            Label.Text = (string)obj;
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
            // Anything that is not a string, including null, becomes an empty string rather than
            // throwing.
            if (value is string) return value as string;
            else return string.Empty;
        }
    }
}
