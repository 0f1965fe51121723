using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _velneRel.BankStatement;
using _velneRel.CAMT;
using Xunit;

namespace Tests.taltaTix
{
    /// <summary>
    /// The bank evals of 002 (EvalBankMethods) through EvalManager, as the queue calls them
    /// (task id, environment, arguments), on the test database. The files of tests/taltaTix/Data
    /// hold two posts on two days, so that each import gives two day statements.
    /// </summary>
    public class BankTests : IDisposable
    {
        private const string Mt940Iban = "NL81RABO0309876543";
        private const string CamtIban = "NL30ABNA0512345678";
        private const string IngIban = "NL20INGB0001234567";
        private const string RaboCamtIban = "NL39RABO0300065264";
        private const string SnsCamtIban = "NL12SNSB0912345678";
        private const int Dossier = 990201;

        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly EvalManager evalManager;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "taltatix-" + Guid.NewGuid().ToString("N"));

        public BankTests()
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.Environment = "taltatixtests";
            instance.Parents[0] = null;
            evalManager = new EvalManager(sqlBase, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            evalManager.AnalyseAllEvalClasses();

            foreach (string iban in new[] { Mt940Iban, CamtIban, IngIban, RaboCamtIban, SnsCamtIban })
            {
                sqlBase.ExecuteQuery($"delete from adverwerking where boekregelid in (select boekregelid from adboekregel where afschriftid in (select afschriftid from adbank where rekening = '{iban}'))");
                sqlBase.ExecuteQuery($"delete from adboekregel where afschriftid in (select afschriftid from adbank where rekening = '{iban}')");
                sqlBase.ExecuteQuery($"delete from adbank where rekening = '{iban}'");
            }
            sqlBase.ExecuteQuery($"delete from adprognose where dossierid = {Dossier}");
            sqlBase.ExecuteQuery($"delete from adverplichting where dossierid = {Dossier}");
            sqlBase.ExecuteQuery($"delete from rlbankrekening where dossierid = {Dossier}");
            sqlBase.ExecuteQuery($"delete from dossier where dossierid = {Dossier}");
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            sqlBase.CloseConnection();
        }

        private static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taltaTix", "Data", name);

        private string Copy(string name)
        {
            string path = Path.Combine(folder, name);
            File.Copy(Data(name), path);
            return path;
        }

        private object Eval(string name, string openArgs) => evalManager.Execute(0, name, new object[] { 1234, "test", openArgs });

        private List<Dictionary<string, object>> Statements(string iban) =>
            sqlBase.RetrieveData($"select * from adbank where rekening = '{iban}' order by boekdatum");

        private int ImportCamt()
        {
            Assert.Equal("1 bankafschriften ingelezen.", Eval("ImportBankHandler", "files=" + Copy("abna.camt053.xml") + "&procedureid=2210"));
            return Statements(CamtIban).First().GetAs<int>("inleesdogid");
        }

