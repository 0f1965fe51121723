using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _calviTra;
using _calviTra.Kei.FormulierService;
using _calviTra.Kei.NotificatieService;
using _calviTra.Objects;
using _calviTra.Objects.Form;
using _calviTra.Objects.Notification;
using _calviTra.Services;
using _selraLio;
using _selraLio.General;
using _selraLio.Kei;
using Xunit;
using ZaakAntwoord = _calviTra.Kei.ZaakService.Antwoord;

namespace Tests.calviTra
{
    /// <summary>
    /// The KEI clients, registered by KeiService.RegisterClient, against a SOAP 1.2 endpoint on
    /// 127.0.0.1 (KeiEndpoint). The clients read their bindings from the program's settings file
    /// (FriendlyName + ".config" in BaseDirectory), which gets 005's kei.client.config here.
    /// </summary>
    public class KeiServiceTests : IDisposable
    {
        private readonly KeiEndpoint endpoint = new KeiEndpoint();
        private readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config");
        private readonly byte[] savedConfig;
        private readonly KeiSettings settings;

        public KeiServiceTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kei.client.config"), configFile, true);
            settings = new KeiSettings { ServiceId = Guid.NewGuid().ToString("N"), Name = "Bewind BV", Kvk = "12345678", Url = endpoint.Url };
            _calviTra.Services.KeiService.RegisterClient(settings);
        }

        public void Dispose()
        {
            endpoint.Dispose();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
        }

        private string SendForm(string template, List<FormValue> values, out string json)
        {
            return FormService.GetService(settings.ServiceId, null).SendForm(new BelongsTo { ID = "C/13/123456", ObjectType = ObjectType.Zaak },
                new ObjectIdentifier(template, 2), null, null, false, values, "ref-1", out json);
        }

        [Fact]
        public void GetCasesReturnsTheCasesOfTheOrganisation()
        {
            endpoint.Cases["12345678"] = new List<string> { "C/13/123456", "C/13/654321" };

            var cases = CaseService.GetService(settings.ServiceId, null).GetCases();

            Assert.Equal(new[] { "C/13/123456", "C/13/654321" }, cases);
        }

        [Fact]
        public void GetCasesNotProcessedThrowsTheServiceMessages()
        {
            var e = Assert.Throws<KeiException<ZaakAntwoord>>(() => CaseService.GetService(settings.ServiceId, null).GetCases());

            Assert.Equal("Autorisatie", e.Meldingen.Single().Code);
            Assert.Equal("Autorisatie: Geen toegang voor organisatie 12345678", e.ExtraMessage);
        }

        [Fact]
        public void SendFormReturnsTheIdentificationOfTheSubmittedForm()
        {
            endpoint.RequiredFields["TZ-REKENING"] = new[] { "naam", "bedrag" };
            var values = new List<FormValue>
            {
                new FormValue("naam", FieldType.Tekst, "Jansen"),
                new FormValue("bedrag", FieldType.DecimaalGetal, 12.5m),
                new FormValue("regels", FieldType.Lijst, new List<List<FormValue>> { new List<FormValue> { new FormValue("aantal", FieldType.GeheelGetal, 3) } })
            };

            string id = SendForm("TZ-REKENING", values, out string json);

            Assert.Equal("FORM-1", id);
            var sent = endpoint.Forms[id];
            Assert.Equal(_calviTra.Kei.FormulierService.SoortObject.Zaak, sent.BehoortBij.Type);
            Assert.Equal("C/13/123456", sent.BehoortBij.Identificatie);
            Assert.Equal(2, sent.ModelVersie);
            Assert.Equal("Jansen", ((Tekst)sent.Waarden.Single(g => g.Identificatie == "naam").Waarde).Waarde);
            Assert.Equal(12.5m, ((DecimaalGetal)sent.Waarden.Single(g => g.Identificatie == "bedrag").Waarde).Getal);
            var row = ((Lijst)sent.Waarden.Single(g => g.Identificatie == "regels").Waarde).Regels.Single();
            Assert.Equal(1, row.Regelnummer);
            Assert.Equal(3, ((GeheelGetal)row.Gegevens.Single().Waarde).Getal);
            Assert.Contains("TZ-REKENING", json);
        }

        [Fact]
        public void SendFormRefusedReturnsTheValidationMessagesWithoutRetrying()
        {
            endpoint.RequiredFields["TZ-REKENING"] = new[] { "naam", "bedrag" };

            string result = SendForm("TZ-REKENING", new List<FormValue> { new FormValue("naam", FieldType.Tekst, "") }, out _);

            Assert.Equal("fout: errors=2&desc_0=Gegeven is verplicht&field_0=naam&sub_0=Waarden&desc_1=Gegeven is verplicht&field_1=bedrag&sub_1=Waarden", result);
            Assert.Single(endpoint.Requests, "formulier DienIn");
            Assert.Empty(endpoint.Forms);
        }

