using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that can check if two values of a field are equal.
    /// </summary>
    [Serializable]
    public class ConditionalEquals : Conditional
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
        public ConditionalEquals(string field1, string field2)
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
            // False when the first field is missing or null, even if the second is also null; a
            // null second value against a non-null first gives false.
            return descriptor.GetFieldByID(FieldID1)?.ValueObject?.Equals(descriptor.GetFieldByID(FieldID2)?.ValueObject) ?? false;
        }
    }
}
