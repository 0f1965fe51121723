using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars.ToolbarForm;
using _elmeVik;
using _ixsaZo;
using _ixsaZo.Helpers;
using _ixsaZo.Objects;
using _selraLio;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio._ixsaZoInterfaces;

namespace _zalvitor
{
    /// <summary>
    /// The main window (Instance.Parents[0], window 0), or a separate one (its own handle): the
    /// desktop menu (VelraVexLayout.CreateDesktopMenu) on the left; choosing an item selects it in
    /// the layout (DesktopSelected) and shows its tab menu (CreateTabMenu); choosing a tab shows its
    /// screen in panel "cc" with the buttons of the layout (CreateButtonMenu) above it. The ribbon
    /// holds the menus of the ribbon table and the search box; the status line the messages.
    /// </summary>
    public class Portal : UserFormBase, IPortal
    {
        private readonly VelraVexSession instance;
        private readonly bool separate;
        private readonly Navigation2Work desktopMenu = new Navigation2Work { Dock = DockStyle.Left, Width = 220 };
        private readonly Navigation2Work tabMenu = new Navigation2Work { Dock = DockStyle.Left, Width = 200 };
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStrip buttonBar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private readonly Panel screenPanel = new Panel { Dock = DockStyle.Fill, Name = "cc" };
        private readonly Panel workArea = new Panel { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripStatusLabel echoLabel = new ToolStripStatusLabel();
        private readonly Dictionary<string, Control> mainControls = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
        private readonly RibbonPortal ribbon;
        private VelraVexLayout layout;
        private string testTitle = "";

        public Portal(VelraVexSession instance, bool separate = false)
        {
            this.instance = instance;
            this.separate = separate;
            Text = "zalviTor";
            Size = new Size(1280, 800);
            ribbon = new RibbonPortal(instance);
            workArea.Controls.Add(screenPanel);
            workArea.Controls.Add(buttonBar);
            workArea.Controls.Add(titleLabel);
            var status = new StatusStrip();
            status.Items.AddRange(new ToolStripItem[] { statusLabel, echoLabel });
            Controls.Add(workArea);
            Controls.Add(tabMenu);
            Controls.Add(desktopMenu);
            Controls.Add(ribbon.Ribbon);
            Controls.Add(status);
            workArea.BringToFront();
            desktopMenu.ElementClick += MainMenu_ElementClick;
            desktopMenu.Tree.NodeMouseClick += DesktopMenu_NodeMouseClick;
            tabMenu.ElementClick += (s, tab) => GotoTab(tab);
            ribbon.ItemClick += (s, command, leftMouse) => ExecuteRibbonCommand(command);
            ribbon.ZoekCommandEntered += (s, text) =>
            {
                instance.Command = text;
                layout?.HandleCommand(NavigationType.Desktop, PortalHwnd);
            };
            FormClosed += (s, e) =>
            {
                if (separate)
                    CloseMe?.Invoke(this, Tag as string, false);
            };
        }

        /// <summary>Window 0 for the main window, its own handle for a separate one.</summary>
        private int PortalHwnd => separate ? hWnd : 0;

        private Dictionary<string, object> Variables => instance.GetRegisteredDictionary($"var{PortalHwnd}");

        /// <summary>The desktop menu, the tab menu and the button bar, for the tests.</summary>
        public Navigation2Work DesktopNavigation => desktopMenu;
        public Navigation2Work TabNavigation => tabMenu;
        public ToolStrip ButtonBar => buttonBar;

        /// <summary>The services; the main window then shows the desktop menu ("clean=1" in openArgs: without the saved bookmarks).</summary>
        public override void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openArgs = "")
        {
            base.Initialize(sqlBase, velraVexLayout, evalManager, handler, velravexInfo, openArgs);
            layout = (VelraVexLayout)velraVexLayout;
            ribbon.Layout = layout;
            instance.CancelationTokens[PortalHwnd] = new CancellationTokenSource();
            // the window's option menu (the layout's search reads it): none yet
            instance.BossMenu[PortalHwnd] = new List<BossObject>();
            MailServer = new VelravexMailer(sqlBase, instance.Destination, instance.UserId, instance, new MailProcessorXP(sqlBase, instance));
            velraVexHandler.OnButtonClicked += ButtonClicked;
            Disposed += (s, e) => velraVexHandler.OnButtonClicked -= ButtonClicked;
            ribbon.InitRibbon(separate, PortalHwnd);
            SetPageTitles($"zalviTor {instance.Environment}", instance.UserName);
            if (!separate)
            {
                instance.DeskTopMenu = layout.CreateDesktopMenu(Convert.ToString(settings.GetAs<object>("clean", null)) == "1");
                desktopMenu.BuildAccordion(PortalHwnd, "desktop", instance.DeskTopMenu, false, false, false);
            }
        }

