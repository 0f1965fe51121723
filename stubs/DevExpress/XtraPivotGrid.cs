// Stand-in for DevExpress.XtraPivotGrid (DevExpress is not served): the pivot grid is a renderer, a plain grid of its data source here.
using System.Windows.Forms;

namespace DevExpress.XtraPivotGrid
{
	/// <summary>The pivot grid: a DataGridView showing its data source as it comes.</summary>
	public class PivotGridControl : DataGridView { }
}
