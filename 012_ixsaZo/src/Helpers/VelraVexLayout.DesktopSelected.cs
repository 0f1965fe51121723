/*
 * Prepares window hwnd when a desktop item is selected. It records focus, clears that window's var
 * and kennis dictionaries and the registered queries, and removes the context-menu items added on
 * the previous call. It then fills varDict from a saved bookmark or from the arguments, creating
 * or resetting the bookmark. A positive root and layout add the first row of the layout's Source
 * as root.* variables. Dossiers fill kenDict and the title from the matching dossier; Menu and
 * Search kinds load their header through LoadPageSource before SetRibbon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _selraLio;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;


namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        /// <summary>
        /// Returns the value also stored as menurootids: a dossier's fasering TabPages,
        /// zoomLayoutId as text for other kinds, or "-1" when a saved ZoomBookMark redirects the
        /// window. Only the nobookmark entry of openenin is read.
        /// </summary>
        public string DesktopSelected(int hwnd, string item, DesktopKinds kindId, int rootId, int zoomLayoutId = 0, string openenin = "", int mapType = 0, string cursor="")
        {
            string retStr = string.Empty;
            Instance.FocusedHwnd = hwnd;
            var openin = openenin.ToValueDictionary();
            // When true, the saved bookmark is skipped: either a Command is pending, or openin has
            // nobookmark set to "1".
            var checkBookMark = !string.IsNullOrEmpty(Instance.Command);
            checkBookMark = checkBookMark || openin.GetAs("nobookmark", "0") == "1";
            Instance.ActiveMenu.Set(string.Format("{0}",hwnd), rootId);
            Instance.Parents[hwnd].Tag = item;
            var varDict = Instance.GetRegisteredDictionary(string.Format("var{0}", hwnd));
            var kenDict = Instance.GetRegisteredDictionary(string.Format("kennis{0}", hwnd));
            varDict.Clear();
            kenDict.Clear();
            Instance.RegisteredQueries.Clear();
            Instance.Parents[hwnd].RepairRibbon(RibbonDestinationGroup.zoomheader);
            // repairContextMenu holds the items pushed by the previous call. Popping them out of
            // ContextMenuItems undoes that call's menu before new items are added.
            while (repairContextMenu != null && repairContextMenu.Count > 0)
            {
                var cmi = (ContextMenuItem)repairContextMenu.Pop();
                Instance.ContextMenuItems.Remove(cmi);
            }
            if (!checkBookMark && Instance.BookMarks.ContainsKey(item))
            {
                // A saved ZoomBookMark sends the window to that main-menu entry and returns "-1"
                // at once, leaving varDict and kenDict empty.
                if (!string.IsNullOrEmpty(Instance.BookMarks[item].ZoomBookMark))
                {
                    Instance.Parents[hwnd].GotoMainMenu(Instance.BookMarks[item].ZoomBookMark, false);
                    return "-1";
                }
                else
                {

                    // The saved variables go in first, and the current arguments then overwrite
                    // them. A mapType of 0 or a blank cursor keeps whatever saved value exists.
                    varDict.AddRange(
                        Instance.BookMarks[item].Variables);
                    varDict.Set("rootid", rootId);
                    varDict.Set("zoomLayoutId", zoomLayoutId);
                    varDict.Set("kindid", kindId);
                    varDict.Set("desktopitem", item);
                    if (mapType != 0)
                    {
                        varDict.Set("zoommaptype", mapType);
                    }
                    if (!string.IsNullOrWhiteSpace(cursor))
                    {
                        varDict.Set("zoomcursor", cursor);
                    }
                }
            }
            else
            {

                varDict.Set("rootid", rootId);
                varDict.Set("zoomLayoutId", zoomLayoutId);
                varDict.Set("kindid", kindId);
                varDict.Set("desktopitem", item);
                if (mapType != 0)
                {
                    varDict.Set("zoomMapType", mapType);
                }
                if (!string.IsNullOrWhiteSpace(cursor))
                {
                    varDict.Set("zoomcursor", cursor);
                }
                if (!Instance.BookMarks.ContainsKey(item))
                {
                    // The new bookmark holds its own copy of varDict, so clearing varDict later
                    // leaves the saved variables intact.
                    var bookMark = new BookMark
                    {
                        Variables = new Dictionary<string, object>(varDict, StringComparer.CurrentCultureIgnoreCase)
                    };
                    Instance.BookMarks.Add(item, bookMark);
                }
                else
                {
                    // Reached when checkBookMark is true for an item that already has a bookmark.
                    // Its Variables stay; only its tab-menu key, layout and item are reset.
                    Instance.BookMarks[item].TabMenuKey = 0;
                    Instance.BookMarks[item].TabMenuLayout = 0;
                    Instance.BookMarks[item].TabMenuItem = null;

                }
            }
            // Both ids must be positive. Both First() calls throw if zoomLayoutId has no layout or
            // the query returns no row. Each column of the first row is stored as "root.<column>":
            // its raw value in the bookmark, and its ReplaceVerbs text in varDict. For example, a
            // column klant with value 5 becomes root.klant.
            if (rootId > 0 && zoomLayoutId > 0)
            {
                var src = (from l in Instance.IsLayouts where l.LayoutId == zoomLayoutId select l.Source).First();
                if (src != "")
                {
                    var zoomRow = (from z in (from v in sqlBase.RetrieveData(Instance.ReplaceVerbs(src, hwnd), "", true) select v).ToList() select z).First();
                    zoomRow.ToList()
                        .ForEach(e => { Instance.BookMarks[item].Variables.Set("root." + e.Key, e.Value); varDict.Set("root." + e.Key, Instance.ReplaceVerbs(e.Value.ToString(), hwnd)); });
                }
            }
            // Builds the title stored as desktoptitle. For a dossier it reads "dossier • plaats •
            // onderwerp • bedrijf • #rootId". Plaats is dropped when blank, and bedrijf is added
            // only when locatieid > 1 and bedrijf differs from the dossier name.
            var sb = new StringBuilder();
            int faseringId;
            switch (kindId)
            {
                case DesktopKinds.Dossier:
                    // If no dossier has this rootId, kenDict and retStr stay empty and the title
                    // is only " • #rootId".
                    var d = Instance.Dossiers.FirstOrDefault(ds => ds.dossierid == rootId);
                    faseringId = 0;
                    if (d != null)
                    {
                        // Dossiers in group 10 take kenDict from their dozkenmerk rows, as kenmerk
                        // mapped to inhoud. Other dossiers get a fixed set of dossier keys.
                        if (d.groepid == 10)
                        {
                            var dossierRow = sqlBase.RetrieveDataTable(string.Format("select kenmerk, inhoud from dozkenmerk where dossierid={0}", rootId), 40);

                            kenDict.AddRange(dossierRow.RowsToDictionary<object>("kenmerk", "inhoud"));
                        }
                        else
                        {
                            kenDict.Set("dossier.dossierid", rootId);
                            kenDict.Set("dossier-klantids", d.klantid.ToString());
                            kenDict.Set("dossier-bankrekeningids", "0");
                            kenDict.Set("dossier.bedrijfid", d.bedrijfid);
                            kenDict.Set("dossier-bedrijf", d.bedrijf);

                        }
                        faseringId = d.faseringid;
                        // The folder is tested on this machine. An existing folder is stored as
                        // dossier.computermap; a missing one is stored as dossier.foutecomputermap
                        // instead.
                        if (System.IO.Directory.Exists(d.computermap))
                        {
                            kenDict.Set("dossier.computermap", d.computermap);
                        }
                        else
                        {
                            kenDict.Set("dossier.foutecomputermap", d.computermap);

                        }
                        // Throws if no fasering has this dossier's faseringid. Its TabPages
                        // becomes the return value.
                        var faseringKeys = Instance.Faseringen.First(x => x.FaseringId == faseringId);
                        retStr = faseringKeys.TabPages;
                        kenDict.Set("dossier.modellayout", faseringKeys.ModelLayer.IfEmpty("W"));
                        kenDict.Set("dossier.modelid", (int)d.modelid);
                        sb.Append(d.dossier);
                        if (!string.IsNullOrWhiteSpace(d.plaats))
                        {
                            sb.Append(" • " + d.plaats);
                        }
                        sb.Append(" • " + d.onderwerp);
                        // For modelid 730, bookyear comes from the user's udsetting row
                        // workyear<rootId>. A missing row reads as 0, so a row is inserted with
                        // the WorkDate year and that year is used. For example, rootId 12 looks up
                        // workyear12.
                        if ((int)d.modelid == 730)
                        {
                            var workYear = sqlBase.RetrieveScalar<int>(
                                    string.Format(
                                        "select getal from udsetting where betreft = 'workyear{0}' and gebruikerid = {1}",
                                        rootId, Instance.UserId), 0);
                            if (workYear == 0)
                            {
                                sqlBase.ExecuteQuery(string.Format("insert into udsetting(betreft, gebruikerid, getaL) values ('workyear{0}',{1}, {2})", rootId, Instance.UserId, Instance.WorkDate.Year));
                                workYear = Instance.WorkDate.Year;
                            }
                            varDict.Set("bookyear", workYear);
                        }
                        if (d.locatieid > 1 && d.bedrijf != d.dossier)
                        {
                            sb.Append(" • " + d.bedrijf);
                        }

                        // The header layout is found by the DossierHeader group and a Formatting
                        // equal to the modelid text, ignoring case. Its context-menu items get the
                        // dossier id as MenuId and are pushed so the next call removes them.
                        var headerLayout = Instance.IsLayouts.FirstOrDefault(l => l.GroupId == LayoutTypes.DossierHeader && l.Formatting.ToLower() == d.modelid.ToString().ToLower());
                        if (headerLayout != null)
                        {
                            LoadPageSource(hwnd, headerLayout.LayoutId, RibbonDestinationGroup.zoomheader);
                            Instance.Parents[hwnd].SetRibbon(RibbonDestinationGroup.zoomheader, headerLayout.LayoutId, false, d.onderwerp);
                            var headerMenuItems = GetContextMenuFromIsLayout(headerLayout.LayoutId);
                            foreach (var contextMenuItem in headerMenuItems)
                            {
                                contextMenuItem.MenuId = d.dossierid;
                                Instance.ContextMenuItems.Add(contextMenuItem);
                                repairContextMenu.Push(contextMenuItem);
                            }
                        }
                    }
                    sb.Append(" • #" + rootId);
                    break;
                // All other kinds return zoomLayoutId as text. A primary or secondary zoom-content
                // layout with a Source adds its first row as root.* variables, without
                // ReplaceVerbs.
                default:
                    retStr = zoomLayoutId.ToString();
                    var isl = Instance.IsLayouts.FirstOrDefault(x => x.LayoutId == zoomLayoutId && (x.GroupId == LayoutTypes.PrimaryZoomContent || x.GroupId == LayoutTypes.SecundaryZoomContent));
                    if (isl != null)
                    {
                        if (isl.Source != "")
                        {
                            varDict.AddRange(
                                sqlBase.RetrieveData(Instance.ReplaceVerbs(isl.Source, hwnd), "", true).FirstOrDefault()
                                    ?.ToDictionary(k => "root." + k.Key, v => v.Value));
                        }
                    }
                    break;
            }
            // Menu and Search go through the default branch first. First() here throws if
            // zoomLayoutId has no layout.
            if (kindId == DesktopKinds.Menu || kindId == DesktopKinds.Search)
            {
                LoadPageSource(hwnd, zoomLayoutId, RibbonDestinationGroup.zoomheader);
                Instance.Parents[hwnd].SetRibbon(RibbonDestinationGroup.zoomheader, zoomLayoutId, false, Instance.IsLayouts.First(l => l.LayoutId == zoomLayoutId).Text);
                var zoomMenuItems = GetContextMenuFromIsLayout(zoomLayoutId);
                foreach (var contextMenuItem in zoomMenuItems)
                {
                    Instance.ContextMenuItems.Add(contextMenuItem);
                    repairContextMenu.Push(contextMenuItem);
                }
            }
            if (hwnd == 0 && kindId != DesktopKinds.Dossier)
            {
                // Parents[0].Tag was set to item above, so this finds the bookmark whose
                // ZoomBookMark names the current item. Its DesktopItem is selected while
                // IgnoreMainMenuSelectionEvent is true.
                var bm = Instance.BookMarks.FirstOrDefault(b => b.Value.ZoomBookMark == (string)Instance.Parents[0].Tag).Value;
                if (bm != null)
                {
                    Instance.Parents[0].IgnoreMainMenuSelectionEvent = true;
                    Instance.Parents[0].SelectDeskTopMenuItem = bm.DesktopItem;
                    Instance.Parents[0].IgnoreMainMenuSelectionEvent = false;
                }
            }
            varDict.Set("desktoptitle", sb.ToString());
            varDict.Set("menurootids", retStr);
            // Uses this window's collaboration entry when present and otherwise window 0's. Window
            // 0 must then have an entry.
            varDict.Set("focus.userids", Instance.CurrentCollaboration.ContainsKey(hwnd) ? Instance.CurrentCollaboration[hwnd].FocusIds : Instance.CurrentCollaboration[0].FocusIds);
            varDict.Set("focus.mailids", Instance.CurrentCollaboration.ContainsKey(hwnd) ? Instance.CurrentCollaboration[hwnd].MailAccountIds : Instance.CurrentCollaboration[0].MailAccountIds);
            return retStr;
        }

        /// <summary>
        /// Runs the Source query of layout layoutId for window hwnd and keeps its result among the
        /// session's registered queries, under the layout's Specification (or its id when that is
        /// empty), owned by destination, for the ribbon part that SetRibbon then fills. A layout
        /// without a Source registers nothing; a failing query is reported.
        /// </summary>
        private void LoadPageSource(int hwnd, int layoutId, RibbonDestinationGroup destination)
        {
            var layout = Instance.IsLayouts.FirstOrDefault(l => l.LayoutId == layoutId);
            // An unknown layoutId gives a null layout, which also returns here through the ?.
            // check.
            if (string.IsNullOrWhiteSpace(layout?.Source))
            {
                return;
            }
            var query = Instance.ReplaceVerbs(layout.Source, hwnd);
            var table = sqlBase.RetrieveDataTable(query, out string error);
            if (!string.IsNullOrEmpty(error))
            {
                Utility.AlertShow($"Paneel {layout.Text} #{layoutId} is fout gedefinieerd", "LoadPageSource", string.Empty, "error");
                return;
            }
            // The key is the Specification, or the id as text when it is blank; for example,
            // layoutId 7 gives "7". A later layout with the same key replaces the earlier result.
            Instance.RegisteredQueries[string.IsNullOrWhiteSpace(layout.Specification) ? layoutId.ToString() : layout.Specification] = new SqlQueryResult { ComTable = new VelraVexTable(table), Query = query, Owner = destination };
        }
    }
}
