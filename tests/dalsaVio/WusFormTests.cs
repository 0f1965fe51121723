using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using _dalsaVio;
using _ralveTia;
using _selraLio.General;
using UglyToad.PdfPig;
using Xunit;

namespace Tests.dalsaVio
{
    /// <summary>
    /// A WUS report form from a template in the test database (wussjabloon, wusgegeven, wuslogica) and
    /// the answers of a filled-in form (wuswaarden), written by DocumentGenerator as PDF and as ODT.
    /// </summary>
    public class WusFormTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dalsavio-" + Guid.NewGuid().ToString("N"));
        private readonly int sjabloonId;
        private readonly int formulierId;

        public WusFormTests()
        {
            sjabloonId = sqlBase.RetrieveScalar<int>("insert into wussjabloon (sjabloon, sjabloonidentificatie, versiemodel) values ('Rekening en verantwoording', 'test-" + Guid.NewGuid().ToString("N") + "', 1) returning sjabloonid", 0);
            int persoon = Element("Sectie", null, "Persoonsgegevens", 0, 1);
            Element("Tekst", "naam", "Naam", persoon, 1);
            Element("JaNee", "heeftpartner", "Heeft een partner", persoon, 2);
            Element("Tekst", "partnernaam", "Naam partner", persoon, 3);
            Element("Optie", "woning", "Woonsituatie", persoon, 4, "1;Huurwoning;2;Koopwoning");
            int adres = Element("Sectie", null, "Adres", 0, 2);
            Element("Tekst", "woonadres", "Woonadres", adres, 1);
            Element("Tekst", "postadres", "Postadres", adres, 2);
            Element("Tekst", "toelichting", "Toelichting", adres, 3);

            // partnernaam only when heeftpartner is 'ja'; toelichting only when the postal address is the home address
            Rule("heeftpartner", "partnernaam", "isgelijkaan", "ja", null);
            // heeftpartner only when naam is filled: partnernaam's own rule must still hold
            Rule("naam", "heeftpartner", "heeftwaarde", null, null);
            Rule("woonadres", "toelichting", "isgelijkaan", null, "postadres");

            formulierId = sqlBase.RetrieveScalar<int>("select coalesce(max(formulierid), 0) + 1 from wuswaarden", 0);
            Answer("naam", "Jan Jansen");
            Answer("heeftpartner", "True");
            Answer("heeftpartner", "False");   // the newest answer counts
            Answer("partnernaam", "Piet Partner");
            Answer("woning", "2");
            Answer("woonadres", "Dorpsstraat 1");
            Answer("postadres", "Dorpsstraat 1");
            Answer("toelichting", "Post gaat naar het woonadres");
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            sqlBase.ExecuteQuery($"delete from wuswaarden where formulierid = {formulierId}");
            sqlBase.ExecuteQuery($"delete from wuslogica where sjabloonid = {sjabloonId}");
            sqlBase.ExecuteQuery($"delete from wusgegeven where sjabloonid = {sjabloonId}");
            sqlBase.ExecuteQuery($"delete from wussjabloon where sjabloonid = {sjabloonId}");
            sqlBase.CloseConnection();
            Directory.Delete(folder, true);
        }

        private int Element(string tiepe, string identificatie, string referentie, int parent, int volgnummer, string aansturing = "")
        {
            return sqlBase.RetrieveScalar<int>("insert into wusgegeven (sjabloonid, identificatie, referentie, tiepe, parentgegevenid, volgnummer, labelkolom, labelspan, labelopmaak, waardekolom, waardespan, aansturing) " +
                $"values ({sjabloonId}, {(identificatie == null ? "null" : "'" + identificatie + "'")}, '{referentie}', '{tiepe}', {parent}, {volgnummer}, 1, 3, 'uitlijning=rechts', {(tiepe == "Sectie" ? 0 : 4)}, 6, '{aansturing}') returning gegevenid", 0);
        }

        private void Rule(string als, string dan, string vergelijking, string testwaarde, string testidentificatie)
        {
            sqlBase.ExecuteQuery("insert into wuslogica (sjabloonid, alsidentificatie, danidentificatie, vergelijking, testwaarde, testidentificatie) " +
                $"values ({sjabloonId}, '{als}', '{dan}', '{vergelijking}', {(testwaarde == null ? "null" : "'" + testwaarde + "'")}, {(testidentificatie == null ? "null" : "'" + testidentificatie + "'")})");
        }