        [Fact]
        public void ImportBankHandler_ReadsTheMt940AndIngCsvFilesOfAFolderIntoDayStatementsAndRecognisesASecondImport()
        {
            Copy("rabo.mt940");
            File.WriteAllText(Path.Combine(folder, "ing.csv"), Tests.velneRel.Mt940Tests.Data("ing.csv"));

            Assert.Equal("1 bankafschriften ingelezen.", Eval("ImportBankHandler", "files=" + folder + "&procedureid=2210"));

            var statements = Statements(Mt940Iban);
            Assert.Equal(new[] { new DateTime(2024, 3, 11), new DateTime(2024, 3, 12) }, statements.Select(s => s.GetAs<DateTime>("boekdatum")));
            Assert.Equal(new[] { 100000, 125000 }, statements.Select(s => s.GetAs<int>("beginsaldo")));
            Assert.Equal(new[] { 125000, 123766 }, statements.Select(s => s.GetAs<int>("eindsaldo")));
            var posts = sqlBase.RetrieveData($"select p.* from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{Mt940Iban}' order by p.datum");
            Assert.Equal(new[] { 25000, -1234 }, posts.Select(p => p.GetAs<int>("bedrag")));
            Assert.Equal(new[] { "NL91ABNA0417164300", "NL20INGB0001234567" }, posts.Select(p => p.GetAs<string>("tegenrekening")));
            Assert.Equal(new[] { 0, 815 }, posts.Select(p => p.GetAs<int>("endtoendid")));
            // the report keeps the whole path, read from any working directory
            int first = statements[0].GetAs<int>("inleesdogid");
            var report = sqlBase.RetrieveData($"select * from geverslag where verslagid = {first}").Single();
            Assert.Equal(Path.Combine(folder, "rabo.mt940"), report.GetAs<string>("betreft"));
            Assert.Equal(new[] { 1, 2, 2, 0 }, new[] { "resultaat", "l1", "l2", "l8" }.Select(c => report.GetAs<int>(c)));
            // ING's CSV: a day statement for each day, with its posts
            Assert.Equal(new[] { new DateTime(2024, 3, 5), new DateTime(2024, 3, 6) }, Statements(IngIban).Select(s => s.GetAs<DateTime>("boekdatum")));
            Assert.Equal(new[] { 125000, -3775, -1250 }, sqlBase.RetrieveData($"select p.* from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{IngIban}' order by p.datum, p.boekregelid").Select(p => p.GetAs<int>("bedrag")));

            Eval("ImportBankHandler", "files=" + folder + "&procedureid=2210");

            Assert.Equal(2, Statements(Mt940Iban).Count);
            var again = sqlBase.RetrieveData($"select * from geverslag where betreft = '{Path.Combine(folder, "rabo.mt940")}' and verslagid > {first}").Single();
            Assert.Equal(2, again.GetAs<int>("l8"));
        }

        [Fact]
        public void ImportBankContractDownloads_ReadsTheCamt053FilesInTheContractsFolder()
        {
            Copy("abna.camt053.xml");
            int contract = sqlBase.RetrieveScalar<int>($"insert into adbankcontract (bankcontract, inleesmap, maskers) output inserted.bankcontractid values ('ABN test', '{folder}', '*.xml')");

            Assert.Equal("1 bankafschriften ingelezen voor bankcontract ABN test.\r\n", Eval("ImportBankContractDownloads", $"bankcontractids={contract}&procedureid=2210"));

            var statements = Statements(CamtIban);
            Assert.Equal(new[] { new DateTime(2024, 3, 11), new DateTime(2024, 3, 12) }, statements.Select(s => s.GetAs<DateTime>("boekdatum")));
            Assert.Equal(new[] { 7, 7 }, statements.Select(s => s.GetAs<int>("nummer")));
            Assert.Equal(new[] { 100000, 125000 }, statements.Select(s => s.GetAs<int>("beginsaldo")));
            Assert.Equal(new[] { 125000, 123766 }, statements.Select(s => s.GetAs<int>("eindsaldo")));
            var posts = sqlBase.RetrieveData($"select p.* from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{CamtIban}' order by p.datum");
            Assert.Equal(new[] { 25000, -1234 }, posts.Select(p => p.GetAs<int>("bedrag")));
            Assert.Equal(new[] { "J. Jansen", "Energie BV" }, posts.Select(p => p.GetAs<string>("naamstelling")));

            // the same download again is already there
            Eval("ImportBankContractDownloads", $"bankcontractids={contract}&procedureid=2210");
            Assert.Equal(2, Statements(CamtIban).Count);
            sqlBase.ExecuteQuery($"delete from adbankcontract where bankcontractid = {contract}");
        }

        [Fact]
        public void ImportBankHandler_ReadsTheCamt053OfABankWhoseBicGivesNoBankName()
        {
            File.WriteAllText(Path.Combine(folder, "rabo.camt053.xml"), Tests.velneRel.Mt940Tests.Data("camt053.xml"));

            Eval("ImportBankHandler", "files=" + folder + "&procedureid=2210");

            var statement = Statements(RaboCamtIban).Single();
            Assert.Equal(new[] { 50000, 61225 }, new[] { "beginsaldo", "eindsaldo" }.Select(c => statement.GetAs<int>(c)));
        }

