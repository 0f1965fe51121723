// Stand-in for DevExpress.Data.Filtering and XtraEditors.PanelControl (DevExpress is not served): the members 012 ixsaZo calls.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.Filtering
{
	/// <summary>A function that filter criteria can call by name.</summary>
	public interface ICustomFunctionOperator
	{
		string Name { get; }
		object Evaluate(params object[] operands);
		Type ResultType(params Type[] operands);
	}

	/// <summary>Filter criteria: here only the application-wide register of custom functions, by name (case-insensitive).</summary>
	public abstract class CriteriaOperator
	{
		private static readonly Dictionary<string, ICustomFunctionOperator> customFunctions = new Dictionary<string, ICustomFunctionOperator>(StringComparer.OrdinalIgnoreCase);

		public static void RegisterCustomFunction(ICustomFunctionOperator customFunction)
		{
			lock (customFunctions) customFunctions[customFunction.Name] = customFunction;
		}

		public static ICustomFunctionOperator GetCustomFunction(string functionName)
		{
			lock (customFunctions) return customFunctions.TryGetValue(functionName, out var function) ? function : null;
		}
	}
}

namespace DevExpress.XtraEditors
{
	/// <summary>A bordered panel: a System.Windows.Forms.Panel.</summary>
	public class PanelControl : System.Windows.Forms.Panel { }
}

namespace DevExpress.XtraGrid.Views.Grid
{
	/// <summary>How a grid view prints and exports: kept for the export.</summary>
	public class GridOptionsPrint
	{
		public bool PrintSelectedRowsOnly { get; set; }
	}
}
