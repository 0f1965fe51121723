namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Editing control bound to one field; its Current flags hold the runtime state that
    /// conditionals may change.
    /// </summary>
    public interface IFieldControl
    {
        /// <summary>
        /// The model descriptor of the form for which this control is being made.
        /// </summary>
        ModelDescriptor Descriptor { get; set; }

        IField Field { get; set; }
        bool CurrentRequired { get; set; }
        bool CurrentValid { get; set; }
        bool IsVisible();
        bool IsRequired();
        bool IsValid();
        void SetVisibility(bool val);
        void SetValue(object obj);
        event OnFieldValueChangedDelegate OnFieldValueChanged;
        void ExecuteConditionals();

        /// <summary>
        /// Ensures this field does not invalidate the whole screen.
        /// </summary>
        void ForceValid();
    }

    /// <summary>
    /// Passes the field whose value changed, not the new value.
    /// </summary>
    public delegate void OnFieldValueChangedDelegate(IField field);
}
