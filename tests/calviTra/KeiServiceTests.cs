using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _calviTra;
using _calviTra.Kei.FormulierService;
using _calviTra.Objects;
using _calviTra.Objects.Form;
using _calviTra.Objects.Notification;
using _calviTra.Services;
using _selraLio;
using _selraLio.General;
using _selraLio.Kei;
using KeiService;
using Xunit;
using Notificatie = _calviTra.Kei.NotificatieService;
using Zaak = _calviTra.Kei.ZaakService;

namespace Tests.calviTra
{
    /// <summary>
    /// The KEI clients, registered by KeiService.RegisterClient, against the KEI replacement
    /// (stubs/KeiService, on a free port of 127.0.0.1). The clients read their bindings from the
    /// program's settings file (FriendlyName + ".config" in BaseDirectory), which gets 005's
    /// kei.client.config here.
    /// </summary>
    public class KeiServiceTests : IDisposable
    {
        private const string Kvk = "12345678";

        private readonly KeiServer kei = new KeiServer();
        private readonly string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config");
        private readonly byte[] savedConfig;
        private readonly KeiSettings settings;

        public KeiServiceTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kei.client.config"), configFile, true);
            settings = new KeiSettings { ServiceId = Guid.NewGuid().ToString("N"), Name = "Bewind BV", Kvk = Kvk, Url = kei.Url };
            _calviTra.Services.KeiService.RegisterClient(settings);
        }

        public void Dispose()
        {
            kei.Dispose();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
        }

        /// <summary>The case C/13/123456, and template TZ-REKENING version 2 that requires naam and bedrag.</summary>
        private void CaseWithTemplate()
        {
            kei.AddCase(Kvk, "C/13/123456", new Zaak.BewindsZaakDetail());
            kei.Templates.Add(new KeiTemplate
            {
                Identificatie = new FormulierSjabloonIdentificatie { Identificatie = "TZ-REKENING", ModelVersie = 2, Titel = "Rekening" },
                Specificatie = new FormulierSjabloonSpecificatie
                {
                    Titel = "Rekening",
                    Gegevens = new Gegeven1[] { new Tekst1 { Identificatie = "naam", IndicatieVerplicht = true }, new DecimaalGetal1 { Identificatie = "bedrag", IndicatieVerplicht = true } }
                }
            });
        }

        private string SendForm(List<FormValue> values, out string json)
        {
            return FormService.GetService(settings.ServiceId, null).SendForm(new BelongsTo { ID = "C/13/123456", ObjectType = ObjectType.Zaak },
                new ObjectIdentifier("TZ-REKENING", 2), null, null, false, values, "ref-1", out json);
        }

        [Fact]
        public void GetCasesReturnsTheCasesOfTheOrganisation()
        {
            kei.AddCase(Kvk, "C/13/123456", new Zaak.BewindsZaakDetail());
            kei.AddCase(Kvk, "C/13/654321", new Zaak.BewindsZaakDetail());

            var cases = CaseService.GetService(settings.ServiceId, null).GetCases();

            Assert.Equal(new[] { "C/13/123456", "C/13/654321" }, cases);
        }

        [Fact]
        public void GetCasesNotProcessedThrowsTheServiceMessages()
        {
            var e = Assert.Throws<KeiException<Zaak.Antwoord>>(() => CaseService.GetService(settings.ServiceId, null).GetCases());

            Assert.Equal("Autorisatie", e.Meldingen.Single().Code);
            Assert.Equal("Autorisatie: Geen toegang voor organisatie 12345678", e.ExtraMessage);
        }

        [Fact]
        public void SendFormReturnsTheIdentificationOfTheSubmittedForm()
        {
            CaseWithTemplate();
            var values = new List<FormValue>
            {
                new FormValue("naam", FieldType.Tekst, "Jansen"),
                new FormValue("bedrag", FieldType.DecimaalGetal, 12.5m),
                new FormValue("regels", FieldType.Lijst, new List<List<FormValue>> { new List<FormValue> { new FormValue("aantal", FieldType.GeheelGetal, 3) } })
            };

            string id = SendForm(values, out string json);

            var form = kei.Forms[id];
            Assert.Equal(SoortObject.Zaak, form.Detail.BehoortBij.Type);
            Assert.Equal("C/13/123456", form.Detail.BehoortBij.Identificatie);
            Assert.Equal(2, form.Sjabloon.ModelVersie);
            Assert.Equal("Jansen", ((Tekst)form.Detail.Waarden.Single(g => g.Identificatie == "naam").Waarde).Waarde);
            Assert.Equal(12.5m, ((DecimaalGetal)form.Detail.Waarden.Single(g => g.Identificatie == "bedrag").Waarde).Getal);
            var row = ((Lijst)form.Detail.Waarden.Single(g => g.Identificatie == "regels").Waarde).Regels.Single();
            Assert.Equal(1, row.Regelnummer);
            Assert.Equal(3, ((GeheelGetal)row.Gegevens.Single().Waarde).Getal);
            Assert.Contains("TZ-REKENING", json);
        }

        [Fact]
        public void FormValueOfAnImageFieldKeepsItsFileNameAndContent()
        {
            var value = new FormValue("foto", FieldType.Afbeelding, "foto.png", new byte[] { 1, 2 });

            Assert.Equal("foto.png", value.Value);
            Assert.Equal(new byte[] { 1, 2 }, value.Content);
        }