        [Fact]
        public void ImportBankHandler_ReadsTheCamt053OfAnAccountWithoutABicAgainWithoutDoublingItsPosts()
        {
            // SNS's statement: its message id names the bank, its account has no BIC, its entries' references start with their date
            File.WriteAllText(Path.Combine(folder, "sns.camt053.xml"), File.ReadAllText(Data("abna.camt053.xml"))
                .Replace("CAMT053ABN", "CAMT053SNS").Replace(CamtIban, SnsCamtIban).Replace("<Svcr><FinInstnId><BIC>ABNANL2A</BIC></FinInstnId></Svcr>", "")
                .Replace("<NtryRef>1<", "<NtryRef>2024031100001<").Replace("<NtryRef>2<", "<NtryRef>2024031200001<"));

            Eval("ImportBankHandler", "files=" + folder + "&procedureid=2210");
            Eval("ImportBankHandler", "files=" + folder + "&procedureid=2210");

            Assert.Equal(new[] { 25000, -1234 }, sqlBase.RetrieveData($"select p.bedrag from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{SnsCamtIban}' order by p.datum").Select(p => p.GetAs<int>("bedrag")));
        }

        [Fact]
        public void MatchBankAutomatic_ProcessesAPostAgainstItsPrognose()
        {
            sqlBase.ExecuteQuery($"insert into dossier (dossierid, dossier, bedrijfid, administratieid) values ({Dossier}, 'Jansen', 1, 1)");
            sqlBase.ExecuteQuery($"insert into rlbankrekening (dossierid, rekening, rekeningnummer) values ({Dossier}, 'Leefgeld', 'NL30 ABNA 0512 3456 78')");
            int verplichting = sqlBase.RetrieveScalar<int>("insert into adverplichting (dossierid, bankrekening, betaalomschrijving, plusminbedrag, plusplusbedrag, plusmindag) " +
                $"output inserted.verplichtingid values ({Dossier}, 'NL91ABNA0417164300', 'Huur', 500, 500, 3)");
            // the rent, and one a month later that the post does not reach
            int huur = sqlBase.RetrieveScalar<int>($"insert into adprognose (verplichtingid, dossierid, datum, bedrag) output inserted.prognoseid values ({verplichting}, {Dossier}, '20240309', 25000)");
            int april = sqlBase.RetrieveScalar<int>($"insert into adprognose (verplichtingid, dossierid, datum, bedrag) output inserted.prognoseid values ({verplichting}, {Dossier}, '20240409', 25000)");
            int verslag = ImportCamt();

            Assert.Equal("1 bankposten verwerkt.", evalManager.Execute(0, "MatchBankAutomatic", new object[] { $"verslagen={verslag}" }));

            var post = sqlBase.RetrieveData($"select p.* from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{CamtIban}' and p.bedrag = 25000").Single();
            Assert.Equal(new[] { 2, 1, 25000 }, new[] { "verwerking", "verwerkteposten", "verwerktbedrag" }.Select(c => post.GetAs<int>(c)));
            var verwerking = sqlBase.RetrieveData($"select * from adverwerking where boekregelid = {post.GetAs<int>("boekregelid")}").Single();
            Assert.Equal(new[] { huur, verplichting, 25000 }, new[] { "prognoseid", "verplichtingid", "bedrag" }.Select(c => verwerking.GetAs<int>(c)));
            var prognoses = sqlBase.RetrieveData($"select * from adprognose where dossierid = {Dossier} order by datum");
            Assert.Equal(new[] { 98, 0 }, prognoses.Select(p => p.GetAs<int>("statusid")));
            Assert.Equal(new[] { 0, 1 }, prognoses.Select(p => p.GetAs<int>("verwerken")));
            Assert.Equal(april, prognoses[1].GetAs<int>("prognoseid"));
            // the dossier of the match is signalled, also when the run stays under a batch of 900
            Assert.Contains("%", sqlBase.RetrieveScalar<string>($"select signaalids from dossier where dossierid = {Dossier}"));
        }

