using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _zalvitor;
using Xunit;

namespace Tests.priviVel
{
    /// <summary>
    /// 006's maintenance methods as a layout button runs them (ProcessCommand), in a session joined
    /// as the desktop's start joins it, whose data and design database is the test database.
    /// </summary>
    public class MaintenanceCommandsTests : IDisposable
    {
        // the eval manager keeps an eval class per environment: each test has its own
        private static int sessions;
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string database = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString }["database"].ToString();
        private readonly VelraVexSession instance;
        private readonly Portal portal;
        private readonly VelraVexLayout layout;

        public MaintenanceCommandsTests()
        {
            instance = VelraVexSession.CreateInstance(sqlBase);
            sqlBase.Instance = instance;
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            sqlBase.Utility = utility;
            instance.Environment = "maintenancecommands" + ++sessions;
            instance.DesignDb = instance.DataDb = instance.InternDb = database + ".dbo.";
            instance.DesignCatalog = instance.DataCatalog = database;
            instance.UserId = 1;
            instance.CurrentCollaboration[0] = new Focus { FocusList = new List<int> { 1 }, FocusIds = "1", MailAccountIds = "" };
            instance.ReloadDataDictionary();
            instance.ReLoadISlayout();
            portal = new Portal(instance);
            layout = Program.Join(portal, sqlBase, instance, utility, true);
        }

