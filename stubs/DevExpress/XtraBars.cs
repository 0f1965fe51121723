// Stand-in for DevExpress.XtraBars (DevExpress is not served), built on System.Windows.Forms.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	public class BarItemImageOptions
	{
		public System.Drawing.Image Image { get; set; }
		public System.Drawing.Image LargeImage { get; set; }
	}

	/// <summary>An item of a bar or ribbon: its caption, id and images.</summary>
	public class BarItem : Component
	{
		private readonly BarItemImageOptions imageOptions = new BarItemImageOptions();

		public string Caption { get; set; }
		public int Id { get; set; }
		public virtual BarItemImageOptions ImageOptions => imageOptions;
	}

	public class BarButtonItem : BarItem { }

	/// <summary>The look and appearances shared by the bars and ribbons it is set on.</summary>
	public class BarAndDockingController : Component
	{
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
		public Ribbon.RibbonAppearances AppearancesRibbon { get; } = new Ribbon.RibbonAppearances();
	}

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
	using DevExpress.Utils;

	public class RibbonPageGroup : Component { }

	public class RibbonPage : Component { }

	public class RibbonAppearances
	{
		public AppearanceObject Editor { get; } = new AppearanceObject();
		public AppearanceObject FormCaption { get; } = new AppearanceObject();
		public GalleryAppearances Gallery { get; } = new GalleryAppearances();
		public AppearanceObject Item { get; } = new AppearanceObject();
		public AppearanceObject ItemDescription { get; } = new AppearanceObject();
		public AppearanceObject ItemDescriptionDisabled { get; } = new AppearanceObject();
		public AppearanceObject ItemDescriptionHovered { get; } = new AppearanceObject();
		public AppearanceObject ItemDescriptionPressed { get; } = new AppearanceObject();
		public AppearanceObject ItemDisabled { get; } = new AppearanceObject();
		public AppearanceObject ItemHovered { get; } = new AppearanceObject();
		public AppearanceObject ItemPressed { get; } = new AppearanceObject();
		public AppearanceObject PageCategory { get; } = new AppearanceObject();
		public AppearanceObject PageGroupCaption { get; } = new AppearanceObject();
		public AppearanceObject PageHeader { get; } = new AppearanceObject();
	}

	public class GalleryAppearances
	{
		public AppearanceObject FilterPanelCaption { get; } = new AppearanceObject();
		public AppearanceObject GroupCaption { get; } = new AppearanceObject();
		public StateAppearances ItemCaptionAppearance { get; } = new StateAppearances();
		public StateAppearances ItemDescriptionAppearance { get; } = new StateAppearances();
	}

	public class StateAppearances
	{
		public AppearanceObject Normal { get; } = new AppearanceObject();
		public AppearanceObject Hovered { get; } = new AppearanceObject();
		public AppearanceObject Pressed { get; } = new AppearanceObject();
		public AppearanceObject Disabled { get; } = new AppearanceObject();
	}

	public class RibbonCustomizationMenuEventArgs : System.EventArgs
	{
		public bool ShowCustomizationMenu { get; set; } = true;
	}

	public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

	public class RibbonBarManager : BarManager
	{
		public RibbonBarManager(RibbonControl ribbon) { Ribbon = ribbon; }

		public RibbonControl Ribbon { get; }
		public bool ShowScreenTipsInMenus { get; set; }
	}

	/// <summary>
	/// The ribbon: a MenuStrip whose top items are the page headers. A right click offers the
	/// customization menu (minimize the ribbon); minimized, a click on a page header shows the
	/// page in a popup.
	/// </summary>
	public class RibbonControl : MenuStrip
	{
		private bool minimized;

		public RibbonControl()
		{
			Controller = new BarAndDockingController();
			Manager = CreateBarManager();
			ViewInfo = CreateViewInfo();
			ExpandCollapseItem = new BarButtonItem();
		}

		public DevExpress.Utils.DefaultBoolean ShowApplicationButton { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
		public bool ShowToolbarCustomizeItem { get; set; } = true;
		public BarItem ExpandCollapseItem { get; }
		public BarAndDockingController Controller { get; set; }
		public RibbonBarManager Manager { get; }
		public ViewInfo.RibbonViewInfo ViewInfo { get; }
		public bool IsKeyboardActive => ContainsFocus;

		protected Helpers.MinimizedRibbonPopupForm MinimizedRibbonPopupForm { get; set; }

		public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

		public virtual bool Minimized
		{
			get => minimized;
			set
			{
				if (minimized == value)
					return;
				minimized = value;
				if (!minimized && MinimizedRibbonPopupForm != null)
				{
					MinimizedRibbonPopupForm.Close();
					MinimizedRibbonPopupForm = null;
				}
				PerformLayout();
				Invalidate();
			}
		}

		protected virtual ViewInfo.RibbonViewInfo CreateViewInfo() => new ViewInfo.RibbonViewInfo(this);

		protected virtual RibbonBarManager CreateBarManager() => new RibbonBarManager(this);

		protected virtual void ShowMinimizedRibbon(bool activateKeyboardNavigation)
		{
			if (MinimizedRibbonPopupForm == null)
				MinimizedRibbonPopupForm = new Helpers.MinimizedRibbonPopupForm(this);
			MinimizedRibbonPopupForm.UpdateRibbon();
			MinimizedRibbonPopupForm.ShowPopup();
		}

		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			base.OnItemClicked(e);
			if (Minimized)
				ShowMinimizedRibbon(false);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right)
				return;
			var args = new RibbonCustomizationMenuEventArgs();
			ShowCustomizationMenu?.Invoke(this, args);
			if (args.ShowCustomizationMenu)
			{
				var menu = new ContextMenuStrip();
				menu.Items.Add(new ToolStripMenuItem("Minimize the Ribbon", null, (s, a) => Minimized = !Minimized) { Checked = Minimized });
				menu.Show(this, e.Location);
			}
		}
	}
}

