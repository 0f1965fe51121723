using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using _calviTra;
using _calviTra.Services;
using _ixsaZo.EvalModules;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _synoNor;
using KeiService;
using Xunit;
using Formulier = _calviTra.Kei.FormulierService;
using Notificatie = _calviTra.Kei.NotificatieService;
using Persoon = _calviTra.Kei.PersoonsService;
using Taak = _calviTra.Kei.TaakService;
using Zaak = _calviTra.Kei.ZaakService;

namespace Tests.ixsaZoKei
{
    /// <summary>
    /// The KeiFunctions steps of a KEI round as 2Serve's ToezichtTaskXP runs them, against the KEI
    /// replacement (stubs/KeiService, on a free port of 127.0.0.1) and the test database. The KEI
    /// clients read their bindings and KeiUrl from the program's settings file, which gets 005's
    /// kei.client.config pointing at the replacement.
    /// </summary>
    public class KeiFunctionsTests : IDisposable
    {
        // a system certificate of administration 7401 (ConnectService looks certificates up by administration)
        private const int Pkio = 7401;
        private const string Kvk = "74010001";
        private const string Server = "keitest";

        private readonly KeiServer kei = new KeiServer();
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config");
        private readonly byte[] savedConfig;
        private readonly AppConfig config;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "keitest-" + Guid.NewGuid().ToString("N"));
        private readonly KeiFunctions functions;
        private readonly VelraVexSession instance;
        private readonly int reportId;

