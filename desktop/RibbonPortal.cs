using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;

namespace _zalvitor
{
    /// <summary>
    /// The portal's ribbon (007's RibbonControl2Work): its menus (pages) are the top entries, each
    /// with its groups and their items; an item runs its command through ItemClick. The menus come
    /// from the ribbon table (VelraVexSession.Ribbons) and from the layouts (Portal.SetRibbon). A
    /// search box at the end raises ZoekCommandEntered with its text.
    /// </summary>
    public class RibbonPortal : IRibbonPortal
    {
        private readonly VelraVexSession instance;
        private readonly ToolStripTextBox searchBox = new ToolStripTextBox { Name = "zoek", Alignment = ToolStripItemAlignment.Right, Width = 200 };
        private readonly Dictionary<string, ToolStripMenuItem> menus = new Dictionary<string, ToolStripMenuItem>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<object, ToolStripMenuItem> entries = new Dictionary<object, ToolStripMenuItem>();
        private readonly Dictionary<int, object> byId = new Dictionary<int, object>();
        private readonly Dictionary<string, int> display = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> values = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<SystemStatusEnum, int> systemStatus = new Dictionary<SystemStatusEnum, int>();

        public RibbonPortal(VelraVexSession instance)
        {
            this.instance = instance;
            Ribbon = new RibbonControl2Work { Dock = DockStyle.Top };
            Ribbon.Items.Add(searchBox);
            searchBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    ZoekCommandEntered?.Invoke(this, searchBox.Text);
            };
        }

        /// <summary>The layout engine, which decides the items' DisplayIf.</summary>
        public IZWorkLayout Layout { get; set; }

        public string DesignToolsItem { get; set; }

        public bool Minimized
        {
            get => Ribbon.Minimized;
            set => Ribbon.Minimized = value;
        }

        public RibbonControl Ribbon { get; }
        public DevExpress.XtraRichEdit.UI.RichEditBarController richEditBarController { get; set; }

        public event RibbonItemClickDelegate ItemClick;
        public event SystemStatusChangedDelegate SystemStatusChanged;
        public event EventHandler<string> ZoekCommandEntered;

        /// <summary>The command of the first item whose caption starts with commandName; null when none.</summary>
        public string GetRibbonItemCommand(string commandName)
        {
            return entries.Values.FirstOrDefault(e => e.Tag is string && e.Text.StartsWith(commandName ?? "", StringComparison.CurrentCultureIgnoreCase))?.Tag as string;
        }

        public int GetSamenWerkingStatus() => systemStatus.TryGetValue(SystemStatusEnum.Collaboration, out int status) ? status : 0;

        public bool GetSystemStatus(SystemStatusEnum item) => systemStatus.TryGetValue(item, out int status) && status != 0;

        public RibbonPage Menu(int menuId, bool unConditional = true) => byId.TryGetValue(menuId, out object page) ? page as RibbonPage : null;

        public RibbonPage Menu(string menuText, bool unConditional = true) => entries.Keys.OfType<RibbonPage>().FirstOrDefault(p => string.Equals(entries[p].Text, menuText, StringComparison.CurrentCultureIgnoreCase) || string.Equals(entries[p].Name, menuText, StringComparison.CurrentCultureIgnoreCase));

        public RibbonPageGroup Group(int groupId, bool unConditional = true) => byId.TryGetValue(-groupId, out object group) ? group as RibbonPageGroup : null;

        public RibbonPageGroup Group(string text, bool unConditional = true) => entries.Keys.OfType<RibbonPageGroup>().FirstOrDefault(g => string.Equals(entries[g].Text, text, StringComparison.CurrentCultureIgnoreCase) || string.Equals(entries[g].Name, text, StringComparison.CurrentCultureIgnoreCase));

        public BarItem GetItem(string itemText, bool unConditional = true) => entries.Keys.OfType<BarItem>().FirstOrDefault(i => string.Equals(i.Caption, itemText, StringComparison.CurrentCultureIgnoreCase) || string.Equals(entries[i].Name, itemText, StringComparison.CurrentCultureIgnoreCase));

        public BarItem GetItem(int itemNumber, bool unConditional = true) => entries.Keys.OfType<BarItem>().FirstOrDefault(i => i.Id == itemNumber);

        public void HideRibbon(bool hide = true) => Ribbon.Visible = !hide;

        /// <summary>
        /// The menus of the ribbon table, as far as the user's control level, the installation and
        /// the item's DisplayIf allow them, on the main portal or a separate one.
        /// </summary>
        public void InitRibbon(bool seperate, int hWnd)
        {
            ClearRibbon();
            foreach (IsRibbon row in (instance.Ribbons ?? new List<IsRibbon>()).Where(r => (seperate ? r.MenuOnApart : r.MenuOnPortal) != 0
                     && r.MenuControlLevel <= instance.ControlLevel && r.GroupControlLevel <= instance.ControlLevel && r.ItemControlLevel <= instance.ControlLevel
                     && (string.IsNullOrWhiteSpace(r.ItemDisplayIf) || Layout.DisplayAllowed(r.ItemDisplayIf, hWnd))))
            {
                AddMenuGroup(row.Menu, row.Group, row.Group);
                byId[row.MenuId] = Menu(row.Menu);
                byId[-row.GroupId] = Group(row.Group);
                BarItem item = AddMenuItem(row.Menu, row.Group, row.Item, row.Item, row.Command, 1);
                item.Id = row.RibbonID;
            }
        }

        /// <summary>Status 0 hides the item, 1 shows it, 2 shows it disabled.</summary>
        public void SetItemDisplay(int itemId, int status) => SetItemDisplay(GetItem(itemId)?.Caption, status);