        [Fact]
        public void SendFormRefusedReturnsTheValidationMessagesWithoutRetrying()
        {
            CaseWithTemplate();

            string result = SendForm(new List<FormValue> { new FormValue("naam", FieldType.Tekst, "") }, out _);

            Assert.Equal("fout: errors=2&desc_0=Gegeven is verplicht&field_0=naam&sub_0=Waarden&desc_1=Gegeven is verplicht&field_1=bedrag&sub_1=Waarden", result);
            Assert.Single(kei.Requests, "formulier DienIn");
            Assert.Empty(kei.Forms);
        }

        [Fact]
        public void SendFormFaultOtherThanAnInvalidValueIsTriedFourTimes()
        {
            // no case C/13/123456
            string result = SendForm(new List<FormValue> { new FormValue("naam", FieldType.Tekst, "Jansen") }, out _);

            Assert.Equal("fout: errors=1&desc_0=Zaak niet gevonden: C/13/123456", result);
            Assert.Equal(4, kei.Requests.Count(r => r == "formulier DienIn"));
        }

        [Fact]
        public void TemplateRuleMakesAFieldRelevantByTheValueOfAnother()
        {
            // toelichting is asked for only when inkomen is below 1000
            var template = RuleTemplate("TZ-BUDGET", new DecimaalGetal1 { Identificatie = "inkomen", IndicatieRelevant = true, Minimum = 0, Maximum = 100000, Precisie = 2 },
                SoortVergelijking.Iskleinerdan, new DecimaalGetal { Getal = 1000m });

            Assert.True(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("inkomen", FieldType.DecimaalGetal, 500m) })));
            Assert.False(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("inkomen", FieldType.DecimaalGetal, 1500m) })));
            Assert.True(template.IsRelevant("inkomen", template.ToModelDescriptor()));
        }

        [Fact]
        public void TemplateRuleOnAnIntegerFieldHoldsUpToItsLimit()
        {
            // toelichting is asked for up to 3 children
            var template = RuleTemplate("TZ-KINDEREN", new GeheelGetal1 { Identificatie = "aantal", IndicatieRelevant = true, Maximum = 20 },
                SoortVergelijking.Iskleinerofgelijkaan, new GeheelGetal { Getal = 3 });

            Assert.True(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("aantal", FieldType.GeheelGetal, 3) })));
            Assert.False(template.IsRelevant("toelichting", template.ToModelDescriptor(new List<FormValue> { new FormValue("aantal", FieldType.GeheelGetal, 4) })));
        }

        // a template whose mandatory text field "toelichting" is relevant when the field given compares so with the limit
        private FormTemplate RuleTemplate(string identification, Gegeven1 field, SoortVergelijking comparison, EnkelvoudigeWaarde limit)
        {
            kei.Templates.Add(new KeiTemplate
            {
                Identificatie = new FormulierSjabloonIdentificatie { Identificatie = identification, ModelVersie = 1, Titel = identification },
                Specificatie = new FormulierSjabloonSpecificatie
                {
                    Titel = identification,
                    SoortFormulier = "Verantwoording",
                    Gegevens = new Gegeven1[] { field, new Tekst1 { Identificatie = "toelichting", IndicatieVerplicht = true, MaximaleLengte = 200 } },
                    Relevantieregels = new[]
                    {
                        new Relevantieregel
                        {
                            RelevantGegevenIdentificatie = "toelichting",
                            LinkerOperand = new GegevenOperand { GegevenIdentificatie = field.Identificatie },
                            Operator = comparison,
                            RechterOperand = new WaardeOperand { Waarde = limit }
                        }
                    },
                    Secties = new[]
                    {
                        new Sectie { Titel = identification, Elementen = new Element[] { new Vraag { GegevenIdentificatie = field.Identificatie, Tekst = field.Identificatie }, new Vraag { GegevenIdentificatie = "toelichting", Tekst = "Toelichting" } } }
                    }
                }
            });
            return FormTemplate.GetTemplate(identification, 1, null, out _, settings.ServiceId);
        }

        private void Notify(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                kei.Notify(Notificatie.SoortObject.Zaak, "C/13/" + i, Notificatie.SoortGebeurtenis.Wijziging);
            }
        }

        [Fact]
        public void GetNotificationsFromASequenceNumberFetchesEveryPage()
        {
            Notify(120);

            List<KeiObject> objects = Notification.GetNotifications((DateTime?)null, 11, 7, null, settings.ServiceId);

            // pages of 50: 11-60, 61-110, 111-120
            Assert.Equal(Enumerable.Range(11, 110), objects.Select(o => o.Data.GetAs<int>("volgnummer")));
            Assert.Equal(3, kei.Requests.Count(r => r == "notificatie Zoek"));
            Assert.Equal("notificatie", objects[0].Entity);
            Assert.Equal("C/13/120", ((Dictionary<string, object>)objects.Last().Data["object"])["identificatie"]);
        }

        [Fact]
        public void GetNotificationsByNumberAsksForEachOne()
        {
            Notify(10);

            var notifications = NotificationService.GetService(settings.ServiceId, null).GetNotifications(new List<int> { 3, 7 });

            Assert.Equal(new[] { 3, 7 }, notifications.Select(n => n.Volgnummer));
            Assert.Equal(2, kei.Requests.Count(r => r == "notificatie Zoek"));
        }
    }
}
