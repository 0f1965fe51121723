/*
 * Implements the screen side of the IZWorkLayout engine: it builds popup menus, debounces grid row
 * selections, reacts to cursor changes, opens archived documents, splits typed command text,
 * prepares screens and resolves view settings. Row selections go through TriggerRowSelected, which
 * keeps one short timer per window handle and panel in RowSelectedTimer. When that timer fires it
 * calls HandleRowSelected, which writes cursor variables into the window's "var{hWnd}" registered
 * dictionary and bookmark. On a changed layout or key it then rebuilds the button menu and runs
 * the onCursorChanged processors through ProcessLayout. Layout contents run as commands via
 * ProcessCommand after ReplaceVerbs has filled in window values, and most state is read from or
 * written to the shared Instance object keyed by window handle.
 */
using _elmeVik;
using _ixsaZo;
using _selraLio;
using _selraLio.Attributes;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using _2WorkResources;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraRichEdit;
using HtmlAgilityPack;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using OpenQA.Selenium;
using NReco.PdfGenerator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Timer = System.Windows.Forms.Timer;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {

        #region Public Methods

        /// <summary>
        /// Builds a ContextMenuStrip from a flat list and shows it at the mouse pointer. Each entry
        /// carries its ContextMenuItem in Tag and its MenuId as the item name, so the shared
        /// onClick handler can tell which entry was chosen. An entry with ParentId 0 goes on the
        /// top level, where the text "_" becomes a separator. Any other entry is attached under the
        /// first top-level item whose MenuId equals its ParentId.
        /// </summary>
        public void ShowContextMenu(List<ContextMenuItem> snelmenuItems, EventHandler onClick)
        {
            var menu = new ContextMenuStrip();

            foreach (var snelmenuItem in snelmenuItems)
            {
                var item = new ToolStripMenuItem(snelmenuItem.Text, (string.IsNullOrWhiteSpace(snelmenuItem.Image) ? null : Utility.GetImage(snelmenuItem.Image)), onClick, snelmenuItem.MenuId.ToString())
                {
                    Tag = snelmenuItem
                };
                if (snelmenuItem.ParentId != 0)
                {
                    // Only top-level items are searched, so a parent has to come earlier in the
                    // list and sit at the top level itself; a child whose parent is not found
                    // there is left out of the menu. Separators are filtered out because their Tag
                    // holds no ContextMenuItem for the cast below.
                    foreach (var subitem in menu.Items.Cast<object>().Where(x => x is ToolStripMenuItem))
                    {
                        if (((ContextMenuItem)((ToolStripMenuItem)subitem).Tag).MenuId == snelmenuItem.ParentId)
                        {
                            if (((ToolStripMenuItem)subitem).Text == "_")
                            {
                                ((ToolStripMenuItem)subitem).DropDownItems.Add(new ToolStripSeparator());
                            }
                            else
                            {
                                ((ToolStripMenuItem)subitem).DropDownItems.Add(item);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (item.Text == "_")
                    {
                        menu.Items.Add(new ToolStripSeparator());
                    }
                    else
                    {
                        menu.Items.Add(item);
                    }
                }
            }
            // Cursor.Position is in screen coordinates, which is what ContextMenuStrip.Show(Point)
            // expects.
            menu.Show(Cursor.Position);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Debounces row selection per window handle and panel. Every call stops that panel's
        /// running timer and starts a new 5 ms one, so a burst of selections ends in a single
        /// HandleRowSelected call carrying the arguments of the last call. The timer is a Windows
        /// Forms timer, so the handler runs on the UI thread when the message loop processes the
        /// tick.
        /// </summary>
        private void TriggerRowSelected(VelraVexInfo sender, OriginEnum origin, int rowHandle, string key, int rowCount, bool force, string selected, object senderObject)
        {
            Logger.Trace(String.Format("RowSelected[{0}][{1}]", sender.hWnd, sender.Panel));
            velraVexHandler.TriggerOntrace(sender, String.Format("RowSelected[{0}][{1}]", sender.hWnd, sender.Panel));
            // "selected" is a comma-separated list of keys. An empty string still splits into one
            // element, so only two or more keys, e.g. "12,15", are recorded as a MULTISELECT step.
            var marked = selected.Split(',');
            if (marked.Count() > 1)
            {
                velraVexHandler.TriggerRecordStep(sender.hWnd, CommandEnum.MULTISELECT, origin, "multiselect", key, selected, MouseButtons.Right);
            }
            // The first selection in a window seeds an entry with a null timer for every known
            // panel; a panel missing from allPanels still gets its entry from the indexer
            // assignment below.
            if (!RowSelectedTimer.ContainsKey(sender.hWnd))
            {
                RowSelectedTimer.Add(sender.hWnd, new Dictionary<string, Timer>());
                foreach (string panel in Instance.allPanels)
                {
                    RowSelectedTimer[sender.hWnd].Add(panel, null);
                }
            }
            // Only a timer that is still enabled is stopped; a timer that has already fired
            // disabled itself in its tick handler.
            if (RowSelectedTimer[sender.hWnd].ContainsKey(sender.Panel))
            {
                if (RowSelectedTimer[sender.hWnd][sender.Panel] != null && RowSelectedTimer[sender.hWnd][sender.Panel].Enabled)
                {
                    velraVexHandler.TriggerOntrace(sender, String.Format("RowSelected[{0}][{1}] posponed", sender.hWnd, sender.Panel));
                    Logger.Trace(string.Format("RowSelected[{0}][{1}] posponed", sender.hWnd, sender.Panel));
                    RowSelectedTimer[sender.hWnd][sender.Panel].Stop();
                }
            }
            velraVexHandler.TriggerOntrace(sender, String.Format("RowSelected[{0}][{1}] timer started", sender.hWnd, sender.Panel));
            Logger.Trace(string.Format("RowSelected[{0}][{1}] timer started", sender.hWnd, sender.Panel));
            // A new timer replaces the dictionary entry each time, and the tick delegate captures
            // this call's arguments, which is why the last selection in a burst wins.
            RowSelectedTimer[sender.hWnd][sender.Panel] = new Timer
            {
                Interval = 5,
                Enabled = true,
            };
            // The handler disables the timer before handling the row so the tick does not repeat
            // while HandleRowSelected runs.
            RowSelectedTimer[sender.hWnd][sender.Panel].Tick += delegate (object to, EventArgs te)
            {
                velraVexHandler.TriggerOntrace(sender, String.Format("RowSelected[{0}][{1}] event triggered", sender.hWnd, sender.Panel));
                Logger.Trace(string.Format("RowSelected[{0}][{1}] event triggered", sender.hWnd, sender.Panel));
                ((Timer)to).Enabled = false;
                ((Timer)to).Stop();
                to = null;
                HandleRowSelected(sender, rowHandle, key, rowCount, force, selected);
            };
            RowSelectedTimer[sender.hWnd][sender.Panel].Start();
        }

        /// <summary>
        /// Stores the selection for the window and reacts to it. The window's variable dictionary
        /// is copied into the bookmark of the parent's Tag before the new cursor values are
        /// written, so the bookmark holds the values from before this selection. Only a numeric key
        /// updates the panel-prefixed "cursorid", "marked" and "markedcount" variables. The
        /// cursor-changed work runs when the layout or key differs from oldLayoutId and oldKey, or
        /// when force is set.
        /// </summary>
        private void HandleRowSelected(VelraVexInfo sender, int rowHandle, string key, int rowCount, bool force, string selected)
        {
            Logger.Trace(String.Format("HandleRowSelected {0}/{1} key = {2}", sender.Panel, sender.LayoutId, key));
            velraVexHandler.TriggerOntrace(sender, String.Format("HandleRowSelected {0}/{1}", sender.Panel, sender.LayoutId));

            string[] marked = selected.Split(',');

            // The tab menu layout id comes from the window's "var{hWnd}" dictionary; its button
            // menu and onCursorChanged processors are handled next to those of the screen layout
            // itself.
            int menuLayoutId = Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).GetAs<int>("tabmenulayoutid");
            // Instance.Parents must hold this window handle with a string Tag. The Tag is the
            // bookmark key, and a missing bookmark is created empty.
            if (!Instance.BookMarks.ContainsKey((string)Instance.Parents[sender.hWnd].Tag))
            {
                Instance.BookMarks.Add((string)Instance.Parents[sender.hWnd].Tag, new BookMark());

            }
            BookMark currentopenItem = Instance.BookMarks[(string)Instance.Parents[sender.hWnd].Tag];
            Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].ToList().ForEach(x => currentopenItem.Variables.Set(x.Key, x.Value));
            // Example: key "42" with selected "42,43" stores cursorid 42, marked "42,43" and
            // markedcount 2 under the panel's ToPanel prefix; a non-numeric key leaves these
            // variables as they were.
            if (int.TryParse(key, out int cursorId))
            {
                Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].Set(ToPanel(sender.Panel) + "cursorid", cursorId);
                Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].Set(ToPanel(sender.Panel) + "marked", selected);
                Instance.RegisteredDictionaries[string.Format("var{0}", sender.hWnd)].Set(ToPanel(sender.Panel) + "markedcount", marked.Length);
            }

            // oldLayoutId and oldKey are not assigned in this method. With force set, the work
            // runs even when the same row is selected again.
            if ((oldLayoutId != sender.LayoutId || oldKey != key) | force)
            {
                ProcessCursorChangedOnLayout(sender, menuLayoutId);
                if (Instance.Parents.ContainsKey(sender.hWnd))
                {
                    // The echo text is the row count and the key, e.g. rowCount 7 and key "42"
                    // give "7 #42"; a zero count leaves a leading space, giving " #42".
                    Instance.Parents[sender.hWnd].SetEcho(string.Format("{0} #{1}", rowCount == 0 ? "" : rowCount.ToString(), key));
                }
            }

        }

        /// <summary>
        /// Rebuilds the window's button menu, then runs every PROCESSOR layout marked
        /// "onCursorChanged" (compared without case) that hangs under the screen layout, followed
        /// by those under the tab menu layout. Each one goes through ProcessLayout, so its
        /// DisplayIf still applies.
        /// </summary>
        private void ProcessCursorChangedOnLayout(VelraVexInfo sender, int menuLayoutId)
        {
            {
                // BuildButtonMenu gets false here, whereas RefreshButtonMenu passes true.
                Instance.Parents[sender.hWnd].BuildButtonMenu(menuLayoutId, sender, false);

                foreach (var currentlayout in Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.PROCESSOR && isl.Formatting.Equals("onCursorChanged", StringComparison.CurrentCultureIgnoreCase)))
                {
                    ProcessLayout(sender, currentlayout);
                }
                foreach (var currentlayout in Instance.IsLayouts.Where(isl => isl.ParentId == menuLayoutId && isl.GroupId == LayoutTypes.PROCESSOR && isl.Formatting.Equals("onCursorChanged", StringComparison.CurrentCultureIgnoreCase)))
                {
                    ProcessLayout(sender, currentlayout);
                }


            }
        }

        /// <summary>
        /// Looks up a document row by docId and resolves its "identificatie" value through
        /// ReplaceVerbs into a file path. A "2wk" archive is unpacked with the password from the
        /// system dictionary, and only its first entry is used. That entry is offered to the first
        /// document viewer with Follow set when viewers are enabled, written into the ClipboardMap
        /// folder and passed to AddToClipboard. A missing row shows an alert, a path that does not
        /// exist does nothing, and any other extension shows a message.
        /// </summary>
        public void ToDocumentViewer(int fileId, int hwnd, string fileType = "", string openArgs = "")
        {
            Dictionary<string, object> bestand = sqlBase.RetrieveData("select * from dmdocument doc inner join dmbestand b on doc.bestandid = b.bestandid " +
                $" inner join design.dbo.dmxsoort s on s.dmsoortid = doc.dmsoortid where doc.docId = {fileId}").FirstOrDefault();
            if (bestand != null)
            {
                string fileName = Instance.ReplaceVerbs((string)bestand["identificatie"], hwnd, false, false);
                if (File.Exists(fileName))
                {
                    // Path.GetExtension returns ".2wk", so the dot is trimmed. The comparison is
                    // case-sensitive, so "file.2WK" takes the other branch.
                    if (Path.GetExtension(fileName).Trim('.') == "2wk")
                    {
                        using (FileStream ins = new FileStream(fileName, FileMode.Open))
                        {
                            // An archive without entries makes the First calls below throw.
                            var files = Zip.Unzip(ins, Instance.SystemDictionary.GetAs<string>("zwkpassWord"));
                            if (Instance.DocumentViewerStatus)
                            {
                                var documentViewer = Instance.DocumentViewers.FirstOrDefault(dv => dv.Follow);
                                if (documentViewer != null)
                                {
                                    // The viewer receives the entry stream before it is copied to
                                    // disk, which is why the stream is rewound further down.
                                    documentViewer.OpenStream(files.First().Key, files.First().Value, (string)bestand["Extensie"]);
                                }
                            }
                            var OldIn = Instance.ClipboardMap;
                            // The entry name becomes part of a file path, so names that are
                            // rooted, contain a colon or climb with ".." are refused before
                            // anything is written.
                            if (!IsRelativeEntryName(files.First().Key))
                            {
                                Utility.AlertShow("Sorry, we kunnen het bestand niet openen.", "", "", "error");
                                return;
                            }
                            // The target path is plain string concatenation, so ClipboardMap needs
                            // a trailing directory separator. Any sub-folders in the entry name
                            // must already exist, or File.Create throws.
                            using (FileStream fs = File.Create(OldIn + files.First().Key))
                            {
                                // Rewinding is needed because the viewer may already have read the
                                // stream to its end; without it the copy could write an empty
                                // file.
                                files.First().Value.Seek(0, SeekOrigin.Begin);
                                files.First().Value.CopyTo(fs);
                                fs.Close();
                            }
                            AddToClipboard(hwnd, fileType, Instance.ClipboardMap + files.First().Key, openArgs);
                        }
                    }
                    else
                    {
                        Utility.AlertShow("Sorry we didn't come to this yet.");
                    }
                }
            }
            else
            {
                Utility.AlertShow("Sorry, we kunnen het bestand niet vinden.", "", "", "error");
            }

        }


        /// <summary>
        /// Accepts an archive entry name only when it is non-empty, not rooted, has no colon and
        /// has no segment that equals ".." after trimming; both '/' and '\' count as separators.
        /// Example: "docs/a.pdf" passes, while "../a.pdf", "docs\ ..\a.pdf" and "C:a.pdf" fail.
        /// </summary>
        private static bool IsRelativeEntryName(string entryName)
        {
            if (string.IsNullOrEmpty(entryName) || Path.IsPathRooted(entryName) || entryName.Contains(':'))
            {
                return false;
            }
            return !entryName.Split('/', '\\').Any(segment => segment.Trim() == "..");
        }

        #endregion

        /// <summary>
        /// Builds a desktop context entry (MenuId -1, Type 4, Tag the sender) whose action calls
        /// addtodesktop with the desktop group. Parameters holding ";\r\n" are split on it, and
        /// each part gets its own call. For example, group 3 and "a;\r\nb" give
        /// "addtodesktop(3,a);\r\naddtodesktop(3,b);\r", since TrimEnd removes only the last line
        /// feed.
        /// </summary>
        private ContextMenuItem ContentOption(string optionName, VelraVexInfo sender, int desktopGroup, string addToDesktopParams, string Icon)
        {
            if (!addToDesktopParams.Contains(";\r\n"))
            {
                return new ContextMenuItem()
                {
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Text = optionName,
                    Action = "addtodesktop(" + desktopGroup + "," + addToDesktopParams + ")",
                    Image = Icon,
                    Type = 4,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender,
                };
            }
            else
            {
                string addToDesks = string.Empty;
                string[] splittedDeks = addToDesktopParams.Split(";\r\n");
                foreach (string splittedDek in splittedDeks)
                {
                    addToDesks += string.Format("addtodesktop({0},{1});\r\n", desktopGroup, splittedDek);
                }

                return new ContextMenuItem()
                {
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Text = optionName,
                    Action = addToDesks.TrimEnd('\n'),
                    Image = Icon,
                    Type = 4,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender,
                };
            }
        }

        #region IZWorkLayout implementation

        public IExtraForm SqlMananager
        {
            get
            {
                return Instance.Forms["sqlmanager"];
            }
        }
        public UserFormBase TestBench
        {
            get
            {
                return Instance.TestBench;
            }
        }

        public string Owner
        {
            get;
            set;

        }

        public bool OpenForm(string formName, string openArgs, bool asDialog = false, int hWnd = 0)
        {
            UserFormBase userForm = null;
            var queryParameters = openArgs.ToValueDictionary(false, true);
            if (userForm != null)
            {
                userForm.Open(asDialog);
                return true;
            }
            Logger.Info("[Portal.OpenForm] " + formName + " met parameters " + openArgs + " (nog) niet geimplementeerd");
            Resources.PlaySound("error");
            return false;
        }

        /// <summary>
        /// Runs a layout's content as a command for the sender's window and panel after
        /// ReplaceVerbs fills in that window's values. A null layout, or one whose DisplayIf is not
        /// met, is skipped, and the command's output is discarded.
        /// </summary>
        public void ProcessLayout(VelraVexInfo sender, IsLayout curlayout)
        {
            if ((curlayout != null) && DisplayAllowed(curlayout.DisplayIf, sender.hWnd))
            {

                string processContent = Instance.ReplaceVerbs(curlayout.Content, sender.hWnd, false);
                ProcessCommand(processContent, out _, sender.hWnd, sender.Panel);
            }
        }

        /// <summary>
        /// Splits Instance.Command into a command word and its option and maps the word to a
        /// CommandEnum by prefix against the keys from AnalyseEnum. Text without a space is moved
        /// into command, Instance.Command is cleared and Unkown is returned. Text with a space is
        /// left in Instance.Command. With next set, the first command and option are removed from
        /// the text, and the following pair is parsed and returned instead.
        /// </summary>
        public CommandEnum DetermineCommand(out string command, out string option, bool next = false)
        {
            command = "";
            option = "";
            if (string.IsNullOrWhiteSpace(Instance.Command))
            {
                command = "";
                option = "";
                return CommandEnum.Unkown;
            }
            if (Instance.Command.Contains(' '))
            {

                // The keys of this map are the command names. A later word ends an unquoted option
                // when it has at least two characters and is the start of one of these names.
                var comma = evalManager.AnalyseEnum(CommandEnum.Unkown);
                // Lowercasing here means the command, the option and the name matching below all
                // work on lowercase text.
                string[] splittedCommand = Instance.Command.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int cycle = 0;
                while (splittedCommand.Count() > 0)
                {
                    option = "";
                    command = splittedCommand[0];
                    // A command with a space always has at least two words after splitting, unless
                    // the spaces only trail, in which case the word stands alone with no option.
                    if (splittedCommand.Count() < 2)
                    {
                        break;
                    }
                    // A quoted option runs up to the first word ending in a quote, and the words
                    // are joined by single spaces with their quotes kept.
                    if (splittedCommand[1].StartsWith("\""))
                    {
                        int p = 1;
                        while (!splittedCommand[p].EndsWith("\""))
                        {
                            option += " " + splittedCommand[p++];
                        }
                        option += " " + splittedCommand[p];
                        option = option.Trim(' ');
                    }
                    else
                    {
                        option = splittedCommand[1];
                        int counter = 2;
                        // Example: with a command name "print", the text "print report 5" gives
                        // option "report 5", because "5" is too short to be tested. The text
                        // "print report pr" stops before "pr", since "print" starts with it.
                        while (splittedCommand.Count() > counter && !comma.Any(c => splittedCommand[counter].Length >= 2 && c.Key.StartsWith(splittedCommand[counter])))
                        {
                            option += " " + splittedCommand[counter++];
                        }
                        option = option.TrimStart(' ');

                    }

                    // Without next, the first pair is final. With next, the loop runs once more on
                    // the rest of the text and stops after that second pair.
                    if (!next || cycle > 0)
                    {
                        break;
                    }
                    // Replace removes every occurrence of "command option", not only the first,
                    // before the rest is split again. If nothing is left, the loop ends and
                    // command and option keep the first pair.
                    splittedCommand = Instance.Command.ToLower().Replace(command + " " + option, "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    cycle++;

                }
                // The returned value depends only on the first word of the current split, and a
                // word shorter than two characters never matches a name.
                if (splittedCommand.Count() == 0 || splittedCommand[0].Length < 2)
                {
                    return CommandEnum.Unkown;
                }
                if (comma.Any(c => c.Key.StartsWith(splittedCommand[0].ToLower())))
                {
                    // When several names start with the word, the first one in the map's order is
                    // taken.
                    return (CommandEnum)comma.FirstOrDefault(c => c.Key.StartsWith(splittedCommand[0].ToLower())).Value.Id;
                }
                else
                {

                    return CommandEnum.Unkown;
                }
            }
            command = Instance.Command;
            Instance.Command = "";
            option = "";
            return CommandEnum.Unkown;
        }

        /// <summary>
        /// Returns null for layout id 0. Otherwise it takes the IsLayout with that id, which must
        /// exist because First throws without a match, and passes its Clone to the overload below.
        /// </summary>
        public async Task<Control> CreateScreen(int hWnd, string panel, int layoutId, bool initial, int panelWidth, Control parentControl, CancellationToken cancellationToken)
        {
            Logger.Trace(String.Format("CreateScreen( panel = {0}, layoutid = {1}, Initial = {2}", panel, layoutId, initial));
            if (layoutId == 0)
            {
                return null;
            }
            var currentLayout = (IsLayout)(Instance.IsLayouts.First(l => l.LayoutId == layoutId).Clone());
            var result =  await CreateScreen(hWnd, panel, layoutId, currentLayout, initial, panelWidth, parentControl, cancellationToken);
            return result;
        }


        /// <summary>
        /// For panels ending in "c", e.g. "cc", shows the ribbon menu named by the layout's
        /// lowercased Formatting. It then builds the VelraVexInfo for the window with the tab menu
        /// layout id and the bookmark's option number, runs the screen's init items through
        /// PreScreenInit and returns null.
        /// </summary>
        public async Task<Control> CreateScreen(int hWnd, string panel, int layoutId, IsLayout currentLayout, bool initial, int panelWidth, Control parentControl, CancellationToken cancellationToken)
        {

            int pageDelta = currentLayout.ContentDictionary.GetAs<int>("delta");
            if (panel.EndsWith("c", StringComparison.OrdinalIgnoreCase))
            {
                if (Instance.Parents[hWnd].MainRibbon != null)
                {
                    Instance.Parents[hWnd].MainRibbon.ViewRibbonMenu(currentLayout.Formatting.ToLower());
                }
            }
            BookMark activeItem = null;
            // Without a parent entry, a Tag or a stored bookmark, activeItem stays null and the
            // info gets option number 0.
            if (Instance.Parents.ContainsKey(hWnd) && Instance.Parents[hWnd].Tag != null && Instance.BookMarks.ContainsKey((string)Instance.Parents[hWnd].Tag))
            {
                activeItem = Instance.BookMarks[(string)Instance.Parents[hWnd].Tag];

            }
            string nameCaption = currentLayout.Text + "," + activeItem?.ItemName;
            VelraVexInfo info = new VelraVexInfo() { hWnd = hWnd, LayoutId = layoutId, Panel = panel, TabMenuLayoutId = Instance.GetRegisteredDictionary(string.Format("var{0}", hWnd)).GetAs<int>("tabmenulayoutid"), OptionNumber = activeItem != null ? activeItem.OptionNumber : 0 };
            PreScreenInit(info);
            return null;
        }

        private Control CreateMultiDocument(int hwnd, string panel, int layoutId, IsLayout currentLayout, bool initial, int panelWidth, BookMark activeItem, string nameCaption, VelraVexInfo info, CancellationToken cancellationToken)
        {
            PanelControl documentsPanel = new PanelControl();

            return documentsPanel;
        }

        /// <summary>
        /// Runs a screen's "init" content items: CONTENTITEM layouts under the screen layout or its
        /// tab menu layout whose Settings give type "init". Missing Settings or a missing type
        /// counts as "button". Each item runs as a command for the window unless DisabledIf is set
        /// and evaluates to true, and that expression has to produce a bool for the cast.
        /// </summary>
        private void PreScreenInit(VelraVexInfo sender)
        {

            var initItems = Instance.IsLayouts.Where(x => (x.ParentId == sender.LayoutId || x.ParentId == sender.TabMenuLayoutId) && x.GroupId == LayoutTypes.CONTENTITEM &&
                (x.Settings?.ToValueDictionary(false, true).GetAs<string>("type", "button").ToLower() ?? "button") == "init");
            foreach (var initItem in initItems)
            {
                if (string.IsNullOrEmpty(initItem.DisabledIf) || !(bool)evalManager.Execute(sender.hWnd, initItem.DisabledIf))
                {
                    ProcessCommand(initItem.Content, out string _, sender.hWnd);
                }
            }
        }

        private void RefreshButtonMenu(VelraVexInfo sender, int menuLayoutId)
        {
            Instance.Parents[sender.hWnd].BuildButtonMenu(menuLayoutId, sender, true);
        }

        /// <summary>
        /// Picks the view from the first known key present in the settings, in this order: panel,
        /// tableid, tabelid, schermid, screenid, modelid, gridid, keiid, wusid, toezichtid,
        /// messageid. "panel" returns its ReplaceVerbs text as the layout; every other key returns
        /// the parsed integer id, boxed. If the chosen key's value does not parse, the result is
        /// None with id 0 and later keys are not tried, e.g. tableid "x" with screenid "5" gives
        /// None.
        /// </summary>
        public FormViewType GetFormViewType(int hWnd, Dictionary<string, string> settingsDict, out object screenLayout)
        {
            int layoutId = 0;
            FormViewType formViewType = FormViewType.None;
            if (settingsDict.ContainsKey("panel"))
            {
                screenLayout = Instance.ReplaceVerbs(settingsDict["panel"], hWnd);
                return FormViewType.Panel;
            }
            else if (settingsDict.ContainsKey("tableid"))
            {
                // Values go through ReplaceVerbs for the window first, so a setting can hold a
                // placeholder that resolves to the id.
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["tableid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Table;
                }
            }
            else if (settingsDict.ContainsKey("tabelid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["tabelid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Table;
                }
            }
            else if (settingsDict.ContainsKey("schermid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["schermid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Screen;
                }
            }
            else if (settingsDict.ContainsKey("screenid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["screenid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Screen;
                }
            }
            else if (settingsDict.ContainsKey("modelid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["modelid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Model;
                }
            }
            else if (settingsDict.ContainsKey("gridid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["gridid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Grid;
                }
            }
            else if (settingsDict.ContainsKey("keiid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["keiid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Wus;
                }
            }
            else if (settingsDict.ContainsKey("wusid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["wusid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Wus;
                }
            }
            else if (settingsDict.ContainsKey("toezichtid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["toezichtid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Wus;
                }
            }
            else if (settingsDict.ContainsKey("messageid"))
            {
                if (int.TryParse(Instance.ReplaceVerbs(settingsDict["messageid"], hWnd), out layoutId))
                {
                    formViewType = FormViewType.Message;
                }
            }
            screenLayout = layoutId;
            return formViewType;
        }


        /// <summary>
        /// Removes the panel's row variables from the window's dictionary: those whose key starts
        /// with "row", the ToPanel prefix and a dot, in any case. Only panel "cc", matched exactly,
        /// also drops the plain "cursorid" variable.
        /// </summary>
        public void ClearDictionary(int hWnd, string panel)
        {
            Instance.RegisteredDictionaries[string.Format("var{0}", hWnd)].RemoveAll(d => d.Key.StartsWith("row" + ToPanel(panel) + ".", StringComparison.CurrentCultureIgnoreCase));
            if (panel == "cc")
            {
                if (Instance.RegisteredDictionaries[string.Format("var{0}", hWnd)].ContainsKey("cursorid"))
                {
                    Instance.RegisteredDictionaries[string.Format("var{0}", hWnd)].Remove("cursorid");
                }
            }



        }
        #endregion

        public Dictionary<string, object> GetItemDetails(DesktopKinds kindId, string key)
        {
            Instance.ErrorLog.Add(new ErrorItem()
            {
                Message = String.Format("not niet gemaakt {0},  {1}", kindId, key),
                Section = "VelravexLayout.GetItemDetails",
                Severity = "code",
                tag = Instance.Parents[0].Tag,
            });
            throw new NotSupportedException();
        }
    }
}
