using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _ixsaZo.Helpers;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;
using _selraLio.Interfaces;
using Xunit;

namespace Tests.ixsaZo
{
    /// <summary>
    /// VelraVexLayout over the design tables of the test database, in a session joined as 010
    /// Installation.Initialize joins it: EvalManager, VelraVexLayout and VelraVexHandler.
    /// </summary>
    public class LayoutTests
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly VelraVexSession instance;
        private readonly VelraVexLayout layout;

        public LayoutTests()
        {
            instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            // eval class instances are cached per destination and environment
            instance.Environment = "layouttests";
            instance.Parents[0] = null;
            // one database holds design, data and intern tables
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            Utilities utility = Utilities.CreateInstance(sqlBase, instance, true);
            IEvalManager evalManager = new EvalManager(sqlBase, VelraVexHandler.Instance, instance, utility);
            layout = new VelraVexLayout(new Point(1400, 30), 800, 800, sqlBase, evalManager, VelraVexHandler.Instance, instance, utility);
            evalManager.VelravexLayout = layout;
            evalManager.AnalyseAllEvalClasses();

            sqlBase.ExecuteQuery("create table if not exists ltregel (tekst varchar(100))");
            sqlBase.ExecuteQuery("delete from ltregel");
        }

        private List<string> Rows() => sqlBase.RetrieveData("select tekst from ltregel").Select(r => r.GetAs<string>("tekst")).ToList();