        #region IPortal: the window
        public IWin32Window Me => this;
        public ToolbarForm HelpScreen { get; set; }
        public IVelravexMailer MailServer { get; set; }
        int IPortal.hWnd => PortalHwnd;
        public int screenDelta { get; set; }
        public bool CanClose { get; set; } = true;
        public CloseSeparateFormDelegate CloseMe { get; set; }
        public IComWebView DemoView => null;
        public bool IgnoreMainMenuSelectionEvent { get; set; }

        public string StatusMessage
        {
            set => statusLabel.Text = value;
        }

        /// <summary>A separate window a step (CascadeDelta) further than the one before it, as large as the main window.</summary>
        public void ResetScreenLocation()
        {
            IPortal main = instance.Parents.TryGetValue(0, out IPortal portal) && portal != null ? portal : this;
            screenDelta = instance.CascadeDelta * instance.Parents.Count(p => p.Key != 0);
            SetLocation(main.Top + screenDelta, main.Left + screenDelta, main.Width, main.Height);
        }

        public void SetLocation(int top, int left, int width = 0, int height = 0)
        {
            StartPosition = FormStartPosition.Manual;
            Location = new Point(left, top);
            Size = new Size(width == 0 ? Width : width, height == 0 ? Height : height);
        }

        public void HandleFunctionKeys(object sender, KeyEventArgs e) { }

        public void SetHelpStatus(bool status) => ribbon.SetSystemStatus(SystemStatusEnum.Help, status ? 1 : 0);

        public void SetEcho(string echoText) => echoLabel.Text = echoText;

        public void EchoInformation(string to) => SetEcho(to);

        public void SetPageTitles(string title, string subTitle = "", string superTitle = "")
        {
            Text = string.Join(" - ", new[] { superTitle, title, subTitle }.Where(t => !string.IsNullOrEmpty(t))) + testTitle;
        }

        public void SetTitle(string panel, string title, Color titleColor)
        {
            if (panel == "cc")
            {
                titleLabel.Text = title;
                titleLabel.ForeColor = titleColor.IsEmpty ? SystemColors.ControlText : titleColor;
            }
        }

        public void SetTestmodus(bool value)
        {
            testTitle = value ? " (test)" : "";
            Text = Text.Replace(" (test)", "") + testTitle;
        }

        public void DisableUI(bool v) => workArea.Enabled = desktopMenu.Enabled = tabMenu.Enabled = !v;

        public void UserSettings(int userId) { }

        public void ShowIssues(int layoutId = 0) { }
        #endregion

        #region IPortal: the desktop menu
        public INavigation2Work DesktopMenu => desktopMenu;

        public MenuObject SelectDeskTopMenuItem
        {
            get => desktopMenu.SelectedItem;
            set => desktopMenu.SelectedItem = value;
        }

        public List<MenuObject> GetMainMenuItems() => instance.DeskTopMenu;

        /// <summary>An item of the Bureaublad (-2) or Apart (-3), with the context menu of its place (-20, -21 pinned, -30).</summary>
        public void AddDeskTopMenuElement(MenuObject menuItem, bool checkExists)
        {
            menuItem.ContextMenuId = menuItem.ParentId == -3 ? -30 : menuItem.IsPinned ? -21 : -20;
            desktopMenu.AddElement(menuItem, checkExists);
            if (!instance.DeskTopMenu.Contains(menuItem))
                instance.DeskTopMenu.Add(menuItem);
        }

