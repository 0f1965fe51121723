using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using _calviTra;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _zalvitor;
using KeiService;
using Tests.ixsaZoKei;
using Xunit;
using Bericht = _calviTra.Kei.BerichtService;
using Beslissing = _calviTra.Kei.BeslissingService;
using Formulier = _calviTra.Kei.FormulierService;
using Notificatie = _calviTra.Kei.NotificatieService;
using Persoon = _calviTra.Kei.PersoonsService;
using Taak = _calviTra.Kei.TaakService;
using Zaak = _calviTra.Kei.ZaakService;

namespace Tests.desktop
{
    /// <summary>
    /// The KEI functions started by hand in the desktop: the layout's commands in a session joined as
    /// the desktop's start joins it (Program.Join), against the KEI replacement (stubs/KeiService, on a
    /// free port of 127.0.0.1) that the desktop's settings (zalvitor.exe.config) point at.
    /// </summary>
    public class DesktopKeiTests : IDisposable
    {
        // a system certificate of administration 1, working (werkt 11)
        private const int Pkio = 7501;
        private const string Kvk = "75010001";

        // the eval manager keeps an eval class per environment: each test has its own
        private static int sessions;
        private readonly string environment = "desktopkei" + ++sessions;
        private readonly KeiServer kei = new KeiServer();
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config");
        private readonly byte[] savedConfig;
        private readonly AppConfig config;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "desktopkei-" + Guid.NewGuid().ToString("N"));
        private readonly Portal portal;
        private readonly VelraVexLayout layout;

        public DesktopKeiTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.WriteAllText(configFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zalvitor.exe.config")).Replace("http://127.0.0.1:8089/kei", kei.Url));
            config = AppConfig.Change(configFile);
            KeiFunctionsTests.ForgetKeiClients();
            Directory.CreateDirectory(Path.Combine(folder, "archief"));

            foreach (var table in new[] { "wuszaak", "wuspersoon", "wusobject", "wusnotificatie", "wusbericht", "wussjabloon", "wusgegeven" })
            {
                Sql($"delete from {table}");
            }
            Sql("delete from rlzaak where zaakidentificatie like 'C/75/%'",
                // the installation's row, with the version that its letters read
                "insert into a2database (zworkid) select 4711 where not exists (select from a2database)",
                "update a2database set databaseversie = 2301 where databaseversie is null",
                // a new letter takes the next berichtid: no content or dossier rows may be left under it
                "delete from tkbericht where messageid like 'BERICHT-%' or messageid in ('TAAK-7', 'FORM-8')",
                "delete from tkattachment where berichtid not in (select berichtid from tkbericht)",
                "delete from wusbijlagen where berichtid is not null",
                "delete from tkberichtcontent where berichtid not in (select berichtid from tkbericht)",
                "delete from tkberichtdossier where berichtid not in (select berichtid from tkbericht)",
                $"delete from ilsysteemcertificaat where systeemcertificaatid = {Pkio}",
                $"insert into ilsysteemcertificaat (systeemcertificaatid, naam, nummer, administratieid, tznotificatiesvanaf, logfolder, toezicht, werkt, automatisch) values ({Pkio}, 'Bewind Test BV', '{Kvk}', 1, 0, '', 1, 11, 0)");

            // the session as the desktop's start leaves it after the login
            var instance = VelraVexSession.CreateInstance(sqlBase);
            sqlBase.Instance = instance;
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            sqlBase.Utility = utility;
            instance.Environment = environment;
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            instance.UserId = 1;
            instance.ShortName = "DK";
            instance.CurrentCollaboration[0] = new Focus { FocusList = new List<int> { 1 }, FocusIds = "1", MailAccountIds = "" };
            instance.VelravexId = 4711;
            instance.SystemDictionary.Set("archief", Path.Combine(folder, "archief"));
            instance.ReloadDataDictionary();
            instance.ReLoadISlayout();
            portal = new Portal(instance);
            layout = _zalvitor.Program.Join(portal, sqlBase, instance, utility, true);
        }

