using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using Xunit;

namespace Tests.priviVel
{
    /// <summary>
    /// SQL maintenance functions of SqlFunctions on tables of the test database, described to the
    /// session as the data dictionary (a8tabellen, a8velden) describes them.
    /// </summary>
    public class SqlFunctionsTests
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly VelraVexSession instance;
        private readonly SqlFunctions sqlFunctions;

        public SqlFunctionsTests()
        {
            instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.TableDefinitions = new List<TableDefinition>();
            sqlFunctions = new SqlFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
        }

        [Fact]
        public void ResetTellers_SetsTheCounterToTheHighestKeyOfTheTable()
        {
            instance.TableDefinitions.Add(new TableDefinition { TableId = 4701, Table = "pvdossier", KeyField = "dossierid", KeyType = 398, DataBase = "data" });
            sqlBase.ExecuteQuery("create table if not exists pvdossier (dossierid int)");
            sqlBase.ExecuteQuery("delete from pvdossier");
            sqlBase.ExecuteQuery("insert into pvdossier (dossierid) values (5), (17), (9)");
            sqlBase.ExecuteQuery("delete from a8teller where tabelid = 4701");
            sqlBase.ExecuteQuery("insert into a8teller (tabelid, laatste, hoogste) values (4701, 3, 3)");

            sqlFunctions.ResetTellers(false, "", 4701);

            Dictionary<string, object> teller = sqlBase.RetrieveData("select laatste, hoogste from a8teller where tabelid = 4701").Single();
            Assert.Equal(17, teller.GetAs<int>("laatste"));
            Assert.Equal(17, teller.GetAs<int>("hoogste"));
        }

        [Fact]
        public void ResetTellers_LeavesTheCounterOfASkippedTable()
        {
            instance.TableDefinitions.Add(new TableDefinition { TableId = 4704, Table = "pvmutatie", KeyField = "mutatieid", KeyType = 397, DataBase = "data" });
            sqlBase.ExecuteQuery("create table if not exists pvmutatie (mutatieid int)");
            sqlBase.ExecuteQuery("insert into pvmutatie (mutatieid) values (12)");
            sqlBase.ExecuteQuery("delete from a8teller where tabelid = 4704");
            sqlBase.ExecuteQuery("insert into a8teller (tabelid, laatste, hoogste) values (4704, 3, 3)");

            sqlFunctions.ResetTellers(false, "4704");

            Assert.Equal(3, sqlBase.RetrieveScalar<int>("select laatste from a8teller where tabelid = 4704"));
        }

        [Fact]
        public void ReIndexDatabases_KeepsTheTableIndexesWhenItMakesTheViewIndexes()
        {
            instance.TableDefinitions.Add(new TableDefinition { TableId = 4705, Table = "pvpost", DataBase = "data" });
            sqlBase.ExecuteQuery("drop materialized view if exists pvpostsom");
            sqlBase.ExecuteQuery("drop table if exists pvpost");
            sqlBase.ExecuteQuery("create table pvpost (postid int, bedrag int)");
            // a schema-bound view with an index, as PostgreSQL has it
            sqlBase.ExecuteQuery("create materialized view pvpostsom as select postid, sum(bedrag) as bedrag from pvpost group by postid");
            sqlBase.ExecuteQuery("delete from a8tabel where tabelid = 4705");
            sqlBase.ExecuteQuery("insert into a8tabel (tabelid, tabel, [database]) values (4705, 'pvpost', 'data')");
            sqlBase.ExecuteQuery("delete from a8view where viewid = 4705");
            sqlBase.ExecuteQuery("insert into a8view (viewid, naam, [database], sqlserver) values (4705, 'pvpostsom', 'data', 'CREATE VIEW pvpostsom WITH SCHEMABINDING AS SELECT postid FROM pvpost')");
            sqlBase.ExecuteQuery("delete from a8index where indexid in (4705, 4706)");
            sqlBase.ExecuteQuery("insert into a8index (indexid, tabelid, viewid, indexnummer, uniek, velden) values (4705, 4705, 0, 1, 0, 'bedrag'), (4706, 0, 4705, 1, 1, 'postid')");

            // every view's indexes (view id 0)
            sqlFunctions.ReIndexDatabases(4705, 0, "progress=false");

            Assert.Equal("myi4706, ntx01_4705", string.Join(", ", sqlBase.RetrieveData("select indexname from pg_indexes where tablename in ('pvpost', 'pvpostsom') order by indexname").Select(r => r["indexname"])));
        }