        public void SetItemDisplay(string itemText, int status)
        {
            if (itemText == null)
                return;
            display[itemText] = status;
            BarItem item = GetItem(itemText);
            if (item != null)
            {
                entries[item].Visible = status != 0;
                entries[item].Enabled = status != 2;
            }
        }

        public int GetItemDisplay(int itemId) => GetItemDisplay(GetItem(itemId)?.Caption ?? "");

        public int GetItemDisplay(string itemText) => display.TryGetValue(itemText, out int status) ? status : 1;

        public void SetItemValue(int itemId, int value) => SetItemValue(GetItem(itemId)?.Caption ?? itemId.ToString(), value);

        public void SetItemValue(string itemText, int value)
        {
            values[itemText] = value;
            BarItem item = GetItem(itemText);
            if (item != null)
                entries[item].Checked = value != 0;
        }

        public int GetItemValue(int itemId) => GetItemValue(GetItem(itemId)?.Caption ?? itemId.ToString());

        public int GetItemValue(string itemText) => values.TryGetValue(itemText, out int value) ? value : 0;

        public void SetFocusToSearch() => searchBox.Focus();

        public void SetSearchText(string text, bool showAsError = false, string hint = null)
        {
            searchBox.Text = text;
            searchBox.ForeColor = showAsError ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
            searchBox.ToolTipText = hint;
        }

        public void SetSystemStatus(SystemStatusEnum item, int status)
        {
            systemStatus[item] = status;
            SystemStatusChanged?.Invoke(item, status);
        }

        public void ViewRibbonMenu(string viewName)
        {
            if (!string.IsNullOrEmpty(viewName) && menus.TryGetValue(viewName, out ToolStripMenuItem menu))
                menu.Visible = true;
        }

        public void HideRibbonMenu(string viewName)
        {
            if (!string.IsNullOrEmpty(viewName) && menus.TryGetValue(viewName, out ToolStripMenuItem menu))
                menu.Visible = false;
        }

        public void ClearRibbon()
        {
            foreach (ToolStripMenuItem menu in menus.Values)
                Ribbon.Items.Remove(menu);
            menus.Clear();
            entries.Clear();
            byId.Clear();
        }

        /// <summary>The group of the menu, both made when missing.</summary>
        public RibbonPageGroup AddMenuGroup(string menu, string group, string caption)
        {
            if (!menus.TryGetValue(menu, out ToolStripMenuItem menuEntry))
            {
                menuEntry = new ToolStripMenuItem(menu) { Name = menu };
                menus[menu] = menuEntry;
                entries[new RibbonPage()] = menuEntry;
                Ribbon.Items.Insert(Ribbon.Items.IndexOf(searchBox), menuEntry);
            }
            RibbonPageGroup pageGroup = entries.Keys.OfType<RibbonPageGroup>().FirstOrDefault(g => entries[g].OwnerItem == menuEntry && entries[g].Name == group);
            if (pageGroup == null)
            {
                var groupEntry = new ToolStripMenuItem(caption ?? group) { Name = group };
                menuEntry.DropDownItems.Add(groupEntry);
                pageGroup = new RibbonPageGroup();
                entries[pageGroup] = groupEntry;
            }
            return pageGroup;
        }

        public BarItem AddMenuItem(string menu, string group, string name, string caption, string command, int visibility, string imageName = null)
        {
            ToolStripMenuItem groupEntry = entries[AddMenuGroup(menu, group, group)];
            var item = new BarButtonItem { Caption = caption };
            var entry = new ToolStripMenuItem(caption) { Name = name, Tag = command, Visible = visibility != 0 };
            entry.MouseUp += (s, e) => ItemClick?.Invoke(item, command, e.Button == MouseButtons.Left);
            entry.Click += (s, e) => { if (!(e is MouseEventArgs)) ItemClick?.Invoke(item, command, true); };
            groupEntry.DropDownItems.Add(entry);
            entries[item] = entry;
            return item;
        }

        /// <summary>An item that offers its options: each option runs its own command.</summary>
        public BarItem AddMenuItem(string menu, string group, string name, string caption, List<OptionItem> options, int visibility, string imageName = null)
        {
            BarItem item = AddMenuItem(menu, group, name, caption, (string)null, visibility, imageName);
            foreach (OptionItem option in options ?? new List<OptionItem>())
            {
                string command = option.Commmand;
                entries[item].DropDownItems.Add(new ToolStripMenuItem(option.Description, null, (s, e) => ItemClick?.Invoke(item, command, true)) { Checked = option.IsChecked });
            }
            return item;
        }

        /// <summary>The menu with its groups and items.</summary>
        public void RemoveMenu(string menu)
        {
            if (!menus.TryGetValue(menu, out ToolStripMenuItem menuEntry))
                return;
            foreach (object part in entries.Where(e => e.Value == menuEntry || e.Value.OwnerItem == menuEntry || e.Value.OwnerItem?.OwnerItem == menuEntry).Select(e => e.Key).ToList())
                entries.Remove(part);
            Ribbon.Items.Remove(menuEntry);
            menus.Remove(menu);
        }

        public void RemoveMenuItem(string menu, string group, string name)
        {
            foreach (BarItem item in entries.Keys.OfType<BarItem>().Where(i => entries[i].Name == name && entries[i].OwnerItem?.Name == group && entries[i].OwnerItem?.OwnerItem?.Name == menu).ToList())
            {
                entries[item].Owner?.Items.Remove(entries[item]);
                entries.Remove(item);
            }
        }
    }
}