        public void Dispose()
        {
            portal.Dispose();
            kei.Dispose();
            config.Dispose();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
            Directory.Delete(folder, true);
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private Dictionary<string, object> Row(string query) => sqlBase.RetrieveData(query).Single();

        /// <summary>A command of a menu or button, as the layout runs it.</summary>
        private void Command(string command)
        {
            // without xunit's synchronization context (xunit sets it for each test method), as 2Serve runs them:
            // Mono's HttpWebRequest hands its continuations to the caller's context, and under load the KEI
            // answer that had arrived was never read (the request waited for its 5-minute timeout)
            SynchronizationContext.SetSynchronizationContext(null);
            Assert.True(layout.ProcessCommand(command, out string errors), errors);
        }

        private void AddCase(string organisation = Kvk, string identification = "C/75/1")
        {
            kei.AddCase(organisation, identification, new Zaak.BewindsZaakDetail
            {
                Rekestnummer = "R-751",
                BetrokkeneIdentificatie = "P-751",
                Behandellocatie = "Alkmaar",
                CbmNummer = "CBM-751",
                DatumAanvang = "2024-01-01",
                DatumUitspraak = "2023-12-20",
                Beloningen = new Zaak.Zaakbeloning[0],
                Uitvoerders = new Zaak.Zaakuitvoerder[0],
                SoortMaatregel = Zaak.SoortMaatregel.Bewind,
                Grond = Zaak.GrondBewind.Verkwistingofproblematischeschulden,
                Gerecht = new Zaak.Gerecht { Naam = "Rechtbank Noord-Holland", OIN = "00000001234567890000" }
            });
            kei.Persons["P-751"] = new Persoon.PersoonDetail { Identificatie = "P-751", Voornamen = "Piet", Achternaam = "Pietersen", Geslacht = Persoon.SoortGeslacht.Man, Geboortedatum = "1948-07-01" };
        }

        [Fact]
        public void GetAndProcessKeiCases_StoresTheCaseWithItsPerson()
        {
            AddCase();

            Command($"GetAndProcessKeiCases(0, {environment}, systeemcertificaat={Pkio})");

            Assert.Equal("R-751", Row("select rekestnummer from wuszaak where identificatie = 'C/75/1'")["rekestnummer"]);
            Assert.Equal("Pietersen", Row("select achternaam from wuspersoon where identificatie = 'P-751'")["achternaam"]);
        }

        private void AddMessage(string identification, string caseIdentification, int hoursAgo, string subject, string content, params Bericht.BerichtBijlage[] attachments)
        {
            kei.Messages[identification] = new Bericht.BerichtDetail
            {
                Identificatie = identification,
                Auteur = "Rechtbank Noord-Holland",
                BehoortBij = new Bericht.ObjectReferentie { Identificatie = caseIdentification, Type = Bericht.SoortObject.Zaak },
                Bijlagen = attachments,
                DatumVerzonden = DateTime.Now.AddHours(-hoursAgo),
                Geadresseerde = Bericht.GeadresseerdePartij.TZUitvoerder,
                Inhoud = content,
                Onderwerp = subject
            };
            kei.Notify(Notificatie.SoortObject.Bericht, identification, Notificatie.SoortGebeurtenis.Begin);
        }

        [Fact]
        public void GetAndProcessKeiNotifications_MakesEachMessageOfAKnownCaseOneLetterWithItsAttachment()
        {
            AddCase();
            // the case in zalviTor: its dossier, of administration 1 (with its letters' house style), and its court location
            Sql("insert into dossier (dossierid, dossier, bedrijfid) values (7501, 'Pietersen', 1) on conflict do nothing",
                "insert into berichthuisstijl (administratieid, stijl) values (1, 'standaard') on conflict do nothing",
                "insert into a5kanton (kantonid, kanton, referentie) values (7501, 'Alkmaar', 'Rechtbank Noord-Holland, locatie Alkmaar') on conflict do nothing",
                "insert into rlzaak (zaakidentificatie, dossierid, beheerderreferentie, kantonid) values ('C/75/1', 7501, 'Bewind Test BV', 7501)");
            // a case of the organisation that zalviTor doesn't have, and another organisation's case that it may not see
            AddCase(Kvk, "C/75/9");
            AddCase("30009999", "C/75/8");
            byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 jaarrekening");
            AddMessage("BERICHT-751", "C/75/1", 3, "Jaarrekening", "Graag de jaarrekening voor 1 mei.\nMet vriendelijke groet",
                new Bericht.BerichtBijlage { Beschrijving = "toelichting.pdf", Volgnummer = 1, Bijlage = new Bericht.Bijlage { ContentType = Bericht.SoortMimeType.applicationpdf, Inhoud = pdf } });
            AddMessage("BERICHT-752", "C/75/9", 2, "Onbekend", "Een zaak die zalviTor niet kent.");
            AddMessage("BERICHT-753", "C/75/1", 1, "Rekening", "Graag ook de rekening.");

            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            Assert.Equal(0, Convert.ToInt32(Row("select count(*) as n from wuszaak where identificatie = 'C/75/8'")["n"]));
            Assert.Equal(new[] { "BERICHT-751", "BERICHT-753" }, sqlBase.RetrieveData("select messageid from tkbericht where messageid like 'BERICHT-%' order by messageid").Select(r => (string)r["messageid"]));
            var letter = Row("select * from tkbericht where messageid = 'BERICHT-751'");
            Assert.Equal("Jaarrekening", letter["onderwerp"]);
            // addressed to the administrator: a letter that comes in
            Assert.Equal(1, letter["inuit"]);
            Assert.Equal("Bewind Test BV", letter["aan"]);
            string content = (string)Row($"select inhoud from tkberichtcontent where berichtid = {letter["berichtid"]}")["inhoud"];
            Assert.Contains("Geachte bewindvoerder,", content);
            Assert.Contains("Graag de jaarrekening voor 1 mei.<br>Met vriendelijke groet", content);
            Assert.Equal(7501, Row($"select dossierid from tkberichtdossier where berichtid = {letter["berichtid"]}")["dossierid"]);
            var attachment = Row($"select naam, attachment from tkattachment where berichtid = {letter["berichtid"]}");
            Assert.Equal("toelichting.pdf", attachment["naam"]);
            Assert.Equal(pdf, File.ReadAllBytes(((string)attachment["attachment"]).Replace("[&archief]", Path.Combine(folder, "archief") + Path.DirectorySeparatorChar)));
        }

        /// <summary>The dossier of client Visser in administration 1, and the cases in zalviTor that it is of.</summary>
        private void ClientsDossier(params string[] cases)
        {
            Sql("insert into iladministratie (administratieid, administratie) values (1, 'zalvitor') on conflict do nothing",
                "delete from rlatie where relatieid = 7502", "insert into rlatie (relatieid, officielenaam) values (7502, 'Visser')",
                "delete from dossier where dossierid = 7501",
                "insert into dossier (dossierid, dossier, referentie, bedrijfid, administratieid, klantid) values (7501, 'Visser', 'Visser', 1, 1, 7502)",
                "insert into berichthuisstijl (administratieid, stijl) values (1, 'standaard') on conflict do nothing",
                "insert into a5kanton (kantonid, kanton, referentie) values (7501, 'Alkmaar', 'Rechtbank Noord-Holland, locatie Alkmaar') on conflict do nothing",
                "insert into rlzaak (zaakidentificatie, dossierid, beheerderreferentie, kantonid) values " + string.Join(", ", cases.Select(c => $"('{c}', 7501, 'Bewind Test BV', 7501)")));
        }

        [Fact]
        public void GetAndProcessKeiNotifications_MakesANewTasksLetterForItsClientAndStoresAFormWithItsTemplateAndAttachment()
        {
            AddCase();
            // the case's dossier of client Visser, and the approved template TZ-752 with a text field
            ClientsDossier("C/75/1");
            Sql("delete from wustaak", "delete from wuswaarden", "delete from wusbijlagen where formulierid is not null", "delete from wusformulier",
                "insert into wussjabloon (sjabloonid, sjabloon, wusgroepid, sjabloonidentificatie, formstatusid, versiemodel) values (7521, 'Rekening en verantwoording', 1, 'TZ-752', 40, 1)",
                "insert into wusgegeven (sjabloonid, identificatie, tiepe) values (7521, 'naam', 'Tekst')");
            // KEI's task to submit the form FORM-8, and that form sent in outside zalviTor with an attachment in a list
            kei.Tasks["TAAK-7"] = new Taak.TaakDetail { Identificatie = "TAAK-7", Zaak = "C/75/1", Onderwerp = "Rekening en verantwoording", DatumAanmaak = DateTime.Today, DatumGereed = DateTime.Today.AddDays(30), Formulier = "FORM-8", FormulierSjabloon = "TZ-752" };
            kei.Notify(Notificatie.SoortObject.Taak, "TAAK-7", Notificatie.SoortGebeurtenis.Begin);
            var form = new KeiForm
            {
                Identificatie = "FORM-8",
                Sjabloon = new Formulier.FormulierSjabloonIdentificatie { Identificatie = "TZ-752", ModelVersie = 1, Titel = "Rekening en verantwoording" },
                Detail = new Formulier.FormulierDetail
                {
                    BehoortBij = new Formulier.ObjectReferentie { Identificatie = "C/75/1", Type = Formulier.SoortObject.Zaak, MogelijkeModelVersies = new Formulier.ArrayOfModelVersie { 1 } },
                    DatumIngediend = DateTime.Now, Volgnummer = "1", ToegestaneVerwerking = new[] { Formulier.SoortVerwerking.Inzien },
                    Waarden = new[]
                    {
                        new Formulier.Gegeven { Identificatie = "naam", Waarde = new Formulier.Tekst { Waarde = "Visser" } },
                        new Formulier.Gegeven { Identificatie = "bijlagen", Waarde = new Formulier.Lijst { Regels = new[] { new Formulier.LijstRegel { Regelnummer = 1, Gegevens = new[]
                            { new Formulier.Gegeven { Identificatie = "bijlage", Waarde = new Formulier.BinaireWaarde { Beschrijving = "jaaropgave.pdf" } } } } } } }
                    }
                }
            };
            byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 " + new string('j', 400));
            form.Bijlagen["bijlage#1"] = new Formulier.Bijlage { ContentType = Formulier.SoortMimeType.applicationpdf, Inhoud = pdf };
            kei.Forms["FORM-8"] = form;
            kei.Notify(Notificatie.SoortObject.Formulier, "FORM-8", Notificatie.SoortGebeurtenis.Begin);

            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            Assert.Equal("Indienen Rekening en verantwoording van Visser", Row("select onderwerp from tkbericht where messageid = 'TAAK-7'")["onderwerp"]);
            // the form with its template (from the forms of its case), and its letter
            Assert.Equal(new object[] { "TZ-752", 1 }, Row("select sjabloonidentificatie, sjabloonversie from wusformulier where identificatie = 'FORM-8'").Values);
            Assert.Equal("Rekening en verantwoording van Visser", Row("select onderwerp from tkbericht where messageid = 'FORM-8'")["onderwerp"]);

            // the attachment stored in the archive, and a test message of the template with the form's values
            Command($"controleerbijlage(0, {environment}, '')");
            Command("KeiTestForms(0, 'zaakid=C/75/1&formulierid=FORM-8&sjabloonid=7521')");

            string file = ((string)Row("select bijlage from wusbijlagen where beschrijving = 'jaaropgave.pdf'")["bijlage"]).Replace("->", "").Trim();
            Assert.Equal(pdf, File.ReadAllBytes(file.Replace("[&archief]", Path.Combine(folder, "archief"))));
            Assert.Equal("Visser", Row("select tekst from tkformulierdata where identificatie = 'naam' and berichtid = (select max(berichtid) from tkbericht where kenmerk = 'test')")["tekst"]);
        }

        [Fact]
        public void GetAndProcessKeiNotifications_MakesTheAppointmentOfACourtsSummonsAndMovesItOnAChange()
        {
            AddCase();
            // the case's dossier, its court location (relation 7503) and its administrator (relation 7504, user 1)
            Sql("insert into dossier (dossierid, dossier, bedrijfid) values (7501, 'Pietersen', 1) on conflict do nothing",
                "insert into berichthuisstijl (administratieid, stijl) values (1, 'standaard') on conflict do nothing",
                "delete from a5kanton where kantonid = 7503", "insert into a5kanton (kantonid, kanton, referentie, relatieid) values (7503, 'Groningen', 'Rechtbank Noord-Nederland', 7503)",
                "insert into rlzaak (zaakidentificatie, dossierid, beheerderreferentie, bhrdr_relatieid, bhrdr_gebruikerid, kantonid) values ('C/75/1', 7501, 'Bewind Test BV', 7504, 1, 7503)",
                "delete from tkagenda where afspraakid in (select afspraakid from tkafspraak where onderwerpid = 29)",
                "delete from tkbetrokken where afspraakid in (select afspraakid from tkafspraak where onderwerpid = 29)",
                "delete from tkafspraak where onderwerpid = 29");
            string Sitting(string day, string time, int minutes) => $"In de procedure met nummer 200123, roep ik u op om te komen bij de mondelinge behandeling van het verzoek tot ontslag. " +
                $"De zaak zal worden behandeld door mr. J. de Vries op {day} 2099 om {time} op het adres Zuiderkruisweg 2, 9725 AB Groningen. De behandeling zal ongeveer {minutes} minuten duren.";
            AddMessage("BERICHT-754", "C/75/1", 2, "Oproep voor zitting op 12 januari 2099 in de procedure met nummer 200123, over ontslag (Op de rechtbank)", Sitting("12 januari", "10:30", 30));

            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            var sitting = Row("select * from tkafspraak where onderwerpid = 29");
            Assert.Equal(Row("select berichtid from tkbericht where messageid = 'BERICHT-754'")["berichtid"], sitting["berichtid"]);
            Assert.Equal(new object[] { "12-01-2099 10:30", "11:00", 30, "Op de rechtbank<br>Zuiderkruisweg 2<br>9725 AB  Groningen", "Zitting", 13 },
                new object[] { $"{sitting["startdatum"]:dd-MM-yyyy} {sitting["starttijd"]:HH:mm}", $"{sitting["eindtijd"]:HH:mm}", sitting["duur"], sitting["locatie"], sitting["soortafspraak"], sitting["soortafspraakid"] });
            Assert.Equal(7501, Row($"select dossierid from tkagenda where afspraakid = {sitting["afspraakid"]}")["dossierid"]);
            Assert.Equal(new[] { "mr. J. de Vries 7503 0", "Bewind Test BV 7504 1" }, sqlBase.RetrieveData(
                $"select naam || ' ' || relatieid || ' ' || gebruikerid as b from tkbetrokken where afspraakid = {sitting["afspraakid"]} order by stapid").Select(r => (string)r["b"]));

            AddMessage("BERICHT-755", "C/75/1", 1, "Wijziging in zitting op 19 januari 2099 in de procedure met nummer 200123, over ontslag (Op de rechtbank)", Sitting("19 januari", "14:00", 45));
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            var moved = Row("select * from tkafspraak where onderwerpid = 29");
            Assert.Equal(sitting["afspraakid"], moved["afspraakid"]);
            Assert.Equal(new object[] { "19-01-2099 14:00", "14:45", 45 }, new object[] { $"{moved["startdatum"]:dd-MM-yyyy} {moved["starttijd"]:HH:mm}", $"{moved["eindtijd"]:HH:mm}", moved["duur"] });
            // the change is logged under a key of its own
            Assert.NotEqual(0, Row("select actielogid from tkactielog where toelichting = 'Wijziging' and navberichtid = (select berichtid from tkbericht where messageid = 'BERICHT-755')")["actielogid"]);

            // another dossier's future sitting at the same location: the next change moves this dossier's sitting only
            int other = sqlBase.GetPrimaryKey("tkafspraak");
            Sql($"insert into tkafspraak (afspraakid, startdatum, starttijd, locatie, onderwerpid) values ({other}, '2099-02-02', '2099-02-02 10:00', '{sitting["locatie"]}', 29)",
                $"insert into tkagenda (afspraakid, dossierid) values ({other}, 7599)");
            AddMessage("BERICHT-756", "C/75/1", 0, "Wijziging in zitting op 26 januari 2099 in de procedure met nummer 200123, over ontslag (Op de rechtbank)", Sitting("26 januari", "09:00", 60));
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            Assert.Equal("26-01-2099 09:00", $"{Row($"select * from tkafspraak where afspraakid = {sitting["afspraakid"]}")["starttijd"]:dd-MM-yyyy HH:mm}");
            Assert.Equal("02-02-2099 10:00", $"{Row($"select * from tkafspraak where afspraakid = {other}")["starttijd"]:dd-MM-yyyy HH:mm}");
        }

        private void AddDecision(string identification, string belongsTo, Beslissing.SoortObject type, decimal? amount = null, byte[] document = null)
        {
            kei.Decisions[identification] = new Beslissing.BeslissingDetail
            {
                Identificatie = identification,
                BehoortBij = new Beslissing.ObjectReferentie { Identificatie = belongsTo, Type = type },
                Beslissingsdatum = DateTime.Today,
                Soort = Beslissing.SoortBeslissing.Toegewezen,
                ToegewezenBedrag = amount,
                Document = document == null ? null : new Beslissing.Bijlage { ContentType = Beslissing.SoortMimeType.applicationpdf, Inhoud = document }
            };
            kei.Notify(Notificatie.SoortObject.Beslissing, identification, Notificatie.SoortGebeurtenis.Begin);
        }

        [Fact]
        public void GetAndProcessKeiNotifications_MakesOneLetterOfAChangedTaskADecisionAndACaseEndedAndTakenUpAgain()
        {
            AddCase();
            AddCase(Kvk, "C/75/2");
            // client Visser's dossier of both cases, a report template TZ-752 and a request template TZ-753; the request
            // FORM-1 was sent by letter 7591 for action 8201, and the report FORM-8 for action 8202
            ClientsDossier("C/75/1", "C/75/2");
            Sql("delete from wustaak", "delete from wusformulier", "delete from wusbeslissing", "delete from wusbeschikking",
                "delete from tkbericht where messageid like 'BESL-%' or messageid in ('FORM-1', 'C/75/2')",
                "delete from tkactielog where actieid = 8201", "delete from tkactie where actieid = 8201", "delete from gebestand where keyid in (7501, 8201)",
                "insert into wussjabloon (sjabloonid, sjabloon, wusgroepid, sjabloonidentificatie, formstatusid, versiemodel) values " +
                "(7521, 'Rekening en verantwoording', 1, 'TZ-752', 40, 1), (7522, 'Verzoek', 3, 'TZ-753', 40, 1)",
                "insert into wusformulier (identificatie, behoortbij, sjabloonidentificatie, sjabloonversie, datumingediend, actieid) values " +
                "('FORM-1', '{\"identificatie\": \"C/75/1\", \"type\": 1004}', 'TZ-753', 1, now(), 8201), ('FORM-8', '{\"identificatie\": \"C/75/1\", \"type\": 1004}', 'TZ-752', 1, now(), 8202)",
                "insert into tkbericht (berichtid, messageid, onderwerp) values (7591, 'FORM-1', 'Verzoek')",
                "insert into tkactie (actieid, dossierid) values (8201, 7501)",
                "insert into tkactielog (actielogid, actieid, logmeldingid, berichtid) values (820101, 8201, 203, 7591)");
            kei.Tasks["TAAK-7"] = new Taak.TaakDetail { Identificatie = "TAAK-7", Zaak = "C/75/1", Onderwerp = "Rekening en verantwoording", DatumAanmaak = DateTime.Today, DatumGereed = DateTime.Today.AddDays(30), Formulier = "FORM-8", FormulierSjabloon = "TZ-752" };
            kei.Notify(Notificatie.SoortObject.Taak, "TAAK-7", Notificatie.SoortGebeurtenis.Begin);
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            // the task's deadline changes; KEI decides on the request, the report and the case; the case C/75/2 ends its digital handling
            kei.Tasks["TAAK-7"].DatumGereed = DateTime.Today.AddDays(60);
            kei.Notify(Notificatie.SoortObject.Taak, "TAAK-7", Notificatie.SoortGebeurtenis.Wijziging);
            byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 beschikking");
            AddDecision("BESL-1", "FORM-1", Beslissing.SoortObject.Formulier, document: pdf);
            AddDecision("BESL-8", "FORM-8", Beslissing.SoortObject.Formulier);
            AddDecision("BESL-9", "C/75/1", Beslissing.SoortObject.Zaak, 1250.50m, pdf);
            kei.Notify(Notificatie.SoortObject.Zaak, "C/75/2", Notificatie.SoortGebeurtenis.Eindedigitalebehandeling);
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            string Letters(string messageId) => string.Join(" | ", sqlBase.RetrieveData($"select onderwerp from tkbericht where messageid = '{messageId}' order by berichtid").Select(r => (string)r["onderwerp"]));
            Assert.Equal(2, sqlBase.RetrieveData("select berichtid from tkbericht where messageid = 'TAAK-7'").Count);
            Assert.Equal("Beslissing Verzoek voor Visser", Letters("BESL-1"));
            Assert.Equal("Beslissing rekening en verantwoording", Letters("BESL-8"));
            Assert.Equal("Beslissing Toegewezen voor Visser", Letters("BESL-9"));
            // the request's action has the decision, with its letter
            var log = Row("select l.logmeldingid, l.navberichtid, a.status__kl1 from tkactie a inner join tkactielog l on l.actielogid = a.lastlogid where a.actieid = 8201");
            Assert.Equal(new object[] { 211, Row("select berichtid from tkbericht where messageid = 'BESL-1'")["berichtid"], "Toegewezen" }, log.Values);
            // both documents are files: the request's of its action, the case's of the dossier and an attachment of its letter
            string file = (string)Row("select bestandsnaam from gebestand where tabelid = 100 and keyid = 7501")["bestandsnaam"];
            Assert.Equal(pdf, File.ReadAllBytes(file.Replace("[&archief]", Path.Combine(folder, "archief"))));
            Assert.Equal(file, Row("select attachment from tkattachment where berichtid = (select berichtid from tkbericht where messageid = 'BESL-9')")["attachment"]);
            Assert.Equal(1, Convert.ToInt32(Row("select count(*) as n from gebestand where tabelid = 586 and keyid = 8201")["n"]));
            Assert.Equal("Betreft einde digitale behandeling voor de Bewind zaak", Letters("C/75/2"));

            kei.Notify(Notificatie.SoortObject.Zaak, "C/75/2", Notificatie.SoortGebeurtenis.Herstartdigitalebehandeling);
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");
            Command($"GetAndProcessKeiNotifications(0, {environment}, systeemcertificaat={Pkio})");

            Assert.Equal("Betreft einde digitale behandeling voor de Bewind zaak | Betreft herstart digitale behandeling voor de Bewind zaak", Letters("C/75/2"));
        }

        [Fact]
        public void KeiCertificateTest_RecordsTheAccessOfAProductionCertificate()
        {
            kei.Certificates.Add(new KeiSeed.SeedCertificaat { Onderwerp = Kvk, Productie = true });
            var certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop", "Data", "kei-certificate.pfx"), "", X509KeyStorageFlags.Exportable);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // Mono's store keeps the certificate's private key apart, in the key container named after its hash
            var mono = Type.GetType("Mono.Security.X509.X509Certificate, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            var container = new CspParameters { KeyContainerName = BitConverter.ToString((byte[])mono.GetProperty("Hash").GetValue(Activator.CreateInstance(mono, certificate.RawData))).Replace("-", "") };
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            try
            {
                using (var key = new RSACryptoServiceProvider(container) { PersistKeyInCsp = true })
                {
                    key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
                }

                Command($"KeiCertificateTest(0, {environment}, id={Pkio})");
            }
            finally
            {
                store.Remove(certificate);
                store.Close();
                using (var key = new RSACryptoServiceProvider(container) { PersistKeyInCsp = false })
                {
                    key.Clear();
                }
            }

            var row = Row($"select werkt, melding, controle from ilsysteemcertificaat where systeemcertificaatid = {Pkio}");
            Assert.Equal("WEL toegang", row["melding"]);
            Assert.Equal(11, row["werkt"]);
            Assert.True((DateTime)row["controle"] > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void GetAvailableTemplates_StoresTheTemplateOfKeiWithItsFields()
        {
            kei.Templates.Add(new KeiTemplate
            {
                Identificatie = new Formulier.FormulierSjabloonIdentificatie { Identificatie = "TZ-751", ModelVersie = 2, Titel = "Jaarrekening" },
                Specificatie = new Formulier.FormulierSjabloonSpecificatie
                {
                    Titel = "Jaarrekening",
                    SoortFormulier = "Rekening",
                    Gegevens = new Formulier.Gegeven1[] { new Formulier.Tekst1 { Identificatie = "toelichting", IndicatieRelevant = true, MaximaleLengte = 400 } },
                    Relevantieregels = new Formulier.Relevantieregel[0],
                    Secties = new[] { new Formulier.Sectie { Titel = "Rekening", Elementen = new Formulier.Element[] { new Formulier.Vraag { GegevenIdentificatie = "toelichting", Tekst = "Toelichting" } } } }
                }
            });

            Command($"GetAvailableTemplates(0, {environment})");

            var template = Row("select sjabloonid, sjabloon from wussjabloon where sjabloonidentificatie = 'TZ-751' and versiemodel = 2");
            Assert.Equal("Jaarrekening", template["sjabloon"]);
            Assert.Equal("toelichting", Row($"select identificatie from wusgegeven where sjabloonid = {template["sjabloonid"]} and tiepe <> 'Sectie'")["identificatie"]);
        }
    }
}