        [Fact]
        public void LoadFormTableDefinitions_BuildsTheFormAndItsScriptsFromTheDataDictionary()
        {
            sqlBase.ExecuteQuery("insert into a4tiepe (tiepeid, sqlserver) values (913, 'int'), (800, 'varchar(100)'), (902, 'decimal(18,2)'), (300, 'int') on conflict (tiepeid) do nothing");
            sqlBase.ExecuteQuery("delete from a8veld where tabelid = 6201");
            sqlBase.ExecuteQuery("delete from a8tabel where tabelid = 6201");
            sqlBase.ExecuteQuery("delete from isscript where betreftid = 4 and bijid = 6201");
            sqlBase.ExecuteQuery("insert into a8tabel (tabelid, tabel, sleutel, \"database\", nieuwprefix) values (6201, 'ltklant', 'klantid', 'data', 'e klant')");
            sqlBase.ExecuteQuery(@"insert into a8veld (tabelid, veld, veldnaam, volgnummer, rubriekid, pendingid, proef, standaardwaarde, tekstna) values
                (6201, 'klantid', 'Klant', 1, 913, 0, '', null, null),
                (6201, 'naam', 'Naam', 2, 800, 0, '5', null, null),
                (6201, 'saldo', 'Saldo', 3, 902, 0, '', null, 'euro'),
                (6201, 'aantal', 'Aantal', 4, 300, 0, '', null, null),
                (6201, 'code', 'Code', 5, 800, 12, '', 'K1', null)");
            // a script of the design database takes the place of the default one
            sqlBase.ExecuteQuery("insert into isscript (betreftid, bijid, eventid, script) values (4, 6201, 65, 'update ltklant set actief = 0 where klantid = [&id]')");
            instance.ReloadDataDictionary();

            ScreenDetailsData screen = layout.LoadFormTableDefinitions(0, "cc", 6201);

            Assert.Equal("ltklant", screen.FormName);
            // the key is no field on the form, the hidden code is only a value; a text after the field is a component of its own
            Assert.Equal(new[] { "naam", "saldo", "tekstnasaldo", "aantal" }, screen.FormComponents.Select(c => c.Identification));
            Assert.Equal("varchar(100)", screen.FormComponents[0].FieldType);
            Assert.Equal("''", screen.FormComponents[0].Default);
            Assert.Equal("'K1'", screen.ScreenData["code"]);
            string Script(ScriptEvents e) => screen.FormScripts.Single(s => s.EventId == e).Script;
            Assert.Equal("VAR id=insert into ltklant ([naam], [saldo], [aantal], [code])  output inserted.klantid  values ([&naam.quote],[&saldo.quote],[&aantal],'K1')", Script(ScriptEvents.DataButtonSave));
            Assert.Equal("UPDATE ltklant SET [naam] = [&naam.quote], [saldo] = [&saldo.quote], [aantal] = [&aantal], [code]='K1' WHERE klantid = [&id]", Script(ScriptEvents.DataButtonModify));
            Assert.Equal("Bewerk klant #[&id]", Script(ScriptEvents.DataButtonEdit));
            Assert.Equal("update ltklant set actief = 0 where klantid = [&id]", Script(ScriptEvents.DataButtonDelete));
        }

        [Fact]
        public void ProcessCommand_RunsAVariableQueryAndCallsTheEvalMethodWithIt()
        {
            bool done = layout.ProcessCommand("VAR n = select count(*) from ltregel;\r\nSqlExecuteAction(\"insert into ltregel (tekst) values ('regel [&n]')\")", out string errors);

            Assert.True(done, errors);
            Assert.Equal(new[] { "regel 0" }, Rows());
        }

        [Fact]
        public void ProcessCommand_RunsTheElseLinesWhenTheIfLineFails()
        {
            // the lines of a script end in ";" and a new line
            string script = "VAR n = select count(*) from ltregel;\r\n"
                + "if eval(\"[&n] > 0\");\r\n"
                + "SqlExecuteAction(\"insert into ltregel (tekst) values ('vol')\");\r\n"
                + "else;\r\n"
                + "SqlExecuteAction(\"insert into ltregel (tekst) values ('leeg')\");\r\n"
                + "endif";

            layout.ProcessCommand(script, out _);
            layout.ProcessCommand(script, out _);

            Assert.Equal(new[] { "leeg", "vol" }, Rows());
        }

        [Fact]
        public void ProcessCommand_StopsAtTheFirstFailingLineAndReportsIt()
        {
            bool done = layout.ProcessCommand("update ltregel set bestaatniet = 1;\r\nSqlExecuteAction(\"insert into ltregel (tekst) values ('na de fout')\")", out string errors);

            Assert.False(done);
            Assert.StartsWith("#1: ", errors);
            Assert.Empty(Rows());
        }

        [Fact]
        public void DetermineCommand_TakesACommandWithOnlyTrailingSpacesAsTheCommandWithoutAnOption()
        {
            instance.Command = "Dossier  ";

            CommandEnum found = layout.DetermineCommand(out string command, out string option);

            Assert.Equal(CommandEnum.Dossier, found);
            Assert.Equal("dossier", command);
            Assert.Equal("", option);
        }

        [Fact]
        public void CreateButtonMenu_ShowsTheButtonsOfTheLayoutThatAreAllowed()
        {
            sqlBase.ExecuteQuery("delete from islayout where layoutid between 6210 and 6219");
            sqlBase.ExecuteQuery("delete from ilcertificaat where gebruikerid = 6290");
            sqlBase.ExecuteQuery("delete from a5handeling where handelingid in (6291, 6292)");
            sqlBase.ExecuteQuery("insert into a5handeling (handelingid, handeling, certificaat) values (6291, 'herberekenen', 'ltboekhouder'), (6292, 'afsluiten', 'ltdirectie')");
            sqlBase.ExecuteQuery("insert into ilcertificaat (gebruikerid, certificaat) values (6290, 'ltboekhouder')");
            sqlBase.ExecuteQuery(@"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, tonenals, inhoud, handelingid) values
                (6210, 0, 56, 1, 'Klanten', null, null, 0),
                (6211, 6210, 48, 1, 'Herbereken', null, 'herbereken()', 6291),
                (6212, 6210, 48, 2, 'Afsluiten', null, 'afsluiten()', 6292),
                (6213, 6210, 48, 3, 'Alleen met rijen', '[&rowcount] > 0', 'tel()', 0),
                (6214, 6210, 7, 4, 'Wijzig klant', null, 'tableid=6201&hidden=false', 0)");
            instance.UserId = 6290;
            instance.ReLoadISlayout();
            var info = new VelraVexInfo { hWnd = 0, Panel = "cc", LayoutId = 6210, TabMenuLayoutId = 6210 };
            Dictionary<string, object> variables = instance.GetRegisteredDictionary("var0");

            variables["rowcount"] = 0;
            List<MenuObject> withoutRows = layout.CreateButtonMenu(6210, 0, info);
            variables["rowcount"] = 3;
            List<MenuObject> withRows = layout.CreateButtonMenu(6210, 0, info);

            // "Afsluiten" needs an action the user's certificates do not give
            Assert.Equal(new[] { "Herbereken" }, withoutRows.Select(m => m.Name));
            Assert.Equal(new[] { "Herbereken", "Alleen met rijen", "Wijzig klant" }, withRows.Select(m => m.Name));
            Assert.Equal("SetBeheerForm(\"tableid=6201&hidden=false&id=[&cursorid]&operation=1\")", ((MenuAction)withRows[2].Action).Content);
            // the edit screen of the panel
            Assert.Equal(6214, variables.GetAs<int>("cceditlayoutid"));
        }
    }
}
