/*
 * Defines a DevExpress criteria function called NonBlank. It returns true when its first operand,
 * converted to a string and trimmed, still has characters, so null gives false. Register adds it
 * only if no function with that name is already registered.
 */
using DevExpress.Data.Filtering;
using System;

namespace _ixsaZo.Objects
{
    internal class NonBlankSearchOperator : ICustomFunctionOperator
    {
        private const string NAME = "NonBlank";
        public static void Register()
        {
            if (CriteriaOperator.GetCustomFunction(NAME) == null)
            {
                CriteriaOperator.RegisterCustomFunction(new NonBlankSearchOperator());
            }
        }
        public object Evaluate(params object[] operands)
        {
            String s = System.Convert.ToString(operands[0]).Trim();
            return (!String.IsNullOrEmpty(s) && s.Length > 0);
        }
        public String Name { get { return NAME; } }
        public Type ResultType(params Type[] operands)
        {
            return typeof(bool);
        }
    }
}