        [Fact]
        public void SendFormTechnicalFaultIsTriedFourTimes()
        {
            endpoint.BrokenTemplates.Add("TZ-STORING");

            string result = SendForm("TZ-STORING", new List<FormValue> { new FormValue("naam", FieldType.Tekst, "Jansen") }, out _);

            Assert.Equal("fout: errors=1&desc_0=Storing bij het verwerken", result);
            Assert.Equal(4, endpoint.Requests.Count(r => r == "formulier DienIn"));
        }

        [Fact]
        public void TemplateRuleMakesAFieldRelevantByTheValueOfAnother()
        {
            endpoint.Templates["TZ-BUDGET"] = new FormulierSjabloonSpecificatie
            {
                Titel = "Budget",
                SoortFormulier = "Verantwoording",
                Gegevens = new Gegeven1[]
                {
                    new DecimaalGetal1 { Identificatie = "inkomen", IndicatieRelevant = true, Minimum = 0, Maximum = 100000, Precisie = 2 },
                    new Tekst1 { Identificatie = "toelichting", IndicatieVerplicht = true, MaximaleLengte = 200 }
                },
                // toelichting is asked for only when inkomen is below 1000
                Relevantieregels = new[]
                {
                    new Relevantieregel
                    {
                        RelevantGegevenIdentificatie = "toelichting",
                        LinkerOperand = new GegevenOperand { GegevenIdentificatie = "inkomen" },
                        Operator = SoortVergelijking.Iskleinerdan,
                        RechterOperand = new WaardeOperand { Waarde = new DecimaalGetal { Getal = 1000m } }
                    }
                },
                Secties = new[]
                {
                    new Sectie { Titel = "Inkomsten", Elementen = new Element[] { new Vraag { GegevenIdentificatie = "inkomen", Tekst = "Inkomen" }, new Vraag { GegevenIdentificatie = "toelichting", Tekst = "Toelichting" } } }
                }
            };

            var template = FormTemplate.GetTemplate("TZ-BUDGET", 1, null, out _, settings.ServiceId);

            Assert.True(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("inkomen", FieldType.DecimaalGetal, 500m) })));
            Assert.False(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("inkomen", FieldType.DecimaalGetal, 1500m) })));
            Assert.True(template.IsRelevant("inkomen", template.ToModelDescriptor()));
        }

        private void SeedNotifications(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                endpoint.Notifications.Add(new Notificatie
                {
                    Volgnummer = i,
                    DatumWijziging = new DateTime(2024, 1, 1).AddHours(i),
                    Gebeurtenis = SoortGebeurtenis.Wijziging,
                    Object = new _calviTra.Kei.NotificatieService.NotificatieObjectReferentie { Identificatie = "C/13/" + i, Type = _calviTra.Kei.NotificatieService.SoortObject.Zaak }
                });
            }
        }

        [Fact]
        public void GetNotificationsFetchesEveryPage()
        {
            SeedNotifications(120);

            List<KeiObject> objects = Notification.GetNotifications((DateTime?)null, (int?)null, 7, null, settings.ServiceId);

            Assert.Equal(Enumerable.Range(1, 120), objects.Select(o => o.Data.GetAs<int>("volgnummer")));
            Assert.Equal(new[] { 1, 51, 101 }, endpoint.PageStarts);
            Assert.Equal("notificatie", objects[0].Entity);
            Assert.Equal("C/13/120", ((Dictionary<string, object>)objects.Last().Data["object"])["identificatie"]);
        }

        [Fact]
        public void GetNotificationsFromASequenceNumberStopsAtTheLastPage()
        {
            SeedNotifications(120);

            var notifications = NotificationService.GetService(settings.ServiceId, null).GetAllNotifications(null, 100);

            Assert.Equal(Enumerable.Range(100, 21), notifications.Select(n => n.Volgnummer));
            Assert.Equal(new[] { 1 }, endpoint.PageStarts);
        }

        [Fact]
        public void GetNotificationsByNumberAsksForEachOne()
        {
            SeedNotifications(10);

            var notifications = NotificationService.GetService(settings.ServiceId, null).GetNotifications(new List<int> { 3, 7 });

            Assert.Equal(new[] { 3, 7 }, notifications.Select(n => n.Volgnummer));
            Assert.Equal(2, endpoint.Requests.Count(r => r == "notificatie Zoek"));
        }
    }
}
