// Stand-in for Z.Expressions.Eval (paid library): Eval.Execute, handing the expression on to DynamicExpresso.Core.
using System.Collections.Generic;
using System.Linq;
using DynamicExpresso;

namespace Z.Expressions
{
    public static class Eval
    {
        /// <summary>Evaluates the expression; the members of a single parameter object (or the keys of a dictionary/ExpandoObject) are its variables.</summary>
        public static object Execute(string code, params object[] parameters)
        {
            var interpreter = new Interpreter();
            var parameter = parameters != null && parameters.Length == 1 ? parameters[0] : null;
            if (parameter is IDictionary<string, object> values)
            {
                foreach (var v in values)
                    interpreter.SetVariable(v.Key, v.Value, v.Value?.GetType() ?? typeof(object));
            }
            else if (parameter != null)
            {
                foreach (var p in parameter.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                    interpreter.SetVariable(p.Name, p.GetValue(parameter), p.PropertyType);
            }
            return interpreter.Eval(code);
        }
    }
}
