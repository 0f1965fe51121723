using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using _ixsaZo;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _zalvitor;
using Xunit;

namespace Tests.desktop
{
    /// <summary>
    /// The desktop's start behind its licence step: the session as SystemDefaults leaves it with a
    /// valid licence, then the steps of desktop/Program.cs (RegisterSystemVerbs, ComSystemDefaults,
    /// LoginByUserName, UserSettings, Program.Join) for user 6391, with two dossiers of his own
    /// (the first of client 6391), one of user 6392, mail accounts, a help row and a file format.
    /// </summary>
    public class DesktopLoginTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private Portal portal;

        public void Dispose()
        {
            portal?.Dispose();
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        [Fact]
        public void Login_LoadsTheUsersDossiersRelationsAndFocus()
        {
            Sql("delete from ilgebruiker where gebruikerid in (6391, 6392) or aanmeldnaam = 'dtlogin'",
                "delete from ilaangemeld where gebruikerid in (6391, 6392)",
                "insert into ilgebruiker (gebruikerid, gebruiker, aanmeldnaam, afkorting, focusids) values (6391, 'Login', 'dtlogin', 'DL', '6391,6392'), (6392, 'Collega', 'dtcollega', 'DC', null)",
                "delete from dossier where dossierid between 639101 and 639109",
                "insert into dossier (dossierid, dossier, klantid, beheerderid) values (639101, 'Jansen', 6391, 6391), (639102, 'Pietersen', 0, 6391), (639103, 'Klaassen', 0, 6392)",
                "delete from rlatie where relatieid = 6391",
                "insert into rlatie (relatieid, relatie, officielenaam, aardid) values (6391, 'Jansen', 'J. Jansen', 0)",
                "delete from ilmail where mailaccountid between 6391 and 6393",
                "delete from ilmailaccount where mailaccountid between 6391 and 6393",
                // a shared account of the colleague, his own (kind 2) one, and the user's own one
                "insert into ilmailaccount (mailaccountid, soortid) values (6391, 0), (6392, 2), (6393, 2)",
                "insert into ilmail (mailaccountid, gebruikerid) values (6391, 6392), (6392, 6392), (6393, 6391)",
                "delete from ishelp where helpid = 6391",
                "insert into ishelp (helpid, layoutids, volgnummer) values (6391, '6310,6311', 1)",
                "delete from bestandsformaten where extensie = 'dtl'",
                "insert into bestandsformaten (extensie, soort, inhoud) values ('dtl', 3, 'tekst')");

            // the session as SystemDefaults leaves it with a valid licence (its own environment: the eval
            // classes are kept per environment)
            string database = (string)new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString }["database"];
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase);
            sqlBase.Instance = instance;
            foreach (string name in new[] { "settings", "systemverbs", "usersettings", "var0", "kennis0" })
                instance.SetRegisteredDictionary(name, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
            instance.Environment = "desktoplogin" + Guid.NewGuid().ToString("N");
            instance.DesignDb = instance.DataDb = instance.InternDb = database + ".dbo.";
            instance.DesignCatalog = instance.DataCatalog = database;
            instance.LicenceDb = "ontwikkeling.dbo.";
            instance.VelravexId = 4711;
            instance.SystemDictionary.Set("licencestatus", "");
            instance.SystemDictionary.Set("altijdinloggen", "");
            instance.SystemDictionary.Set("within2work", 0);
            instance.SystemDictionary.Set("workdate", instance.WorkDate);
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            sqlBase.Utility = utility;
            var initialization = new Initialization(sqlBase, instance, utility, null);

            initialization.RegisterSystemVerbs();
            initialization.ComSystemDefaults();
            portal = new Portal(instance);
            int userId = initialization.LoginByUserName("dtlogin", true, portal.Handle.ToInt32(), out string refusal);
            Assert.Equal((6391, ""), (userId, refusal));
            initialization.UserSettings(userId);
            // the event hub new, as in a process of its own (see DesktopTests.MainWindow)
            typeof(VelraVexHandler).GetField("theVelravexHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            VelraVexLayout layout = Program.Join(portal, sqlBase, instance, utility, true);

            Assert.Equal(new[] { "1~Eigen Jansen", "1~Eigen Pietersen", "3&Anderen Klaassen" },
                instance.Dossiers.Where(d => d.dossierid / 100 == 6391).Select(d => d.afstand + " " + d.dossier).OrderBy(d => d, StringComparer.Ordinal));
            Assert.Equal("Jansen", instance.Dossiers.Single(d => d.dossierid == 639101).klant);
            Assert.Equal(("J. Jansen", "persoon"), instance.Relations.Where(r => r.relatieid == 6391).Select(r => (r.officielenaam, r.aard)).Single());
            Assert.Equal(new[] { 6310, 6311 }, instance.IsHelpIds.Single(h => h.HelpId == 6391).IdList);
            Assert.Equal(3, instance.FileExtensions.Single(f => f.Extension == "dtl").Kind);
            Focus focus = instance.CurrentCollaboration[0];
            Assert.Equal(("6391,6392", 2, true), (focus.FocusIds, focus.FocusStatus, focus.HasDossiers));
            Assert.Equal(new[] { "6391", "6393" }, focus.MailAccountIds.Split(',').OrderBy(s => s));

            // the layout's "createmytables" makes the user's temp tables again, each time
            Sql("update dossier set dossier = 'Pieters' where dossierid = 639102");
            for (int i = 0; i < 2; i++)
            {
                Assert.True(layout.ProcessCommand("createmytables()", out string errors), errors);
                Assert.Equal("Pieters", sqlBase.RetrieveScalar<string>("select dossier from #dossiers where dossierid = 639102", ""));
            }

            // with no focus list the user's own dossiers still load
            instance.UserDictionary.Set("focus.allids", "");
            instance.ReloadDossiers(false);
            Assert.Equal("1~Eigen", instance.Dossiers.Single(d => d.dossierid == 639101).afstand);
        }
    }
}
