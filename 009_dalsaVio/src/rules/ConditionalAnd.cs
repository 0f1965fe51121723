/*
 * Combines child rules with logical AND, evaluating them in list order and stopping at the first
 * one that fails.
 */
using System.Collections.Generic;

namespace _dalsaVio.rules
{
    public class ConditionalAnd : Conditional
    {
        private readonly List<Conditional> conditionals;

        public ConditionalAnd(List<Conditional> conditionals)
        {
            this.conditionals = conditionals;
        }

        /// <summary>
        /// An empty list returns true. Children after a failing one are never executed, so their
        /// evaluation order can matter if they have side effects.
        /// </summary>
        public override bool Execute(Dictionary<string, object> modelData)
        {
            foreach (Conditional conditional in conditionals)
            {
                if (!conditional.Execute(modelData))
                {
                    return false;
                }

                if(conditional is ConditionalUnEquals conditionalUnEquals)
                {
                    continue;
                }

                if (conditional is ConditionalUnEqualsValue conditionalUnEqualsValue)
                {
                    continue;
                }
            }
            return true;
        }
    }
}
