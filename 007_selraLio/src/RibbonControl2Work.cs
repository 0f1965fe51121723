/*
 * Customizes the DevExpress ribbon. It gives itself a private bar controller with a fixed skin,
 * paints the tab header skin image in a solid color at construction and on each Paint, pushes the
 * background color into many ribbon appearances, and hides the customization menu. It swaps in
 * custom view info, bar manager and minimized-popup classes, and can create ribbon items by class
 * name from registered prefix mappings. The Minimized setter and SetBoundsCore share the
 * ResizingBusy flag, so AfterMinimizeChanged fires once the control has been resized, or after a
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Helpers;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace _selraLio
{
    public class RibbonControl2Work : RibbonControl
    {
        /// <summary>
        /// Maps a class-name prefix to the assembly and namespace in which InstantiateRibbonItem
        /// looks for the type.
        /// </summary>
        private struct AssemblyNamespace
        {
            public string Prefix;
            public string RibbonItemAssembly;
            public string RibbonItemNamespace;
        }
        private List<AssemblyNamespace> RibbonItemAssemblyNamespaces { get; } = new List<AssemblyNamespace>();
        private Dictionary<int, string> CommandIdMappings = new Dictionary<int, string>();

        /// <summary>
        /// Set by the Minimized setter and cleared by SetBoundsCore; the background task that
        /// raises AfterMinimizeChanged polls this flag.
        /// </summary>
        private bool ResizingBusy;

        #region Paint Ribbon
        /// <summary>
        /// Field initializers run before the constructor, so the header image painted in the
        /// constructor uses this default.
        /// </summary>
        private string ribbonBackgroundColor = "#E2E2E2";
        private string ribbonGroupPanelBackColor = "#F8D601";
        #endregion

        #region constructor
        public RibbonControl2Work()
        {
            ShowApplicationButton = DevExpress.Utils.DefaultBoolean.True;
            ShowToolbarCustomizeItem = false;
            ExpandCollapseItem.Id = 0;
            ShowCustomizationMenu += RibbonControl_ShowCustomizationMenu;

            // A dedicated controller that does not use the default look and feel, so the skin and
            // colors set below apply to this ribbon's own controller.
            Controller = new BarAndDockingController();
            Controller.LookAndFeel.UseDefaultLookAndFeel = false;
            Controller.LookAndFeel.Style = LookAndFeelStyle.Skin;
            Controller.LookAndFeel.SkinName = "DevExpress Style";

            Controller.AppearancesRibbon.Editor.BackColor = Utilities.Utility.GetColor("#E2E2E2");
            Controller.AppearancesRibbon.FormCaption.BackColor = Utilities.Utility.GetColor("#E2E2E2");

            Manager.ShowScreenTipsInMenus = true;

            // Get the Skin of that Controller
            Skin skin = DevExpress.Skins.RibbonSkins.GetSkin(Controller.LookAndFeel);

            // Get the Ribbon Skin Element
            SkinElement ribbonElement = skin[RibbonSkins.SkinTabHeaderBackground];
            ribbonElement.ActualInfo.UseSolidColors = false;

            // Get SkinElementInfo Image
            Image bitmap = ribbonElement.Image.Image;

            // Draws directly into the skin element's own bitmap, replacing its whole image with
            // the solid background color.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                using (SolidBrush brush = new SolidBrush(Utilities.Utility.GetColor(RibbonBackgroundColor)))
                {
                    g.FillRectangle(brush, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
            }

            Paint += new PaintEventHandler(RibbonControl_Paint);
        }

        public virtual void Dispose()
        {
            ShowCustomizationMenu -= RibbonControl_ShowCustomizationMenu;
            // Delegates compare by target and method, so this new handler instance still removes
            // the one added in the constructor.
            Paint -= new PaintEventHandler(RibbonControl_Paint);
            base.Dispose();
        }
        #endregion


        #region Paint methods
        void RibbonControl_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rect = this.ViewInfo.Panel.Bounds;
            // The painted area stops 3 pixels short of the panel's bottom edge.
            rect.Height -= 3;
            RibbonUtility.CustomRibbonBackgroundPaint(e.Graphics, this, this.ViewInfo.Panel, rect, RibbonBackgroundColor);

            // Neither the field default nor the setter ever leaves the color empty, so this branch
            // runs on every Paint and applies any color set since construction.
            if (!string.IsNullOrEmpty(RibbonBackgroundColor))
            {
                // Get the Skin of that Controller
                Skin skin = DevExpress.Skins.RibbonSkins.GetSkin(Controller.LookAndFeel);

                // Get the Ribbon Skin Element
                SkinElement ribbonElement = skin[RibbonSkins.SkinTabHeaderBackground];
                ribbonElement.ActualInfo.UseSolidColors = false;

                // Get SkinElementInfo Image
                Image bitmap = ribbonElement.Image.Image;

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    using (SolidBrush brush = new SolidBrush(Utilities.Utility.GetColor(RibbonBackgroundColor)))
                    {
                        g.FillRectangle(brush, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    }
                }
                ribbonElement = null;
                skin = null;
            }
        }
        #endregion

        #region Properties
        public string RibbonGroupPanelBackColor
        {
            get
            {
                return ribbonGroupPanelBackColor;
            }
            set
            {
                // A null or empty value restores the default, so the getter never returns an empty
                // string.
                if (string.IsNullOrEmpty(value))
                {
                    ribbonGroupPanelBackColor = "#F8D601";
                }
                else
                {
                    ribbonGroupPanelBackColor = value;
                }
            }
        }

        public string RibbonBackgroundColor
        {
            get
            {
                return ribbonBackgroundColor;
            }
            set
            {
                // A null or empty value falls back to the default, which keeps the Paint branch
                // and GetColor supplied with a value.
                if (string.IsNullOrEmpty(value))
                {
                    ribbonBackgroundColor = "#E2E2E2";
                }
                else
                {
                    ribbonBackgroundColor = value;
                }

                // The stored color is applied to the controller's ribbon appearances and skin
                // mask; the tab header image is repainted only on the next Paint.
                Color back = Utilities.Utility.GetColor(ribbonBackgroundColor ?? "#E2E2E2");
                this.BackColor = this.BackColor;

                Controller.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
                Controller.LookAndFeel.SkinName = "DevExpress Style";

                Controller.AppearancesRibbon.Editor.BackColor = back;
                Controller.AppearancesRibbon.FormCaption.BackColor = back;
                Controller.AppearancesRibbon.Gallery.FilterPanelCaption.BackColor = back;
                Controller.AppearancesRibbon.Gallery.GroupCaption.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemCaptionAppearance.Disabled.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemCaptionAppearance.Hovered.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemCaptionAppearance.Normal.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemCaptionAppearance.Pressed.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemDescriptionAppearance.Disabled.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemDescriptionAppearance.Hovered.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemDescriptionAppearance.Normal.BackColor = back;
                Controller.AppearancesRibbon.Gallery.ItemDescriptionAppearance.Pressed.BackColor = back;
                Controller.AppearancesRibbon.Item.BackColor = back;
                Controller.AppearancesRibbon.PageHeader.BackColor2 = back;
                Controller.AppearancesRibbon.ItemDescription.BackColor = back;
                Controller.AppearancesRibbon.ItemDescriptionDisabled.BackColor = back;
                Controller.AppearancesRibbon.ItemDescriptionHovered.BackColor = back;
                Controller.AppearancesRibbon.ItemDescriptionPressed.BackColor = back;
                Controller.AppearancesRibbon.ItemDisabled.BackColor = back;
                Controller.AppearancesRibbon.ItemHovered.BackColor = back;
                Controller.AppearancesRibbon.ItemPressed.BackColor = back;
                Controller.AppearancesRibbon.PageCategory.BackColor = back;
                Controller.AppearancesRibbon.PageGroupCaption.BackColor = back;
                Controller.AppearancesRibbon.PageHeader.BackColor = back;
                Controller.LookAndFeel.SkinMaskColor = back;
            }
        }

        /// <summary>
        /// Top offset passed to the minimized-ribbon popup; null is treated as 0.
        /// </summary>
        public int? ParentLocationTop { get; set; }
        public string RibbonFontName { get; set; }
        public float RibbonFontSize { get; set; }
        #endregion

        #region functions
        public void SetReferenceItem(BarItem item, string prefix)
        {
            // Records the assembly and namespace of the sample item's type under the prefix.
            // InstantiateRibbonItem searches these entries in the order they were registered.
            RibbonItemAssemblyNamespaces.Add(new AssemblyNamespace { Prefix = prefix, RibbonItemAssembly = item.GetType().Assembly.GetName().Name, RibbonItemNamespace = item.GetType().Namespace });
        }

        private T InstantiateRibbonItem<T>(string className)
        {
            foreach (var ns in RibbonItemAssemblyNamespaces)
            {
                // Prefix matching ignores case, and the prefix is stripped to form the type name:
                // with prefix "rb", class "rbSave" is looked up as Namespace.Save.
                if (className.StartsWith(ns.Prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Activator.CreateInstance with assembly and type names returns an
                    // ObjectHandle and throws TypeLoadException when the type is not found.
                    var test = Activator.CreateInstance(ns.RibbonItemAssembly, ns.RibbonItemNamespace + "." + className.Substring(ns.Prefix.Length));

                    // A created object that is not a T does not end the search; later prefixes are
                    // still tried, and default(T) is returned when none fits.
                    if (test != null && test.Unwrap() is T)
                    {
                        return (T)test.Unwrap();
                    }
                }
            }

            return default(T);
        }
        #endregion

        #region New code for debug on viewInfo
        /// <summary>
        /// The ribbon obtains its view info and bar manager through these factory overrides, so the
        /// custom subclasses replace the standard ones.
        /// </summary>
        protected override RibbonViewInfo CreateViewInfo()
        {
            return new MyRibbonViewInfo(this);
        }
        protected override RibbonBarManager CreateBarManager()
        {
            return new MyRibbonBarManager(this);
        }


        public event CustomDrawBarItemEventHandler CustomDrawBarItemLink = null;
        /// <summary>
        /// Invokes the handlers only when at least one is attached.
        /// </summary>
        internal void RaiseCustomDrawBarItemLink(CustomDrawBarItemEventArgs e)
        {
            if (this.CustomDrawBarItemLink != null)
            {
                CustomDrawBarItemLink(this, e);
            }
        }

        #region ShowGroupCaption
        private bool showCaption = true;
        /// <summary>
        /// Only stores the flag; setting it does not trigger a relayout or repaint here.
        /// </summary>
        public bool ShowGroupCaption
        {
            get { return showCaption; }
            set
            {
                if (showCaption != value)
                {
                    showCaption = value;
                }
            }
        }
        #endregion

        public void RibbonControl_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
        {
            // Suppresses the customization menu every time the ribbon would show it.
            e.ShowCustomizationMenu = false;
        }
        #endregion

        #region Minimized ribbon
        #region Overrides
        protected override void ShowMinimizedRibbon(bool activateKeyboardNavigation)
        {
            try
            {
                // An existing popup is focused and refreshed instead of creating another. If the
                // popup is null after FocusForm, execution falls through and a new one is built.
                if (MinimizedRibbonPopupForm != null)
                {
                    (MinimizedRibbonPopupForm as CustomMinimizedRibbonPopupForm).FocusForm();
                    if (MinimizedRibbonPopupForm != null)
                    {
                        MinimizedRibbonPopupForm.UpdateRibbon();
                        return;
                    }
                }

                var custompopup = new CustomMinimizedRibbonPopupForm(this, this.ParentLocationTop ?? 0);

                custompopup.UpdateRibbon();

                MinimizedRibbonPopupForm = custompopup;

                custompopup.ShowPopup();

                // Keyboard navigation is activated when the ribbon already has keyboard focus or
                // the caller asked for it; both operands are always evaluated.
                if (IsKeyboardActive | activateKeyboardNavigation)
                {
                    (custompopup.Control as CustomRibbonMinimizedControl).ActivateKeyboardNavigation();
                }
            }
            finally
            {
            }

        }


        public event EventHandler BeforeMinimizeChanged;

        public event EventHandler AfterMinimizeChanged;

        public override bool Minimized
        {
            get => base.Minimized;
            set
            {
                // The events fire only on an actual change; assigning the current value does
                // nothing.
                if (base.Minimized != value)
                {
                    BeforeMinimizeChanged?.Invoke(this, new EventArgs());

                    base.Minimized = value;
                    this.ResizingBusy = true;

                    // The task polls up to 200 times at 10 ms, about 2 seconds, then raises
                    // AfterMinimizeChanged whether or not the flag was cleared. It runs on a
                    // thread-pool thread, so handlers that touch controls must marshal back to the
                    // UI thread.
                    Task task = Task.Run(() =>
                    {
                        int wait = 200;

                        while (ResizingBusy && wait-- > 0)
                        {
                            System.Threading.Thread.Sleep(10); // wait for resizing
                        }

                        AfterMinimizeChanged?.Invoke(this, new EventArgs());
                    });
                }
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            // Clears the flag after the new bounds are applied, which ends the waiting loop in the
            // Minimized setter's task.
            this.ResizingBusy = false;
        }
        #endregion
        #endregion
    }
}
