using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that can check if all conditions holds true.
    /// </summary>
    [Serializable]
    public class ConditionalAnd : Conditional
    {
        /// <summary>
        /// Conditions linked to this conditional.
        /// </summary>
        public List<Conditional> Conditions { get; set; } = new List<Conditional>();

        /// <summary>
        /// Create an empty conditional.
        /// </summary>
        public ConditionalAnd()
        {

        }

        /// <summary>
        /// Create a conditional that contains conditions.
        /// </summary>
        /// <param name="conditions">Array of conditions.</param>
        public ConditionalAnd(params Conditional[] conditions)
        {
            // The array is copied into a new list, so later changes to the array do not affect
            // Conditions.
            this.Conditions = conditions.ToList();
        }

        /// <summary>
        /// Execute this conditional and return the result.
        /// </summary>
        /// <param name="descriptor">ModelDescriptor on which to execute.</param>
        /// <returns>Result of the conditional.</returns>
        public override bool Execute(ModelDescriptor descriptor)
        {
            // True when no condition fails, so an empty list yields true; evaluation stops at the
            // first false.
            return !this.Conditions.Any(x => !x.Execute(descriptor));
        }
    }
}
