/*
 * Registers a DevExpress criteria function named IsBlank that returns true when its first operand,
 * converted to text and trimmed, is empty.
 */
using System;
using DevExpress.Data.Filtering;

namespace _ixsaZo.Objects
{
    class IsBlankSearchOperator : ICustomFunctionOperator
    {
        const string NAME = "IsBlank";

        public static void Register()
        {
            // Checked first so repeated calls register the function only once.
            if (CriteriaOperator.GetCustomFunction(NAME) == null)
                CriteriaOperator.RegisterCustomFunction(new IsBlankSearchOperator());
        }

        public object Evaluate(params object[] operands)
        {
            // Trimming makes whitespace-only input blank: "  " becomes "" and yields true.
            string str = Convert.ToString(operands[0]).Trim();
            return string.IsNullOrEmpty(str) || str.Length == 0;
        }

        public string Name
        {
            get { return NAME; }
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(bool);
        }
    }
}