        private void Answer(string identificatie, string waarde)
        {
            sqlBase.ExecuteQuery($"insert into wuswaarden (formulierid, identificatie, waarde) values ({formulierId}, '{identificatie}', '{waarde}')");
        }

        [Fact]
        public void GenerateWUSFormulier_WritesTheFormAsPdfAndOdt_WithTheRulesApplied()
        {
            var generator = new DocumentGenerator(sqlBase, VelraVexSession.CreateInstance(sqlBase, true));
            Dictionary<string, object> data = generator.CollectReportScreenData(formulierId, sjabloonId, new string[0], false);
            Assert.Equal("nee", data["heeftpartner"]);
            Assert.Equal("Koopwoning", data["woning"]);
            // the court's header, with the page numbers in the footer
            data["kantonnaam"] = "Rechtbank Midden-Nederland";
            data["kantonpostlabel"] = "Postbus 16005<br>3500 DA Utrecht";
            data["dossier.dossier"] = "D-1001";

            string pdf = generator.GenerateWUSFormulier(sjabloonId, "RenV", data, "username=tester", Path.Combine(folder, "formulier"));
            string odt = generator.GenerateWUSFormulier(sjabloonId, "RenV", data, "username=tester", Path.Combine(folder, "formulier"), asPdf: false);

            Assert.Equal(Path.Combine(folder, "formulier.pdf"), pdf);
            string pdfText;
            using (var document = PdfDocument.Open(File.ReadAllBytes(pdf)))
                pdfText = string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));

            Assert.Equal(Path.Combine(folder, "formulier.odt"), odt);
            string odtText, odtStyles, mimetype;
            using (var zip = ZipFile.OpenRead(odt))
            {
                mimetype = new StreamReader(zip.GetEntry("mimetype").Open()).ReadToEnd();
                odtText = Regex.Replace(new StreamReader(zip.GetEntry("content.xml").Open()).ReadToEnd(), "<[^>]*>", " ");
                odtStyles = new StreamReader(zip.GetEntry("styles.xml").Open()).ReadToEnd();
            }
            Assert.Equal("application/vnd.oasis.opendocument.text", mimetype);

            // header and footer: in the PDF on the page, in the ODT on the master page
            Assert.Contains("Rechtbank Midden-Nederland", pdfText);
            Assert.Contains("D-1001", pdfText);
            Assert.Contains("Pagina 1 van 1", pdfText);
            Assert.Contains("Rechtbank Midden-Nederland", odtStyles);
            Assert.Matches("Pagina <text:page-number[^>]*>1</text:page-number> van <text:page-count>", odtStyles);

            foreach (var text in new[] { pdfText, odtText })
            {
                Assert.Contains("Persoonsgegevens", text);
                Assert.Contains("Jan Jansen", text);
                Assert.Contains("Koopwoning", text);
                Assert.Contains("Heeft een partner", text);
                // hidden by its rule: heeftpartner is 'nee'
                Assert.DoesNotContain("Naam partner", text);
                Assert.DoesNotContain("Piet Partner", text);
                // shown by its rule: the postal address equals the home address
                Assert.Contains("Post gaat naar het woonadres", text);
            }
        }

        [Fact]
        public void GenerateWUSFormulier_WritesABareNameInTheCurrentFolder_AndAFailedWriteIsNoSuccess()
        {
            var generator = new DocumentGenerator(sqlBase, VelraVexSession.CreateInstance(sqlBase, true));
            Dictionary<string, object> data = generator.CollectReportScreenData(formulierId, sjabloonId, new string[0], false);
            string bare = "formulier-" + Guid.NewGuid().ToString("N");

            string pdf = generator.GenerateWUSFormulier(sjabloonId, "RenV", data, "username=tester", bare);
            Assert.Equal(bare + ".pdf", pdf);
            Assert.True(File.Exists(pdf));
            File.Delete(pdf);

            // both the name and its "_1" retry are taken by folders
            Directory.CreateDirectory(Path.Combine(folder, "bezet.pdf"));
            Directory.CreateDirectory(Path.Combine(folder, "bezet_1.pdf"));
            Assert.ThrowsAny<Exception>(() => generator.GenerateWUSFormulier(sjabloonId, "RenV", data, "username=tester", Path.Combine(folder, "bezet")));
        }
    }
}
