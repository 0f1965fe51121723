using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that holds when at least one of its conditions holds.
    /// </summary>
    [Serializable]
    public class ConditionalOr : Conditional
    {
        public List<Conditional> Conditions { get; set; } = new List<Conditional>();

        public ConditionalOr()
        {

        }

        public ConditionalOr(params Conditional[] conditions)
        {
            this.Conditions = conditions.ToList();
        }

        public override bool Execute(ModelDescriptor descriptor)
        {
            // An empty list yields false; evaluation stops at the first true.
            return this.Conditions.Any(x => x.Execute(descriptor));
        }
    }
}
