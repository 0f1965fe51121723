using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that holds when its condition does not.
    /// </summary>
    [Serializable]
    public class ConditionalNot : Conditional
    {
        public Conditional Condition { get; set; }

        public ConditionalNot(Conditional condition)
        {
            this.Condition = condition;
        }

        public override bool Execute(ModelDescriptor descriptor)
        {
            return !this.Condition.Execute(descriptor);
        }
    }
}
