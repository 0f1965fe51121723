using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that can check a constant.
    /// </summary>
    [Serializable]
    public class ConditionalConstant : Conditional
    {
        /// <summary>
        /// Value of this constant.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// Construct a new constant conditional with a fixed value.
        /// </summary>
        /// <param name="value">Value to return by this conditional.</param>
        public ConditionalConstant(bool value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Execute this conditional and return the result.
        /// </summary>
        /// <param name="descriptor">ModelDescriptor on which to execute.</param>
        /// <returns>Result of the conditional.</returns>
        public override bool Execute(ModelDescriptor descriptor)
        {
            // Ignores the descriptor and always returns the stored value.
            return this.Value;
        }
    }
}
