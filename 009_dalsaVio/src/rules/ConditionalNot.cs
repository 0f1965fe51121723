/*
 * Inverts the result of one wrapped rule, so a rule that returns true makes this return false.
 */
using System.Collections.Generic;

namespace _dalsaVio.rules
{
    public class ConditionalNot : Conditional
    {
        private readonly Conditional conditional;

        public ConditionalNot(Conditional conditional)
        {
            this.conditional = conditional;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            return conditional.Execute(modelData) == false;
        }
    }
}
