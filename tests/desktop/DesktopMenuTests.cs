using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _zalvitor;
using Xunit;

namespace Tests.desktop
{
    /// <summary>
    /// The desktop's right-click menus and cell clicks, clicked in the main window of a user (as in
    /// DesktopTests): the tree and the grid hand them to the layout, which builds the menus and runs
    /// the item chosen and the cell's instructions.
    /// </summary>
    public class DesktopMenuTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private Portal portal;

        public void Dispose() => portal?.Dispose();

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                sqlBase.ExecuteQuery(statement, out string error);
                Assert.True(string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        /// <summary>
        /// User 6391 (short name DM) with an application "Klantenlijst" (6330) whose page "Lijst"
        /// (6331) shows the rows of grid 6335 (Smit, Jan, Jansen, D'Ancona: the field naam of table 6332's t1),
        /// whose instruction (6333) on a double click on naam keeps the name as [&amp;dubbel] and whose user
        /// action (6337) drills down from naam.
        /// </summary>
        private void MainWindow()
        {
            Sql("alter table dogrid add column if not exists t1 varchar(100)",
                "delete from dogrid where gridid = 6335",
                "insert into dogrid (gridid, regel, t1) values (6335, 1, 'Smit'), (6335, 1, 'Jan'), (6335, 1, 'Jansen'), (6335, 1, 'D''Ancona')",
                "insert into a4tiepe (tiepeid, sqlserver) values (800, 'varchar(100)') on conflict (tiepeid) do nothing",
                "delete from a8veld where tabelid = 6332",
                "delete from a8tabel where tabelid = 6332",
                "insert into a8tabel (tabelid, tabel, sleutel, \"database\") values (6332, 'dogrid', 'dogid', 'data')",
                "insert into a8veld (veldid, tabelid, veld, veldnaam, volgnummer, rubriekid, pendingid, proef) values (6334, 6332, 't1', 'Naam', 1, 800, 0, '')",
                "delete from a9modelveld where gridid = 6335",
                "insert into a9modelveld (modelveldid, modelid, gridid, veldid, tiepeid, regel, volgnummer, identificatie, label) values (6336, 0, 6335, 6334, 800, 1, 1, 'naam', 'Naam')",
                "delete from islayout where layoutid between 6330 and 6339",
                @"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, inhoud, specificatie, opmaak) values
                    (6330, 0, 40, 1, 'Klantenlijst', null, 'klantenlijst', ''),
                    (6331, 6330, 56, 1, 'Lijst', 'gridid=6335', null, ''),
                    (6333, 6331, 49, 1, 'naam', 'setdictionary(dubbel, [&row.naam])', null, 'OnCelDoubleClick'),
                    (6337, 6331, 51, 2, 'naam', 'kindid=61&layoutid=6330&rootid=[&row.naam]', 'Klant [&row.naam]', '')");

            DesktopTests.Open(sqlBase, "desktopmenutests", 6391, "DM", out portal);
        }

        /// <summary>A click at a point of a control, as the window system hands it on (WM_RBUTTONDOWN/UP, WM_LBUTTONDOWN/UP/DBLCLK).</summary>
        private static void Click(Control control, Rectangle at, bool right, bool twice = false)
        {
            var point = (IntPtr)((at.Y + 3) << 16 | (at.X + 3));
            // each message with the buttons down (MK_LBUTTON 1, MK_RBUTTON 2)
            foreach (int message in right ? new[] { 0x204, 0x205 } : twice ? new[] { 0x201, 0x202, 0x203, 0x202 } : new[] { 0x201, 0x202 })
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { Message.Create(control.Handle, message, (IntPtr)(message == 0x204 ? 2 : message == 0x201 || message == 0x203 ? 1 : 0), point) });
            Application.DoEvents();
        }

        /// <summary>The texts of the context menu shown (Mono's ToolStripManager keeps each ToolStrip); the one named chosen, then the menu closed.</summary>
        private static List<string> Choose(string text)
        {
            ContextMenuStrip menu = ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                .Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
            menu.Close();
            return menu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text).ToList();
        }

