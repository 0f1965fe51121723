/*
 * Builds the right-click menu for a grid cell in a layout window, and evaluates the display
 * conditions that decide which configured entries appear. ExecuteZoomClick reads layout
 * definitions from Instance.IsLayouts and per-window values from the registered dictionary keyed
 * "var" plus the window handle. It fills the menu in a fixed order: conditional context-menu
 * layouts, an optional drill-down entry, and then either grid actions (find, filter, copy,
 * clipboard export, new, edit, delete, sql explorer) or, for the "@" column, paperclip actions.
 * EvaluateCondition and CanShowContextMenu filter the configured entries, and CreateScriptClip
 * turns the "@" column's input parameters into a script call and a title. Menu actions are stored
 * as command text and are not run here.
 */
using _selraLio.Document;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        public void ExecuteZoomClick(VelraVexInfo sender, string key, string fieldName, string keyColumnName, string gridName, ref List<ContextMenuItem> rightMenu, bool leftMouse, bool singleClick)
        {
            velraVexHandler.TriggerOntrace(sender, $"ExecuteZoomClick( {key}, {fieldName}, {gridName},<out Menu>, {leftMouse}, {singleClick})");

            var beheerZichtBestand = string.Empty;
            var mapType = 0;
            var cursor = "";


            // Takes the text before the first underscore of the grid name, lowercased: "CC_Orders"
            // gives "cc" and "ab_items" gives "ab". The value is used only to build the default
            // drill-down title below.
            var prefix = gridName.Split('_')[0].ToLower();

            // Stores the clicked panel as "senderpanel" in this window's variable dictionary on
            // every call, even when the menu ends up empty.
            Instance.RegisteredDictionaries[$"var{sender.hWnd}"].Set("senderpanel", sender.Panel);

            var kindId = DesktopKinds.Layout;
            // The parent of the sender's layout, or 0 when the sender's layout is not in
            // IsLayouts. Sibling and child user actions both count when the zoom layout is
            // searched.
            var mainLayoutId = Instance.IsLayouts.FirstOrDefault(l => l.LayoutId == sender.LayoutId)?.ParentId ?? 0;
            // Picks the first user-action layout under either the parent or the sender's own
            // layout whose text contains the field name (case-insensitive), or whose text is
            // empty. A layout with empty text therefore matches every field.
            var zoomOverzicht = Instance.IsLayouts.FirstOrDefault(l =>
                    (l.ParentId == mainLayoutId || l.ParentId == sender.LayoutId)
                    && l.GroupId == LayoutTypes.IsUserAction
                    && (l.Text.ToLower().Contains(fieldName?.ToLower()) || string.IsNullOrEmpty(l.Text))
                );

            // The list passed in is replaced, not appended to, so the caller always gets only the
            // items built here.
            rightMenu = new List<ContextMenuItem>();

            // Context-menu layouts under the sender's layout or its tab-menu layout are kept only
            // when their DisplayIf passes (an empty DisplayIf passes) and their settings type
            // allows a context menu.
            var conditionalContextMenu = Instance.IsLayouts.Where(x => (x.ParentId == sender.LayoutId || x.ParentId == sender.TabMenuLayoutId)
                    && EvaluateCondition(sender.hWnd, x.DisplayIf, true)
                    && x.GroupId == LayoutTypes.IsContextMenu
                    && CanShowContextMenu(x.Settings));

            foreach (var item in conditionalContextMenu)
            {
                // The layout's Content becomes the action text unchanged. MenuId -1 and Type 4
                // match the other action entries this method adds.
                rightMenu.Add(new ContextMenuItem() { Text = item.Text, MenuId = -1, Id = sender.LayoutId, Action = item.Content, Image = item.Icon, Type = 4, WithInId = 0, Controle = "", Help = item.Help, Tag = sender });
            }

            if (zoomOverzicht != null)
            {

                var layout = zoomOverzicht.LayoutId;
                // A "kindid" entry overrides the default Layout kind, after verbs in it are
                // replaced. Only the Layout kind also reads a "layoutid"; other kinds keep the
                // zoom layout's own id.
                if (zoomOverzicht.ContentDictionary.ContainsKey("kindid"))
                {
                    kindId = (DesktopKinds)int.Parse(Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("kindid", null), sender.hWnd, false));

                    if (kindId == DesktopKinds.Layout)
                    {
                        layout = int.Parse(Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("layoutid", null), sender.hWnd, false));
                    }
                    // Reads "rootid" with the current key as the fallback, so with a kindid but no
                    // rootid the clicked key is kept.
                    key = Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("rootid", key), sender.hWnd, false);

                }
                if (zoomOverzicht.ContentDictionary.ContainsKey("rootid"))
                {
                    // A "rootid" entry replaces the clicked key even when no kindid is set. The
                    // key may hold several comma-separated ids.
                    key = Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("rootid", null), sender.hWnd, false);
                }

                // Layouts without an icon show "drilldown".
                var icon = string.IsNullOrEmpty(zoomOverzicht.Icon) ? "drilldown" : zoomOverzicht.Icon;

                var specification = zoomOverzicht.Specification;
                if (specification == "")
                {
                    // Default title when none is configured. For field "Naam" with prefix "ab" it
                    // is "Naam [&rowab.Naam]"; the "cc" prefix is left out, giving "Naam
                    // [&row.Naam]". Verbs in it are resolved on the next line.
                    specification = fieldName + " [&row" + (prefix == "cc" ? "" : prefix) + "." + fieldName + "]";
                }
                specification = Instance.ReplaceVerbs(specification, sender.hWnd, false);

                // The optional open, maptype and cursor settings are added to each drill-down
                // entry below only when they are non-empty or non-zero.
                if (zoomOverzicht.ContentDictionary.ContainsKey("open"))
                {
                    beheerZichtBestand = Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("open", null), sender.hWnd, false);
                }
                if (zoomOverzicht.ContentDictionary.ContainsKey("maptype"))
                {
                    mapType = int.Parse(Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("maptype", null), sender.hWnd, false));
                }
                if (zoomOverzicht.ContentDictionary.ContainsKey("cursor"))
                {
                    cursor = Instance.ReplaceVerbs(zoomOverzicht.ContentDictionary.GetAs<string>("cursor", null), sender.hWnd, false);
                }

                // Unless the layout sets "zoom", zoom defaults to true only when the panel's
                // marked list has no comma, meaning at most one row is marked. "bureau" and
                // "apart" default to true.
                var zoom = zoomOverzicht.ContentDictionary.GetAs<bool>("zoom", !Instance.GetRegisteredDictionary($"var{sender.hWnd}").GetAs<string>(ToPanel(sender.Panel) + "marked", "").Contains(","));
                var bureau = zoomOverzicht.ContentDictionary.GetAs<bool>("bureau", true);
                var apart = zoomOverzicht.ContentDictionary.GetAs<bool>("apart", true);
                var defaultApp = zoomOverzicht.ContentDictionary.GetAs<string>("default", "");

                // Only the first mode that applies is kept, because each later block needs
                // defaultApp to be "" or its own name. For example, with no "default" and zoom,
                // bureau and apart all true, the result is "zoom". With zoom false it becomes
                // "bureau".
                if ((defaultApp == "" || defaultApp == "zoom") & zoom)
                {
                    defaultApp = "zoom";
                }

                else if (defaultApp == "zoom" & !zoom)
                {
                    // Clearing a "zoom" default here lets it fall through to the bureau and apart
                    // checks.
                    defaultApp = "";
                }

                if ((defaultApp == "" && bureau) || defaultApp == "bureau")
                {
                    defaultApp = "bureau";
                }

                if ((defaultApp == "" && apart) || defaultApp == "apart")
                {
                    defaultApp = "apart";
                }

                // Builds one entry per key, joined by ";\r\n". For key "5,7" with layout 12 this
                // gives "kindid=..&rootid=5&layoutid=12&icon=..&select=False" and then the same
                // with rootid=7 and select=True. Because select compares by value, repeats of the
                // last key are all selected.
                var keys = key.Split(',');

                var teBehererenForm = string.Empty;

                foreach (var fl in keys)
                {
                    teBehererenForm += (string.IsNullOrEmpty(teBehererenForm) ? "" : ";\r\n")
                                                + $"kindid={(int)kindId}"
                                                + $"&rootid={fl}"
                                                + $"&layoutid={layout}"
                                                + $"&icon={icon}"
                                                + $"&select={(fl == keys.Last())}"
                                            + ((specification != "")
                                                ? "&title=" + specification.Replace("'", " ")
                                                : "")
                                            + ((beheerZichtBestand != "")
                                                ? "&open=" + beheerZichtBestand
                                                : "")
                                            + ((mapType != 0)
                                                ? $"&maptype={mapType}"
                                                : "")
                                            + ((cursor != "")
                                                ? "&cursor=" + cursor
                                                : "");
                }

                // The last entry alone, which the zoom mode opens. Bureau and apart get the whole
                // joined text.
                var zoomAction = teBehererenForm.Split(new[] { ";\r\n" }, StringSplitOptions.None).Last();
                // The drill-down entry opens in the mode chosen above: a zoom (the zoom node, 9)
                // of the last key, or every key on the desktop (2) or apart (3).
                if (defaultApp != "")
                {
                    // With no default, zoom off, and bureau and apart both false, defaultApp stays
                    // empty and no drill-down entry is added.
                    rightMenu.Add(ContentOption(specification, sender, defaultApp == "zoom" ? 9 : defaultApp == "bureau" ? 2 : 3, defaultApp == "zoom" ? zoomAction : teBehererenForm, icon));
                }
            }

            // Every field except "@" gets grid actions. "@" is handled as an attachment column in
            // the else branch.
            if (fieldName != "@")
            {
                if (rightMenu.Any())
                {
                    // A "_" item separates groups; it is added only when something precedes it, so
                    // the menu never starts with a separator.
                    rightMenu.Add(new ContextMenuItem() { Text = "_" });
                }

                var gridLayoutId = this.Instance.GetRegisteredDictionary($"var{sender.hWnd}").GetAs("zoomlayoutid", 0);
                // The search string is looked up per bookmark of the parent window's Tag, keyed by
                // layout id and option number. A non-empty value means the list is filtered, so
                // "Toon alles" is offered with find("*").
                if (!string.IsNullOrEmpty(Instance.BookMarks[(string)Instance.Parents[sender.hWnd].Tag].SearchString.GetAs<string>($"{sender.LayoutId}_{sender.OptionNumber}", "")))
                {
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Text = "Toon alles",
                        MenuId = -1,
                        Id = sender.LayoutId,
                        Action = $"find(\"*\")",
                        Image = "ModelEditor_Alphabetic",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });

                }
                // Find, filter and copy all need a key. Each uses the cell value stored under
                // "row" + panel + "." + field in the window's variables.
                if (!string.IsNullOrEmpty(key))
                {
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Text = "Vind in overzicht",
                        MenuId = -1,
                        Id = sender.LayoutId,
                        Action = $"find( \"{Instance.RegisteredDictionaries[$"var{sender.hWnd}"].GetAs<string>("row" + ToPanel(sender.Panel) + "." + fieldName, null)}\")",
                        Image = "find",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                    // Apostrophes in the cell value are doubled so the value stays inside the
                    // quoted Contains literal; "O'Brien" becomes "O''Brien". A missing value
                    // leaves the literal empty.
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Text = $"In filter '{fieldName}'",
                        MenuId = -1,
                        Id = sender.LayoutId,
                        Action = $"Filter( {sender.Panel}, \"Contains([{fieldName}], '{Instance.RegisteredDictionaries[$"var{sender.hWnd}"].GetAs<string>("row" + ToPanel(sender.Panel) + "." + fieldName, null)?.Replace("'", "''")}')\")",
                        Image = "filter",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Text = "Kopieer",
                        MenuId = -1,
                        Id = sender.LayoutId,
                        Action = $"copytoclipboard( \"{Instance.RegisteredDictionaries[$"var{sender.hWnd}"].GetAs<string>("row" + ToPanel(sender.Panel) + "." + fieldName, null)}\")",
                        Image = "action_copy",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                }

                // This item has MenuId 12 and no action; the four following items point to it with
                // ParentId 12. It acts as a submenu whose children pass formats 1 to 4 to
                // Grid2Clipboard.
                rightMenu.Add(new ContextMenuItem()
                {
                    Text = "Naar klembord",
                    MenuId = 12,
                    Id = sender.LayoutId,
                    Action = "",
                    Image = "action_copy",
                    Type = 4,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender
                });
                rightMenu.Add(new ContextMenuItem()
                {
                    Text = "als grid",
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Action = $"Grid2Clipboard( {sender.hWnd}, 1)",
                    Image = "Grid",
                    Type = 4,
                    ParentId = 12,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender
                });
                rightMenu.Add(new ContextMenuItem()
                {
                    Text = "als tekst",
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Action = $"Grid2Clipboard( {sender.hWnd}, 2)",
                    Image = "TextBox",
                    Type = 4,
                    ParentId = 12,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender
                });
                rightMenu.Add(new ContextMenuItem()
                {
                    Text = "als spreadsheet",
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Action = $"Grid2Clipboard( {sender.hWnd}, 3)",
                    Image = "TableConvertToRange",
                    Type = 4,
                    ParentId = 12,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender
                });
                rightMenu.Add(new ContextMenuItem()
                {
                    Text = "als pdf",
                    MenuId = -1,
                    Id = sender.LayoutId,
                    Action = $"Grid2Clipboard( {sender.hWnd}, 4)",
                    Image = "ExportToPDF",
                    Type = 4,
                    ParentId = 12,
                    WithInId = 0,
                    Controle = "",
                    Help = "",
                    Tag = sender
                });

                // The sender layout's Specification is parsed into one settings dictionary per
                // field name. An unknown layout gives an empty dictionary, so no field has the sql
                // flag.
                var zoomSpec = Instance.IsLayouts.Where(x => x.LayoutId == sender.LayoutId).FirstOrDefault();
                var zoomSpecsDict = zoomSpec?.Specification.ToContentValueDictionary(false, true) ?? new Dictionary<string, Dictionary<string, object>>();

                var regDictContext = Instance.GetRegisteredDictionary($"var{sender.hWnd}");
                // The same variable is reused for three lookups: the panel's new, edit and delete
                // layout ids. A missing id reads as 0.
                int curlayout = regDictContext.GetAs($"{sender.Panel}newlayoutid", 0);
                var indexLayout = Instance.IsLayouts.Where(x => x.LayoutId == curlayout).FirstOrDefault();
                curlayout = regDictContext.GetAs($"{sender.Panel}editlayoutid", 0);
                var editLayout = Instance.IsLayouts.Where(x => x.LayoutId == curlayout).FirstOrDefault();
                curlayout = regDictContext.GetAs($"{sender.Panel}verwijderlayoutid", 0);
                var deleteLayout = Instance.IsLayouts.Where(x => x.LayoutId == curlayout).FirstOrDefault();

                // The management group and its separator appear only when at least one of new,
                // edit, delete or the field's sql flag is present.
                if (indexLayout != null || editLayout != null || deleteLayout != null || (zoomSpecsDict.ContainsKey(fieldName) && zoomSpecsDict[fieldName].GetAs("sql", false)))
                {
                    if (rightMenu.Any())
                    {
                        rightMenu.Add(new ContextMenuItem() { Text = "_" });
                    }

                    // Edit needs a key. When the edit layout's content has no "id", the current
                    // cursor row of the panel is used through a verb, otherwise the configured id
                    // is passed on.
                    if (editLayout != null && !String.IsNullOrEmpty(key))
                    {
                        var addId = "";
                        if (!editLayout.ContentDictionary.ContainsKey("id"))
                        {
                            addId = $"&id=[&{ToPanel(sender.Panel)}cursorid]";
                        }
                        else
                        {
                            addId = $"&id={editLayout.ContentDictionary.GetAs<string>("id", null)}";
                        }

                        // Content keys "id" and "operation" (any case) are dropped and then set
                        // explicitly. Content "form=x&id=3" gives the action text
                        // "form=x&id=3&operation=1".
                        var edits = editLayout.Content.ToValueDictionary(false, true);
                        var contentedits = string.Join("&", edits
                                        .Where(c => c.Key.ToLower() != "id" && c.Key.ToLower() != "operation")
                                        .Select(c => $"{c.Key}={c.Value}"));

                        rightMenu.Add(new ContextMenuItem()
                        {
                            Text = Instance.ReplaceVerbs(editLayout.Text, sender.hWnd, false),
                            MenuId = -1,
                            Id = sender.LayoutId,
                            Action = $"SetBeheerForm(\"{contentedits}{addId}&operation=1\")",
                            Image = $"box1{Instance.Skin}",
                            Type = 4,
                            WithInId = 0,
                            Controle = "",
                            Help = editLayout.Help,
                            Tag = sender
                        });
                    }
                    if (indexLayout != null)
                    {

                        // The new-item entry passes the content without id and with operation=0.
                        var contentids = indexLayout.Content.ToValueDictionary(false, true);
                        var contentediting = string.Join("&", contentids
                                      .Where(c => c.Key.ToLower() != "id" && c.Key.ToLower() != "operation")
                                      .Select(c => $"{c.Key}={c.Value}"));

                        rightMenu.Add(new ContextMenuItem()
                        {
                            Text = Instance.ReplaceVerbs(indexLayout.Text, sender.hWnd, false),
                            MenuId = -1,
                            Id = sender.LayoutId,
                            Action = $"SetBeheerForm(\"{contentediting}&operation=0\")",
                            Image = $"box10",
                            Type = 4,
                            WithInId = 0,
                            Controle = "",
                            Help = indexLayout.Help,
                            Tag = sender
                        });
                    }
                    if (deleteLayout != null)
                    {
                        // More than one comma-separated marked id uses the plural text and
                        // rewrites the cursor-id verb in the action to the marked-list verb, so
                        // the action covers all marked rows. For "4,9" the count is 2.
                        if (Instance.RegisteredDictionaries[$"var{sender.hWnd}"].GetAs<string>($"{ToPanel(sender.Panel)}marked", null).Split(new[] { ',' }).Count() > 1)
                        {
                            // The "verwijderelement" variable is set before the text is built:
                            // "geselecteerde " for several rows and empty for one.
                            Instance.RegisteredDictionaries[$"var{sender.hWnd}"].Set("verwijderelement", "geselecteerde ", false);

                            rightMenu.Add(new ContextMenuItem()
                            {
                                Text = Instance.ReplaceVerbs(deleteLayout.Text.ReplacePlural(false), sender.hWnd, false),
                                MenuId = -1,
                                Id = sender.LayoutId,
                                Action = deleteLayout.Content.Replace($"{ToPanel(sender.Panel)}cursorid", $"{ToPanel(sender.Panel)}marked"),
                                Image = $"delete",
                                Type = 4,
                                WithInId = 0,
                                Controle = "",
                                Help = deleteLayout.Help,
                                Tag = sender
                            });

                        }
                        else
                        {
                            // With one marked id or none, the action keeps the cursor-id verb and
                            // the text uses the singular form.
                            Instance.RegisteredDictionaries[$"var{sender.hWnd}"].Set("verwijderelement", "", false);

                            rightMenu.Add(new ContextMenuItem()
                            {
                                Text = Instance.ReplaceVerbs(deleteLayout.Text.ReplacePlural(true), sender.hWnd, false),
                                MenuId = -1,
                                Id = sender.LayoutId,
                                Action = deleteLayout.Content,
                                Image = $"delete",
                                Type = 4,
                                WithInId = 0,
                                Controle = "",
                                Help = deleteLayout.Help,
                                Tag = sender
                            });
                        }
                    }
                    // Fields whose spec sets "sql" to true offer sending the cell value to
                    // sqlexplorer.
                    if (zoomSpecsDict.ContainsKey(fieldName) && zoomSpecsDict[fieldName].GetAs("sql", false))
                    {
                        rightMenu.Add(new ContextMenuItem()
                        {
                            Text = "naar sql explorer",
                            MenuId = -1,
                            Id = sender.LayoutId,
                            Action = $"sqlexplorer(\"{regDictContext.GetAs<string>("row" + ToPanel(sender.Panel) + "." + fieldName, null)}\")",
                            Image = $"box0",
                            Type = 4,
                            WithInId = 0,
                            Controle = "",
                            Help = $"kopieer deze sql naar onze sqlexplorer",
                            Tag = sender
                        });
                    }
                }

            }
            else
            {

                // Returns the image kind, document name and action for the attachment cell. As
                // shown, DetermineAttachmentInfo sets all three to empty strings.
                string imageSettings = DetermineAttachmentInfo(sender, out string documentName, out string action);

                if (imageSettings == "paperclip")
                {
                    // One child per stored clipboard, under a header with Id 10. Child ids count
                    // up from 1001, so the first three are 1001, 1002 and 1003.
                    if (Instance.Clipboards.Count > 0)
                    {

                        rightMenu.Add(new ContextMenuItem() { Text = "Kies uit klembord", Id = 10 });
                        var counter = 1;
                        foreach (var clipboard in Instance.Clipboards)
                        {
                            rightMenu.Add(new ContextMenuItem()
                            {
                                Text = clipboard.Naam,
                                Id = 1000 + counter++,
                                Action = $"addpaperclip({sender.hWnd}, '{sender.Panel}', {clipboard.Bestand}, 'koppelid={key}&klembordid={clipboard.KlembordId}')",
                                ParentId = 10,
                                Tag = sender
                            });
                        }
                    }
                }
                // This check is separate from the paperclip check above, so paperclip values also
                // reach the else branch and get the plain "Open paperclip" item.
                if (imageSettings == "scriptclip")
                {
                    // For script clips the action and document name are passed in addition to the
                    // fixed zichtbaar and pinnen options.
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Id = 11,
                        Text = "Open paperclip",
                        Action = $"addtoclipboard('{imageSettings}', '{action}','zichtbaar=1&pinnen=1&{documentName}')",
                        Tag = sender
                    });
                }
                else
                { 
                rightMenu.Add(new ContextMenuItem()
                {
                    Id = 11,
                    Text = "Open paperclip",
                    Action = $"addtoclipboard('{imageSettings}', '{documentName}','zichtbaar=1&pinnen=1')",
                    Tag = sender
                });
                }

                // Properties, removal and OCR are offered only for paperclips whose document name
                // parses as an integer id.
                if (imageSettings == "paperclip" && int.TryParse(documentName, out int DocumentId))
                {
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Id = 65,
                        Text = "Beheer documenteigenschappen",
                        Action = $"setbeheerform(0, \"Screen\", 42, \"width=600&height=600\", true ,{key},1)",
                        Tag = sender
                    });

                    rightMenu.Add(new ContextMenuItem()
                    {
                        Id = 10000,
                        Text = "Wis paperclip",
                        Action = $"removepaperclip({sender.hWnd},'{sender.Panel}',d,'{key}')",
                        Tag = sender
                    });

                    // ocr
                    rightMenu.Add(new ContextMenuItem()
                    {
                        Id = 90,
                        Text = "OCR",
                        Action = $"setbeheerform(0, \"panel\", \"attachmentbeheer\", \"hwnd={sender.hWnd}&ocr=true&bestand={documentName}\", true, {key}, 1 )",
                        Tag = sender
                    });
                }
            }


        }

        /// <summary>
        /// Reads the "type" entry from the settings text, defaulting to "button", and compares it
        /// lowercased. Null settings count as "button". Only "contextmenu" and "both" allow the
        /// item into the right-click menu.
        /// </summary>
        private bool CanShowContextMenu(string settings)
        {
            string settingsType = settings?.ToValueDictionary(false, true).GetAs("type", "button").ToLower() ?? "button"; 
            return settingsType == "contextmenu" || settingsType == "both";
        }

        /// <summary>
        /// Decides a display condition for a window. An empty condition returns the caller's
        /// default. When replacing verbs with the flag true and with false gives different texts,
        /// the condition counts as met without running anything. Otherwise the replaced text is run
        /// as a script: a bool result is returned, and any other result gives false.
        /// </summary>
        public bool EvaluateCondition(int hWnd, string condition, bool defaultValue)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return defaultValue;
            }
            if (Instance.ReplaceVerbs(condition, hWnd, true) != Instance.ReplaceVerbs(condition, hWnd, false))
            {
                return true;
            }
            else if (evalManager.RunScript(Instance.ReplaceVerbs(condition, hWnd, true)) is bool result)
            {
                return result;
            }
            return false;
        }

        /// <summary>
        /// A DisplayIf (or DisabledIf, BoldIf) condition for window hWnd: empty allows, otherwise
        /// it is decided as EvaluateCondition decides it.
        /// </summary>
        public bool DisplayAllowed(string displayIf, int hWnd = 0)
        {
            return EvaluateCondition(hWnd, displayIf, true);
        }

        public string DetermineAttachmentInfo(VelraVexInfo sender, out string documentName, out string action)
        {
            documentName = string.Empty;
            action = string.Empty;
            string imageSettings = string.Empty;
            return imageSettings;
        }

        /// <summary>
        /// Builds a script call and a title for the "@" column from its input parameters. "script"
        /// names the call; every other parameter is verb-replaced and joined as key=value with
        /// "&amp;", and id is appended last. Script "openDoc" with titelcolumn=Naam and record 42
        /// gives openDoc("titelcolumn=Naam&amp;id=42") and titel="&lt;row value of Naam&gt;".
        /// </summary>
        public void CreateScriptClip(I2WorkGridControl gridControl, int hWnd, string panel, int recordValue, out string documentName, out string action)
        {
            var script = gridControl.ComColumns["@"].InputParameters.GetAs<string>("script", null);

            var internParams = new Dictionary<string, string>();
            foreach (var item in gridControl.ComColumns["@"].InputParameters.Where(i => i.Key != "script"))
            {
                // Each parameter value is cast to string, so a non-string value throws
                // InvalidCastException.
                internParams.Add(item.Key, Instance.ReplaceVerbs((string)item.Value, hWnd));
            }
            var parameters = string.Join("&", internParams.Select(p => p.Key + "=" + p.Value));
            parameters += $"&id={recordValue}";

            action = script + "(\"" + parameters + "\")";
            // Requires a "titelcolumn" parameter; without it the dictionary lookup throws
            // KeyNotFoundException. The title is the verb-replaced value of that column in the
            // panel's current row.
            documentName = "titel=\"" + Instance.ReplaceVerbs("[&row" + ToPanel(panel) + "." + internParams["titelcolumn"] + "]", hWnd) + "\"";

        }
    }
}
