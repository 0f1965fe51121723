/*
 * Handles searches and grid interaction for a layout window, keeping per-window state in the
 * registered dictionary named "var" plus the window handle, with keys prefixed by the panel. A
 * click or double click first saves the clicked key into the window's bookmark and sets the
 * panel's cursorid, marked and markedcount entries. It then looks up child instruction layouts of
 * the clicked layout by their Formatting trigger and runs their content as commands or turns it
 * into context menu items. When a grid's data source is empty, those same panel entries are reset
 * and the ondataempty and oncursorchanged instructions run in Sequence order. FindInSession
 * searches the session dictionaries and layout sources for a name and shows the hits as an HTML
 * report.
 */
namespace _ixsaZo.Helpers
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Text;
  using System.Windows.Forms;

  using _elmeVik;

  using _selraLio;
  using _selraLio.General;
  using _selraLio.Interfaces;

  using HtmlAgilityPack;

  using Newtonsoft.Json;

  using _priviVel;

  using _2WorkResources;

  using CommandEnum = _selraLio.Enums.CommandEnum;
  using LayoutTypes = _selraLio.Enums.LayoutTypes;
  using MethodElements = _selraLio.Enums.MethodElements;
  using MouseButtons = System.Windows.Forms.MouseButtons;
  using OriginEnum = _selraLio.Enums.OriginEnum;


  public partial class VelraVexLayout : IZWorkLayout
  {
    #region Public Methods (12)

    /// <summary>
    /// Find option in the session
    /// </summary>
    /// <param name="option"></param>
    private void FindInSession(string option)
    {
      // One builder collects every hit; ReportFinding opens the first table only when it writes
      // the first dictionary hit, so the builder stays empty until something matches.
      StringBuilder result = new StringBuilder();
      foreach (KeyValuePair<string, Dictionary<string, object>> dict in Instance.RegisteredDictionaries)
      {
        result = ReportFinding(option, dict.Value, dict.Key, result);
      }
      result = ReportFinding(option, Instance.ScreenData, "ScreenData", result);
      result = ReportFinding(option, Instance.ActiveMenu, "ActiveMenu", result);
      // Closes the dictionary table only if one was opened; the layout and view tables below each
      // open and close their own.
      if (result.Length > 0)
      {
        result.AppendLine("</table>");
      }
      // Unlike the dictionary lookups, which need an exact key, layout and view sources match on a
      // case-insensitive substring, so searching "cursorid" also finds "leftcursorid".
      List<IsLayout> isLayouts = Instance.IsLayouts.Where(l => l.Source.Contains(option, StringComparison.OrdinalIgnoreCase)).ToList();
      foreach (IsLayout layout in isLayouts)
      {
        result.AppendLine("<table>");
        result.AppendLine("<tr><th colspan='2'>in IsLayout: source</th></tr>");
        result.AppendLine(string.Format("<tr><td>{0} #{1}</td><td>{2}</td></tr>", layout.Text, layout.LayoutId, layout.Source));
        result.AppendLine("</table>");
      }
      List<ViewDefinition> views = Instance.ViewDefinitions.Where(l => l.Source.Contains(option, StringComparison.OrdinalIgnoreCase)).ToList();
      foreach (ViewDefinition scriptView in views)
      {
        result.AppendLine("<table>");
        result.AppendLine("<tr><th colspan='2'>in a8view: source</th></tr>");
        result.AppendLine(string.Format("<tr><td>{0} #{1}</td><td>{2}</td></tr>", scriptView.Name, scriptView.ViewId, scriptView.Source));
        result.AppendLine("</table>");
      }
      // An empty builder means no hit anywhere, so the user gets an alert instead of an empty
      // report.
      if (result.Length > 0)
      {
        AddToClipboard(0, "ashtml", "Find_" + option + ".html", "zichtbaar=1&pinnen=0", result.ToString());
      }
      else
      {
        Utility.AlertShow(option + " niet gevonden");
      }
    }

    /// <summary>
    /// Report the value of option when the dictionary holds it
    /// </summary>
    /// <param name="option"></param>
    /// <param name="dict"></param>
    /// <param name="dictName"></param>
    /// <param name="result"></param>
    private StringBuilder ReportFinding(string option, Dictionary<string, object> dict, string dictName, StringBuilder result)
    {
      // The header row is written only while result is still empty, so all dictionary hits share
      // one table, e.g. hits in ScreenData and ActiveMenu give one header row followed by two
      // value rows.
      if (dict != null && dict.Any() && dict.ContainsKey(option))
      {
        if (result.Length == 0)
        {
          result.AppendLine("<table>");
          result.AppendLine("<tr><th colspan='2'>" + option + " gevonden in:</th></tr>");
        }
        result.AppendLine(string.Format("<tr><td>{0}</td><td>{1}</td></tr>", dictName, dict[option]));
      }
      return result;
    }

    /// <summary>
    /// Release test modus
    /// </summary>
    public void ReleaseTestModus()
    {
      WaitForPage = false;
    }

    #endregion Public Methods

    #region Methods (9)

    // Private Methods (9) 

    private void CleanCommand(string command, string option)
    {
      // The whole command is lowercased before the "command option" text is removed, e.g. Command
      // "Find Foo bar" with command "find" and option "foo" becomes "find foo bar", then " bar",
      // then "bar" after trimming.
      Instance.Command = Instance.Command.ToLower()
                                         .Replace((command + " " + option).ToLower().Trim(), "")
                                         .Trim(' ');
    }

    /// <summary>
    /// Process all ondataempty or oncursorchanged layouts
    /// </summary>
    /// <param name="sender"></param>
    public void HandleDataSourceEmpty(VelraVexInfo sender)
    {
      // verwijder row[let] velden ivm te weinig records in source
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).RemoveAll(v => v.Key.StartsWith("row" + ToPanel(sender.Panel) + "."));
      // Resets the cursor state of this panel, since after the row fields are removed no row is
      // current; the ondataempty and oncursorchanged instructions below then run against the
      // cleared values.
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "cursorid", 0, false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "marked", "", false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "markedcount", 0, false);
      // Only instruction children of this layout run, in ascending Sequence order, and Formatting
      // is compared without regard to case.
      IOrderedEnumerable<IsLayout> layouts = Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.Instruction && (isl.Formatting.ToLower() == "ondataempty" || isl.Formatting.ToLower() == "oncursorchanged")).OrderBy(l => l.Sequence);
      foreach (IsLayout layout in layouts)
      {
        ProcessLayout(sender, layout);
      }
    }

    /// <summary>
    /// Perform a single or double click
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="origin"></param>
    /// <param name="key">The id(columname),target</param>
    /// <param name="fieldName">The fieldname</param>
    /// <param name="keyColumnName">The name of the column that holds the key for the grid</param>
    /// <param name="leftMouse"></param>
    /// <param name="rightMenu"></param>
    /// <param name="gridName"></param>
    private void HandleZoomClick(VelraVexInfo sender, OriginEnum origin, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse, ref List<ContextMenuItem> rightMenu)
    {
      velraVexHandler.TriggerOntrace(sender, "HandleZoomClick");
      // Records the click as a step, together with the clicked field's value from the current row
      // and the mouse button used.
      velraVexHandler.TriggerRecordStep(sender.hWnd, CommandEnum.ClickCell, origin, "klik op",
                                     Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).GetAs<string>("row" + ToPanel(sender.Panel) + "." + fieldName), fieldName,
                                     leftMouse
                                       ? MouseButtons.Left
                                       : MouseButtons.Right);
      // The bookmark copies the window variables here, before the cursorid, marked and markedcount
      // entries below are changed, so its copy still holds the previous cursor values.
      UpdateBookmark((string)Instance.Parents[sender.hWnd].Tag, key, keyColumnName, sender.hWnd, sender.LayoutId, sender.Panel);
      rightMenu = new List<ContextMenuItem>();

      // The key can list several comma-separated ids: "12,15,17" gives cursorid "17", marked
      // "12,15,17" and markedcount 3.
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "cursorid", key.Split(',').Last(), false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "marked", key, false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "markedcount", key.Split(',').Count(), false);

      // An empty fieldName means the click was not on a named field, and layouts whose Text
      // contains "handje" are matched instead.
      IEnumerable<IsLayout> layouts = Instance.IsLayouts.Where(isl => isl.ParentId == sender.LayoutId && isl.GroupId == LayoutTypes.Instruction && isl.Text.ToLower().Contains((string.IsNullOrEmpty(fieldName) ? "handje" : fieldName).ToLower()) && isl.Formatting.ToLower() == "oncelclick");
      if (layouts.Any())
      {
        foreach (IsLayout isLayout in layouts)
        {
          if (string.IsNullOrEmpty(isLayout.Content))
          {
            // A layout without content adds its own context menu items, while a togglecellvalue
            // layout below replaces the whole list, dropping items gathered from earlier layouts.
            rightMenu.AddRange(GetContextMenuFromIsLayout(isLayout.LayoutId));
          }
          else
          {
            string command = Instance.ReplaceVerbs(isLayout.Content, sender.hWnd, false, false);
            List<KeyValuePair<MethodElements, string>> commands = EvalManager.AnalyseCommand(command);
            // First expects the parsed command to hold a function name element and throws if it
            // has none.
            if (commands.First(c => c.Key == MethodElements.functionName).Value.ToLower() == "togglecellvalue")
            {
              if (DisplayAllowed(isLayout.DisplayIf, sender.hWnd))
              {
                List<string> parameters = commands.Where(c => c.Key == MethodElements.parameter).Select(c => c.Value).ToList();
                // The first parameter must parse as an integer, otherwise int.Parse throws, and at
                // least three parameters are expected.
                rightMenu = BuildCellMenu(int.Parse(parameters[0]), parameters[1], parameters[2], sender);
              }
            }
          }
        }
      }
      // Only a right click runs ExecuteZoomClick from here, with its last argument set to true;
      // after a left click the method returns once the state is set and rightMenu is built.
      if (!leftMouse)
      {
        ExecuteZoomClick(sender, key, fieldName, keyColumnName, gridName, ref rightMenu, leftMouse, true);
      }
    }

    /// <summary>
    /// Saves the grid position in the bookmark of the window's parent, found through the parent's
    /// Tag. ToDictionary gives the bookmark a new dictionary, so keys added to or removed from the
    /// window variables later do not reach it. The cursor is stored under keyColumnName and panel
    /// joined by an underscore, e.g. "id_left", and the key column name is stored per panel.
    /// </summary>
    public void UpdateBookmark(string uniqueId, string key, string keyColumnName, int hWnd, int layoutId, string panel)
    {
      BookMark book = Instance.BookMarks[uniqueId];
      book.Variables = Instance.GetRegisteredDictionary(string.Format("var{0}", hWnd)).ToDictionary(k => k.Key, v => v.Value);
      book.CurrentLayoutId = layoutId;
      book.CursorId.Set(keyColumnName + "_" + panel, key);
      book.KeyColumnNames.Set(panel, keyColumnName);
    }

    /// <summary>
    /// Perform a double click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="key">The id(columname),target</param>
    /// <param name="fieldName">The fieldname</param>
    /// <param name="keyColumnName">The name of the column that holds the key for the grid</param>
    /// <param name="leftMouse"></param>
    /// <param name="gridName"></param>
    private void HandleZoomDoubleClick(VelraVexInfo sender, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse)
    {
      UpdateBookmark((string)Instance.Parents[sender.hWnd].Tag, key, keyColumnName, sender.hWnd, sender.LayoutId, sender.Panel);
      velraVexHandler.TriggerOntrace(sender, "HandleZoomDoubleClick");
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "cursorid", key.Split(',').Last(), false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "marked", key, false);
      Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).Set(ToPanel(sender.Panel) + "markedcount", key.Split(',').Count(), false);

      IsLayout grid = Instance.IsLayouts.FirstOrDefault(x => x.LayoutId == sender.LayoutId);
      // A grid whose source is "signallist" runs the command held in the current row's command
      // field and skips all field-specific handling.
      if (grid != null && grid.Source.ToLower() == "signallist")
      {
        string command = Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).GetAs<string>("row" + ToPanel(sender.Panel) + ".command");
        if (!string.IsNullOrEmpty(command))
        {
          ProcessCommand(command, out _, sender.hWnd);
        }
      }
      else
      {
        if (string.IsNullOrEmpty(fieldName))
        {
          // clicked on cell (not on target)
          Dictionary<string, object> variables = Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd));
          LayoutTypes? layoutType = Instance.IsLayouts.FirstOrDefault(l => l.LayoutId == sender.LayoutId)?.GroupId;
          int rowOffset = (layoutType == LayoutTypes.Card ? 2 : (layoutType == LayoutTypes.MenuTab ? 0 : 1));
          // A value of zero means no edit layout is set for this panel, and the double click then
          // does nothing.
          int editLayoutId = variables.GetAs<int>(sender.Panel + "EditLayoutid");
          if (editLayoutId != 0)
          {
            IsLayout editLayout = Instance.IsLayouts.FirstOrDefault(x => x.LayoutId == editLayoutId);
            if (editLayout != null)
            {
              string parameters = string.Empty;
              // Parameters the edit layout's content lacks are appended: with neither id nor
              // operation and cursorid 42, the form gets the command followed by
              // "&id=42&operation=1".
              if (!editLayout.ContentDictionary.ContainsKey("id"))
              {
                parameters += string.Format("&id={0}", variables.GetAs<int>(ToPanel(sender.Panel) + "cursorid"));
              }
              string editCommand = Instance.ReplaceVerbs(editLayout.Content, sender.hWnd, false, false);
              if (!editLayout.ContentDictionary.ContainsKey("operation"))
              {
                parameters += "&operation=1";
              }
              ProcessCommand("SetBeheerForm(\"" + editCommand + parameters + "\")", out _, sender.hWnd, sender.Panel);
            }
          }
        }
        else
        {
          // The "@" field holds the row's attachment; it is passed to addtoclipboard with options
          // to open it, and nothing happens when no file name is found.
          if (fieldName == "@")
          {
            string attachmentPath = DetermineAttachmentInfo(sender, out string fileName, out _);
            if (!string.IsNullOrEmpty(fileName))
            {
              string isblok = string.Empty, doblok = string.Empty, message = string.Empty;
              ProcessSingleCommand(sender.hWnd, "", "addtoclipboard", new List<object> { attachmentPath, fileName, "zichtbaar=0&houdt=1&open=1" }, ref isblok, ref doblok, ref message);
            }
          }
          else
          {
            // Formatting is compared case-sensitively here, unlike the lowercased comparisons in
            // the click and empty-data handlers.
            IsLayout layout = Instance.IsLayouts.FirstOrDefault
            (isl => isl.ParentId == sender.LayoutId && isl.Text.ToLower().Contains(fieldName.ToLower()) && isl.GroupId == LayoutTypes.Instruction && isl.Formatting == "OnCelDoubleClick");
            if (layout == null)
            {
              // if not there then search in the parent to this grid
              int menuLayoutId = Instance.GetRegisteredDictionary(string.Format("var{0}", sender.hWnd)).GetAs<int>("tabmenulayoutid");
              // The fallback searches the instructions under the tab menu layout whose id is
              // stored in the window variables.
              layout = Instance.IsLayouts.FirstOrDefault
              (isl => isl.ParentId == menuLayoutId && isl.Text.ToLower().Contains(fieldName.ToLower()) && isl.GroupId == LayoutTypes.Instruction && isl.Formatting == "OnCelDoubleClick");
            }
            if (layout != null)
            {
              string fieldNameCommand = Instance.ReplaceVerbs(layout.Content, sender.hWnd, false, false);
              ProcessCommand(fieldNameCommand, out _, sender.hWnd, sender.Panel);
            }
            else
            {
              // no special double click command found..so execute left or right click if there
              List<ContextMenuItem> rightMenu = null;
              // A new null menu is passed because any context menu built by the click handler is
              // not needed for a double click; the last argument false differs from the
              // right-click call.
              ExecuteZoomClick(sender, key, fieldName, keyColumnName, gridName, ref rightMenu, leftMouse, false);
            }
          }
        }
      }
    }

    /// <summary>Handle menu button click</summary>
    /// <param name="hwnd">HWND</param>
    /// <param name="menuItem">Item clicked</param>
    public void ButtonMenuClicked(int hwnd, MenuObject menuItem, object sender)
    {
      // Marks the session as in use, logs the clicked item as JSON and passes its action on to the
      // handler. The cast throws if the item's Action is not a MenuAction. The hwnd argument is
      // not used; the action's own VelravexInfo identifies the target.
      Instance.SetLastUse();
      Logger.Trace("ButtonMenuClicked( " + JsonConvert.SerializeObject(menuItem));
      MenuAction action = (MenuAction)menuItem.Action;
      VelraVexHandler.Instance.TriggerButtonClicked(action.VelravexInfo, action, sender);
    }

    #endregion Methods
  }
}