        public KeiFunctionsTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.WriteAllText(configFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kei.client.config")).Replace("http://127.0.0.1:8089/kei", kei.Url));
            config = AppConfig.Change(configFile);
            ForgetKeiClients();
            Directory.CreateDirectory(Path.Combine(folder, "archief"));

            foreach (var table in new[] { "wuszaak", "wuspersoon", "wusobject", "wusnotificatie", "wusmutatie", "wustaak", "wusformulier", "wuswaarden", "wusraadpleeg", "wussjabloon", "wusgegeven", "wusbericht", "wusbeslissing" })
            {
                Sql($"delete from {table}");
            }
            Sql("delete from rlzaak where zaakidentificatie like 'C/74/%'",
                "delete from ilsysteemcertificaat where systeemcertificaatid in (7401, 7402)",
                $"insert into ilsysteemcertificaat (systeemcertificaatid, naam, nummer, administratieid, tznotificatiesvanaf, logfolder, toezicht, werkt, automatisch) values ({Pkio}, 'Bewind BV', '{Kvk}', {Pkio}, 0, '', 1, 11, 5)",
                "delete from tkbericht where berichtid between 7401 and 7409",
                "delete from tkberichtrol where berichtid between 7401 and 7409",
                "delete from tkactie where actieid between 7401 and 7409",
                "delete from tkactielog where actieid between 7401 and 7409",
                "delete from tkactiedata where actieid between 7401 and 7409",
                "delete from tkattachment where actieid between 7401 and 7409",
                // no message of another test left for KEI
                "update tkbericht set klaarop = now() where berichtwijzeid = 6 and klaarop is null");
            // the report of the round, as ToezichtTaskXP makes it
            reportId = sqlBase.RetrieveScalar<int>($"insert into geverslag (procedureid, dossierid, betreft, start, l1, l2, l4) values (201, 0, 'Toezicht voor Acceptatie', now(), {Pkio}, 0, {Pkio}) returning verslagid", 0);

            // a task's session as 2Serve builds it: detached, in a process without a static session
            typeof(VelraVexSession).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(Utilities).GetField("utility", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            instance = VelraVexSession.CreateInstance(sqlBase, true);
            instance.VelravexId = 4711;
            sqlBase.Instance = instance;
            sqlBase.Owner = Server;
            instance.DataDb = instance.DesignDb = instance.InternDb = "";
            instance.ReloadDataDictionary();
            instance.FieldRelations = sqlBase.RetrieveObjects<FieldRelation>("select * from a8tabelrelaties");
            instance.SystemDictionary.Set("archief", Path.Combine(folder, "archief"));
            functions = new KeiFunctions(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
        }

        public void Dispose()
        {
            kei.Dispose();
            config.Dispose();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The KEI clients are registered process-wide, and a client asked for without its id is
        /// the first one registered: forget those of earlier tests, whose services are gone.
        /// </summary>
        internal static void ForgetKeiClients()
        {
            foreach (var service in new[] { typeof(CaseService), typeof(NotificationService), typeof(TaskService), typeof(FormService), typeof(PersonService), typeof(MessageService), typeof(DecisionService) })
            {
                ((IDictionary)service.BaseType.GetProperty("Clients", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private Dictionary<string, object> Row(string query) => sqlBase.RetrieveData(query).Single();

        private string Settings(string extra = "") => $"{extra}systeemcertificaat={Pkio}&reportid={reportId}";

        private void AddCase(string identification, string person, string organisation = Kvk)
        {
            kei.AddCase(organisation, identification, new Zaak.BewindsZaakDetail
            {
                Rekestnummer = "R-" + identification.Substring(5),
                BetrokkeneIdentificatie = person,
                Behandellocatie = "Haarlem",
                CbmNummer = "CBM-" + identification.Substring(5),
                DatumAanvang = "2023-05-01",
                DatumUitspraak = "2023-04-20",
                Beloningen = new Zaak.Zaakbeloning[0],
                Uitvoerders = new Zaak.Zaakuitvoerder[0],
                SoortMaatregel = Zaak.SoortMaatregel.Bewind,
                Grond = Zaak.GrondBewind.Verkwistingofproblematischeschulden,
                Gerecht = new Zaak.Gerecht { Naam = "Rechtbank Noord-Holland", OIN = "00000001234567890000" }
            });
            kei.Persons[person] = new Persoon.PersoonDetail { Identificatie = person, Voornamen = "Jan", Achternaam = "Jansen", Geslacht = Persoon.SoortGeslacht.Man, Geboortedatum = "1950-03-04" };
        }

        /// <summary>
        /// A request form of template TZ-741 ("naam" required), and in zalviTor an action with its
        /// message to KEI and the form's data, as the desktop leaves it to be sent.
        /// </summary>
        private void PendingForm(string naam)
        {
            kei.Templates.Add(new KeiTemplate
            {
                Identificatie = new Formulier.FormulierSjabloonIdentificatie { Identificatie = "TZ-741", ModelVersie = 1, Titel = "Verzoek" },
                Specificatie = new Formulier.FormulierSjabloonSpecificatie
                {
                    Titel = "Verzoek",
                    SoortFormulier = "Verzoek",
                    Gegevens = new Formulier.Gegeven1[]
                    {
                        new Formulier.Tekst1 { Identificatie = "naam", IndicatieVerplicht = true, IndicatieRelevant = true, MaximaleLengte = 100 },
                        new Formulier.Tekst1 { Identificatie = "toelichting", IndicatieRelevant = true, MaximaleLengte = 400 }
                    },
                    Relevantieregels = new Formulier.Relevantieregel[0],
                    Secties = new Formulier.Sectie[0]
                }
            });
            Sql("insert into wussjabloon (sjabloonid, sjabloon, wusgroepid, sjabloonidentificatie, formstatusid, versiemodel) values (7401, 'Verzoek', 3, 'TZ-741', 40, 1)",
                "insert into wusgegeven (sjabloonid, identificatie, referentie, tiepe) values (7401, 'naam', 'Naam van de aanvrager', 'Tekst'), (7401, 'toelichting', 'Toelichting', 'Memo')",
                "insert into rlzaak (zaakid, zaakidentificatie, dossierid, beheerderreferentie) values (7401, 'C/74/1', 0, 'Bewind BV') on conflict do nothing",
                "insert into tkbericht (berichtid, inuit, inberichtid, berichtwijzeid, datumtijd, onderwerp) values (7401, 2, 3506, 6, now() - interval '1 hour', 'Verzoek')",
                "insert into tkberichtrol (berichtid, rolid, statusid) values (7401, 1, 11)",
                "insert into tkactie (actieid, actiestatus, lastlogid) values (7401, 201, 7401)",
                "insert into tkactielog (actielogid, actieid, berichtid, logmeldingid, op) values (7401, 7401, 7401, 201, now())");
            var data = new Dictionary<string, string>
            {
                { "zaakidentificatie", "C/74/1" }, { "sjabloonidentificatie", "TZ-741" }, { "sjabloonversie", "1" }, { "sjabloonid", "7401" },
                { "zaakid", "7401" }, { "naam", naam }, { "toelichting", "Aankoop van een wasmachine" }
            };
            foreach (var value in data)
            {
                Sql($"insert into tkactiedata (actieid, sleutel, waarde) values (7401, '{value.Key}', '{value.Value}')");
            }
        }

        [Fact]
        public void GetAndProcessKeiCases_StoresTheCasesOfTheCertificateWithTheirPersons()
        {
            AddCase("C/74/1", "P-741");

            string result = functions.GetAndProcessKeiCases(0, Server, Settings());

            Assert.Contains("1 zaken ontvangen voor Bewind BV", result);
            var zaak = Row("select * from wuszaak where identificatie = 'C/74/1'");
            Assert.Equal("R-1", zaak["rekestnummer"]);
            Assert.Equal("Bewind", zaak["soortmaatregel"]);
            Assert.Equal(Pkio, zaak["pkioid"]);
            Assert.Equal(reportId, zaak["verslagid"]);
            Assert.Contains("Rechtbank Noord-Holland", (string)zaak["gerecht"]);
            Assert.Equal("Jansen", Row("select * from wuspersoon where identificatie = 'P-741'")["achternaam"]);
        }

        [Fact]
        public void SendWusForms_SubmitsThePendingFormAndRecordsItsIdentification()
        {
            AddCase("C/74/1", "P-741");
            PendingForm("Jan Jansen");

            string result = functions.SendWusForms(0, Server, Settings());

            Assert.Equal("result=1 formulieren ingediend, waarvan er 1 zijn geaccepteerd&total=1&failed=0", result);
            var form = kei.Forms.Values.Single();
            Assert.Equal("C/74/1", form.Detail.BehoortBij.Identificatie);
            Assert.Equal("Jan Jansen", ((Formulier.Tekst)form.Detail.Waarden.Single(w => w.Identificatie == "naam").Waarde).Waarde);
            Assert.Equal(form.Identificatie, Row("select messageid from tkbericht where berichtid = 7401")["messageid"]);
            Assert.Equal(7401, Row($"select actieid from wusformulier where identificatie = '{form.Identificatie}'")["actieid"]);
            Assert.Equal(203, Row("select actiestatus from tkactie where actieid = 7401")["actiestatus"]);
        }

        [Fact]
        public void SendWusForms_RecordsTheRefusalOfKeiOnTheAction()
        {
            AddCase("C/74/1", "P-741");
            PendingForm("");

            string result = functions.SendWusForms(0, Server, Settings());

            Assert.Equal("result=fout: 1 formulieren ingediend, waarvan er 0 zijn geaccepteerd&total=1&failed=1", result);
            Assert.Empty(kei.Forms);
            Assert.Equal("fout: errors=1&desc_0=Gegeven is verplicht&field_0=naam&sub_0=Waarden", Row("select stuurinfo from tkbericht where berichtid = 7401")["stuurinfo"]);
            var log = Row("select l.* from tkactielog l inner join tkactie a on a.lastlogid = l.actielogid where a.actieid = 7401 and a.actiestatus = 202");
            Assert.Equal(202, log["logmeldingid"]);
            // the field by its name in the template, with the message of KEI
            Assert.Contains("<tr><td>Naam van de aanvrager<br>-> </td><td>Gegeven is verplicht</td></tr>", (string)log["toelichting"]);
        }

        [Fact]
        public void GetKeiNotificationsAndProcessNotifications_EndTheActionOfAnEndedTask()
        {
            AddCase("C/74/1", "P-741");
            kei.Tasks["T-741"] = new Taak.TaakDetail { Identificatie = "T-741", Zaak = "C/74/1", Onderwerp = "Jaarrekening 2023", Formulier = "FORM-9", FormulierSjabloon = "TZ-741" };
            kei.Notify(Notificatie.SoortObject.Taak, "T-741", Notificatie.SoortGebeurtenis.Einde);
            // the task was turned into a letter and an action before
            Sql("insert into wustaak (identificatie, zaak, onderwerp, berichtid, actieid) values ('T-741', 'C/74/1', 'Jaarrekening 2023', 1, 7402)");

            string fetched = functions.GetKeiNotifications(0, Server, Settings() + "&getcases=false");
            string processed = functions.ProcessNotifications(0, Server, Settings());

            Assert.Equal("2 notificaties voor 1 certificaat opgehaald", fetched.Trim());
            Assert.Equal(2, Row($"select tznotificatiesvanaf from ilsysteemcertificaat where systeemcertificaatid = {Pkio}")["tznotificatiesvanaf"]);
            Assert.Equal(new[] { "Start autorisatie Zaak C/74/1", "Einde Taak T-741" }, sqlBase.RetrieveData(
                "select g.inhoud || ' ' || s.inhoud || ' ' || o.identificatie as t from wusnotificatie n inner join wusobject o on n.object = o.objectid " +
                "inner join a4combo g on g.comboid = 'wusgebeurtenis' and g.cid = n.gebeurtenis inner join a4combo s on s.comboid = 'wussoortobject' and s.cid = o.type order by n.volgnummer").Select(r => (string)r["t"]));
            Assert.Equal("R-1", Row("select rekestnummer from wuszaak where identificatie = 'C/74/1'")["rekestnummer"]);
            Assert.Contains("1 taken/ formulieren/ beslissingen beeindigd", processed);
            var task = Row("select statusid, coalesce(actieid, 0) as actieid from wustaak where identificatie = 'T-741'");
            Assert.Equal(6, task["statusid"]);
            Assert.Equal(0, task["actieid"]);
        }
    
        [Fact]
        public void ToezichtRound_RunsTheStepsOf2ServeAndFetchesTheSentFormBack()
        {
            AddCase("C/74/1", "P-741");
            PendingForm("Jan Jansen");

            // ToezichtTaskXP: the certificate, then the steps in its order and with its settings
            Assert.Equal("Bewind BV", functions.GetPkiosByID(Pkio).Rows[0]["naam"]);
            var results = new[]
            {
                functions.GetAndProcessKeiCases(0, Server, Settings()),
                functions.SendWusForms(0, Server, Settings()),
                functions.GetKeiNotifications(0, Server, Settings() + "&getcases=false"),
                functions.ProcessNotifications(0, Server, Settings()),
                functions.SendKeiAttachments(0, Server, Settings()),
                functions.RefreshKeiForms(0, Server, "ids=*&" + Settings())
            }.ToList();
            // the refreshed form keeps its template
            Assert.Equal(new object[] { "TZ-741", 1 }, Row("select sjabloonidentificatie, sjabloonversie from wusformulier where identificatie = 'FORM-1'").Values);
            results.Add(functions.RetrieveMissingAttachments(0, Server, "ids=*&" + Settings()));
            results.Add(functions.RefreshToezichtForms(0, Server, Settings()));

            Assert.All(results, result => Assert.DoesNotContain("fout", result, StringComparison.OrdinalIgnoreCase));
            var form = Row("select * from wusformulier where identificatie = 'FORM-1'");
            Assert.Equal(7401, form["actieid"]);
            Assert.Equal("TZ-741", form["sjabloonidentificatie"]);
            Assert.Equal("Jan Jansen", Row($"select waarde from wuswaarden where formulierid = {form["formulierid"]} and identificatie = 'naam'")["waarde"]);
        }

        [Fact]
        public void ToezichtTask_RefreshesTheFormsOfEveryAccountDueInTheSameCycle()
        {
            AddCase("C/74/1", "P-741");
            Sql("insert into ilsysteemcertificaat (systeemcertificaatid, naam, nummer, administratieid, tznotificatiesvanaf, logfolder, toezicht, werkt, automatisch) values (7402, 'Bewind Twee BV', '74020001', 7402, 0, '', 1, 11, 5)");
            AddCase("C/74/2", "P-742", "74020001");

            using (var stop = new CancellationTokenSource())
            {
                var run = Task.Run(() => new ToezichtTaskXP(sqlBase, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true)).Start(stop.Token, 0, _selraLio.Enums.VelravexVersions.runtime, Server));
                for (int i = 0; i < 120 && sqlBase.RetrieveScalar<int>("select count(*) from ilsysteemcertificaat where systeemcertificaatid in (7401, 7402) and autosyncd is not null", 0) < 2; i++)
                {
                    Thread.Sleep(500);
                }
                stop.Cancel();
                run.Wait(30000);
            }

            // RefreshToezichtForms asks KEI for the forms of each account's case
            Assert.Equal(2, kei.Requests.Count(r => r == "formulier Raadpleeg"));
        }
    }
}
