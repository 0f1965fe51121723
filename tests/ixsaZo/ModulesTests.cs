using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using _ixsaZo;
using _ixsaZo.EvalModules;
using _ixsaZo.Modules;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Tests.ixsaZo
{
    /// <summary>
    /// 012's start-up (Initialization) on an ini and config made here, and its eval modules against
    /// the test database: deleting a dossier, a Razor report written to PDF.
    /// </summary>
    public class ModulesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ixsaZoTests" + Guid.NewGuid().ToString("N"));
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);

        public ModulesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private int Count(string query) => sqlBase.RetrieveScalar<int>(query, 0);

        /// <summary>
        /// The config (omgeving, ini folder) and the ini (the environment's server and database,
        /// folders; the licence key of "ontwikkeling") as a desktop installation has them.
        /// </summary>
        private Initialization StartUp(string environmentSection, string licenceKey, out VelraVexSession instance)
        {
            var connection = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString };
            string archief = Directory.CreateDirectory(Path.Combine(folder, "archief")).FullName;
            string berichten = Directory.CreateDirectory(Path.Combine(folder, "berichten")).FullName;
            File.WriteAllText(Path.Combine(folder, "zalvitor.config"), $"omgeving=test\nklembord=\nini={folder}\n");
            File.WriteAllText(Path.Combine(folder, "zalvitor.ini"),
                $"[{environmentSection}]\nsqlserver={connection["server"]}\ndatabase={connection["database"]}\narchief={archief}\nberichten={berichten}\nkleur=groen\n" +
                $"[Omgevingen]\ntest=Test\n[ontwikkeling]\nsysteemlicentie={licenceKey}\n");
            Sql("insert into a1database (databaseid, zworkid, serviceserver) values (1, 4711, 'server1') on conflict (databaseid) do update set zworkid = 4711, serviceserver = 'server1'",
                "delete from ilbedrijf where bedrijfid = 1",
                "insert into ilbedrijf (bedrijfid, bedrijf) values (1, 'Bewind BV')");

            var startSqlBase = new SqlBase(TestDatabase.ConnectionString);
            instance = VelraVexSession.CreateInstance(startSqlBase);
            startSqlBase.Instance = instance;
            instance.SetRegisteredDictionary("init", new Dictionary<string, object>
            {
                { "configfile", Path.Combine(folder, "zalvitor.config") },
                { "within2work", "missing" }
            });
            return new Initialization(startSqlBase, instance, Utilities.CreateInstance(startSqlBase, instance, true), null);
        }

        [Fact]
        public void SystemDefaults_ReadsTheEnvironmentAndStopsAtTheLicenceCheck()
        {
            Initialization initialization = StartUp("test", "?", out VelraVexSession instance);

            initialization.SystemDefaults(new string[0]);

            var connection = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString };
            Assert.StartsWith($"Ongeldige systeemlicentie voor: ontwikkeling op {connection["server"]} versie ", instance.SystemDictionary.GetAs<string>("licencestatus"));
            Assert.Equal("test", instance.Environment);
            Assert.Equal(4711, instance.VelravexId);
            Assert.Equal(0, instance.Within2work);
            Assert.Equal(new[] { "test" }, instance.Environments);
            Assert.Equal(Path.Combine(folder, "archief"), instance.SystemDictionary.GetAs<string>("archiefmap"));
        }

        [Fact]
        public void SystemDefaults_RefusesAnEnvironmentWithoutDatabase()
        {
            Initialization initialization = StartUp("productie", "?", out VelraVexSession instance);

            var refusal = Assert.Throws<Exception>(() => initialization.SystemDefaults(new string[0]));

            Assert.StartsWith("Geen database en/of sqlserver voor omgeving test gevonden in ", refusal.Message);
        }

        [Fact]
        public void DeleteDossier_RemovesTheDossierWithItsRowsAndMessages()
        {
            string berichtFolder = Path.Combine(folder, "berichten", "202403", "930011");
            Directory.CreateDirectory(berichtFolder);
            File.WriteAllText(Path.Combine(berichtFolder, "mail.eml"), "bericht");
            Sql("delete from dossier where dossierid in (930001, 930002)",
                "delete from dodata where dossierid in (930001, 930002)",
                "delete from tkafspraak where afspraakid in (930001, 930002)",
                "delete from tkagenda where afspraakid in (930001, 930002)",
                "delete from tkactie where actieid = 930001",
                "delete from tkactielog where actieid = 930001",
                "delete from tkbericht where berichtid in (930011, 930012)",
                "delete from tkberichtdossier where berichtid in (930011, 930012)",
                "delete from tkberichtrol where berichtid in (930011, 930012)",
                "delete from adverplichting where verplichtingid = 930001",
                "delete from adprognose where verplichtingid = 930001",
                "insert into dossier (dossierid, dossier, onderwerpid, referentie) values (930001, 'Jansen', 1, 'D-930001'), (930002, 'De Vries', 1, 'D-930002')",
                "insert into dodata (dossierid, regel, l1) values (930001, 1, 0), (930002, 1, 0)",
                // an appointment of this dossier alone, and one shared with the other dossier
                "insert into tkafspraak (afspraakid, dossierid) values (930001, 930001), (930002, 930001)",
                "insert into tkagenda (afspraakid, dossierid) values (930001, 930001), (930002, 930001), (930002, 930002)",
                "insert into tkactie (actieid, dossierid) values (930001, 930001)",
                "insert into tkactielog (actieid) values (930001)",
                // a message of this dossier alone (done, with its folder), and one shared with the other dossier
                "insert into tkbericht (berichtid, inberichtid, toestand, datumtijd) values (930011, -1, 2, '2024-03-05'), (930012, -1, 2, '2024-03-06')",
                "insert into tkberichtdossier (berichtid, dossierid) values (930011, 930001), (930012, 930001), (930012, 930002)",
                "insert into tkberichtrol (berichtid) values (930011), (930012)",
                "insert into adverplichting (verplichtingid, dossierid) values (930001, 930001)",
                "insert into adprognose (verplichtingid, dossierid) values (930001, 930001)");
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.SystemDictionary.Set("filedir", folder);
            var dossierFunctions = new DossierFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));

            Assert.Equal("Success", dossierFunctions.DeleteDossier(0, "", "userid=1&dossierid=930001&echtcompleet=true"));

            Assert.Equal(0, Count("select count(*) from dossier where dossierid = 930001"));
            Assert.Equal(0, Count("select count(*) from dodata where dossierid = 930001"));
            Assert.Equal(0, Count("select count(*) from tkactie where actieid = 930001") + Count("select count(*) from tkactielog where actieid = 930001"));
            Assert.Equal(0, Count("select count(*) from adverplichting where verplichtingid = 930001") + Count("select count(*) from adprognose where verplichtingid = 930001"));
            Assert.Equal(new[] { 930002 }, sqlBase.RetrieveDataTable("select afspraakid from tkafspraak where afspraakid in (930001, 930002)").ToList<int>("afspraakid"));
            Assert.Equal(new[] { 930002 }, sqlBase.RetrieveDataTable("select dossierid from tkagenda where afspraakid in (930001, 930002)").ToList<int>("dossierid"));
            Assert.Equal(new[] { 930012 }, sqlBase.RetrieveDataTable("select berichtid from tkbericht where berichtid in (930011, 930012)").ToList<int>("berichtid"));
            Assert.Equal(new[] { 930002 }, sqlBase.RetrieveDataTable("select dossierid from tkberichtdossier where berichtid in (930011, 930012)").ToList<int>("dossierid"));
            Assert.Equal(new[] { 930012 }, sqlBase.RetrieveDataTable("select berichtid from tkberichtrol where berichtid in (930011, 930012)").ToList<int>("berichtid"));
            Assert.False(Directory.Exists(berichtFolder));
            Assert.Equal(1, Count("select count(*) from dossier where dossierid = 930002"));
            Assert.Equal(1, Count("select count(*) from dodata where dossierid = 930002"));
        }

        [Fact]
        public void DeleteDossier_AnswersWithoutDossier()
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            var dossierFunctions = new DossierFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));

            Assert.Equal("Geen dossierid opgegeven", dossierFunctions.DeleteDossier(0, "", "userid=1"));
            Assert.Equal("Dossier niet gevonden", dossierFunctions.DeleteDossier(0, "", "userid=1&dossierid=939999"));
        }

        /// <summary>DossierFunctions' VerwerkEigenBoekstuk (private; DeleteDossier's journal step) on an obligation.</summary>
        private void VerwerkEigenBoekstuk(int verplichtingId)
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            var dossierFunctions = new DossierFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            typeof(DossierFunctions).GetMethod("VerwerkEigenBoekstuk", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dossierFunctions, new object[] { verplichtingId, 1, false });
        }

        [Fact]
        public void VerwerkEigenBoekstuk_LinksTheBankJournalOfAMatchingPinPartToItsNewForecast()
        {
            // a voucher (betaalwijze 24) with a pin part of 50 (adverplgrid l1=2, l3=6); its earlier forecast 930201 is
            // booked (status 97) by journal 930201 on a bank line of -50
            Sql("delete from adjournaalpost where journaalid in (select journaalid from adjournaal where verplichtingid = 930201 or journaalid = 930201)",
                "delete from adjournaal where verplichtingid = 930201 or journaalid = 930201",
                "delete from adprognose where verplichtingid = 930201",
                "delete from adverplgrid where verplichtingid = 930201",
                "delete from adverplichting where verplichtingid = 930201",
                "delete from adboekregel where boekregelid = 930201",
                "delete from dossier where dossierid = 930201",
                "insert into dossier (dossierid, dossier) values (930201, 'Jansen')",
                "insert into adverplichting (verplichtingid, dossierid, gridid, betaalwijzeid, rekeningid, bedrag, eerstekeer, datum, hek) values (930201, 930201, 2730, 24, 1, 50, '2024-03-01', '2024-03-01', 'bon')",
                "insert into adverplgrid (verplichtingid, l1, l2, l3) values (930201, 2, 50, 6)",
                "insert into adprognose (prognoseid, verplichtingid, dossierid, statusid, bedrag) values (930201, 930201, 930201, 97, -50)",
                "insert into adboekregel (boekregelid, dossierid, bedrag, verwerking) values (930201, 930201, -50, 2)",
                "insert into adjournaal (journaalid, dossierid, prognoseid, boekregelid, journaalsoortid) values (930201, 930201, 930201, 930201, 110)");
            VerwerkEigenBoekstuk(930201);

            var linked = sqlBase.RetrieveData("select p.prognoseid, p.verplichtingid, p.bedrag, p.statusid, p.verwerken from adjournaal j inner join adprognose p on p.prognoseid = j.prognoseid where j.journaalid = 930201").Single();
            Assert.NotEqual(930201, linked["prognoseid"]);
            Assert.Equal(new object[] { 930201, -50, 97, 0 }, new[] { linked["verplichtingid"], linked["bedrag"], linked["statusid"], linked["verwerken"] });
        }

        [Fact]
        public void VerwerkEigenBoekstuk_LetsATermNoteTakeOverItsPlannedForecast()
        {
            // a term note (betaalregeling 7) of 80 on arrangement 930200, whose forecast 930203 is planned on its date
            Sql("delete from adjournaalpost where journaalid in (select journaalid from adjournaal where verplichtingid = 930202)",
                "delete from adjournaal where verplichtingid = 930202",
                "delete from adprognose where prognoseid = 930203",
                "delete from adverplichting where verplichtingid = 930202",
                "delete from dossier where dossierid = 930202",
                "insert into dossier (dossierid, dossier) values (930202, 'De Vries')",
                "insert into adverplichting (verplichtingid, dossierid, gridid, betaalwijzeid, factuurid, rekeningid, bedrag, eerstekeer, datum, datum2, hek) values (930202, 930202, 2730, 7, 930200, 1, 80, '2024-03-01', '2024-03-01', '2024-04-01', 'termijn')",
                "insert into adprognose (prognoseid, verplichtingid, dossierid, statusid, bedrag, plandatum) values (930203, 930200, 930202, 0, -75, '2024-04-01')");
            VerwerkEigenBoekstuk(930202);

            var forecast = sqlBase.RetrieveData("select statusid, bedrag, factuurid from adprognose where prognoseid = 930203").Single();
            Assert.Equal(new object[] { 22, -80, 930202 }, new[] { forecast["statusid"], forecast["bedrag"], forecast["factuurid"] });
        }

        [Fact]
        public void MergeDocument_FillsTheTemplatesFieldsPerRowOnPagesOfAPdf()
        {
            // a letter with a simple MERGEFIELD and a complex one (begin, instruction, result, end)
            string template = Path.Combine(folder, "brief.docx");
            using (var docx = WordprocessingDocument.Create(template, WordprocessingDocumentType.Document))
            {
                docx.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(new W.Run(new W.Text("Geachte ") { Space = SpaceProcessingModeValues.Preserve }),
                        new W.SimpleField(new W.Run(new W.Text("«naam»"))) { Instruction = " MERGEFIELD naam " }, new W.Run(new W.Text(","))),
                    new W.Paragraph(new W.Run(new W.Text("Uw saldo is ") { Space = SpaceProcessingModeValues.Preserve }),
                        new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }),
                        new W.Run(new W.FieldCode(@" MERGEFIELD saldo \* MERGEFORMAT ")),
                        new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }),
                        new W.Run(new W.Text("«saldo»")),
                        new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End }),
                        new W.Run(new W.Text(" euro.") { Space = SpaceProcessingModeValues.Preserve }))));
            }
            var rows = new DataTable();
            rows.Columns.Add("naam");
            rows.Columns.Add("saldo");
            rows.Rows.Add("mevrouw Jansen", "12,50");
            rows.Rows.Add("de heer De Vries", "0");
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            var documentManagement = new DocumentManagement(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));

            using (MemoryStream pdfStream = documentManagement.MergeDocument(template, rows))
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(pdfStream.ToArray()))
            {
                var pages = pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToList();
                Assert.Equal(new[] { "Geachte mevrouw Jansen, Uw saldo is 12,50 euro.", "Geachte de heer De Vries, Uw saldo is 0 euro." }, pages);
            }
        }

        [Fact]
        public void RazorReport_IsFilledFromItsSourcesAndWrittenToPdf()
        {
            Sql("delete from israzor where razorid = 930001",
                "delete from israzorsource where razorid = 930001",
                "delete from israzorparameter where razorid = 930001",
                "delete from israzorblok where razorid = 930001",
                "delete from dossier where dossierid in (930101, 930102)",
                "insert into dossier (dossierid, dossier) values (930101, 'Jansen'), (930102, 'De Vries')",
                "insert into israzor (razorid, referentie, definitie, css) values (930001, 'dossierlijst', " +
                "'<h1>Dossiers vanaf @Model.vanaf</h1>@foreach (var d in Model.data[\"dossiers\"]) {<p>@d[\"dossier\"] (@d[\"dossierid\"])</p>}', '')",
                "insert into israzorsource (razorid, volgnummer, referentie, source) values (930001, 1, 'dossiers', " +
                "'select dossierid, dossier from dossier where dossierid between [&vanaf] and 930199 order by dossierid')",
                "insert into israzorparameter (razorid, naam, parameterwaarde, testwaarde) values (930001, 'vanaf', '', '930101')");
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            var reportPlugin = new ReportPlugin(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));

            string html = reportPlugin.MakeRazorReport(930001, "vanaf=930101", out string fileName, out string error, false, true);
            string pdfFile = Path.Combine(folder, fileName.Replace(".html", ".pdf"));
            reportPlugin.Html2PrintPdf(html, 0, true).SaveTo(pdfFile);

            Assert.Equal("", error);
            Assert.StartsWith("dossierlijst_", fileName);
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(pdfFile))
            {
                string text = string.Join(" ", pdf.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                Assert.Contains("Dossiers vanaf 930101", text);
                Assert.Contains("Jansen (930101)", text);
                Assert.Contains("De Vries (930102)", text);
            }
        }
    }
}
