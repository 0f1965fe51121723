/*
 * Handles grid events and typed commands for a layout window. Selection, filter and unselect
 * events write cursor, marking and search state into the window's "var{hWnd}" dictionary and into
 * the bookmark keyed by the parent's Tag. Data-loaded and screen-enter events run the matching
 * Datasource layouts. Context menu clicks end in ProcessCommand. HandleCommand first strips the
 * "ap"/"apart" words into a separate flag, then dispatches on the DetermineCommand result. Cases
 * that return have already cleaned or cleared the command; the others reach a final search on
 * whatever text is left.
 */
using _elmeVik;
using _priviVel;
using _selraLio;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.ExtensionMethods;
using _selraLio.General;
using _selraLio.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        /// <summary>
        /// Records the selection as a PlaceCursor step and snapshots the window variables into its
        /// bookmark. It then stores the cursor row, the comma-joined marked files and their count
        /// under panel-prefixed keys, and finally runs the cursor-changed layouts.
        /// </summary>
        private void HandleSelectedFileChanged(VelraVexInfo velraVexInfo, int key,
string currentFile, string[] selectedFiles)
        {
            Logger.Trace(string.Format("SelectedFileChanged[{0}][{1}]", velraVexInfo.hWnd, velraVexInfo.Panel));
            velraVexHandler.TriggerOntrace(velraVexInfo, string.Format("RowSelected[{0}][{1}]",
                velraVexInfo.hWnd, velraVexInfo.Panel));
            // A comma in currentFile means several files. For example, "a.txt,b.txt" splits into 2
            // parts and is recorded as multifileselect with the joined selection, while "a.txt" is
            // recorded as fileselect with itself as both values.
            if (currentFile.Split(',').Count() > 1)
            {
                velraVexHandler.TriggerRecordStep(velraVexInfo.hWnd, CommandEnum.PlaceCursor,
                    OriginEnum.UserInterface, "multifileselect", currentFile,
                    String.Join(",", selectedFiles), MouseButtons.Right);
            }
            else
            {
                velraVexHandler.TriggerRecordStep(velraVexInfo.hWnd, CommandEnum.PlaceCursor,
                    OriginEnum.UserInterface, "fileselect", currentFile, currentFile, MouseButtons.Right);
            }
            // This is read before the variables change and is 0 when the window has no
            // tabmenulayoutid entry.
            int tabMenuLayoutId = Instance.GetRegisteredDictionary(string.Format("var{0}",
velraVexInfo.hWnd)).GetAs<int>("tabmenulayoutid", 0);
            // The bookmark is created on first use so the copy below always has a target; its key
            // is the parent form's Tag cast to string.
            if (!Instance.BookMarks.ContainsKey((string)Instance.Parents[velraVexInfo.hWnd].Tag))
            {
                Instance.BookMarks.Add((string)Instance.Parents[velraVexInfo.hWnd].Tag, new BookMark());
            }
            BookMark currentopenItem = Instance.BookMarks[(string)Instance.Parents[velraVexInfo.hWnd].Tag];
            // The copy runs before the cursor keys below are set, so the bookmark holds the
            // variables as they were before this selection.
            Instance.RegisteredDictionaries[string.Format("var{0}", velraVexInfo.hWnd)]
                .ToList()
                .ForEach(x => currentopenItem.Variables.Set(x.Key, x.Value, false));
            // ToPanel gives the main panel "cc" no prefix, so it writes "cursorid", "marked" and
            // "markedcount", while another panel p writes p + "cursorid" and so on.
            Instance.RegisteredDictionaries[string.Format("var{0}", velraVexInfo.hWnd)].Set(ToPanel(velraVexInfo.Panel) + "cursorid", key, false);
            Instance.RegisteredDictionaries[string.Format("var{0}", velraVexInfo.hWnd)].Set(ToPanel(velraVexInfo.Panel) + "marked", string.Join(",", selectedFiles), false);
            Instance.RegisteredDictionaries[string.Format("var{0}", velraVexInfo.hWnd)].Set(ToPanel(velraVexInfo.Panel) + "markedcount", selectedFiles.Count(), false);
            this.ProcessCursorChangedOnLayout(velraVexInfo, tabMenuLayoutId);
        }
        /// <summary>
        /// Builds a SqlFunctions against the main parent at index 0 and asks it to create the given
        /// views, passing an empty third argument.
        /// </summary>
        private void MaintainViews(string views)
        {
            SqlFunctions sqlF = new SqlFunctions(sqlBase, this, Instance.Parents[0], evalManager, velraVexHandler, Instance, Utility);
            sqlF.MaintainViews("create", views, "");
        }
        /// <summary>
        /// Stores the grid's filter and find text in the bookmark under
        /// "{LayoutId}_{OptionNumber}", e.g. "12_3", and updates the parent's Searching status.
        /// Nothing happens when the parent window, its Tag or its bookmark is missing.
        /// </summary>
        private void HandleOnFilterChanged(VelraVexInfo sender, string filterString,
string findString)
        {
            BookMark currentopenItem;
            if (Instance.Parents.ContainsKey(sender.hWnd) &&
            Instance.Parents[sender.hWnd].Tag != null && 
            Instance.BookMarks.ContainsKey((string)Instance.Parents[sender.hWnd].Tag))
            {
                currentopenItem = Instance.BookMarks[(string)Instance.Parents[sender.hWnd].Tag];
                currentopenItem.Filter.Set(string.Format("{0}_{1}",
sender.LayoutId, sender.OptionNumber), filterString);
                currentopenItem.SearchString.Set(string.Format("{0}_{1}",
sender.LayoutId, sender.OptionNumber), findString);
                // Searching becomes 1 only when both strings are non-empty and neither is "*"; for
                // example, filter "abc" with find "*" gives 0.
                Instance.Parents[sender.hWnd].SetSystemStatus(SystemStatusEnum.Searching,
(!string.IsNullOrEmpty (findString) && filterString != "*" && findString != "*" && !string.IsNullOrEmpty (filterString)) ? 1 : 0);
            }
        }
        /// <summary>
        /// Runs the Datasource child layouts of the sender's layout that are marked OnDataLoaded.
        /// When there are none, the OnCursorChanged ones run instead.
        /// </summary>
        private void HandleDataLoaded(VelraVexInfo sender, string GridName)
        {
            IEnumerable<IsLayout> layouts = Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.Datasource && isl.Formatting == "OnDataLoaded");
            if (!layouts.Any())
            {
                layouts = Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.Datasource && isl.Formatting == "OnCursorChanged");
            }
            foreach (IsLayout la in layouts)
            {
                ProcessLayout(sender, la);    
            }
        }    
        /// <summary>
        /// Maps the main panel "cc" to an empty key prefix; every other panel name is returned
        /// unchanged.
        /// </summary>
        private string ToPanel(string panel)
        { 
            return panel == "cc" ? "" : panel;
        }
        private void HandleBossScreenEnter(VelraVexInfo sender)
        {
            // Only the first OnScreenEnter Datasource layout is run. With none, FirstOrDefault
            // yields null and that null is passed to ProcessLayout.
            IsLayout layout = Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.Datasource && isl.Formatting == "OnScreenEnter").FirstOrDefault();
            ProcessLayout(sender, layout);
        }
        /// <summary>
        /// Clears per-panel state in the window's variables when the boss screen redraws.
        /// NieuwDossier clears every panel, resets rowcount and clears the dictionary for the
        /// sender's panel. BekijkDossiers clears only panels whose name starts with "r" and leaves
        /// the rest.
        /// </summary>
        private void BossScreenOnRedrawOption(VelraVexInfo sender, BossScreenType optionType)
        {
            Dictionary<string, object> info = Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)];
            if (optionType == BossScreenType.NieuwDossier)
            {
                foreach (string s in panels)
                {
                    // Cursor, marking and row-count keys use the ToPanel prefix, but the three
                    // layout-id keys below use the raw panel name, so for "cc" they become
                    // "cceditlayoutid" and so on.
                    if (info.ContainsKey(ToPanel(s) + "cursorid")) info.Remove(ToPanel(s) + "cursorid");
                    if (info.ContainsKey(ToPanel(s) + "marked")) info.Remove(ToPanel(s) + "marked");
                    if (info.ContainsKey(ToPanel(s) + "rowcount")) info.Remove(ToPanel(s) + "rowcount");
                    if (info.ContainsKey(s + "editlayoutid")) info.Remove(s + "editlayoutid");
                    if (info.ContainsKey(s + "newlayoutid")) info.Remove(s + "newlayoutid");
                    if (info.ContainsKey(s + "verwijderlayoutid")) info.Remove(s + "verwijderlayoutid");
                }
                // For the main panel, "rowcount" was just removed above; here it is put back as 1.
                info.Set("rowcount", 1, false);
                this.ClearDictionary(sender.hWnd, sender.Panel);
            }
            else if (optionType == BossScreenType.BekijkDossiers)
            {
                foreach (string s in panels.Where(p => p.StartsWith("r")))
                {
                    if (info.ContainsKey(ToPanel(s) + "cursorid")) info.Remove(ToPanel(s) + "cursorid");
                    if (info.ContainsKey(ToPanel(s) + "marked")) info.Remove(ToPanel(s) + "marked");
                    if (info.ContainsKey(ToPanel(s) + "rowcount")) info.Remove(ToPanel(s) + "rowcount");
                    if (info.ContainsKey(s + "editlayoutid")) info.Remove(s + "editlayoutid");
                    if (info.ContainsKey(s + "newlayoutid")) info.Remove(s + "newlayoutid");
                    if (info.ContainsKey(s + "verwijderlayoutid")) info.Remove(s + "verwijderlayoutid");
                }
            }
        }
        /// <summary>
        /// Drops the panel's cursor and marked keys when its row is unselected; the markedcount
        /// written by HandleSelectedFileChanged stays.
        /// </summary>
        private void HandleRowUnSelected(VelraVexInfo sender, int rowHandle)
        {
            Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].Remove(ToPanel(sender.Panel) + "cursorid");
            Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].Remove(ToPanel(sender.Panel) + "marked");
        }
        /// <summary>
        /// Runs the action of a clicked context menu item. Senders that are not ToolStripMenuItems,
        /// or whose Tag is not a ContextMenuItem, are ignored.
        /// </summary>
        public void HandleContextMenuClickAction(int hWnd, object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                var Menu = menuItem.Tag as ContextMenuItem;
                if (Menu != null)
                {
                    // Record what was selected :
                    string desktopCommand;
                    // The recorded step stores the action with its verbs already replaced for this
                    // window.
                    desktopCommand = Instance.ReplaceVerbs(Menu.Action, hWnd, false, false);
                    velraVexHandler.TriggerRecordStep(hWnd, CommandEnum.PlaceCursor, OriginEnum.ContextMenu, "selecteer",
                        Menu.Text, desktopCommand, MouseButtons.Left);
                    string senderpanel = "";
                    // The step is recorded before this check, so a click on a submenu parent
                    // without its own action is still recorded although nothing runs.
                    if (menuItem.DropDownItems.Count > 0 && string.IsNullOrEmpty(Menu.Action))
                    {
                        return; // for menu items with submenu items cannot be executed
                    }
                    else
                    {
                        // The Tag decides the ProcessCommand call: a VelraVexInfo supplies its
                        // panel and sender control, a MenuObject is passed on with an empty panel,
                        // and anything else runs the action alone. Each branch cancels the
                        // window's cancellation token before the command runs.
                        if (Menu.Tag is VelraVexInfo senderInfo)
                        {
                            senderpanel = senderInfo.Panel;
                            Instance.CancelationTokens[hWnd].Cancel();
                            this.ProcessCommand(hWnd, senderpanel, Instance.ReplaceVerbs(Menu.Action, hWnd, false, false), null, DesktopKinds.unknown, senderInfo.SenderControl);
                        }
                        else if (Menu.Tag is MenuObject menuObject)
                        {
                            Instance.CancelationTokens[hWnd].Cancel();
                            this.ProcessCommand(hWnd, senderpanel, Instance.ReplaceVerbs(Menu.Action, hWnd, false, false), menuObject);
                        }
                        else
                        {
                            Instance.CancelationTokens[hWnd].Cancel();
                            this.ProcessCommand(hWnd, senderpanel, Instance.ReplaceVerbs(Menu.Action, hWnd, false, false));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Executes the typed command in Instance.Command for window hWnd; blank or whitespace-only
        /// commands are ignored.
        /// </summary>
        public void HandleCommand(NavigationType bureau, int hWnd, string bookMarkName = "", bool chain = false)
        {
            if (string.IsNullOrWhiteSpace(Instance.Command)) return;
            bool separate = false;
            // "ap" or "apart" counts as a word only when bounded by spaces or the string ends. A
            // command consisting of just "ap" matches none of these tests and stays a normal
            // command.
            if (Instance.Command.Contains(" ap ") || Instance.Command.Contains(" apart ") || Instance.Command.EndsWith(" ap") || Instance.Command.EndsWith(" apart") || Instance.Command.StartsWith("ap ")|| Instance.Command.StartsWith("apart "))
            {
                // "apart" is stripped before "ap". Both remove only whole words, so other words
                // that contain "ap" are left intact.
                Instance.Command = string.Join(" ", Instance.Command.Split(' ').Where(w => w != "apart")).Trim();
                Instance.Command = string.Join(" ", Instance.Command.Split(' ').Where(w => w != "ap")).Trim();
                separate = true;
            }
            string objectCommand, option;
            // DetermineCommand splits the command into its object word and option. The option then
            // gets its verbs replaced for this window before any case below uses it.
            CommandEnum commend = DetermineCommand(out objectCommand, out option);
            option = Instance.ReplaceVerbs(option, hWnd, true, false);
            switch (commend)
            {
                case CommandEnum.New:
                    // The option is wrapped into new("...") and run on window 0 in panel "cc". If
                    // ProcessCommand returns false, the case falls to the search after the switch.
                    if (ProcessCommand(0, "cc", "new(\"" + option + "\")"))
                    {
                        CleanCommand(objectCommand, option);
                        return;
                    }
                    break;

                case CommandEnum.MainMenu: // Hoofdmenu
                    // This is a case-insensitive prefix match in the current culture, so "adm"
                    // picks the first main menu item whose name starts with Adm. An empty option
                    // matches the first item.
                    MenuObject choice = Instance.DeskTopMenu.FirstOrDefault(l => l.Name.StartsWith(option, StringComparison.CurrentCultureIgnoreCase));
                    if (choice != null)
                    {
                        CleanCommand(objectCommand, option);
                        ((Form)Instance.Parents[0]).InvokeIfNeeded(() => Instance.Parents[0].GotoMainMenu(choice.UniqueId, separate));
                        return;
                    }
                    break;

                case CommandEnum.TabMenu: // Werkplek/standaarden
                case CommandEnum.TabPage:
                    MenuObject tabChoice;
                    // A leading "#" selects by layout id, e.g. "#42" matches a selectable tab with
                    // LayoutId 42. Otherwise the option is a case-insensitive name prefix.
                    if (option.StartsWith("#"))
                    {
                        tabChoice = Instance.TabMenu[hWnd].FirstOrDefault(t => t.LayoutId.ToString() == option.Substring(1) && t.IsSelectable);
                        if (tabChoice == null) // dan maar synthethisch maken!
                        {
                            // No selectable tab carries this layout id, so the tab menu is
                            // rebuilt. It walks up the parents to the nearest Standaard or Desktop
                            // layout, stopping early at a missing parent, and builds the menu from
                            // there with the requested layout as current. A layout id that is not
                            // found at all leaves the switch, as no tab matched.
                            IsLayout layout = Instance.IsLayouts.FirstOrDefault(t => t.LayoutId.ToString() == option.Substring(1));
                            if (layout == null) break;
                            int currentLayout = layout.LayoutId;
                            // Example: for layout 42 whose parent 10 is a Standaard layout, the
                            // walk stops at 10 and calls CreateTabMenu("10", 0, false, 42).
                            while (layout.GroupId != LayoutTypes.Standaard && layout.GroupId != LayoutTypes.Bureau)
                            {
                                IsLayout parentLayout = Instance.IsLayouts.FirstOrDefault(t => t.LayoutId == layout.ParentId);
                                if (parentLayout == null) break;
                                layout = parentLayout;
                            }
                            this.CreateTabMenu(layout.LayoutId.ToString(), 0, false, currentLayout);
                        }
                    }
                    else
                    {
                        tabChoice = Instance.TabMenu[hWnd].FirstOrDefault(t => t.Name.StartsWith(option, StringComparison.CurrentCultureIgnoreCase) && t.IsSelectable);
                    }
                    // After a rebuild tabChoice is still null, so that path also breaks out and
                    // reaches the search after the switch.
                    if (tabChoice != null)
                    {
                        CleanCommand(objectCommand, option);
                        ((Form)Instance.Parents[0]).InvokeIfNeeded(() => Instance.Parents[0].GotoTabMenu(tabChoice.Name));
                        return;
                    }
                    break;

                case CommandEnum.MenuMenu: // Administratiedesk
                    BossObject bossChoice;
                    // As with tabs, "#" matches the option number exactly, and any other text is a
                    // case-insensitive prefix of OptionName.
                    if (option.StartsWith("#"))
                    {
                        bossChoice = Instance.BossMenu[hWnd].FirstOrDefault(b => b.OptionNumber.ToString() == option.Substring(1));
                    }
                    else
                    {
                        bossChoice = Instance.BossMenu[hWnd].FirstOrDefault(b => b.OptionName.StartsWith(option, StringComparison.CurrentCultureIgnoreCase));
                    }
                    if (bossChoice != null)
                    {
                        CleanCommand(objectCommand, option);
                        ((Form)Instance.Parents[0]).InvokeIfNeeded(() => Instance.Parents[0].GotoBossMenu(bossChoice));
                        return;
                    }
                    break;

                // Dossier tries dossiers first and relations second. OpenDossier returns true
                // whenever it consumed the command, including when it shows a not-found message.
                case CommandEnum.Dossier:
                    if (OpenDossier(objectCommand, option, separate)) return;
                    if (OpenRelatie(objectCommand, option, separate)) return;
                    break;

                case CommandEnum.Dossiers:
                    if (OpenDossier(objectCommand, option, separate)) return;
                    break;
                
                // OpenRelatie returns false for every input, so a Relation command always reaches
                // the search after the switch.
                case CommandEnum.Relation:
                    if (OpenRelatie(objectCommand, option, separate)) return;
                    break;

                case CommandEnum.Desktop: // closedesktop
                    // This prefix match uses plain StartsWith, which is case-sensitive, unlike the
                    // menu matches above.
                    IEnumerable<MenuObject> resultSet = Instance.DeskTopMenu.Where(d => d.Name.StartsWith(option));
                    // More than one desktop whose name starts with the option asks the user first.
                    // Cancelling consumes the command and closes nothing. On confirmation the
                    // desktops picked in the grid are closed. With zero or one match no dialog
                    // appears.
                    if (resultSet.Count() > 1)
                    {
                        IGridSelector selector = Instance.Parents[0].GetGridSelector;
                        try
                        {
                            selector.Initilialize(sqlBase, velraVexHandler, this, evalManager, null); // there is no context
                            selector.Title = "Selecteer item";
                            selector.LoadData("Desktop", option);
                            Tuple<DesktopKinds, string, List<int>> cursor = selector.ShowAndWaitforAnswer();
                            if (cursor == null)
                            {
                                CleanCommand(objectCommand, option);
                                return;
                            }
                            // Only desktops that both match the prefix and were picked in the grid
                            // are kept; ToList materializes that set before the loop closes them.
                            resultSet = resultSet.Where(d => cursor.Item3.Contains(d.LayoutId)).ToList();
                        }
                        finally
                        {
                            selector.CloseDialog();
                        }
                    }
                    foreach (MenuObject choose in resultSet)
                    {
                        ProcessCommand(hWnd, "", "CloseDesktop()", choose);
                    }
                    // The case ends with break, so the command is cleaned by the block after the
                    // switch, which also passes the text to PerformSearch.
                    break;

                case CommandEnum.DesktopObject:
                    // The option is looked up as a ribbon item on this window; an empty result
                    // falls to the search after the switch.
                    string ribbonCommand = Instance.Parents[hWnd].FindRibbonItemCommand(option);
                    if (!String.IsNullOrEmpty(ribbonCommand))
                    {
                        CleanCommand(objectCommand, option);
                        if (separate) // Replace "addtodesktop(2" with "addtodesktop(3"
                        {
                            // The whole command is lowercased first, so "AddToDesktop(2,15)"
                            // becomes "addtodesktop(3,15)"; a command without that text is only
                            // lowercased.
                            ribbonCommand = ribbonCommand.ToLower().Replace("addtodesktop(2,", "addtodesktop(3,");
                        }
                        ((Form)Instance.Parents[0]).InvokeIfNeeded(() => Instance.Parents[hWnd].ExecuteRibbonCommand(ribbonCommand));
                        return;
                    }
                    break;

                case CommandEnum.FindAndGo:
                    PerformSearch(hWnd, option);
                    CleanCommand(objectCommand, option);
                    return;

                case CommandEnum.Find:
                    FindInSession(option);
                    CleanCommand(objectCommand, option);
                    return;
                    default:
                    break;
            }
            // This is the fallback for every case that did not return: the leftover words are
            // searched, e.g. objectCommand "" and option "smit" give "smit". Nothing happens when
            // both are empty.
            if (!String.IsNullOrEmpty(objectCommand) || !String.IsNullOrEmpty(option))
            {
                PerformSearch(hWnd, (objectCommand + " " + option).Trim());
                CleanCommand(objectCommand, option);
            }
        }
        /// <summary>
        /// Stores the search text in the window's bookmark under
        /// "{CurrentLayoutId}_{OptionNumber}", the same key shape HandleOnFilterChanged writes. It
        /// expects the bookmark for the parent's Tag to exist; unlike HandleSelectedFileChanged, it
        /// does not create one.
        /// </summary>
        private void PerformSearch(int hWnd, string searchString)
        {
            BookMark bookmark = Instance.BookMarks[(string)Instance.Parents[hWnd].Tag];
            int currentOption = bookmark.OptionNumber;
            bookmark.SearchString[$"{bookmark.CurrentLayoutId}_{bookmark.OptionNumber}"] = searchString;
            currentOption = Instance.GetRegisteredDictionary(string.Format("var{0}",
    hWnd)).GetAs<int>("optionnumber", 0);
            BossObject bosObject = Instance.BossMenu[hWnd].FirstOrDefault(b => b.OptionNumber == bookmark.OptionNumber);
        }
        private bool OpenRelatie(string command, string option, bool separate)
        {
            return false;
        }

        /// <summary>
        /// Resolves a dossier from the option and reports whether the command was consumed. A
        /// second DetermineCommand call, with true as its third argument, is kept as peek. Only a
        /// GlobalCheck result is used, as an extra company or manager filter whose text is cleaned
        /// along with the command.
        /// </summary>
        private bool OpenDossier (string command, string option, bool separate)
        {
            string peekCommand, peekOption;
            CommandEnum peek = DetermineCommand(out peekCommand, out peekOption, true);
            if (option.StartsWith("#"))
            {
                option = option.Substring(1);
                // The id is parsed inside the predicate for each dossier compared, so text after
                // "#" that is not a number throws FormatException as soon as there is a dossier to
                // compare.
                var selectedDossier = Instance.Dossiers.FirstOrDefault(d => d.dossierid == Int32.Parse(option));
                if (selectedDossier != null)
                {
                    // The tuple has the shape the grid selector returns; its second item is
                    // "separate" or "desktop", taken from the flag.
                    Tuple<DesktopKinds, string, List<int>> cursor = new Tuple<DesktopKinds, string, List<int>>(DesktopKinds.Main, separate ? "separate" : "desktop", new List<int> { selectedDossier.dossierid });
                    separate = cursor.Item2 == "separate";
                    CleanCommand(command, option);
                    if (peek == CommandEnum.GlobalCheck)
                    {
                        CleanCommand(peekCommand, peekOption);
                    }
                    return true;
                }
                else
                {
                    // An unknown id shows a not-found message in the search box and empties the
                    // command instead of cleaning it; returning true keeps HandleCommand from
                    // searching.
                    Instance.Parents[0].UpdateSearchCommand(Instance.Command, true, "Dossier #" + option + " niet gevonden");
                    Instance.Command = "";
                    return true;
                }
            }

            // The name match is ordinal and case-insensitive. With a GlobalCheck peek, a dossier
            // must also have peekOption in its bedrijf or its beheerder; e.g. option "jan" with
            // peek "acme" keeps "Jansen" of company "Acme BV". Without GlobalCheck the first
            // clause is true and beheerder is not tested.
            IEnumerable<Dossier> dossiers = Instance.Dossiers.Where(d => d.dossier.Contains(option, StringComparison.OrdinalIgnoreCase) && (!(peek == CommandEnum.GlobalCheck && !d.bedrijf.Contains(peekOption, StringComparison.CurrentCultureIgnoreCase)) || d.beheerder.Contains(peekOption, StringComparison.CurrentCultureIgnoreCase)));
            Tuple<DesktopKinds, string, List<int>> result;
            // Exactly one match is taken directly; zero or several matches open the grid selector,
            // seeded with the option.
            if (dossiers.Count() == 1)
            {
                result = new Tuple<DesktopKinds, string, List<int>>(DesktopKinds.Main, separate ? "separate" : "desktop", new List<int> { dossiers.First().dossierid });
            }
            else
            {
                VelraVexInfo pars = new VelraVexInfo { LayoutId = -1, hWnd = 0, Panel = "" };
                IGridSelector selector = Instance.Parents[0].GetGridSelector;
                try
                {
                    selector.Initilialize(sqlBase, velraVexHandler, this, evalManager, pars);
                    selector.Title = "Selecteer Dossier";
                    selector.LoadData("dossier", option);
                    result = selector.ShowAndWaitforAnswer();
                    // A cancelled dialog or an empty pick still consumes the command and returns
                    // true.
                    if (result == null || result.Item3.Count == 0)
                    {
                        CleanCommand(command, option);
                        if (peek == CommandEnum.GlobalCheck)
                        {
                            CleanCommand(peekCommand, peekOption);
                        }
                        return true;
                    }
                }
                finally
                {
                    // The dialog is closed whether the selection returned normally or threw.
                    selector.CloseDialog();
                }
            }
            // restart process for choice a dossier result
            if (result != null && result.Item3.Count() > 0)
            {
                separate = result.Item2 == "separate";
                CleanCommand(command, option);
                if (peek == CommandEnum.GlobalCheck)
                {
                    CleanCommand(peekCommand, peekOption);
                }
                return true;
            }
            return false;
        }
    }
}