        [Fact]
        public void RebuildTable_CreatesAMissingTableFromItsFieldDefinitions()
        {
            instance.TableDefinitions.Add(new TableDefinition { TableId = 4702, Table = "pvrekening", KeyField = "rekeningid", KeyType = 398, DataBase = "data", DbDbo = "" });
            instance.FieldDefinitions = new List<FieldDefinition>
            {
                new FieldDefinition { TableId = 4702, Field = "rekeningid", Sequence = 1, SqlType = "INT", Validations = "" },
                new FieldDefinition { TableId = 4702, Field = "iban", Sequence = 2, SqlType = "VARCHAR(34)", Validations = "5" },
                new FieldDefinition { TableId = 4702, Field = "soort", Sequence = 3, SqlType = "VARCHAR(10)", Validations = "", Default = "betaal" },
            };
            sqlBase.ExecuteQuery("drop table if exists pvrekening");

            sqlFunctions.RebuildTable(4702, "progress=false");

            sqlBase.ExecuteQuery("insert into pvrekening (rekeningid, iban) values (1, 'NL91ABNA0417164300')");
            Dictionary<string, object> row = sqlBase.RetrieveData("select * from pvrekening").Single();
            Assert.Equal("betaal", row.GetAs<string>("soort"));
            // iban must be filled (validation 5)
            sqlBase.ExecuteQuery("insert into pvrekening (rekeningid) values (2)", out string error);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void RebuildTable_KeepsTheRowsOfATableWithAnIdentityColumn()
        {
            // as the desktop's session describes a table of its own database
            string database = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString }["database"].ToString();
            instance.TableDefinitions.Add(new TableDefinition { TableId = 4703, Table = "pvboeking", KeyField = "boekingid", KeyType = 397, DataBase = "data", DbDbo = database + ".dbo.", Catalog = database });
            instance.FieldDefinitions = new List<FieldDefinition>
            {
                new FieldDefinition { TableId = 4703, Field = "boekingid", Sequence = 1, SqlType = "INT", Type = RubriekEnum.AutoIncrement, Validations = "" },
                new FieldDefinition { TableId = 4703, Field = "omschrijving", Sequence = 2, SqlType = "VARCHAR(40)", Validations = "" },
            };
            sqlBase.ExecuteQuery("drop table if exists pvboeking");
            sqlBase.ExecuteQuery("create table pvboeking ([boekingid] INT IDENTITY(1,1) NOT NULL, [omschrijving] VARCHAR(10) NULL)");
            sqlBase.ExecuteQuery("insert into pvboeking (omschrijving) values ('huur'), ('loon')");
            sqlBase.ExecuteQuery("delete from a8index where tabelid = 4703");

            sqlFunctions.RebuildTable(4703, "progress=false");

            Assert.Equal("1 huur, 2 loon", string.Join(", ", sqlBase.RetrieveData("select boekingid, omschrijving from pvboeking order by boekingid").Select(r => $"{r["boekingid"]} {r["omschrijving"]}")));
            // the new definition holds, and the identity goes on after the rows kept
            Assert.Equal(3, sqlBase.RetrieveScalar<int>("insert into pvboeking (omschrijving) output inserted.boekingid values ('langer dan tien tekens')"));
            // reseeded after the highest key
            sqlBase.ExecuteQuery("delete from pvboeking where boekingid = 3");
            sqlFunctions.ResetTellers(true, "", 4703);
            Assert.Equal(3, sqlBase.RetrieveScalar<int>("insert into pvboeking (omschrijving) output inserted.boekingid values ('rente')"));
            Assert.False(sqlBase.CheckTableExists("a0pvboeking"));
        }
    }
}