        [Fact]
        public void MainWindow_RightClicksAndDoubleClicksReachTheLayout()
        {
            MainWindow();
            portal.ExecuteRibbonCommand("addtodesktop(2, kindid=61&rootid=30&layoutid=6330)");
            MenuObject item = portal.GetMainMenuItems().Single(m => m.ParentId == -2);
            TreeView tree = portal.DesktopNavigation.Tree;
            TreeNode node = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Bureaublad").Nodes[0];

            // a Bureaublad item's menu: opened ([&item]), then pinned (the item right-clicked)
            Click(tree, node.Bounds, true);
            Assert.Equal(new[] { "Open", "Open bovenaan", "Ruim op", "Zet vast (pin)", "Als apart", "Ook apart" }, Choose("Open"));
            Assert.Equal(item.UniqueId, portal.Tag);
            Click(tree, node.Bounds, true);
            Choose("Zet vast (pin)");
            Assert.True(item.IsPinned);

            // a cell's menu: the rows holding its value, the cursor on the row clicked
            var grid = Assert.IsType<WorkGridControl>(portal.GetMainControl("cc"));
            string jan = grid.Grid.Rows[1].Cells["id1"].Value.ToString();
            Click(grid.Grid, grid.Grid.GetCellDisplayRectangle(grid.Grid.Columns["naam"].Index, 1, false), true);
            Assert.Contains("Kopieer", Choose("In filter 'naam'"));
            Assert.Equal(new[] { "Jan", "Jansen" }, Enumerable.Range(0, grid.Count).Select(r => grid.Grid.Rows[r].Cells["naam"].Value));
            Assert.Equal(jan, grid.FocusedKey);

            // a double click on a cell runs its field's instruction (OnCelDoubleClick)
            Click(grid.Grid, grid.Grid.GetCellDisplayRectangle(grid.Grid.Columns["naam"].Index, 1, false), false, true);
            Assert.Equal("Jansen", VelraVexSession.Instance.GetRegisteredDictionary("var0").GetAs<string>("dubbel"));

            // a value with an apostrophe filters on itself
            grid.FilterString = "";
            Click(grid.Grid, grid.Grid.GetCellDisplayRectangle(grid.Grid.Columns["naam"].Index, 3, false), true);
            Choose("In filter 'naam'");
            Assert.Equal(new[] { "D'Ancona" }, Enumerable.Range(0, grid.Count).Select(r => grid.Grid.Rows[r].Cells["naam"].Value));

            // the rows to the clipboard as PDF: its file holds the export's bytes as they are
            string clips = Path.Combine(Path.GetTempPath(), "desktopmenutests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(clips);
            VelraVexSession.Instance.ClipboardMap = clips;
            portal.ExecuteRibbonCommand("Grid2Clipboard(0, 4)");
            var export = new MemoryStream();
            grid.ExportToStream(export, _selraLio.Enums.TextFormat.Pdf);
            Assert.Equal(export.ToArray(), File.ReadAllBytes(Directory.GetFiles(clips, "Grid_*.pdf").Single()));

            // "Ruim op" of another item right-clicked removes it, opens none and leaves the item that is open open
            portal.ExecuteRibbonCommand("addtodesktop(2, kindid=61&rootid=31&layoutid=6330)");
            portal.ExecuteRibbonCommand("addtodesktop(2, kindid=61&rootid=32&layoutid=6330)");
            TreeNodeCollection items = node.Parent.Nodes;
            Click(tree, items[1].Bounds, true);
            Choose("Ruim op");
            Assert.Equal(2, items.Count);
            Assert.Equal(item.UniqueId, portal.Tag);

            // the drill-down of a cell (its user action 6337) puts the client's list on the desktop
            grid.FilterString = "";
            Click(grid.Grid, grid.Grid.GetCellDisplayRectangle(grid.Grid.Columns["naam"].Index, 1, false), true);
            Choose("Klant Jan");
            Assert.Contains(portal.GetMainMenuItems(), m => m.Name == "Klantenlijst Jan");
        }
    }
}