        public void Dispose() => portal.Dispose();

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                sqlBase.ExecuteQuery(statement, out string error);
                Assert.True(string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private void Command(string command) => Assert.True(layout.ProcessCommand(command, out string errors), errors);

        [Fact]
        public void MaintainViews_ReplacesTheViewByItsDefinition()
        {
            Sql("drop view if exists mcactief", "drop table if exists mcklant",
                "create table mcklant (naam varchar(40), actief int)",
                "insert into mcklant values ('Jansen', 1), ('Pietersen', 0)",
                // the view as an older definition left it
                "create view mcactief as select naam from mcklant");
            instance.ViewDefinitions = new List<ViewDefinition>
            {
                new ViewDefinition { ViewId = 7301, Name = "mcactief", Serie = 1, Database = "data", Source = "CREATE VIEW mcactief AS SELECT [naam], 'klant' as soort FROM mcklant WHERE actief = 1" },
            };

            // the window's variables tell whether to stop at an error
            Command("setdictionary(stoponerror, door);\r\nMaintainViews(create, 7301, progress=false)");

            Assert.Equal("Jansen klant", string.Join(", ", sqlBase.RetrieveData("select naam, soort from mcactief").Select(r => $"{r["naam"]} {r["soort"]}")));
        }

        [Fact]
        public void Bronnen2Kenmerken_StoresEachRowOfAListSourceUnderItsOwnName()
        {
            Sql("delete from dozkenmerk where dossierid = 7305", "delete from dossier where dossierid = 7305",
                "delete from a9faseringen where faseringid = 7305", "delete from a9model where modelid = 7305", "delete from inkenmerkbron where kenmerkbronid = 7305",
                "insert into a9model (modelid, groepid) values (7305, 10)",
                "insert into a9faseringen (faseringid, modelid, groepid) values (7305, 7305, 10)",
                "insert into dossier (dossierid, dossier, faseringid) values (7305, 'D-7305', 7305)",
                // form 1: each row is a name and its value
                "insert into inkenmerkbron (kenmerkbronid, modelid, bron, vormid, prefix) values (7305, 7305, 'select ''huur'' as soort, 2 as aantal union all select ''energie'', 3', 1, 'vast')");

            Command("Bronnen2Kenmerken(klanten)");

            Assert.Equal("vast-energie=3, vast-huur=2", string.Join(", ", sqlBase.RetrieveData("select kenmerk, inhoud from dozkenmerk where dossierid = 7305 order by kenmerk").Select(r => $"{r["kenmerk"]}={r["inhoud"]}")));
        }

        [Fact]
        public void ExecuteMaintenanceSql_AddsTheMissingColumnOfItsFieldDefinition()
        {
            Sql("drop table if exists mcrekening", "create table mcrekening (rekeningid int not null)", "insert into mcrekening values (1)");
            instance.TableDefinitions = new List<TableDefinition> { new TableDefinition { TableId = 7302, Table = "mcrekening", KeyField = "rekeningid", KeyType = 398, DataBase = "data", DbDbo = instance.DataDb } };
            instance.FieldDefinitions = new List<FieldDefinition>
            {
                new FieldDefinition { FieldId = 73021, TableId = 7302, Field = "rekeningid", Sequence = 1, SqlType = "INT", Validations = "" },
                new FieldDefinition { FieldId = 73022, TableId = 7302, Field = "soort", Sequence = 2, SqlType = "VARCHAR(10)", Validations = "5", Default = "betaal" },
            };

            // as RepairDefinition repairs a missing field
            Command("ExecuteMaintenanceSql(addcolumn, 7302, FieldId=73022)");

            Assert.Equal("betaal", sqlBase.RetrieveScalar<string>("select soort from mcrekening where rekeningid = 1"));
            // validation 5: not null
            sqlBase.ExecuteQuery("insert into mcrekening (rekeningid, soort) values (2, null)", out string error);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void MakeFunctions_RedefinesAFunctionThatExists()
        {
            Sql("drop function if exists mcdubbel(int)", "delete from a8function where functionid = 7304",
                "insert into a8function (functionid, \"function\", sqlserver, datadb, serie) values (7304, 'mcdubbel', 'CREATE FUNCTION mcdubbel(n int) RETURNS int AS ''select n * 2'' LANGUAGE sql', 1, 1)");
            Command("MakeFunctions(true, false, 7304)");
            Sql("update a8function set sqlserver = replace(sqlserver, '* 2', '* 3') where functionid = 7304");

            // the function exists: its definition becomes an ALTER
            Command("MakeFunctions(true, false, 7304)");

            Assert.Equal(12, sqlBase.RetrieveScalar<int>("select mcdubbel(4)"));
        }

        [Fact]
        public void MakeFunctions_AlsoMakesTheDesignFunctionsWhenTheDesignDatabaseIsAnother()
        {
            Sql("drop function if exists mcontwerp(int)", "delete from a8function where functionid = 7306",
                "insert into a8function (functionid, \"function\", sqlserver, datadb, designdb, serie) values (7306, 'mcontwerp', 'create function mcontwerp(n int) returns int as ''select n + 1'' language sql', 0, 1, 1)");
            instance.DataDb = "";

            Command("MakeFunctions(true, false, 7306)");

            Assert.Equal(5, sqlBase.RetrieveScalar<int>("select mcontwerp(4)"));
        }

        [Fact]
        public void ExecuteScripts_RunsTheTSqlScriptsThatItsQueryGives()
        {
            Sql("drop table if exists mcscript", "create table mcscript (script text)", "drop table if exists mcteller", "create table mcteller (n int)",
                "insert into mcteller values (1)", "insert into mcscript values ('update [mcteller] set [n] = (select top 1 [n] + 1 from [mcteller])')");

            Command("executescripts(\"select script from mcscript\")");

            Assert.Equal(2, sqlBase.RetrieveScalar<int>("select n from mcteller"));
        }

        [Fact]
        public void BackupAndRestore_BringBackTheRowsAndReadTheBackupsHeader()
        {
            string file = Path.Combine(Path.GetTempPath(), "mcbackup.bak");
            // RestoreDatabase logs in as the Windows account (the server's role of this machine's user)
            string login = "server=127.0.0.1,5432;Pooling=False;Integrated Security=SSPI;Database=";
            File.Delete(file);
            new SqlBase(login + "postgres").ExecuteQuery("drop database if exists mcherstel with (force)");
            Sql("drop table if exists mcbewaard",
                "create table mcbewaard (naam varchar(40))", "insert into mcbewaard values ('Jansen')",
                "delete from a7klantdatabase where databaseid = 7303",
                $"insert into a7klantdatabase (databaseid, databasenaam, backupbestand) values (7303, 'mcherstel', '{file}')");

            Command($"SqlBackupAdvanced('{TestDatabase.ConnectionString}', {database}, {file}, '', false, '', {Path.GetTempPath()})");
            // RESTORE HEADERONLY: the major version of the server that made the backup
            Command("SetSqlVersionFromBak(7303)");
            Assert.Equal(sqlBase.RetrieveScalar<int>("select current_setting('server_version_num')::int / 10000"), sqlBase.RetrieveScalar<int>("select compatibilitylevel from a7klantdatabase where databaseid = 7303"));
            // into a new database, then over it; each answers true
            Command($"RestoreDatabase('127.0.0.1,5432', mcherstel, {file})");
            Command($"restoredatabaseadvanced('127.0.0.1,5432', mcherstel, {file}, '')");

            Assert.Equal("Jansen", new SqlBase(login + "mcherstel").RetrieveScalar<string>("select naam from mcbewaard"));
        }
    }
}
