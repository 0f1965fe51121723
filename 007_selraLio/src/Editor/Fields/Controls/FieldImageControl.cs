using System;
using System.ComponentModel;
using System.Windows.Forms;
using _selraLio.Editor;
using _selraLio.Editor.Fields;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing an image file.
    /// </summary>
    public class FieldImageControl : FieldControl<PictureBox, FieldImage>, IFieldControl
    {
        /// <summary>
        /// Stays null unless InitializeComponent runs, which Dispose allows for.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Constructor for a new form field image.
        /// </summary>
        /// <param name="model">Model belonging to the field.</param>
        /// <param name="field">Form field entry.</param>
        public FieldImageControl(ModelDescriptor model, FieldImage field) : base(model, field, false, false)
        {
            // The image is loaded from the path held by the field, not from Field.Value.
            ImageLocation = field.ImagePath;
        }

        /// <summary>
        /// The location of the picture result.
        /// </summary>
        public string ImageLocation
        {
            get
            {
                // Passes straight through to the PictureBox, so reading and writing here are the
                // same as using InternalControl directly.
                return InternalControl.ImageLocation;
            }
            set
            {
                InternalControl.ImageLocation = value;
            }
        }

        /// <summary>
        /// Value of the field as a string.
        /// </summary>
        internal override string FieldValueString { get => Field.Value?.ToString(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Convert a value of the field to a string.
        /// </summary>
        /// <param name="value">Value to convert to string.</param>
        /// <returns>Value as string.</returns>
        internal override string ValueToString(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Releases the component container only when disposing from code and it was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
