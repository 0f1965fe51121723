using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        /// (6310), its page "Klant" (6311) showing the form of table dtklant (6301), and the page's
        /// button "Markeer" (6312), joined to its main window as the start joins them.
        /// </summary>
        private void MainWindow()
        {
            Sql("create table if not exists dtregel (tekst varchar(100))",
                "delete from dtregel",
                "insert into a4tiepe (tiepeid, sqlserver) values (913, 'int'), (800, 'varchar(100)'), (902, 'decimal(18,2)') on conflict (tiepeid) do nothing",
                "delete from a8veld where tabelid = 6301",
                "delete from a8tabel where tabelid = 6301",
                "insert into a8tabel (tabelid, tabel, sleutel, \"database\", nieuwprefix) values (6301, 'dtklant', 'klantid', 'data', 'e klant')",
                @"insert into a8veld (tabelid, veld, veldnaam, volgnummer, rubriekid, pendingid, proef) values
                    (6301, 'klantid', 'Klant', 1, 913, 0, ''), (6301, 'naam', 'Naam', 2, 800, 0, ''), (6301, 'saldo', 'Saldo', 3, 902, 0, '')",
                "delete from islayout where layoutid between 6310 and 6319",
                @"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, inhoud, specificatie, handelingid) values
                    (6310, 0, 40, 1, 'Klantenbureau', null, 'klantenbureau', 0),
                    (6311, 6310, 56, 1, 'Klant', 'tableid=6301', null, 0),
                    (6312, 6311, 48, 1, 'Markeer', 'SqlExecuteAction(""insert into dtregel (tekst) values (''gemarkeerd'')"")', null, 0)");

            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.Environment = "desktoptests";
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            instance.UserId = 6390;
            instance.ShortName = "DT";
            instance.CurrentCollaboration[0] = new Focus { FocusList = new List<int> { 6390 }, FocusIds = "6390", MailAccountIds = "" };
            instance.ReloadDataDictionary();
            instance.ReLoadISlayout();

            // the session's utilities are the program's (the ribbon takes its colours from them)
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            portal = new Portal(instance);
            Program.Join(portal, sqlBase, instance, utility, true);
            portal.Show();
        }

        [Fact]
        public void MainWindow_ShowsTheScreenOfTheChosenMenuItem()
        {
            MainWindow();
            TreeNode bureau = portal.DesktopNavigation.Tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Bureau DT");
            TreeNode application = bureau.Nodes.Cast<TreeNode>().Single(n => n.Text == "Klantenbureau");

            portal.DesktopNavigation.Tree.SelectedNode = application;

            Assert.Equal(new[] { "Klant" }, portal.TabNavigation.ContentList.Select(m => m.Name));
            var screen = Assert.IsType<FormView>(portal.GetMainControl("cc"));
            Assert.Equal("dtklant", screen.Screen.FormName);
            Assert.Equal(new[] { "naam", "saldo" }, screen.AllControls.Keys);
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
    }
}