        [Fact]
        public void MatchBankAutomatic_ExplainsTheScoreOfOnePostAgainstOnePrognose()
        {
            sqlBase.ExecuteQuery($"insert into dossier (dossierid, dossier, bedrijfid, administratieid) values ({Dossier}, 'Jansen', 1, 1)");
            sqlBase.ExecuteQuery($"insert into rlbankrekening (dossierid, rekening, rekeningnummer) values ({Dossier}, 'Leefgeld', '{CamtIban}')");
            int verplichting = sqlBase.RetrieveScalar<int>("insert into adverplichting (dossierid, bankrekening, betaalomschrijving, plusmindag) " +
                $"output inserted.verplichtingid values ({Dossier}, 'NL02ABNA0123456789', 'Huur', 3)");
            int prognose = sqlBase.RetrieveScalar<int>($"insert into adprognose (verplichtingid, dossierid, datum, bedrag) output inserted.prognoseid values ({verplichting}, {Dossier}, '20240309', 24000)");
            ImportCamt();
            int post = sqlBase.RetrieveScalar<int>($"select boekregelid from adboekregel p inner join adbank b on p.afschriftid = b.afschriftid where b.rekening = '{CamtIban}' and p.bedrag = 25000");

            var text = (string)evalManager.Execute(0, "MatchBankAutomatic", new object[] { $"dossiers={Dossier}&post={post}&prognose={prognose}" });

            // 2 days, 10 euro and another account against the matching description
            Assert.Contains("Datum anders dan peildatum (+2)", text);
            Assert.Contains("Bedrag wijkt af (+10)", text);
            Assert.Contains("Andere bankrekening (+18)", text);
            Assert.Contains("omschrijving regel 0 komt overeen (-10)", text);
            Assert.Contains("Score:20", text);
            Assert.Contains("Wordt WEL automatisch verwerkt", text);
            // nothing is processed in this mode
            Assert.Equal(0, sqlBase.RetrieveScalar<int>($"select verwerking from adboekregel where boekregelid = {post}"));
        }

        [Fact]
        public void ExportBank_WritesTheStatementsAsACamt053ThatTheParserReadsBack()
        {
            int verslag = ImportCamt();
            string bestand = Path.Combine(folder, "export.xml");

            Assert.Equal("2 bank afschriften geexporteerd", Eval("ExportBank", $"where=and adbank.inleesdogid in ({verslag})&bestand={bestand}"));

            var account = BankStatementCollection.FromCAMT(CAMTDocument.Parse(File.ReadAllText(bestand))).Accounts.Single();
            Assert.Equal(CamtIban, account.IBAN);
            var statements = account.Statements.OrderBy(s => s.ClosingDate).ToList();
            Assert.Equal(new[] { 1000.00m, 1250.00m }, statements.Select(s => s.OpeningsBalance));
            Assert.Equal(new[] { 1250.00m, 1237.66m }, statements.Select(s => s.ClosingBalance));
            var posts = statements.SelectMany(s => s.Posts).ToList();
            Assert.Equal(new[] { 250.00m, -12.34m }, posts.Select(p => p.Amount));
            Assert.Equal(new[] { new DateTime(2024, 3, 11), new DateTime(2024, 3, 12) }, posts.Select(p => p.BookingDate));
            Assert.Equal(new[] { "J. Jansen", "Energie BV" }, posts.Select(p => p.Name));
            Assert.Equal(new[] { 0, 815 }, posts.Select(p => p.EndToEndId));
            Assert.Equal("Huur maart", posts[0].Description);
        }

        [Fact]
        public void ExportBank_WithoutSelectionWritesNothing()
        {
            Assert.Equal("fout: Geen selectiecriteria opgegeven.", Eval("ExportBank", "bestand=" + Path.Combine(folder, "export.xml")));
            Assert.False(File.Exists(Path.Combine(folder, "export.xml")));
        }
    }
}
