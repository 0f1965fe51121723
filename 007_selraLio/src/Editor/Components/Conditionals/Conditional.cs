using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that holds a conditional of some sort.
    /// </summary>
    [Serializable]
    public class Conditional
    {
        /// <summary>
        /// Internal constructor: instances come from the derived classes, not from outside the
        /// assembly.
        /// </summary>
        internal Conditional()
        {
            
        }

        /// <summary>
        /// Get the type name of this conditional (class).
        /// </summary>
        public string TypeName => this.GetType().Name;

        /// <summary>
        /// Inline JSON representation of this conditional.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string InlineJson => Json.ToJson(this, false, true, false, false);

        /// <summary>
        /// Execute this conditional and return the result.
        /// </summary>
        /// <param name="descriptor">ModelDescriptor on which to execute.</param>
        /// <returns>Result of the conditional.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public virtual bool Execute(ModelDescriptor descriptor)
        {
            // The base class has no rule of its own; every derived class must override Execute.
            throw new NotImplementedException();
        }
    }
}
