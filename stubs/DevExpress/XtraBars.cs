// Stand-in for DevExpress.XtraBars (DevExpress is not served), built on System.Windows.Forms.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	public class BarItem : Component { }

	public class BarManager : Component, ISupportInitialize
	{
		public BarManager() { }
		public BarManager(IContainer container) { container?.Add(this); }

		public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
		public Form Form { get; set; }
		public int MaxItemId { get; set; }

		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>A dock area of the bar manager: an empty docked panel.</summary>
	public class BarDockControl : Panel
	{
		public BarManager Manager { get; set; }
	}
}

namespace DevExpress.XtraBars.Controls
{
	public static class Animator
	{
		public static bool AllowFadeAnimation { get; set; } = true;
	}
}

namespace DevExpress.XtraBars.ToolbarForm
{
	public class ToolbarFormManager : BarManager
	{
		public ToolbarFormManager() { }
		public ToolbarFormManager(IContainer container) : base(container) { }
	}

	/// <summary>The form's title bar toolbar: a ToolStrip.</summary>
	public class ToolbarFormControl : ToolStrip, ISupportInitialize
	{
		public ToolbarFormManager Manager { get; set; }
		public ToolbarForm ToolbarForm { get; set; }

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class ToolbarForm : Form
	{
		public ToolbarFormControl ToolbarFormControl { get; set; }
	}
}

namespace DevExpress.XtraBars.Ribbon
{
	public class RibbonPageGroup : Component { }

	public class RibbonPage : Component { }

	/// <summary>The ribbon: a MenuStrip.</summary>
	public class RibbonControl : MenuStrip { }
}

namespace DevExpress.XtraBars.Navigation
{
	public class AccordionControlElement : Component { }
}
