using System;
using System.Collections.Generic;
using System.Data.Common;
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
    /// The zalviTor desktop: its start on a config and ini made here, which ends at the licence
    /// refusal; and behind that check the pieces after it, driven from here: the main window of a
    /// user built from layout tables in the test database, a menu item chosen and its screen shown.
    /// </summary>
    public class DesktopTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "desktopTests" + Guid.NewGuid().ToString("N"));
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private Portal portal;
        private VelraVexLayout layout;

        public DesktopTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            portal?.Dispose();
            Directory.Delete(folder, true);
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                sqlBase.ExecuteQuery(statement, out string error);
                Assert.True(string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        [Fact]
        public void Start_EndsAtTheLicenceRefusal()
        {
            var connection = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString };
            Directory.CreateDirectory(Path.Combine(folder, "archief"));
            Directory.CreateDirectory(Path.Combine(folder, "berichten"));
            File.WriteAllText(Path.Combine(folder, "zalvitor.config"), $"omgeving=test\nklembord=\nini={folder}\n");
            File.WriteAllText(Path.Combine(folder, "zalvitor.ini"),
                $"[test]\nsqlserver={connection["server"]}\ndatabase={connection["database"]}\nsysteemdatabase={connection["database"]}\nintern={connection["database"]}.dbo.\n" +
                $"archief={Path.Combine(folder, "archief")}\nberichten={Path.Combine(folder, "berichten")}\n[Omgevingen]\ntest=Test\n");
            // the installation's id, and the system account as one of its users (logged in nowhere else)
            Sql("insert into a1database (databaseid, zworkid) values (1, 4711) on conflict (databaseid) do update set zworkid = excluded.zworkid",
                $"delete from ilaangemeld where aanmeldnaam = {Environment.UserName.Quote()}",
                $"insert into ilgebruiker (gebruiker, aanmeldnaam, afkorting) select 'dtbeheer', {Environment.UserName.Quote()}, 'DB' where not exists (select 1 from ilgebruiker where aanmeldnaam = {Environment.UserName.Quote()})");

            portal = Program.Start(new[] { "configfile=" + Path.Combine(folder, "zalvitor.config") }, out string refusal);

            Assert.Null(portal);
            Assert.StartsWith($"Ongeldige systeemlicentie voor: ontwikkeling op {connection["server"]} versie ", refusal);
        }

        /// <summary>
        /// A logged-in session of user 6390 (short name DT) with an application "Klantenbureau"
        /// (6310): its page "Klant" (6311) shows the form of table 6301 (dogrid, the rows of the
        /// grids of the dossier models), with the page's button "Markeer" (6312); its page
        /// "Overzicht" (6314) the rows of grid 6305, three of them, whose fields are the table's naam
        /// (t1) and aantal (l1), with the button "Wijzig" (6315) that edits the row chosen in the
        /// table's form. Joined to its main window as the start joins them.
        /// </summary>
        private void MainWindow()
        {
            Sql("create table if not exists dtregel (tekst varchar(100))",
                "delete from dtregel",
                "alter table dogrid add column if not exists t1 varchar(100)",
                "delete from dogrid where gridid = 6305",
                "insert into dogrid (gridid, regel, t1, l1) values (6305, 1, 'Jansen', 1), (6305, 1, 'Pietersen', 2), (6305, 1, 'Klaassen', 3)",
                "insert into a4tiepe (tiepeid, sqlserver) values (913, 'int'), (800, 'varchar(100)'), (300, 'int') on conflict (tiepeid) do nothing",
                "delete from a8veld where tabelid = 6301",
                "delete from a8tabel where tabelid = 6301",
                "insert into a8tabel (tabelid, tabel, sleutel, \"database\", nieuwprefix) values (6301, 'dogrid', 'dogid', 'data', 'e klant')",
                @"insert into a8veld (veldid, tabelid, veld, veldnaam, volgnummer, rubriekid, pendingid, proef, standaardwaarde) values
                    (6321, 6301, 'dogid', 'Klant', 1, 913, 0, '', null), (6322, 6301, 't1', 'Naam', 2, 800, 0, '', null), (6323, 6301, 'l1', 'Aantal', 3, 300, 0, '', null),
                    (6324, 6301, 'gridid', 'Grid', 4, 300, 10, '', '6305'), (6325, 6301, 'regel', 'Regel', 5, 300, 10, '', '1')",
                "delete from a9modelveld where gridid = 6305",
                @"insert into a9modelveld (modelveldid, modelid, gridid, veldid, tiepeid, regel, volgnummer, identificatie, label) values
                    (6306, 0, 6305, 6322, 800, 1, 1, 'naam', 'Naam'), (6307, 0, 6305, 6323, 300, 1, 2, 'aantal', 'Aantal')",
                "delete from islayout where layoutid between 6310 and 6319",
                @"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, inhoud, specificatie, handelingid) values
                    (6310, 0, 40, 1, 'Klantenbureau', null, 'klantenbureau', 0),
                    (6311, 6310, 56, 1, 'Klant', 'tableid=6301', null, 0),
                    (6312, 6311, 48, 1, 'Markeer', 'SqlExecuteAction(""insert into dtregel (tekst) values (''gemarkeerd'')"")', null, 0),
                    (6314, 6310, 56, 2, 'Overzicht', 'gridid=6305', null, 0),
                    (6315, 6314, 7, 1, 'Wijzig', 'tableid=6301&hidden=false', null, 0)");

            layout = Open(sqlBase, "desktoptests", 6390, "DT", out portal);
        }

        /// <summary>
        /// The session of the program (VelraVexSession.Instance) as the start leaves it after the login,
        /// of a user with his own focus, and its main window (shown), joined as the start joins them.
        /// </summary>
        internal static VelraVexLayout Open(SqlBase sqlBase, string environment, int userId, string shortName, out Portal portal, Action<VelraVexSession> loggedIn = null)
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase);
            sqlBase.Instance = instance;
            // the eval classes' instances are kept per destination and environment: one of this window's own
            instance.Environment = environment + Guid.NewGuid().ToString("N");
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            instance.UserId = userId;
            instance.ShortName = shortName;
            instance.CurrentCollaboration[0] = new Focus { FocusList = new List<int> { userId }, FocusIds = userId.ToString(), MailAccountIds = "" };
            instance.ReloadDataDictionary();
            instance.ReLoadISlayout();
            loggedIn?.Invoke(instance);

            // the session's utilities are the program's (the ribbon takes its colours from them)
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            portal = new Portal(instance);
            // the event hub (VelraVexHandler.Instance) new, as in a process of its own: the layouts of the
            // tests before (2Serve's too) stay subscribed to the one they were given
            typeof(VelraVexHandler).GetField("theVelravexHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            VelraVexLayout layout = Program.Join(portal, sqlBase, instance, utility, true);
            portal.Show();
            return layout;
        }

        [Fact]
        public void MainWindow_ShowsTheScreenOfTheChosenMenuItem()
        {
            MainWindow();
            TreeNode bureau = portal.DesktopNavigation.Tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Bureau DT");
            TreeNode application = bureau.Nodes.Cast<TreeNode>().Single(n => n.Text == "Klantenbureau");

            portal.DesktopNavigation.Tree.SelectedNode = application;

            Assert.Equal(new[] { "Klant", "Overzicht" }, portal.TabNavigation.ContentList.Select(m => m.Name));
            var screen = Assert.IsType<FormView>(portal.GetMainControl("cc"));
            Assert.Equal("dogrid", screen.Screen.FormName);
            Assert.Equal(new[] { "t1", "l1" }, screen.AllControls.Keys);
            Assert.Same(portal, screen.FindForm());
            Assert.Equal(new[] { "Markeer" }, portal.ButtonBar.Items.Cast<ToolStripItem>().Select(b => b.Text));
        }

        [Fact]
        public void MainWindow_RunsTheCommandOfTheButtonClicked()
        {
            MainWindow();
            portal.GotoMainMenu("klantenbureau", false);

            portal.ButtonBar.Items[0].PerformClick();

            Assert.Equal(new[] { "gemarkeerd" }, sqlBase.RetrieveData("select tekst from dtregel").Select(r => r.GetAs<string>("tekst")));
        }

        private List<Dictionary<string, object>> GridRows() => sqlBase.RetrieveData("select dogid, t1, l1 from dogrid where gridid = 6305 order by dogid");

        /// <summary>The main window at the grid's page, with the row of the given name chosen as a user chooses it.</summary>
        private WorkGridControl ChooseRow(string name)
        {
            portal.GotoMainMenu("klantenbureau", false);
            portal.GotoTabMenu("Overzicht");
            var grid = Assert.IsType<WorkGridControl>(portal.GetMainControl("cc"));
            grid.Grid.Focus();
            grid.GotoRow(Enumerable.Range(0, grid.Count).Single(r => (string)grid.Grid.Rows[r].Cells["naam"].Value == name));
            // the layout takes the row chosen a moment later (a timer), as the user's clicks come in
            Dictionary<string, object> variables = VelraVexSession.Instance.GetRegisteredDictionary("var0");
            for (DateTime until = DateTime.Now.AddSeconds(10); variables.GetAs("cursorid", 0) == 0 && DateTime.Now < until; System.Threading.Thread.Sleep(10))
                Application.DoEvents();
            return grid;
        }

        [Fact]
        public void MainWindow_ShowsTheRowsOfAGridAndStoresTheRecordOfTheRowChosen()
        {
            MainWindow();
            List<Dictionary<string, object>> rows = GridRows();

            WorkGridControl grid = ChooseRow("Pietersen");
            Assert.Equal(new[] { "Jansen", "Pietersen", "Klaassen" }, Enumerable.Range(0, grid.Count).Select(r => grid.Grid.Rows[r].Cells["naam"].Value));
            Assert.Equal(rows[1]["dogid"], VelraVexSession.Instance.GetRegisteredDictionary("var0")["cursorid"]);

            portal.GotoTabMenu("Klant");
            var form = Assert.IsType<FormView>(portal.GetMainControl("cc"));
            Assert.Equal(new[] { "Pietersen", "2" }, new[] { form.AllControls["t1"].Text, form.AllControls["l1"].Text });
            form.AllControls["t1"].Text = "Pieters";
            form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();
            Assert.Equal("Pieters", GridRows()[1]["t1"]);

            // the new-record button bears the table's caption
            form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Nieuwe klant").PerformClick();
            Assert.Equal(new[] { "", "" }, new[] { form.AllControls["t1"].Text, form.AllControls["l1"].Text });
            form.AllControls["t1"].Text = "Willems";
            form.AllControls["l1"].Text = "4";
            form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();

            Dictionary<string, object> added = GridRows().Last();
            Assert.Equal(new object[] { "Willems", 4 }, new[] { added["t1"], added["l1"] });
            Assert.Equal(added["dogid"].ToString(), form.Key);
        }

        [Fact]
        public void MainWindow_DeletesTheRecordOfTheRowChosen()
        {
            MainWindow();
            ChooseRow("Klaassen");
            portal.GotoTabMenu("Klant");
            var form = Assert.IsType<FormView>(portal.GetMainControl("cc"));

            form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Verwijder").PerformClick();

            Assert.Equal(new[] { "Jansen", "Pietersen" }, GridRows().Select(r => r["t1"]));
            portal.GotoTabMenu("Overzicht");
            Assert.Equal(2, Assert.IsType<WorkGridControl>(portal.GetMainControl("cc")).Count);
        }

        [Fact]
        public void MainWindow_EditsTheRowChosenInAManagementForm()
        {
            MainWindow();
            ChooseRow("Jansen");

            // SetBeheerForm("tableid=6301&hidden=false&id=[&cursorid]&operation=1")
            portal.ButtonBar.Items.Cast<ToolStripItem>().Single(b => b.Text == "Wijzig").PerformClick();

            var form = Assert.IsType<ManagementForm>(VelraVexSession.Instance.ManagementForms.Values.Single());
            FormView record = form.Controls.OfType<FormView>().Single();
            Assert.Equal($"Bewerk klant #{GridRows()[0]["dogid"]}", form.Text);
            Assert.Equal("Jansen", record.AllControls["t1"].Text);
            record.AllControls["t1"].Text = "Janssen";
            record.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();
            Assert.Equal("Janssen", GridRows()[0]["t1"]);
            form.Close();
        }

        /// <summary>A choice of the session's context menus (VelraVexLayout.CreateDesktopMenu), as a click on it runs it.</summary>
        private void ClickContextMenu(int menuId, string text) =>
            layout.HandleContextMenuClickAction(0, new ToolStripMenuItem { Tag = VelraVexSession.Instance.ContextMenuItems.Single(c => c.MenuId == menuId && c.Text == text) }, EventArgs.Empty);

        [Fact]
        public void MainWindow_AddsOpensAndRemovesADesktopItem()
        {
            MainWindow();
            TreeNode bureaublad = portal.DesktopNavigation.Tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Bureaublad");

            // as the ribbon runs an item's command
            portal.ExecuteRibbonCommand("addtodesktop(2, kindid=61&rootid=30&layoutid=6310)");
            MenuObject item = portal.GetMainMenuItems().Single(m => m.ParentId == -2);
            Assert.Equal(new[] { "Klantenbureau 30" }, bureaublad.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // the item chosen in the desktop menu, its context menu's "Open" and then "Ruim op"
            portal.SelectDeskTopMenuItem = item;
            ClickContextMenu(-10, "Open");
            Assert.Equal(item.UniqueId, portal.Tag);
            Assert.Equal(30, VelraVexSession.Instance.GetRegisteredDictionary("var0")["rootid"]);
            Assert.Equal(new[] { "Klant", "Overzicht" }, portal.TabNavigation.ContentList.Select(m => m.Name));
            ClickContextMenu(-20, "Ruim op");

            Assert.Empty(bureaublad.Nodes);
            Assert.DoesNotContain(item, portal.GetMainMenuItems());
        }

        [Fact]
        public void MainWindow_AddsAPaperClipToARowAndTakesItOff()
        {
            MainWindow();
            Sql("update dmdocument set koppelid = 0 where koppelid = 6399");
            // the archive folder, as the start takes it from the ini
            VelraVexSession.Instance.SystemDictionary.Set("archiefmap", folder);
            string clip = Path.Combine(folder, "clip.txt");
            File.WriteAllText(clip, "inhoud van de clip");

            // the actions of the grid's context menu (VelraVexLayout.ZoomMenu.cs): a clipboard entry on row 6399, then "Wis paperclip"
            Assert.True(layout.ProcessCommand($"addpaperclip(0, 'cc', {clip}, 'koppelid=6399&klembordid=1')", out string errors), errors);
            var document = sqlBase.RetrieveData("select d.docid, b.referentie from dmdocument d inner join dmbestand b on b.bestandid = d.bestandid where d.koppelid = 6399").Single();
            Assert.Equal("clip", document["referentie"]);
            Assert.True(layout.ProcessCommand("removepaperclip(0,'cc',d,'6399')", out errors), errors);
            Assert.Empty(sqlBase.RetrieveData("select docid from dmdocument where koppelid = 6399"));
        }
    }
}
