using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _zalvitor
{
    /// <summary>
    /// The desktop program's own eval methods: the actions that 012's layout builds for its menus,
    /// buttons and context menus, carried out by the window (IPortal), the layout or the screen of a
    /// panel. The desktop menu's actions work on its chosen item (SelectDeskTopMenuItem); its groups
    /// are node 2, the Bureaublad (-2), and node 3, Apart (-3).
    /// </summary>
    [EvalClass]
    public class DesktopMethods : EvalBaseClass
    {
        public DesktopMethods(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility) { }

        private VelraVexLayout Layout => (VelraVexLayout)velravexLayout;

        /// <summary>
        /// The management form of a record: the form of the table, screen or model that the content
        /// names (GetFormViewType) with the record of its id= (operation=1), or a new one (0).
        /// </summary>
        [EvalMethod("SetBeheerForm")]
        public bool SetBeheerForm(string content)
        {
            Dictionary<string, string> settings = content.ToValueDictionary().ToDictionary(k => k.Key, v => Convert.ToString(v.Value), StringComparer.OrdinalIgnoreCase);
            FormViewType type = Layout.GetFormViewType(parent.hWnd, settings, out object layoutId);
            ScreenDetailsData screen = type == FormViewType.Table ? Layout.LoadFormTableDefinitions(parent.hWnd, "beheer", (int)layoutId, 0, settings)
                : type == FormViewType.Screen ? Layout.LoadFormScreenDefinitions(parent.hWnd, "beheer", (int)layoutId, 0, settings)
                : type == FormViewType.Model || type == FormViewType.Grid ? Layout.LoadFormModelDefinitions(parent.hWnd, "beheer", (int)layoutId, (int)type, 0, settings)
                : null;
            if (screen == null)
                return false;
            var info = new VelraVexInfo { hWnd = parent.hWnd, Panel = "beheer", LayoutId = (int)layoutId };
            IManagementForm form = new ManagementForm();
            form.Initialize(sqlBase, velravexLayout, evalManager, velraVexHandler, info, content);
            IFormView panel = new FormView();
            panel.Initialize(sqlBase, velravexLayout, evalManager, velraVexHandler, info, content);
            panel.SetListener(velraVexHandler);
            panel.CreatePanel(info, screen, form.Size);
            form.AddPanel((FormView)panel);
            form.LoadData(settings.GetAs("operation", 0), settings.GetAs("id", 0));
            Instance.ManagementForms[content] = form;
            ((Form)form).FormClosed += (s, e) => Instance.ManagementForms.Remove(content);
            ((Form)form).Show(parent.Me);
            return true;
        }

        /// <summary>
        /// A desktop item in group 2 (Bureaublad) or 3 (Apart) for the layout layoutid= of kind
        /// kindid= and key rootid=; select=True opens it (an Apart item in a window of its own).
        /// </summary>
        [EvalMethod("addtodesktop")]
        public bool AddToDesktop(string desktopGroup, string settings)
        {
            Dictionary<string, object> item = settings.ToValueDictionary();
            parent.CreateDesktopItem(desktopGroup, item.GetAs("layoutid", 0), (DesktopKinds)item.GetAs("kindid", (int)DesktopKinds.Layout), item.GetAs("rootid", "0"));
            if (item.GetAs("select", false))
                parent.GotoMainMenu(parent.GetMainMenuItems().Last().UniqueId, desktopGroup == "3");
            return true;
        }

        /// <summary>
        /// Opens a desktop item (its UniqueId or name, else the one chosen): "Open" shows its screens,
        /// "Open bovenaan" (top) chooses it in the desktop menu as well.
        /// </summary>
        [EvalMethod("DesktopClick")]
        public bool DesktopClick(string item, bool top = false)
        {
            MenuObject choice = parent.GetMainMenuItems().FirstOrDefault(m => m.Action != null && (m.UniqueId == item || m.Name == item)) ?? parent.SelectDeskTopMenuItem;
            if (choice?.Action == null)
                return false;
            if (top)
                parent.GotoMainMenu(string.IsNullOrEmpty(choice.UniqueId) ? choice.Name : choice.UniqueId, false);
            else
                parent.MainMenu_ElementClick(parent, choice);
            return true;
        }

        /// <summary>
        /// Removes the chosen desktop item; with desktop or separate all items of the Bureaublad or of
        /// Apart that are not pinned.
        /// </summary>
        [EvalMethod("CloseDeskTop")]
        public bool CloseDeskTop(bool desktop = false, bool separate = false)
        {
            List<MenuObject> items = desktop || separate
                ? parent.GetMainMenuItems().Where(m => (desktop && m.ParentId == -2 || separate && m.ParentId == -3) && !m.IsPinned).ToList()
                : new List<MenuObject> { parent.SelectDeskTopMenuItem };
            foreach (MenuObject item in items.Where(i => i?.ParentId == -2 || i?.ParentId == -3))
                parent.RemoveDesktopItem(item);
            return true;
        }

        /// <summary>Pins the chosen desktop item, or unpins it.</summary>
        [EvalMethod("PinDesktop")]
        public bool PinDesktop()
        {
            if (parent.SelectDeskTopMenuItem == null)
                return false;
            parent.PinDesktop(parent.SelectDeskTopMenuItem);
            return true;
        }

        /// <summary>Moves the chosen desktop item from node from to node to (2 Bureaublad, 3 Apart).</summary>
        [EvalMethod("MoveItem")]
        public bool MoveItem(int from, int to)
        {
            MenuObject item = parent.SelectDeskTopMenuItem;
            if (item?.ParentId != -from)
                return false;
            parent.RemoveDesktopItem(item);
            item.ParentId = -to;
            parent.AddDeskTopMenuElement(item, true);
            return true;
        }

        /// <summary>Copies the chosen desktop item of node from to node to (2 Bureaublad, 3 Apart).</summary>
        [EvalMethod("CopyItem")]
        public bool CopyItem(int from, int to)
        {
            MenuObject item = parent.SelectDeskTopMenuItem;
            if (item?.ParentId != -from)
                return false;
            var copy = (MenuObject)item.Clone();
            copy.ParentId = -to;
            copy.UniqueId = $"{item.UniqueId}_{to}";
            copy.IsPinned = false;
            parent.AddDeskTopMenuElement(copy, true);
            return true;
        }

        /// <summary>
        /// A file of the clipboard (bestand) clipped to the row koppelid= of the panel's grid: a
        /// paper clip (copaperclip, its text the file's) made into a document of the row
        /// (DocumentManagement.MakePaperClips: dmdocument with that koppelid).
        /// </summary>
        [EvalMethod("addpaperclip")]
        public string AddPaperClip(int hWnd, string panel, string bestand, string settings)
        {
            int paperClipId = sqlBase.GetPrimaryKey("copaperclip", 0);
            sqlBase.ExecuteQuery("insert into copaperclip (paperclipid, referentie, datum, inhoud, aansturing, sql) values (@id, @referentie, @datum, @inhoud, @aansturing, '')",
                new List<SqlParameter> { new SqlParameter("@id", paperClipId), new SqlParameter("@referentie", Path.GetFileNameWithoutExtension(bestand)), new SqlParameter("@datum", DateTime.Now), new SqlParameter("@inhoud", File.ReadAllText(bestand)), new SqlParameter("@aansturing", settings) }, out string error);
            if (!string.IsNullOrEmpty(error))
                return "error " + error;
            var result = evalManager.Execute(hWnd, "MakePaperClips", new object[] { paperClipId.ToString() });
            (Instance.Parents[hWnd].GetMainControl(panel) as I2WorkGridControl)?.RefreshData();
            return Convert.ToString(result);
        }

        /// <summary>Takes the paper clips (documents, dmdocument.koppelid) off the row key of the panel's grid.</summary>
        [EvalMethod("removepaperclip")]
        public string RemovePaperClip(int hWnd, string panel, string document, string key)
        {
            int.TryParse(key, out int koppelId);
            sqlBase.ExecuteQuery($"update {Instance.DataDb}dmdocument set koppelid = 0 where koppelid = @koppelid", new List<SqlParameter> { new SqlParameter("@koppelid", koppelId) }, out string error);
            (Instance.Parents[hWnd].GetMainControl(panel) as I2WorkGridControl)?.RefreshData();
            return string.IsNullOrEmpty(error) ? "" : "error " + error;
        }

        /// <summary>The rows of the panel's grid that the filter (such as "Contains([naam], 'jan')") keeps.</summary>
        [EvalMethod("Filter")]
        public bool Filter(string panel, string filter)
        {
            if (!(parent.GetMainControl(panel) is I2WorkGridControl grid))
                return false;
            grid.FilterString = filter;
            return true;
        }

        /// <summary>A new record in the form of the main panel (cc), as its new-record button starts one.</summary>
        [EvalMethod("new")]
        public bool New(string option = "")
        {
            if (!(parent.GetMainControl("cc") is FormView form))
                return false;
            form.NewRecord();
            return true;
        }

        /// <summary>
        /// The rows of the window's grid (the panel of its context menu, "senderpanel") to the
        /// clipboard: 1 as grid, 2 text, 3 spreadsheet, 4 pdf (VelraVexLayout.SendToClipboard).
        /// </summary>
        [EvalMethod("Grid2Clipboard")]
        public bool Grid2Clipboard(int hWnd, int destination)
        {
            string panel = Instance.GetRegisteredDictionary($"var{hWnd}").GetAs("senderpanel", "cc");
            if (!(Instance.Parents[hWnd].GetMainControl(panel) is I2WorkGridControl grid))
                return false;
            Layout.SendToClipboard(hWnd, grid, destination);
            return true;
        }

        /// <summary>
        /// The column kolom of the row chosen in the panel's grid set to the value chosen, and stored
        /// in the field veldid of its table (with veldid 0, a list of options, in the grid only).
        /// </summary>
        [EvalMethod("ToggleCellValue")]
        public string ToggleCellValue(int hWnd, string panel, int veldid, string kolom, int value, string settings = "")
        {
            string key = Instance.GetRegisteredDictionary($"var{hWnd}").GetAs((panel == "cc" ? "" : panel) + "cursorid", "");
            FieldDefinition field = Instance.FieldDefinitions.FirstOrDefault(f => f.FieldId == veldid);
            TableDefinition table = Instance.TableDefinitions.FirstOrDefault(t => t.TableId == field?.TableId);
            if (table != null)
            {
                sqlBase.ExecuteQuery($"update {table.DbDbo}{table.Table} set {field.Field} = @value where {table.KeyField} = @key",
                    new List<SqlParameter> { new SqlParameter("@value", value), new SqlParameter("@key", int.TryParse(key, out int id) ? (object)id : key) }, out string error);
                if (!string.IsNullOrEmpty(error))
                    return "error " + error;
            }
            (Instance.Parents[hWnd].GetMainControl(panel) as I2WorkGridControl)?.SetValue(key, kolom, value);
            return "";
        }
    }
}