namespace DevExpress.XtraBars.Navigation
{
	public class AccordionControlElement : Component { }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
	/// <summary>Where the ribbon's parts are drawn.</summary>
	public class RibbonViewInfo
	{
		public RibbonViewInfo(RibbonControl ribbon)
		{
			Ribbon = ribbon;
			Panel = new RibbonPanelViewInfo(ribbon);
		}

		public RibbonControl Ribbon { get; }
		public RibbonPanelViewInfo Panel { get; }
	}

	/// <summary>The panel of the ribbon, under and around its page headers: the whole control here.</summary>
	public class RibbonPanelViewInfo
	{
		private readonly RibbonControl ribbon;

		public RibbonPanelViewInfo(RibbonControl ribbon) { this.ribbon = ribbon; }

		public System.Drawing.Rectangle Bounds => ribbon.ClientRectangle;
	}
}

namespace DevExpress.XtraBars.Ribbon.Helpers
{
	/// <summary>The popup that shows the pages of a minimized ribbon: a borderless form under the ribbon.</summary>
	public class MinimizedRibbonPopupForm : Form
	{
		public MinimizedRibbonPopupForm(RibbonControl ribbon)
		{
			Ribbon = ribbon;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Control = CreateMinimizedControl();
			Control.Dock = DockStyle.Fill;
			Controls.Add(Control);
			Deactivate += (s, e) => Hide();
		}

		public RibbonControl Ribbon { get; }

		public Control Control { get; }

		protected virtual RibbonMinimizedControl CreateMinimizedControl() => new RibbonMinimizedControl(Ribbon);

		/// <summary>Sizes the popup to the ribbon and places it under it.</summary>
		public virtual void UpdateRibbon()
		{
			var origin = Ribbon.PointToScreen(new System.Drawing.Point(0, Ribbon.Height));
			Bounds = new System.Drawing.Rectangle(origin, new System.Drawing.Size(Ribbon.Width, 100));
		}

		public virtual void ShowPopup()
		{
			Show(Ribbon.FindForm());
		}
	}

	/// <summary>The ribbon's page content inside the minimized popup.</summary>
	public class RibbonMinimizedControl : UserControl
	{
		public RibbonMinimizedControl(RibbonControl ribbon) { Ribbon = ribbon; }

		public RibbonControl Ribbon { get; }

		public void ActivateKeyboardNavigation() => Focus();
	}
}
