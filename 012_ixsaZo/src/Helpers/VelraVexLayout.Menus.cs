/*
 * Builds menu and context-menu lists from the layout rows in Instance.IsLayouts. CreateTabMenu
 * picks layouts by root ids and window handle, filters them through DisplayAllowed, and expands
 * layouts whose Source is a query into one entry per result row. CreateDesktopMenu builds the
 * fixed desktop groups, replaces the shared Instance.ContextMenuItems list and refills it, then
 * resets Instance.BookMarks and restores it from the user's stored desktop JSON. GetContextMenu
 * reads only that shared list, so it returns desktop items only after CreateDesktopMenu has run,
 * while GetContextMenuFromIsLayout derives items straight from child layouts.
 */
namespace _ixsaZo.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using _elmeVik;
    using _selraLio;
    using _selraLio.Enums;
    using _selraLio.General;
    using _selraLio.Interfaces;

    public partial class VelraVexLayout : IZWorkLayout
    {
        /// <summary>
        /// Returns null when no root ids are given, an empty list or just the back entry when no
        /// layout matches, and otherwise one entry per allowed layout, or one per query row for
        /// query-backed layouts; Order counts up across all entries in the order they are added.
        /// </summary>
        public List<MenuObject> CreateTabMenu(string menuRootIds, int hWnd = 0, bool zoom = false, int selectedTab = 0,int selectedKey = 0)
        {
            List<int> TopList = new List<int>();
            List<MenuObject> Menu = new List<MenuObject>();
            IEnumerable<IsLayout> childLayouts = new List<IsLayout>();
            IEnumerable<IsLayout> Layout = new List<IsLayout>();
            string title = string.Empty;
            string subTitle = string.Empty;
            List<int> ids = new List<int>();
            int Order;
            if (string.IsNullOrEmpty(menuRootIds))
            {
                if (Instance.ControlLevel >= 2)
                {
                    Utility.AlertShow("Geen menuRootIds meegegeven.", "CreateTabMenu");
                }

                Logger.Warn("[VelraVexLayout.CreateTabMenu] Geen menuRootIds meegegeven.");
                return null;
            }

            // Each comma-separated part must parse as an int, or int.Parse throws; "3, 4" works
            // because int.Parse accepts surrounding spaces.
            ids = menuRootIds.Split(',').Select(int.Parse).ToList();
            Order = 0;
            // The per-window register is read even when hWnd is -1; it only decides the branch
            // below through its "kindid" value, defaulting to DesktopKinds.All when absent.
            var register = Instance.GetRegisteredDictionary($"var{hWnd}");
            // With hWnd -1 or an ObjectList window, the ids name the layouts themselves; otherwise
            // they name parents, and the menu is built from their children and grandchildren.
            if (hWnd == -1 || (hWnd >= 0 & register.GetAs("kindid", DesktopKinds.All) == DesktopKinds.ObjectList))
            {
                // Knoppen layouts are taken whatever their HeeftHandeling, while Pagina and
                // Openbaar need HeeftHandeling 1; this branch keeps the order of
                // Instance.IsLayouts and does not sort.
                Layout = Instance.IsLayouts.Where(x => ids.Contains(x.LayoutId) && (x.GroupId == LayoutTypes.Knoppen || ((x.GroupId == LayoutTypes.Pagina || x.GroupId == LayoutTypes.Openbaar) && x.HeeftHandeling == 1)));
            }
            else
            {
                // Only Knoppen and Pagina children of the given ids seed TopList, so an Openbaar
                // child of a root is reached only through P1LayoutId or P2LayoutId.
                childLayouts = Instance.IsLayouts.Where(x => x.HeeftHandeling == 1 && (x.GroupId == LayoutTypes.Knoppen || x.GroupId == LayoutTypes.Pagina) && ids.Contains(x.ParentId));
                TopList = childLayouts.Select(x => x.LayoutId).ToList();
                // Example: ids "10" with Knoppen children 11 and 12 gives TopList [11, 12]; the
                // menu then holds 11, 12 and every qualifying layout whose P1LayoutId or
                // P2LayoutId is 11 or 12, sorted by Sequencing.
                Layout = Instance.IsLayouts.Where(x => x.HeeftHandeling == 1 && (x.GroupId == LayoutTypes.Knoppen || x.GroupId == LayoutTypes.Pagina || x.GroupId == LayoutTypes.Openbaar) && (TopList.Contains(x.LayoutId) || TopList.Contains(x.P2LayoutId) || TopList.Contains(x.P1LayoutId))).OrderBy(x => x.Sequencing);
            }

            // The back entry comes first with Order 0; its action is the ZoomParent of the
            // bookmark named by the parent form's Tag, and stays null when the Tag is not a string
            // or no such bookmark exists.
            if (zoom)
            {
                BookMark? bookMark = null;
                if (this.Instance.Parents[hWnd].Tag is string tag && this.Instance.BookMarks.ContainsKey(tag))
                {
                    bookMark = this.Instance.BookMarks[tag];
                }

                Menu.Add(new MenuObject { UniqueId = "back", Order = Order++, Action = bookMark?.DesktopItem?.ZoomParent, Name = "Terug", IsSelectable = false, ParentId = 0, LayoutId = -11, Icon = "previous", ToolTip = "Ga terug" });
            }

            if (!Layout.Any())
            {
                return Menu;
            }

            // ToList takes a snapshot, so the query is evaluated once for the loop while
            // Layout.Any calls below still re-run it.
            foreach (IsLayout itm in Layout.ToList())
            {
                int layoutId = itm.LayoutId;
                bool allowed = this.DisplayAllowed(itm.DisplayIf, hWnd);
                if (allowed)
                {
                    // title and subTitle live outside the loop, so a query row that sets them also
                    // changes the Title of this layout's later rows.
                    title = itm.ContentDictionary.ContainsKey("title") ? itm.ContentDictionary.GetAs<string>("title") : itm.Text;
                    subTitle = this.Instance.ReplaceVerbs(itm.ContentDictionary.GetAs("subtitle", string.Empty), hWnd);

                    // With no tab requested, the first allowed layout becomes the selected tab and
                    // its key is cleared so its first query row is picked below.
                    if (selectedTab == 0)
                    {
                        selectedTab = itm.LayoutId;
                        selectedKey = 0;
                    }

                    // The check is case-sensitive and needs the trailing space, so only sources
                    // containing lowercase "select " are run as queries.
                    if (itm.Source.Contains("select "))
                    {
                        DataTable dt = this.sqlBase.RetrieveDataTable(this.Instance.ReplaceVerbs(itm.Source, hWnd), out string errormes);

                        // On a query error the table is dropped, allowed stays true, and the
                        // layout falls through to a single plain entry below.
                        if (!string.IsNullOrEmpty(errormes))
                        {
                            this.Utility.AlertShow($"Paneel {title} #{layoutId} is fout gedefinieerd", "ComGridView.LoadPage", string.Empty, "error");
                            dt = null;
                        }

                        if (dt != null)
                        {
                            // A query-backed layout gets only its row entries and no plain entry;
                            // a query returning no rows leaves no entry for that layout at all.
                            allowed = false;

                            foreach (DataRow drow in dt.Rows)
                            {
                                // Example: selectedTab 5, selectedKey 0, rows with keys 7 and 8:
                                // row 7 sets selectedKey to 7 and is Selected; row 8 then gets
                                // keyId 7, so 8 == 7 fails and it is not Selected.
                                int keyId = selectedKey;
                                if (keyId == 0)
                                {
                                    // Column 0 must hold an int, since it is unboxed directly;
                                    // column 1 supplies the entry Name below.
                                    keyId = (int)drow[0];
                                    if (selectedTab == itm.LayoutId)
                                    {
                                        selectedKey = keyId;
                                    }
                                }

                                if (dt.Columns.Contains("title"))
                                {
                                    title = $"{drow["title"]}";
                                }

                                if (dt.Columns.Contains("subtitle"))
                                {
                                    subTitle = (string)drow["subtitle"];
                                }

                                MenuAction? action = null;
                                if (!string.IsNullOrEmpty(itm.Content))
                                {
                                    action = new MenuAction
                                    {
                                        LayoutId = itm.LayoutId,
                                        Content = itm.Content,
                                        Specification = itm.Specification,
                                        HandelingId = itm.ActId,
                                        Help = itm.Help,
                                        KindId = DesktopKinds.Menu
                                    };
                                }

                                // UniqueId combines layout id and row key, so "20_7" and "20_8"
                                // stay distinct for two rows of layout 20.
                                Menu.Add(
                                    new MenuObject
                                    {
                                        UniqueId = $"{itm.LayoutId}_{drow[0]}",
                                        Order = Order++,
                                        Expanded = itm.GroupId == LayoutTypes.Pagina,
                                        Name = $"{drow[1]}",
                                        ToolTip = itm.Help + " #" + itm.LayoutId.ToString(),
                                        KeyId = (int)drow[0],
                                        IsSelectable = itm.GroupId != LayoutTypes.Knoppen && (itm.GroupId != LayoutTypes.Pagina || !Layout.Any(t => t.ParentId == itm.LayoutId && (t.GroupId == LayoutTypes.Openbaar || t.GroupId == LayoutTypes.Pagina))),
                                        LayoutId = itm.LayoutId,
                                        ParentId = itm.ParentId,
                                        GroupId = (int)itm.GroupId,
                                        Title = title,
                                        SubTitle = subTitle,
                                        Action = action,
                                        Selected = selectedTab == itm.LayoutId && keyId == (int)drow[0]
                                    });
                            }
                        }
                    }
                }

                if (!allowed)
                {
                    continue;
                }

                MenuAction? menuOption = null;
                if (!string.IsNullOrEmpty(itm.Content))
                {
                    menuOption = new MenuAction
                    {
                        LayoutId = itm.LayoutId,
                        Content = itm.Content,
                        Specification = itm.Specification,
                        HandelingId = itm.ActId,
                        Help = itm.Help,
                        KindId = DesktopKinds.Menu
                    };
                }

                // Plain entry, reached for allowed layouts without a successful query; unlike row
                // entries it expands Knoppen instead of Pagina.
                Menu.Add(
                    new MenuObject
                    {
                        Order = Order++,
                        Expanded = itm.GroupId == LayoutTypes.Knoppen,
                        Name = itm.Text,
                        IsSelectable = itm.GroupId != LayoutTypes.Knoppen && (itm.GroupId != LayoutTypes.Pagina || !Layout.Any(t => t.ParentId == itm.LayoutId && (t.GroupId == LayoutTypes.Openbaar || t.GroupId == LayoutTypes.Pagina))),
                        ToolTip = itm.Help + " #" + itm.LayoutId.ToString(),
                        Icon = itm.GroupId == LayoutTypes.Knoppen ? "groupby" : string.Empty,
                        LayoutId = itm.LayoutId,
                        ParentId = (itm.P2groepid != 0 && itm.P1GroupId != (int)LayoutTypes.Zoom) ? itm.ParentId : 0,
                        GroupId = (int)itm.GroupId,
                        KeyId = 0,
                        Title = title,
                        SubTitle = subTitle,
                        Action = menuOption,
                        Selected = selectedTab == itm.LayoutId && selectedKey == 0,
                        UniqueId = $"{itm.LayoutId}_{itm.Sequencing}"
                    });
            }

            return Menu;
        }

        /// <summary>
        /// Returns the desktop tree; unless a licence status is set, it also rebuilds
        /// Instance.ContextMenuItems and Instance.BookMarks as side effects.
        /// </summary>
        public List<MenuObject> CreateDesktopMenu(bool cleanRun)
        {
            List<MenuObject> desktopMenu = new List<MenuObject>();

            // A non-blank licence status short-circuits to an installation group holding layout
            // 2100, leaving context items and bookmarks untouched; First throws if layout 2100 is
            // absent.
            if (!string.IsNullOrWhiteSpace(Instance.SystemDictionary.GetAs<string>("licencestatus")))
            {
                desktopMenu.Add(new MenuObject { LayoutId = -4, Name = "Installatie", Order = 0, Expanded = true });
                IsLayout _utilityLayout = Instance.IsLayouts.First(x => x.LayoutId == 2100);
                MenuAction action = new MenuAction()
                {
                    LayoutId = _utilityLayout.LayoutId,
                    RootId = 0,
                    Content = _utilityLayout.Content,
                    Specification = _utilityLayout.Specification,
                    HandelingId = _utilityLayout.ActId,
                    Help = _utilityLayout.Help,
                    KindId = DesktopKinds.Menu
                };
                desktopMenu.Add(new MenuObject { LayoutId = _utilityLayout.LayoutId, Name = _utilityLayout.Text, ParentId = -4, Action = action, Icon = "key", Order = 0, ContextMenuId = 0, UniqueId = _utilityLayout.Specification });

                return desktopMenu;
            }

            // Replacing the list drops all context items from earlier runs; menu id -10 is the one
            // application entries point at through ContextMenuId.
            Instance.ContextMenuItems = new List<ContextMenuItem>
            {
                new ContextMenuItem { MenuId = -10, Id = 180, Text = "Open", Image = "open2", Action = "DesktopClick(\"[&item]\", false)", Type = 4, WithInId = 0, Controle = string.Empty, Help = string.Empty },
                new ContextMenuItem { MenuId = -10, Id = 190, Text = "Open bovenaan", Image = "gotodate", Action = "DesktopClick(\"[&item]\", true)", Type = 4, WithInId = 0, Controle = string.Empty, Help = string.Empty }
            };

            IOrderedEnumerable<IsLayout> applications = this.Instance.IsLayouts.Where(x => x.GroupId == LayoutTypes.Applications).OrderBy(x => x.Sequence);
            // Only applications with Sequence below 100 are placed on the desktop here, each
            // keeping its Sequence as its Order under group -1.
            var bureaubladApplications = applications.Where(x => x.Sequence < 100).OrderBy(x => x.Sequence);
            // The group header and its entries are added only when at least one such application
            // exists.
            if (bureaubladApplications.Any())
            {
                string bureauNaam = "Bureau " + this.Instance.ShortName;
                desktopMenu.Add(new MenuObject { LayoutId = -1, Name = bureauNaam, Order = 0, Expanded = true, IsSelectable = false });
                foreach (IsLayout item in bureaubladApplications)
                {
                    MenuAction option = new MenuAction
                    {
                        LayoutId = item.LayoutId,
                        RootId = 0,
                        Content = item.Content,
                        Specification = item.Specification,
                        HandelingId = item.ActId,
                        Help = item.Help,
                        KindId = DesktopKinds.Menu
                    };
                    desktopMenu.Add(new MenuObject { LayoutId = item.LayoutId, Name = item.Text, UniqueId = item.Specification, ParentId = -1, Icon = item.Icon, ToolTip = item.Help, Action = option, Order = item.Sequence, ContextMenuId = -10 });
                    // Child context-menu layouts of each application are appended under the
                    // application's own layout id.
                    foreach (ContextMenuItem cmItem in this.GetContextMenuFromIsLayout(item.LayoutId))
                    {
                        this.Instance.ContextMenuItems.Add(cmItem);
                    }
                }
            }

            // Group -2 carries its own context item under menu id -2, matching its LayoutId.
            desktopMenu.Add(new MenuObject { LayoutId = -2, Name = "Bureaublad", Order = 1, Expanded = true });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -2, Id = -1, Text = "Ruim bureaublad leeg", Action = "CloseDeskTop(true,false)", Type = 4, WithInId = 0, Image = "broom", Controle = string.Empty, Help = string.Empty });

            // Items under -20, -21 and -30 are tied to no entry here; GetContextMenu returns them
            // when one of those ids is passed as contextMenuId.
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -20, Id = -1, Text = "Ruim op", Action = "CloseDeskTop()", Type = 4, Image = "broom", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -20, Id = -1, Text = "Zet vast (pin)", Action = "PinDesktop()", Type = 4, Image = "pushpin16", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -21, Id = -1, Text = "Maak los (unpin)", Action = "PinDesktop()", Type = 4, Image = "close", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -20, Id = -2, Text = "Als apart", Action = "MoveItem(2, 3)", Type = 4, Image = "loadmap", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -20, Id = -3, Text = "Ook apart", Action = "CopyItem(2, 3)", Type = 4, Image = "open2", WithInId = 0, Controle = string.Empty, Help = string.Empty });

            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -30, Id = -1, Text = "Ruim op", Action = "CloseDeskTop()", Type = 4, Image = "broom", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -30, Id = -2, Text = "Op bureaublad", Action = "MoveItem(3, 2)", Type = 4, Image = "movepivottable", WithInId = 0, Controle = string.Empty, Help = string.Empty });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -30, Id = -2, Text = "Ook op bureaublad", Action = "CopyItem(3, 2)", Type = 4, Image = "open2", WithInId = 0, Controle = string.Empty, Help = string.Empty });

            desktopMenu.Add(new MenuObject { LayoutId = -3, Name = "Apart", Order = 2, Expanded = true, IsSelectable = false });
            this.Instance.ContextMenuItems.Add(new ContextMenuItem { MenuId = -3, Id = -1, Text = "Ruim leeg", Action = "CloseDesktop(false, true)", Type = 4, Image = "broom", WithInId = 0, Controle = string.Empty, Help = string.Empty });

            // Group -9 is added hidden and unselectable.
            desktopMenu.Add(new MenuObject { LayoutId = -9, Name = "Zoom", Order = 5, Expanded = true, IsVisible = false, IsSelectable = false });

            // restore desktop and parents
            List<KeyValuePair<int, int>> parentToWork = new List<KeyValuePair<int, int>>();
            // Reset before loading, so a clean run, a missing setting or a failed restore leaves
            // an empty dictionary rather than stale bookmarks.
            Instance.BookMarks = new Dictionary<string, BookMark>();
            // Reads the stored desktop JSON of the current user.
            string retrieveScalar = this.sqlBase.RetrieveScalar<string>($"select json from udsetting where betreft = 'DeskTop' and gebruikerid = {this.Instance.UserId}");

            if (!cleanRun && !string.IsNullOrWhiteSpace(retrieveScalar))
            {
                try
                {
                    List<string> keysToRemove = new List<string>();
                    Instance.BookMarks = Json.FromJson<Dictionary<string, BookMark>>(retrieveScalar);

                    // restore actions from bookmarks
                    foreach (BookMark item in this.Instance.BookMarks.Values)
                    {
                        if (item.DesktopItem?.Action != null)
                        {
                            // Each Action is turned back into its string form and parsed again as
                            // a MenuAction, so later code gets a typed action.
                            item.DesktopItem.Action = Json.FromJson<MenuAction>(item.DesktopItem.Action.ToString());
                        }

                        if (item.TabMenuItem?.Action != null)
                        {
                            item.TabMenuItem.Action = Json.FromJson<MenuAction>(item.TabMenuItem.Action.ToString());
                        }

                        // Every bookmark starts on the main form; only the ones handled below get
                        // a separate form.
                        item.PortalForm = Instance.Parents[0];

                        // Added bookmarks with a desktop item return to the menu, with Completed
                        // cleared.
                        if (item.IsAdded && item.DesktopItem != null)
                        {
                            desktopMenu.Add(item.DesktopItem); // + context menu to workarea
                            item.Completed = false;
                            // Bookmarks with a window and not the zoom target of another bookmark
                            // get a fresh separate form; a zoom bookmark shares its owner's form
                            // and handle.
                            if (item.Hwnd > 0
                                && !Instance.BookMarks.Any(b => b.Value.ZoomBookMark == item.ItemName))
                            {
                                item.PortalForm = Instance.Parents[0].GetSeparateForm();
                                if (Instance.BookMarks.ContainsKey(item?.ZoomBookMark ?? string.Empty))
                                {
                                    Instance.BookMarks[item.ZoomBookMark].PortalForm = item.PortalForm;
                                    Instance.BookMarks[item.ZoomBookMark].Hwnd = item.PortalForm.hWnd;
                                }

                                // The old-to-new handle pair is recorded before Hwnd is
                                // overwritten, since afterwards the old value is gone.
                                parentToWork.Add(new KeyValuePair<int, int>(item.Hwnd, item.PortalForm.hWnd));
                                item.Hwnd = item.PortalForm.hWnd;
                                item.PortalForm.ResetScreenLocation();
                            }

                            foreach (ContextMenuItem cmItem in this.GetContextMenuFromIsLayout(item.LayoutId))
                            {
                                this.Instance.ContextMenuItems.Add(cmItem);
                            }
                        }
                        else
                        {
                            // Added bookmarks without a desktop item are collected and removed
                            // after the loop, because removing keys while enumerating Values would
                            // throw.
                            if (item.IsAdded)
                            {
                                keysToRemove.Add(item.ItemName);
                            }
                        }
                    }

                    foreach (string key in keysToRemove)
                    {
                        this.Instance.BookMarks.Remove(key);
                    }
                }
                catch (Exception createex2)
                {
                    // On any restore failure the bookmarks are cleared, but desktop entries and
                    // context items already added before the failure remain.
                    Utility.AlertShow("fout bij herstellen bookmarks, mogelijk zijn de opgeslagen bookmarks niet compatible met de huidige bookmark structuur. gebruik de optie -clean om de bookmarks op te ruimen error " + createex2.Message, "");
                    Instance.BookMarks.Clear();
                }
            }

            return desktopMenu;
        }

        /// <summary>
        /// Turns the ContextMenu children of a layout, in Sequence order and filtered by
        /// DisplayAllowed without a window handle, into items whose MenuId is the parent layout and
        /// whose Action is the child's Content.
        /// </summary>
        public List<ContextMenuItem> GetContextMenuFromIsLayout(int layoutId, int withInId = 0)
        {
            List<ContextMenuItem> contextMenu = new List<ContextMenuItem>();
            IOrderedEnumerable<IsLayout> layout = this.Instance.IsLayouts.Where(x => x.ParentId == layoutId && x.GroupId == LayoutTypes.ContextMenu).OrderBy(x => x.Sequence);
            if (layout.Any())
            {
                // descendant element = children
                foreach (IsLayout item in layout)
                {
                    if (!DisplayAllowed(item.DisplayIf))
                    {
                        continue;
                    }

                    contextMenu.Add(new ContextMenuItem { ParentId = 0, Id = item.LayoutId, MenuId = layoutId, Text = item.Text, Image = item.Icon, Action = item.Content, Type = 4, WithInId = withInId, Controle = string.Empty, Help = item.Help });
                }
            }

            return contextMenu;
        }

        /// <summary>
        /// Example: layoutId 2100 with contextMenuId -10 returns items with MenuId 0, 2100 or -10;
        /// each comes from Clone, so the result is a new list separate from
        /// Instance.ContextMenuItems.
        /// </summary>
        public List<ContextMenuItem> GetContextMenu(int layoutId, int contextMenuId)
        {
            List<ContextMenuItem> contextMenu = this.Instance.ContextMenuItems.Where(x => x.MenuId == 0 || x.MenuId == layoutId || x.MenuId == contextMenuId).Select(x => (ContextMenuItem)x.Clone()).ToList();

            return contextMenu;
        }
    }
}