        /// <summary>
        /// A desktop item chosen: the layout selects it for this window (its bookmark, variables and
        /// header), then its tab menu is shown at the tab chosen there before.
        /// </summary>
        public void MainMenu_ElementClick(object sender, MenuObject e)
        {
            if (IgnoreMainMenuSelectionEvent || !(e?.Action is MenuAction action))
                return;
            string item = string.IsNullOrEmpty(e.UniqueId) ? e.Name : e.UniqueId;
            string menuRootIds = layout.DesktopSelected(PortalHwnd, item, action.KindId, action.RootId, action.LayoutId, "", action.mapType, action.Cursor);
            if (menuRootIds == "-1")
                return;
            BookMark bookMark = instance.BookMarks[item];
            bookMark.ItemName = item;
            bookMark.DesktopItem = e;
            bookMark.Kindid = action.KindId;
            bookMark.LayoutId = action.LayoutId;
            bookMark.Hwnd = PortalHwnd;
            bookMark.PortalForm = this;
            SetPageTitles(e.Name, Variables.GetAs("desktoptitle", ""), $"zalviTor {instance.Environment}");
            BuildTabMenu(menuRootIds, action.Zoom, true, bookMark.TabMenuLayout, bookMark.TabMenuKey);
        }

        /// <summary>option: the UniqueId (or name) of a desktop item; separate: in a window of its own.</summary>
        public void GotoMainMenu(string option, bool separate)
        {
            MenuObject item = (instance.DeskTopMenu ?? new List<MenuObject>()).FirstOrDefault(m => m.UniqueId == option) ?? instance.DeskTopMenu?.FirstOrDefault(m => m.Name == option);
            if (item == null)
                return;
            if (separate)
                CreateSeparate(item, null);
            else
                desktopMenu.ActivateItem(item);
        }

        public void CreateDesktopItem(string desktopGroup, Dictionary<string, object> dossierData)
        {
            int dossierId = dossierData.GetAs("dossierid", 0);
            AddDeskTopMenuElement(new MenuObject
            {
                Name = dossierData.GetAs("dossier", dossierId.ToString()),
                UniqueId = $"dossier{dossierId}",
                ParentId = DesktopGroup(desktopGroup),
                Action = new MenuAction { KindId = DesktopKinds.Dossier, RootId = dossierId, LayoutId = dossierData.GetAs("layoutid", 0) }
            }, true);
        }

        public void CreateDesktopItem(string desktopGroup, int zoomLayoutId, DesktopKinds kindId, string key)
        {
            IsLayout zoom = instance.IsLayouts.FirstOrDefault(l => l.LayoutId == zoomLayoutId);
            int.TryParse(key, out int rootId);
            AddDeskTopMenuElement(new MenuObject
            {
                Name = zoom == null ? key : $"{zoom.Text} {key}",
                UniqueId = $"{kindId}{zoomLayoutId}_{key}",
                ParentId = DesktopGroup(desktopGroup),
                Action = new MenuAction { KindId = kindId, RootId = rootId, LayoutId = zoomLayoutId, Content = zoom?.Content, Specification = zoom?.Specification }
            }, true);
        }

        /// <summary>The group of the desktop menu: "3" (or "apart") is Apart (-3), any other the Bureaublad (-2).</summary>
        private static int DesktopGroup(string desktopGroup) => desktopGroup == "3" || string.Equals(desktopGroup, "apart", StringComparison.OrdinalIgnoreCase) ? -3 : -2;

        public void RemoveDesktopItem(MenuObject menuItem)
        {
            desktopMenu.RemoveElement(menuItem);
            instance.DeskTopMenu?.Remove(menuItem);
        }

