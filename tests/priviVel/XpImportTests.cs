using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using Xunit;

namespace Tests.priviVel
{
    /// <summary>
    /// 006's conversion from a 2work XP database: the XP database is the schema "xp" (database/85_xp.sql),
    /// named by the setting xpdatabase as SystemDefaults sets it from the ini.
    /// </summary>
    public class XpImportTests
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        /// <summary>
        /// XP model 600 (subject 6 here) with two dossiers, one in a phase whose picture (grafisch) a
        /// phase of subject 6 had, one in another; a dossier of model 601; the XP field t2 of line 1 that
        /// is field t3 (a8veld 3801) of the model here, and the dossiers' dates of their phases.
        /// </summary>
        [Fact]
        public void XpImportDossiers_ImportsTheModelsDossiersWithTheirPhaseAndDataRows()
        {
            Sql("delete from xp.dossier where dossierid between 380001 and 380009",
                "insert into xp.dossier (dossierid, referentie, onderwerpid, beheerder__kh1, beheerderid, faseid) values (380001, 'D-1', 600, 'Beheer', 6391, 3821), (380002, 'D-2', 600, 'Beheer', 6391, 3822), (380003, 'D-3', 601, 'Beheer', 6391, 3821)",
                "delete from xp.infase where faseid in (3821, 3822)",
                "insert into xp.infase (faseid, grafisch) values (3821, 'uitvoering'), (3822, 'oud')",
                "delete from xp.dodata where dossierid between 380001 and 380009",
                "insert into xp.dodata (dossierid, regel, t2) values (380001, 1, 'Jansen'), (380002, 1, 'Pietersen')",
                "delete from xp.dodatums where dossierid between 380001 and 380009",
                "insert into xp.dodatums (dossierid, aangemaakt__kl1, startnbspuitvoering__kt1) values (380001, '2020-01-02', '2020-02-01'), (380002, '2020-03-04', null)",
                "delete from xp.inmodel where modelid = 3801",
                "insert into xp.inmodel (modelid, modelgroepid, veldid, naam, rubriekid, regel) values (3801, 38, 3801, 'naam', 800, 1)",
                "delete from xp.inmodelonderwerp where modelgroepid = 38",
                "insert into xp.inmodelonderwerp (modelgroepid, onderwerpid) values (38, 600)",
                "delete from xp.a8veld where veldid = 3801",
                "insert into xp.a8veld (veldid, veld, rubriekid) values (3801, 't2', 800)",
                "delete from a9onderwerp where onderwerpid = 6",
                "insert into a9onderwerp (onderwerpid, onderwerp, modelid) values (6, 'Bewind', 600)",
                "delete from a9faseringen where onderwerpid = 6",
                "insert into a9faseringen (faseringid, faseid, fase, onderwerpid, wasgrafisch) values (3802, 2, 'Aangemeld', 6, null), (3803, 3, 'Uitvoering', 6, 'uitvoering')",
                "insert into a4tiepe (tiepeid, sqlserver) values (800, 'varchar(100)') on conflict (tiepeid) do nothing",
                // the dossier data's table (tabelid 102, as the import reads its fields)
                "insert into a8tabel (tabelid, tabel, sleutel, \"database\") values (102, 'dodata', 'dossierid', 'data') on conflict (tabelid) do nothing",
                "delete from a8veld where veldid = 3801",
                "insert into a8veld (veldid, tabelid, veld, tiepeid) values (3801, 102, 't3', 800)",
                "delete from a9modelveld where modelveldid = 3801",
                "insert into a9modelveld (modelveldid, modelid, gridid, veldid, tiepeid, regel, volgnummer, label) values (3801, 600, 0, 3801, 800, 1, 1, 'Naam')");
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            string database = (string)new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString }["database"];
            instance.DesignDb = instance.DataDb = database + ".dbo.";
            instance.SystemDictionary.Set("xpdatabase", "xp.dbo.");
            var sqlFunctions = new SqlFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));

            Assert.Equal("2 dossiers Bewind #600=>6", sqlFunctions.XpImportDossiers(600));

            Assert.Equal(new[] { "380001 D-1 3803 Beheer", "380002 D-2 3802 Beheer" }, Rows("select dossierid, dossier, faseringid, beheerder from dossier where dossierid between 380001 and 380009 order by dossierid"));
            Assert.Equal(new[] { "380001 1 Jansen", "380002 1 Pietersen" }, Rows("select dossierid, regel, t3 from dodata where dossierid between 380001 and 380009 order by dossierid"));
            Assert.Equal(new[] { "380001 3802 2020-01-02", "380001 3803 2020-02-01", "380002 3802 2020-03-04" },
                Rows("select dossierid, faseringid, datum from dofaselog where dossierid between 380001 and 380009 order by dossierid, datum"));
        }

        private IEnumerable<string> Rows(string query) =>
            sqlBase.RetrieveData(query).Select(r => string.Join(" ", r.Values.Select(v => v is DateTime d ? d.ToString("yyyy-MM-dd") : v)));
    }
}
