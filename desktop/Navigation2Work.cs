using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Navigation;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _zalvitor
{
    /// <summary>
    /// A menu of MenuObjects as a tree (the accordion): an item hangs under the item whose LayoutId
    /// is its ParentId. Choosing a selectable item raises ElementClick; selecting one from code
    /// (SelectedItem) does not.
    /// </summary>
    public class Navigation2Work : UserControl, INavigation2Work
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true };
        private bool selecting;

        public event EventHandler<MenuObject> ElementClick;

        public Navigation2Work()
        {
            Controls.Add(tree);
            tree.AfterSelect += (s, e) =>
            {
                if (!selecting && e.Node?.Tag is MenuObject item && item.IsSelectable)
                    Choose(item);
            };
            // an item selected and not chosen (SelectedItem, as for a context menu) is chosen by a click on it
            tree.NodeMouseClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Left && e.Node == tree.SelectedNode && e.Node.Tag is MenuObject item && item.IsSelectable && !item.Selected)
                    Choose(item);
            };
        }

        public bool AutoClose { get; set; }
        public List<MenuObject> ContentList { get; } = new List<MenuObject>();
        public string ControlName { get; set; }
        public List<string> DragDropAccept { get; set; } = new List<string>();
        public List<AccordionControlElement> GetAllElements => ContentList.Select(m => new AccordionControlElement()).ToList();
        public MenuObject PreviousItem { get; private set; }

        public MenuObject SelectedItem
        {
            get => tree.SelectedNode?.Tag as MenuObject;
            set
            {
                selecting = true;
                tree.SelectedNode = value == null ? null : Find(value);
                selecting = false;
            }
        }

        /// <summary>The items as the tree shows them, for the portal and the tests.</summary>
        public TreeView Tree => tree;

        private void Choose(MenuObject item)
        {
            PreviousItem = ContentList.FirstOrDefault(m => m.Selected && m != item);
            ContentList.ForEach(m => m.Selected = m == item);
            ElementClick?.Invoke(this, item);
        }

        private TreeNode Find(MenuObject item) => Nodes().FirstOrDefault(n => n.Tag == item || (n.Tag is MenuObject m && !string.IsNullOrEmpty(item.UniqueId) && m.UniqueId == item.UniqueId));

        private TreeNode Find(string name) => Nodes().FirstOrDefault(n => n.Tag is MenuObject m && (m.UniqueId == name || m.Name == name));

        private IEnumerable<TreeNode> Nodes()
        {
            var stack = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
            while (stack.Count > 0)
            {
                TreeNode node = stack.Pop();
                yield return node;
                foreach (TreeNode child in node.Nodes)
                    stack.Push(child);
            }
        }

        public void ActivateItem(MenuObject item)
        {
            SelectedItem = item;
            Choose((MenuObject)Find(item)?.Tag ?? item);
        }

        public void AddElement(List<MenuObject> menuList, bool checkExists = true)
        {
            // in their order, each group before the items under it
            List<MenuObject> remaining = menuList.OrderBy(m => m.Order).ToList();
            while (remaining.Count > 0)
            {
                List<MenuObject> ready = remaining.Where(m => !remaining.Any(p => p != m && p.LayoutId == m.ParentId)).ToList();
                foreach (MenuObject item in ready.Count > 0 ? ready : remaining.ToList())
                {
                    AddElement(item, checkExists);
                    remaining.Remove(item);
                }
            }
        }

        public void AddElement(MenuObject menuItem, bool checkExists = true)
        {
            if (!menuItem.IsVisible || (checkExists && Find(menuItem) != null))
                return;
            ContentList.Add(menuItem);
            var node = new TreeNode(menuItem.Name) { Tag = menuItem, ToolTipText = menuItem.ToolTip };
            // an item hangs under the group (or layout) its ParentId names; the others are on top
            TreeNode parent = menuItem.ParentId == 0 ? null : Nodes().FirstOrDefault(n => n.Tag is MenuObject m && m != menuItem && m.LayoutId == menuItem.ParentId);
            (parent?.Nodes ?? tree.Nodes).Add(node);
            if (parent != null && ((MenuObject)parent.Tag).Expanded)
                parent.Expand();
        }

        public void BuildAccordion(int hwnd, string mnuName, List<MenuObject> mList, bool withImages = false, bool autoClose = false, bool doSelected = true)
        {
            ControlName = mnuName;
            AutoClose = autoClose;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            ContentList.Clear();
            AddElement(mList ?? new List<MenuObject>(), false);
            tree.EndUpdate();
            MenuObject selected = ContentList.FirstOrDefault(m => m.Selected && m.IsSelectable);
            if (selected != null)
            {
                if (doSelected)
                    ActivateItem(selected);
                else
                    SelectedItem = selected;
            }
        }

        public void RemoveElement(MenuObject menuItem)
        {
            TreeNode node = Find(menuItem);
            if (node == null)
                return;
            ContentList.Remove((MenuObject)node.Tag);
            // the tree selects another node: the item that is open stays the one selected, and nothing opens
            selecting = true;
            node.Remove();
            SelectedItem = ContentList.FirstOrDefault(m => m.Selected);
        }

        public void RemoveElement(string name)
        {
            if (Find(name)?.Tag is MenuObject item)
                RemoveElement(item);
        }

        public void SetElementState(MenuObject menuItem, VelraVexButtonState state) => SetState(Find(menuItem), state);

        public void SetElementState(int layoutId, VelraVexButtonState state) => SetState(Nodes().FirstOrDefault(n => ((MenuObject)n.Tag).LayoutId == layoutId), state);

        public void SetElementState(string name, VelraVexButtonState state) => SetState(Find(name), state);

        private void SetState(TreeNode node, VelraVexButtonState state)
        {
            if (node != null)
                node.ForeColor = state == VelraVexButtonState.Disabled ? System.Drawing.SystemColors.GrayText : System.Drawing.SystemColors.WindowText;
        }

        public MenuObject ToggleIsPinned(MenuObject item)
        {
            item.IsPinned = !item.IsPinned;
            TreeNode node = Find(item);
            if (node != null)
                node.NodeFont = item.IsPinned ? new System.Drawing.Font(tree.Font, System.Drawing.FontStyle.Bold) : null;
            return item;
        }
    }
}
