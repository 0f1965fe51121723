// Stand-in for DevExpress.XtraGrid and XtraTreeList (DevExpress is not served), built on System.Windows.Forms.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
	/// <summary>The grid: a DataGridView.</summary>
	public class GridControl : DataGridView { }
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridView : Component
	{
		public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class GridColumn : Component
	{
		public int Width { get; set; } = 75;

		/// <summary>Without a renderer there is no content to measure: the width stays.</summary>
		public int GetBestWidth() => Width;
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListColumn : Component
	{
		public void BestFit() { }
	}
}
