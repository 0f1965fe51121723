// Stand-in for DevExpress.Utils (DevExpress is not served): the general types the code calls.
using System.Collections.Generic;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }

	/// <summary>A hover tip: its items are kept as text lines.</summary>
	public class SuperToolTip
	{
		public DefaultBoolean AllowHtmlText { get; set; } = DefaultBoolean.Default;
		public int MaxWidth { get; set; }
		public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();

		public override string ToString() => string.Join("\n", Items);
	}

	public class ToolTipItemCollection : List<string>
	{
		public void AddTitle(string text) => Add(text);
		public void AddSeparator() => Add("");
	}
}

namespace DevExpress.Utils.DragDrop
{
	public static class DragWindow
	{
		public static double DefaultOpacity { get; set; } = 0.7;
	}
}

namespace DevExpress.Utils.Layout
{
	public enum StackPanelLayoutDirection { LeftToRight, RightToLeft, TopDown, BottomUp }
}

namespace DevExpress.Data
{
	public enum ColumnSortOrder { None, Ascending, Descending }
}
