/*
 * Generic base for the WinForms field editors. The constructor creates the inner TControl, fills
 * its text from the field, and applies font, alignment and enabled state. It wraps the control in
 * a black panel when the field asks for lines, then evaluates visibility, requirement and validity
 * against the ModelDescriptor. Subclasses supply the string conversion through FieldValueString
 * and ValueToString. SetFieldValue is the path from an edit back into the field, and
 * ExecuteConditionals re-evaluates the conditions after the model changes.
 */
using _selraLio.Editor.Fields.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    public abstract class FieldControl<TControl, TField> : UserControl, IFieldControl where TControl : Control, new() where TField : IField
    {
        /// <summary>
        /// Height in pixels of each black strip drawn above or below the control.
        /// </summary>
        const int LINEWIDTH = 2;
        ToolTip tooltip { get; set; } = new ToolTip();

        /// <summary>
        /// The getter is read in this base constructor, before the subclass constructor body runs.
        /// </summary>
        internal abstract string FieldValueString { get; set; }
        internal abstract string ValueToString(object value);

        internal TControl InternalControl { get; private set; }

        public ModelDescriptor Descriptor { get; set; }

        public TField Field { get; set; }

        /// <summary>
        /// Assigning through the interface casts, so an IField of another type throws
        /// InvalidCastException.
        /// </summary>
        IField IFieldControl.Field { get => Field; set => Field = (TField)value; }

        public bool CurrentRequired { get; set; }
        public bool CurrentValid { get; set; }

        public event OnFieldValueChangedDelegate OnFieldValueChanged;

        internal bool UseToolTip { get; set; }

        /// <summary>
        /// Passing donNotUseReadOnly as true keeps the control enabled even when the field is
        /// ReadOnly.
        /// </summary>
        public FieldControl(ModelDescriptor model, IField field, bool useToolTip = false, bool donNotUseReadOnly = false)
        {
            InternalControl = new TControl();
            Descriptor = model;
            Field = (TField)field;

            UseToolTip = useToolTip;

            // The text is filled before any TextChanged handler is attached, so this first fill
            // does not write back to the field.
            InternalControl.Text = FieldValueString;
            InternalControl.Enabled = donNotUseReadOnly || !Field.ReadOnly;

            // Only TextBox controls write back on TextChanged; subclasses with other control types
            // hook their own change events.
            if (InternalControl is TextBox)
                InternalControl.TextChanged += (sender, obj) => SetFieldValue(InternalControl.Text);

            //set the font style of the control
            InternalControl.Font = FieldUtils.GetFont(InternalControl.Font, Field.Formatting);

            //set the alignment when we have a text box
            if (InternalControl is TextBox)
                (InternalControl as TextBox).TextAlign = FieldUtils.GetHorizontalAlignment(Field.Formatting);

            //set dimensions
            Width = InternalControl.Width;
            Height = InternalControl.Height;

            //anchor to todp left width height
            InternalControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            //see if the control needs a underline or overline
            if ((field.Formatting & FieldFormatting.LineUnder) > 0 || (field.Formatting & FieldFormatting.LineAbove) > 0)
            {
                Panel panel = new Panel { BackColor = Color.Black };
                // The panel is taller than the control by one LINEWIDTH per requested line; for
                // example, a 20-pixel control with both lines gives 24 pixels.
                panel.Height = InternalControl.Height + ((field.Formatting & FieldFormatting.LineAbove) > 0 ? LINEWIDTH : 0) + ((field.Formatting & FieldFormatting.LineUnder) > 0 ? LINEWIDTH : 0);
                // The control sits at y = 2 when a line is above it, so the black panel background
                // shows through as the line.
                panel.Width = InternalControl.Width;

                //set position of the control based on line
                InternalControl.Location = new Point(0, (field.Formatting & FieldFormatting.LineAbove) > 0 ? LINEWIDTH : 0);

                if (field is FieldLabel)
                { 
                    //set background collor of the text box to
                    InternalControl.BackColor = Color.White;
                }

                panel.Controls.Add(InternalControl);
                panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                // Only the height is changed, because the width already matches the inner control.
                Height = panel.Height;
                Controls.Add(panel);
            }
            else
            {
                Controls.Add(InternalControl);
            }

            // sync up the visible property
            this.VisibleChanged += (s, e) => InternalControl.Visible = this.Visible;
            // Re-raises the inner control's text changes as this UserControl's own TextChanged.
            InternalControl.TextChanged += (s, e) => OnTextChanged(e);


            // set visibility of the control
            Visible = IsVisible();
            CurrentRequired = IsRequired();
            // Validity is evaluated once here, and the highlight is applied below only for
            // editable fields.
            CurrentValid = IsValid();

            //display warning tooltip
            if (!Field.ReadOnly) ShowValidationMessage();
        }

        public bool IsVisible()
        {
            // A field with Visible false is always hidden; otherwise the Visibility conditional
            // decides, and with no conditional the field is shown.
            return Field.Visible ?  Field.Visibility?.Execute(Descriptor) ?? true : false;
        }

        public bool IsRequired()
        {
            // This is the stored flag only; no conditional is evaluated for it.
            return Field.Required;
        }

        public bool IsRelevant()
        {
            return Field.Relevant;
        }

        public bool IsValid()
        {
            // With no Validation conditional the field counts as valid.
            return Field.Validation?.Execute(Descriptor) ?? true;
        }

        public void SetVisibility(bool val)
        {
            Visible = val;
        }

        public virtual void SetValue(object obj)
        {
            // For a TextBox this assignment fires TextChanged, which calls SetFieldValue, so the
            // field is updated and OnFieldValueChanged is raised.
            InternalControl.Text = ValueToString(obj);
        }

        public void ExecuteConditionals()
        {
            // All three values are computed first, and then only the ones that differ from the
            // current state are applied. The highlight is redrawn only when validity flips.
            bool vis = IsVisible();
            var req = IsRequired();
            var val = IsValid();
            if (Visible != vis)
                SetVisibility(vis);

            if (CurrentRequired != req)
            {
                CurrentRequired = req;
            }
            if (CurrentValid != val)
            {
                CurrentValid = val;
                ShowValidationMessage();
            }
        }

        public void ForceValid()
        {
            // The valid state holds only until the next ExecuteConditionals call evaluates the
            // Validation conditional again.
            CurrentValid = true;
            ShowValidationMessage();
        }

        internal void SetFieldValue(string value)
        {
            // The field is updated before the event is raised, so handlers receive the field
            // already carrying the new value.
            FieldValueString = value;
            if (OnFieldValueChanged != null)
                OnFieldValueChanged(Field);
        }

        void ShowValidationMessage()
        {
            // Without UseToolTip nothing is painted, so controls built with the default argument
            // never turn red.
            if (UseToolTip)
            {
                if (CurrentValid)
                {
                    tooltip.RemoveAll();
                    // The "Window" system colour restores the normal input background.
                    InternalControl.BackColor = Color.FromName("Window");
                }
                else
                {
                    tooltip.RemoveAll();
                    InternalControl.BackColor = Color.OrangeRed;
                    tooltip.SetToolTip(InternalControl, Field.ValidationWarning);
                }
            }
        }
    }
}
