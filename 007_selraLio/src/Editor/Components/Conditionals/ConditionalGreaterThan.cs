using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that can check if the value of a field is greater than another field.
    /// </summary>
    [Serializable]
    public class ConditionalGreaterThan : Conditional
    {
        /// <summary>
        /// ID for the first field.
        /// </summary>
        public string FieldID1 { get; set; }

        /// <summary>
        /// ID for the second field.
        /// </summary>
        public string FieldID2 { get; set; }

        /// <summary>
        /// Construct a conditional comparing two fields.
        /// </summary>
        public ConditionalGreaterThan(string field1, string field2)
        {
            this.FieldID1 = field1;
            this.FieldID2 = field2;
        }

        /// <summary>
        /// Execute this conditional and return the result.
        /// </summary>
        /// <param name="descriptor">ModelDescriptor on which to execute.</param>
        /// <returns>Result of the conditional.</returns>
        public override bool Execute(ModelDescriptor descriptor)
        {
            object value1 = descriptor.GetFieldByID(FieldID1)?.ValueObject;
            object value2 = descriptor.GetFieldByID(FieldID2)?.ValueObject;

            // Values must be non-null, of exactly the same type and comparable; otherwise the
            // result is false rather than an exception.
            if (value1 == null || value2 == null || value1.GetType() != value2.GetType() || !(value1 is IComparable)) return false;
            // Strictly greater: equal values give false.
            return ((IComparable)value1).CompareTo((IComparable)value2) > 0;
        }
    }
}
