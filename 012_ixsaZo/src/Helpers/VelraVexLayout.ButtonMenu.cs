/*
 * Builds the button menu for a window's panel from the layout table. It first stores the panel's
 * edit, new and delete screen ids in the window's registered dictionary, then collects action
 * layouts under the current, panel and tab-menu layouts and turns each visible one into a
 * MenuObject carrying a MenuAction. GetBewerkNewLayoutid picks the target screens, CanShowButton
 * filters on the "type" setting, and DisplayAllowed decides visibility and the disabled and bold
 * state. The per-window dictionary is shared state: its keys are prefixed with the panel name, and
 * toggle buttons seed their values in it. HandleRefreshBoss hands a refresh on to the window's
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _priviVel;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        /// <summary>
        /// Returns an empty list when no candidate button exists. Otherwise it returns one entry
        /// per surviving layout, in the order the candidates were gathered.
        /// </summary>
        public List<MenuObject> CreateButtonMenu(int currentLayoutId, int hWnd, VelraVexInfo velravexInfo)
        {
            var result = new List<MenuObject>();

            // The dictionary is per window, so hWnd 42 reads "var42". Every key written below is
            // prefixed with velravexInfo.Panel, so panels in one window keep separate ids.
            var reg = Instance.GetRegisteredDictionary($"var{hWnd}");
            // The panel's "layoutid" falls back to 0 when absent. With 0, the lookup searches only
            // under currentLayoutId.
            var editLayoutId = GetBewerkNewLayoutid(hWnd, LayoutTypes.Bewerk, reg.GetAs(velravexInfo.Panel + "layoutid", 0), currentLayoutId);
            
            // The id is written only when a screen was found, so a value stored by an earlier call
            // stays when none matches now.
            if (editLayoutId != 0)
                reg.Set(velravexInfo.Panel + "editlayoutid", editLayoutId);

            var newLayoutId = GetBewerkNewLayoutid(hWnd, LayoutTypes.Nieuw, reg.GetAs(velravexInfo.Panel + "layoutid", 0), currentLayoutId);
            if (newLayoutId != 0)
                reg.Set(velravexInfo.Panel + "newlayoutid", newLayoutId);

            var deleteLayoutId = GetBewerkNewLayoutid(hWnd, LayoutTypes.Verwijder, reg.GetAs(velravexInfo.Panel + "layoutid", 0), currentLayoutId);
            if (deleteLayoutId != 0)
                reg.Set(velravexInfo.Panel + "verwijderlayoutid", deleteLayoutId);

            // Candidates are children of the current layout that have HeeftHandeling set, belong
            // to one of the six action groups, and whose settings allow a button.
            var buttons = Instance.IsLayouts.Where(x => x.ParentId == currentLayoutId && x.HeeftHandeling == 1 && (x.GroupId == LayoutTypes.Handling || x.GroupId == LayoutTypes.Bewerk || x.GroupId == LayoutTypes.Nieuw || x.GroupId == LayoutTypes.Verwijder || x.GroupId == LayoutTypes.Execution || x.GroupId == LayoutTypes.Formatting) && CanShowButton(x.Settings))
                .OrderBy(s => s.Sequence).ToList();
            // The panel's and tab menu's children are appended as separately sorted batches. The
            // result keeps current-layout buttons first, then panel, then tab menu, rather than
            // one merged Sequence order.
            if (velravexInfo.LayoutId != currentLayoutId)
                buttons.AddRange(Instance.IsLayouts.Where(x => x.ParentId == velravexInfo.LayoutId && x.HeeftHandeling == 1 && (x.GroupId == LayoutTypes.Handling || x.GroupId == LayoutTypes.Bewerk || x.GroupId == LayoutTypes.Nieuw || x.GroupId == LayoutTypes.Verwijder || x.GroupId == LayoutTypes.Execution || x.GroupId == LayoutTypes.Formatting) && CanShowButton(x.Settings))
                    .OrderBy(s => s.Sequence).ToList());
            if (velravexInfo.TabMenuLayoutId != currentLayoutId)
                buttons.AddRange(Instance.IsLayouts.Where(x => x.ParentId == velravexInfo.TabMenuLayoutId && x.HeeftHandeling == 1 && (x.GroupId == LayoutTypes.Handling || x.GroupId == LayoutTypes.Bewerk || x.GroupId == LayoutTypes.Nieuw || x.GroupId == LayoutTypes.Verwijder || x.GroupId == LayoutTypes.Execution || x.GroupId == LayoutTypes.Formatting) && CanShowButton(x.Settings))
                    .OrderBy(s => s.Sequence).ToList());
            if (!buttons.Any()) return result;

            foreach (var itm in buttons.ToList())
            {
                var buttonIcon = "";

                buttonIcon = itm.Icon.NullDefaultString();

                if (!DisplayAllowed(itm.DisplayIf, hWnd)) continue;

                // Drops a layout already added with the same id, content and group, as happens
                // when the panel and tab-menu layouts coincide. The cast holds because every
                // Action added below is a MenuAction.
                if (result.Any(b => (b.LayoutId == itm.LayoutId) && (((MenuAction)b.Action).Content == itm.Content) && (b.GroupId == (int)itm.GroupId))) continue;

                // The match ignores case, and null content counts as no toggle.
                var toggle = itm.Content?.ToLower().StartsWith("togglevalue(") ?? false;
                if (toggle)
                {
                    // The first quoted argument names the dictionary key and the second is its
                    // initial value. This needs at least two quoted arguments. The value is set
                    // only when the key is missing, so rebuilding the menu keeps the current
                    // toggle state.
                    var quotedArguments = _priviVel.EvalManager.AnalyseCommand(itm.Content).Where(c => c.Key == MethodElements.StringDoubleQuote).Select(x => RemoveQuote(x.Value)).ToList();
                    if (!reg.ContainsKey(quotedArguments[0]))
                        reg.Set(quotedArguments[0], quotedArguments[1]);
                }
                // An empty DisabledIf or BoldIf is never evaluated and yields false.
                var disabled = !string.IsNullOrWhiteSpace(itm.DisabledIf) && DisplayAllowed(itm.DisabledIf, hWnd);
                var bold = !string.IsNullOrWhiteSpace(itm.BoldIf) && DisplayAllowed(itm.BoldIf, hWnd);

                MenuAction mAction;

                switch (itm.GroupId)
                {
                    case LayoutTypes.Bewerk:
                    case LayoutTypes.Nieuw:
                    case LayoutTypes.Verwijder:
                        // Edit and delete buttons are skipped when the grid has no rows, unless
                        // the content names its own id.
                        if ((itm.GroupId == LayoutTypes.Bewerk || itm.GroupId == LayoutTypes.Verwijder) && !DisplayAllowed("[&rowcount] > 0", hWnd) && !itm.ContentDictionary.ContainsKey("id"))
                            continue;
                        if (itm.ContentDictionary.GetAs<bool>("hidden", true)) continue;

                        var idoperation = string.Empty;
                        // Default icons: edit uses "box1" plus the skin name, new uses "box10",
                        // delete uses "delete".
                        if (buttonIcon == "")
                            buttonIcon = LayoutTypes.Bewerk == itm.GroupId ? "box1" + Instance.Skin :
                                LayoutTypes.Nieuw == itm.GroupId ? "box10" : "delete";
                        // For edit, content "form=5" with neither key becomes
                        // SetBeheerForm("form=5&id=[&cursorid]&operation=1"). New gets
                        // SetBeheerForm("form=5") with no suffix, and delete keeps its raw
                        // content.
                        if (!itm.ContentDictionary.ContainsKey("id") && LayoutTypes.Bewerk == itm.GroupId)
                            idoperation = "&id=[&cursorid]";
                        if (!itm.ContentDictionary.ContainsKey("operation") && LayoutTypes.Bewerk == itm.GroupId)
                            idoperation += "&operation=1";

                        mAction = new MenuAction
                        {
                            LayoutId = itm.LayoutId,
                            Content = LayoutTypes.Verwijder == itm.GroupId ? itm.Content : "SetBeheerForm(\"" + itm.Content + idoperation + "\")",
                            Specification = itm.Specification,
                            VelravexInfo = velravexInfo,
                            Help = itm.Help,
                            HandelingId = itm.GroupId == LayoutTypes.Bewerk ? 1 : 0
                        };
                        break;

                    // Formatting buttons open a form with their content as the argument.
                    case LayoutTypes.Formatting:
                        if (buttonIcon == "")
                            buttonIcon = "formatcells";
                        mAction = new MenuAction
                        {
                            LayoutId = itm.LayoutId,
                            Content = itm.Content,
                            Specification = "OpenForm",
                            VelravexInfo = velravexInfo,
                            Help = itm.Help,
                            HandelingId = 0
                        };
                        break;

                    // Execution buttons run their content through the ForEach specification.
                    case LayoutTypes.Execution:
                        if (buttonIcon == "")
                            buttonIcon = "rowindex";
                        mAction = new MenuAction
                        {
                            LayoutId = itm.LayoutId,
                            Content = itm.Content,
                            Specification = "ForEach",
                            VelravexInfo = velravexInfo,
                            Help = itm.Help,
                            HandelingId = 0
                        };
                        break;

                    // Handling buttons keep their own Settings and Specification and leave
                    // HandelingId unset.
                    default:
                        if (buttonIcon == "")
                            buttonIcon = "play";
                        mAction = new MenuAction
                        {
                            LayoutId = itm.LayoutId,
                            Content = itm.Content,
                            Settings = itm.Settings,
                            Specification = itm.Specification,
                            Help = itm.Help,
                            VelravexInfo = velravexInfo
                        };
                        break;
                }

                // DisplayModus is 1 when disabled, 3 when bold and 2 otherwise, so disabled wins
                // over bold. The tooltip gets " #" and the layout id appended.
                result.Add(new MenuObject
                {
                    Order = itm.Sequencing,
                    Name = Instance.ReplaceVerbs(itm.Text, hWnd, false, false),
                    ToolTip = itm.Help + " #" + itm.LayoutId,
                    Icon = buttonIcon,
                    LayoutId = itm.LayoutId,
                    ParentId = 0,
                    GroupId = (int)itm.GroupId,
                    KeyId = 0,
                    DisplayModus = disabled ? 1 : (bold ? 3 : 2),
                    Action = mAction
                });
            }

            return result;
        }

        /// <summary>
        /// The edit, new or delete screen (groupId Bewerk, Nieuw or Verwijder) for a panel: the
        /// first such layout, in Sequence order, under the panel's own layout or else under the
        /// current layout whose DisplayIf allows it; 0 when there is none.
        /// </summary>
        private int GetBewerkNewLayoutid(int hWnd, LayoutTypes groupId, int panelLayoutId, int currentLayoutId)
        {
            // Panel children sort before current-layout children, then by Sequence. The first one
            // whose DisplayIf passes wins. When panelLayoutId is 0, only children of
            // currentLayoutId qualify.
            var layout = Instance.IsLayouts.Where(l => l.GroupId == groupId && ((panelLayoutId != 0 && l.ParentId == panelLayoutId) || l.ParentId == currentLayoutId))
                .OrderBy(l => l.ParentId == panelLayoutId ? 0 : 1).ThenBy(l => l.Sequence)
                .FirstOrDefault(l => DisplayAllowed(l.DisplayIf, hWnd));
            return layout?.LayoutId ?? 0;
        }

        private bool CanShowButton(string settings)
        {
            // Null settings or a missing "type" count as "button" and pass. Only "both" or
            // "button", in any case, show a button, so a type such as "menu" is filtered out.
            return (settings?.ToValueDictionary().GetAs("type", "button").ToLower() ?? "button") switch {
                "both" => true,
                "button" => true,
                _ => false,
            };
        }

        private void HandleRefreshBoss(int hWnd, int layoutId, int option, DateTime started)
        {
            // Looks up the parent registered for this window handle and passes all arguments on
            // unchanged.
            Instance.Parents[hWnd].RefreshBoss(hWnd, layoutId, option, started);
        }
    }
}
