using System;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Helpers;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace _selraLio
{
    /// <summary>
    /// View info of RibbonControl2Work: the library's, kept apart so it can be followed while
    /// debugging the ribbon's layout.
    /// </summary>
    public class MyRibbonViewInfo : RibbonViewInfo
    {
        public MyRibbonViewInfo(RibbonControl ribbon) : base(ribbon) { }
    }

    /// <summary>
    /// Bar manager of RibbonControl2Work: the library's, kept apart like MyRibbonViewInfo.
    /// </summary>
    public class MyRibbonBarManager : RibbonBarManager
    {
        public MyRibbonBarManager(RibbonControl ribbon) : base(ribbon) { }
    }

    /// <summary>
    /// Popup of the minimised ribbon, placed at the given top (the parent's top) instead of
    /// right under the ribbon.
    /// </summary>
    public class CustomMinimizedRibbonPopupForm : MinimizedRibbonPopupForm
    {
        private readonly int parentLocationTop;

        public CustomMinimizedRibbonPopupForm(RibbonControl ribbon, int parentLocationTop) : base(ribbon)
        {
            this.parentLocationTop = parentLocationTop;
        }

        protected override RibbonMinimizedControl CreateMinimizedControl()
        {
            return new CustomRibbonMinimizedControl(Ribbon);
        }

        public override void UpdateRibbon()
        {
            base.UpdateRibbon();
            // A top of 0 (unset) keeps the place under the ribbon.
            if (parentLocationTop > 0)
            {
                Top = parentLocationTop + Ribbon.Height;
            }
        }

        /// <summary>
        /// Brings an open popup to the front again.
        /// </summary>
        public void FocusForm()
        {
            if (!IsDisposed && Visible)
            {
                Activate();
                Control.Focus();
            }
        }
    }

    public class CustomRibbonMinimizedControl : RibbonMinimizedControl
    {
        public CustomRibbonMinimizedControl(RibbonControl ribbon) : base(ribbon) { }
    }

    /// <summary>
    /// Raised by RibbonControl2Work for an item link it draws.
    /// </summary>
    public class CustomDrawBarItemEventArgs : EventArgs
    {
        public CustomDrawBarItemEventArgs(Graphics graphics, Rectangle bounds, BarItem item)
        {
            Graphics = graphics;
            Bounds = bounds;
            Item = item;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public BarItem Item { get; }

        /// <summary>
        /// True when the handler has drawn the item itself.
        /// </summary>
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawBarItemEventHandler(object sender, CustomDrawBarItemEventArgs e);

    internal static class RibbonUtility
    {
        /// <summary>
        /// Paints the ribbon panel's background in the given colour (a "#RRGGBB" text); an empty
        /// colour leaves the default painting.
        /// </summary>
        public static void CustomRibbonBackgroundPaint(Graphics graphics, RibbonControl ribbon, RibbonPanelViewInfo panel, Rectangle bounds, string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                return;
            }

            // The ribbon draws its page headers on its own background colour; setting it only
            // when it differs keeps this from painting again and again.
            var back = Utilities.Utility.GetColor(color);
            if (ribbon.BackColor.ToArgb() != back.ToArgb())
            {
                ribbon.BackColor = back;
            }
        }
    }
}
