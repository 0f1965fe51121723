/*
 * Combines child rules with logical OR, returning true at the first rule that passes.
 */
using System.Collections.Generic;

namespace _dalsaVio.rules
{
    public class ConditionalOr : Conditional
    {
        private readonly List<Conditional> conditionals;

        public ConditionalOr(List<Conditional> conditionals)
        {
            this.conditionals = conditionals;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            // Rules after the first passing one are not executed. An empty list, or one where
            // every rule fails, returns false.
            foreach (Conditional conditional in conditionals)
            {
                if (conditional.Execute(modelData))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
