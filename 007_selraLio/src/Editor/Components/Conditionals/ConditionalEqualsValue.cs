using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditionals class that can check if two values are equal.
    /// </summary>
    [Serializable]
    public class ConditionalEqualsValue : Conditional
    {
        /// <summary>
        /// ID for the field to check.
        /// </summary>
        public string FieldID { get; set; }

        /// <summary>
        /// Value to match against.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Construct a conditional comparing a field with a value.
        /// </summary>
        public ConditionalEqualsValue(string field, object value)
        {
            this.FieldID = field;
            this.Value = value;
        }

        /// <summary>
        /// Execute this conditional and return the result.
        /// </summary>
        /// <param name="descriptor">ModelDescriptor on which to execute.</param>
        /// <returns>Result of the conditional.</returns>
        public override bool Execute(ModelDescriptor descriptor)
        {
            // A missing field or a null value yields false, even when Value is null; Equals also
            // needs matching types, so int 1 does not equal decimal 1.
            return descriptor.GetFieldByID(FieldID)?.ValueObject?.Equals(Value) ?? false;
        }
    }
}