        public void RemoveDesktopItem(string itemName)
        {
            MenuObject item = instance.DeskTopMenu?.FirstOrDefault(m => m.UniqueId == itemName || m.Name == itemName);
            if (item != null)
                RemoveDesktopItem(item);
        }

        public void PinDesktop(MenuObject item) => desktopMenu.ToggleIsPinned(item).ContextMenuId = item.IsPinned ? -21 : -20;

        /// <summary>
        /// A right click on a desktop item: the context menu that the layout keeps for it
        /// (CreateDesktopMenu: under its ContextMenuId and its layout; an item of the Bureaublad or
        /// Apart opens as an application does, -10), whose actions name it [&amp;item] and work on it
        /// as the item selected.
        /// </summary>
        private void DesktopMenu_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right || !(e.Node.Tag is MenuObject item))
                return;
            SelectDeskTopMenuItem = item;
            Variables.Set("item", string.IsNullOrEmpty(item.UniqueId) ? item.Name : item.UniqueId);
            List<ContextMenuItem> menu = layout.GetContextMenu(item.ParentId == -2 || item.ParentId == -3 ? -10 : item.LayoutId, item.ContextMenuId);
            menu.ForEach(m => m.Tag = item);
            if (menu.Count > 0)
                layout.ShowContextMenu(menu, (s, a) => layout.HandleContextMenuClickAction(PortalHwnd, s, a));
        }
        #endregion

        #region IPortal: separate windows
        /// <summary>A new separate window with this one's services, known in Instance.Parents by its handle.</summary>
        public IPortal GetSeparateForm()
        {
            var form = new Portal(instance, true);
            instance.Parents[form.hWnd] = form;
            form.CloseMe = HandleSeparateClosing;
            form.Initialize(sqlBase, velraVexLayout, evalManager, velraVexHandler, new VelraVexInfo { hWnd = form.hWnd, Panel = "cc" }, "");
            return form;
        }

        public void CreateSeparate(MenuObject startItem, BookMark separateBookmark)
        {
            var form = (Portal)GetSeparateForm();
            if (separateBookmark != null && separateBookmark.Width > 0)
                form.SetLocation(separateBookmark.Top, separateBookmark.Left, separateBookmark.Width, separateBookmark.Height);
            else
                form.ResetScreenLocation();
            form.Show();
            form.MainMenu_ElementClick(this, startItem);
        }

        public void HandleSeparateClosing(object sender, string itemName, bool closeBookmarks)
        {
            if (sender is Portal form)
                instance.Parents.Remove(form.hWnd);
            if (itemName != null && instance.BookMarks.ContainsKey(itemName))
            {
                if (closeBookmarks)
                    instance.BookMarks.Remove(itemName);
                else
                    instance.BookMarks[itemName].Hwnd = 0;
            }
        }
        #endregion

        #region IPortal: tab menu, screen and buttons
        /// <summary>The tab menu of the layouts under menuRootIds; with doSelected its selected tab is shown.</summary>
        public void BuildTabMenu(string menuRootIds, bool Zoom = false, bool doSelected = true, int selectedLayoutId = 0, int selectedKeyId = 0)
        {
            List<MenuObject> menu = layout.CreateTabMenu(menuRootIds, PortalHwnd, Zoom, selectedLayoutId, selectedKeyId) ?? new List<MenuObject>();
            instance.TabMenu[PortalHwnd] = menu;
            tabMenu.BuildAccordion(PortalHwnd, "tabmenu", menu, false, false, doSelected);
        }

        public void GotoTabMenu(string tabOption)
        {
            MenuObject tab = tabMenu.ContentList.FirstOrDefault(t => t.IsSelectable && t.Name.StartsWith(tabOption ?? "", StringComparison.CurrentCultureIgnoreCase));
            if (tab != null)
                tabMenu.ActivateItem(tab);
        }

        /// <summary>A tab chosen: its screen in panel cc, and its buttons.</summary>
        private void GotoTab(MenuObject tab)
        {
            Variables.Set("tabmenulayoutid", tab.LayoutId);
            if (Tag is string item && instance.BookMarks.TryGetValue(item, out BookMark bookMark))
            {
                bookMark.TabMenuItem = tab;
                bookMark.TabMenuLayout = tab.LayoutId;
                bookMark.TabMenuKey = tab.KeyId;
                bookMark.CurrentLayoutId = tab.LayoutId;
            }
            var info = new VelraVexInfo { hWnd = PortalHwnd, Panel = "cc", LayoutId = tab.LayoutId, TabMenuLayoutId = tab.LayoutId, CurrentLayout = instance.IsLayouts.FirstOrDefault(l => l.LayoutId == tab.LayoutId) };
            velraVexHandler.TriggerTabMenuClicked(info, tab.LayoutId);
            SetTitle("cc", string.IsNullOrEmpty(tab.Title) ? tab.Name : tab.Title, Color.Empty);
            ShowScreen(info).Wait();
            BuildButtonMenu(tab.LayoutId, info);
        }

        /// <summary>
        /// The screen of a layout in its panel: what VelraVexLayout.CreateScreen builds (it runs the
        /// layout's init items); when it builds no control, the screen that the layout's content
        /// names (LayoutScreen).
        /// </summary>
        public async Task ShowScreen(VelraVexInfo info)
        {
            instance.CancelationTokens[PortalHwnd].Cancel();
            instance.CancelationTokens[PortalHwnd] = new CancellationTokenSource();
            Variables.Set(info.Panel + "layoutid", info.LayoutId);
            try
            {
                Control screen = await layout.CreateScreen(PortalHwnd, info.Panel, info.LayoutId, true, screenPanel.Width, screenPanel, instance.CancelationTokens[PortalHwnd].Token).ConfigureAwait(true);
                ShowControl(info.Panel, screen ?? LayoutScreen(info));
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Portal.ShowScreen #{info.LayoutId}");
                StatusMessage = e.Message;
            }
        }

        /// <summary>
        /// The screen that the layout's content names (VelraVexLayout.GetFormViewType): an eval
        /// panel ("panel="), the form of a table, screen or model with its record, or the rows of a
        /// grid; none for other content.
        /// </summary>
        private Control LayoutScreen(VelraVexInfo info)
        {
            IsLayout current = instance.IsLayouts.FirstOrDefault(l => l.LayoutId == info.LayoutId);
            if (current == null)
                return null;
            var contentSettings = (current.ContentDictionary ?? new Dictionary<string, object>()).ToDictionary(k => k.Key, v => Convert.ToString(v.Value), StringComparer.OrdinalIgnoreCase);
            FormViewType type = layout.GetFormViewType(PortalHwnd, contentSettings, out object screenLayout);
            switch (type)
            {
                case FormViewType.Panel:
                    UserPanelBase panel = evalManager.GetPanel((string)screenLayout);
                    panel?.Initialize(sqlBase, velraVexLayout, evalManager, velraVexHandler, info, current.Content);
                    return panel;
                case FormViewType.Table:
                    return Record(info, current.Content, contentSettings, layout.LoadFormTableDefinitions(PortalHwnd, info.Panel, (int)screenLayout, 0, contentSettings));
                case FormViewType.Screen:
                    return Record(info, current.Content, contentSettings, layout.LoadFormScreenDefinitions(PortalHwnd, info.Panel, (int)screenLayout, 0, contentSettings));
                case FormViewType.Model:
                    return Record(info, current.Content, contentSettings, layout.LoadFormModelDefinitions(PortalHwnd, info.Panel, (int)screenLayout, (int)type, 0, contentSettings));
                case FormViewType.Grid:
                    return Rows(info, current.Content, layout.LoadFormModelDefinitions(PortalHwnd, info.Panel, (int)screenLayout, (int)type, 0, contentSettings));
            }
            return null;
        }

        /// <summary>
        /// The form (FormView, as an IFormView) of a screen definition with the record of its key:
        /// the content's id=, else the row chosen in the window ([&amp;cursorid]); without a key a new
        /// record. The content's operation= (0 new, 1 change) goes before the key's.
        /// </summary>
        private Control Record(VelraVexInfo info, string openArgs, Dictionary<string, string> content, ScreenDetailsData screen)
        {
            if (screen == null)
                return null;
            var form = new FormView();
            ((IFormView)form).Initialize(sqlBase, velraVexLayout, evalManager, velraVexHandler, info, openArgs);
            form.SetListener(velraVexHandler);
            form.CreatePanel(info, screen, screenPanel.Size);
            string key = instance.ReplaceVerbs(content.GetAs("id", "[&cursorid]"), info.hWnd, true).Trim('\'');
            form.FillScreen(form.LoadData(content.GetAs("operation", int.TryParse(key, out int id) && id != 0 ? 1 : 0), key));
            return form;
        }

        /// <summary>
        /// The rows of a grid of a model (gridid=: its fields in a9modelveld, its rows in dogrid) in a
        /// WorkGridControl: the grid's row select (RowSelect, first line) over each first line of the
        /// grid instead of the one row [&amp;id], keyed by the row (id1). A row chosen raises the
        /// layout's row event, which sets [&amp;cursorid].
        /// </summary>
        private Control Rows(VelraVexInfo info, string openArgs, ScreenDetailsData grid)
        {
            string select = grid?.FormScripts.FirstOrDefault(s => s.EventId == ScriptEvents.RowSelect)?.Script;
            if (select == null)
                return null;
            var rows = new WorkGridControl { KeyColumnName = "id1" };
            rows.Initialize(sqlBase, velraVexLayout, evalManager, velraVexHandler, info, openArgs);
            rows.Initialize(sqlBase, evalManager, info.hWnd);
            rows.InternalLoadData(info.LayoutId, info.Panel, select.Split(';')[0].Replace("g.dogid=[&id]", $"g.gridid={grid.LayoutId} and g.regel=1"));
            return rows;
        }

        private void ShowControl(string panel, Control control)
        {
            if (mainControls.TryGetValue(panel, out Control old) && old != control)
            {
                (old as UserControlBase)?.CleanUp();
                old.Dispose();
            }
            mainControls.Remove(panel);
            if (control == null)
                return;
            mainControls[panel] = control;
            if (panel == "cc")
            {
                control.Dock = DockStyle.Fill;
                screenPanel.Controls.Add(control);
            }
        }

        public UserControlBase GetMainControl(string panel) => mainControls.TryGetValue(panel, out Control control) ? control as UserControlBase : null;

        public void SetMainControl(string panel, UserControlBase userControl) => ShowControl(panel, userControl);

        public Size PanelSize(string panel) => screenPanel.Size;

        public void ReloadPanel(VelraVexInfo velraVexInfo, string panel, string settings = "")
        {
            ShowScreen(new VelraVexInfo { hWnd = PortalHwnd, Panel = panel, LayoutId = velraVexInfo.LayoutId, TabMenuLayoutId = velraVexInfo.TabMenuLayoutId }).Wait();
        }

        public void ReLoadBossScreen()
        {
            if (tabMenu.SelectedItem != null)
                GotoTab(tabMenu.SelectedItem);
        }

        public void RefreshBoss(int hWnd, int layoutId, int option, DateTime started)
        {
            if (Variables.GetAs("cclayoutid", 0) == layoutId || Variables.GetAs("tabmenulayoutid", 0) == layoutId)
                ReLoadBossScreen();
        }

        public void GotoBossMenu(BossObject bossChoice)
        {
            Variables.Set("optionnumber", bossChoice.OptionNumber);
            ReLoadBossScreen();
        }

        /// <summary>With append false the existing buttons are replaced.</summary>
        public void BuildButtonMenu(int layoutId, VelraVexInfo velravexInfo, bool append = false)
        {
            List<MenuObject> buttons = layout.CreateButtonMenu(layoutId, PortalHwnd, velravexInfo);
            if (!append || !instance.ButtonMenu.ContainsKey(PortalHwnd))
            {
                instance.ButtonMenu[PortalHwnd] = new List<MenuObject>();
                buttonBar.Items.Clear();
            }
            foreach (MenuObject button in buttons.Where(b => !instance.ButtonMenu[PortalHwnd].Any(o => o.LayoutId == b.LayoutId)))
                AddButton(button);
        }

        public void AddButton(MenuObject newButton)
        {
            if (!instance.ButtonMenu.ContainsKey(PortalHwnd))
                instance.ButtonMenu[PortalHwnd] = new List<MenuObject>();
            instance.ButtonMenu[PortalHwnd].Add(newButton);
            var button = new ToolStripButton(newButton.Name) { ToolTipText = newButton.ToolTip, Enabled = newButton.DisplayModus != 1, Tag = newButton };
            if (newButton.DisplayModus == 3)
                button.Font = new Font(buttonBar.Font, FontStyle.Bold);
            button.Click += (s, e) => GotoButton(newButton);
            buttonBar.Items.Add(button);
        }

        public void GotoButton(MenuObject buttonChoice) => layout.ButtonMenuClicked(PortalHwnd, buttonChoice, this);

        /// <summary>A button of this window clicked (VelraVexHandler.OnButtonClicked): the layout runs its command.</summary>
        private void ButtonClicked(VelraVexInfo sender, MenuAction menuAction, object senderObject)
        {
            if (senderObject != this || menuAction == null)
                return;
            int hwnd = sender?.hWnd ?? PortalHwnd;
            if (!layout.ProcessCommand(instance.ReplaceVerbs(menuAction.Content, hwnd, false, false), out string errors, hwnd, sender?.Panel ?? "cc", senderObject))
                StatusMessage = errors;
        }

        public IGridSelector GetGridSelector => new GridSelector(instance);

        public IDocumentViewer OpenDocumentViewer(string openArgs, int hWnd)
        {
            var viewer = new DocumentViewer();
            viewer.Initialize(openArgs, hWnd, sqlBase, velraVexLayout, evalManager, velraVexHandler);
            viewer.FilesLocation = instance.ClipboardMap;
            instance.DocumentViewers.Add(viewer);
            viewer.CloseMe = handle => instance.DocumentViewers.Remove(viewer);
            return viewer;
        }
        #endregion

        #region IPortal: ribbon
        public IRibbonPortal MainRibbon => ribbon;

        public void ExecuteRibbonCommand(string command)
        {
            if (!string.IsNullOrWhiteSpace(command) && !layout.ProcessCommand(instance.ReplaceVerbs(command, PortalHwnd, false, false), out string errors, PortalHwnd, "cc", this))
                StatusMessage = errors;
        }

        public string FindRibbonItemCommand(string commandName) => ribbon.GetRibbonItemCommand(commandName);

        public void UpdateSearchCommand(string command, bool alert = true, string hint = null) => ribbon.SetSearchText(command, alert, hint);

        public void SetSystemStatus(SystemStatusEnum statusElement, int status) => ribbon.SetSystemStatus(statusElement, status);

        /// <summary>
        /// The ribbon menu of a destination (such as the zoom header) with the ribbon options
        /// (LintOptie) under layoutId that may be shown; append keeps the items already there.
        /// </summary>
        public void SetRibbon(RibbonDestinationGroup destination, int layoutId, bool appendstring, string MenuName = "")
        {
            if (!appendstring)
                RepairRibbon(destination);
            foreach (IsLayout option in instance.IsLayouts.Where(l => l.ParentId == layoutId && l.GroupId == LayoutTypes.LintOptie && layout.DisplayAllowed(l.DisplayIf, PortalHwnd)).OrderBy(l => l.Sequence))
                ribbon.AddMenuItem(destination.ToString(), MenuName, option.LayoutId.ToString(), option.Text, option.Content, 1, option.Icon);
        }

        public void RepairRibbon(RibbonDestinationGroup destination) => ribbon.RemoveMenu(destination.ToString());
        #endregion
    }
}
