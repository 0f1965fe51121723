// Replacement for the court's KEI Toezicht S2S services (they can't be had here): an HttpListener on
// 127.0.0.1 that answers the SOAP 1.2 operations the clients of 005 (calviTra) call, for the Zaak,
// Notificatie, Formulier, Taak, Bericht, Beslissing, Persoon and Eindgebruiker services, from the
// cases, forms, notifications, messages and attachments it is seeded with or sent, and the certificates
// that it is seeded with. An organisation (its request's OperatieContext) gets only the cases and
// notifications of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Zaak = _calviTra.Kei.ZaakService;
using Notificatie = _calviTra.Kei.NotificatieService;
using Formulier = _calviTra.Kei.FormulierService;
using Taak = _calviTra.Kei.TaakService;
using Bericht = _calviTra.Kei.BerichtService;
using Beslissing = _calviTra.Kei.BeslissingService;
using Persoon = _calviTra.Kei.PersoonsService;
using Eindgebruiker = _calviTra.Kei.EindgebruikerService;

namespace KeiService
{
    /// <summary>A case and the organisation (KvK number) that supervises it.</summary>
    public class KeiCase
    {
        public string Organisatie { get; set; }
        public Zaak.ZaakDetail Zaak { get; set; }
    }

    /// <summary>A form as it was sent in, with its template and the attachments sent for it.</summary>
    public class KeiForm
    {
        public string Identificatie { get; set; }
        public Formulier.FormulierSjabloonIdentificatie Sjabloon { get; set; }
        public Formulier.FormulierDetail Detail { get; set; }
        public bool Ingetrokken { get; set; }

        /// <summary>By field identification and row number, e.g. "bijlage#1".</summary>
        public Dictionary<string, Formulier.Bijlage> Bijlagen { get; } = new Dictionary<string, Formulier.Bijlage>();
    }

    /// <summary>A form template: how it is listed and its specification.</summary>
    public class KeiTemplate
    {
        public Formulier.FormulierSjabloonIdentificatie Identificatie { get; set; }
        public Formulier.FormulierSjabloonSpecificatie Specificatie { get; set; }
    }

    public sealed class KeiServer : IDisposable
    {
        private const string Soap12 = "http://www.w3.org/2003/05/soap-envelope";
        private const string Algemeen = "http://rechtspraak.nl/ToezichtS2S/Algemeen/v2";

        private readonly HttpListener listener = new HttpListener();
        private int lastForm, lastMessage;

        /// <summary>Base address without the closing slash; the clients append their service paths.</summary>
        public string Url { get; }

        /// <summary>Every request as "service operation", e.g. "formulier DienIn".</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Organisations (KvK numbers) that have access; the organisations of the cases count too.</summary>
        public HashSet<string> Organisations { get; } = new HashSet<string>();

        public Dictionary<string, KeiCase> Cases { get; } = new Dictionary<string, KeiCase>();
        public List<Notificatie.Notificatie> Notifications { get; } = new List<Notificatie.Notificatie>();
        public Dictionary<string, KeiForm> Forms { get; } = new Dictionary<string, KeiForm>();
        public List<KeiTemplate> Templates { get; } = new List<KeiTemplate>();
        public Dictionary<string, Taak.TaakDetail> Tasks { get; } = new Dictionary<string, Taak.TaakDetail>();
        public Dictionary<string, Bericht.BerichtDetail> Messages { get; } = new Dictionary<string, Bericht.BerichtDetail>();
        public Dictionary<string, Beslissing.BeslissingDetail> Decisions { get; } = new Dictionary<string, Beslissing.BeslissingDetail>();
        public Dictionary<string, Persoon.PersoonDetail> Persons { get; } = new Dictionary<string, Persoon.PersoonDetail>();

        /// <summary>The certificates that have access, and to which environments; any other has none.</summary>
        public List<KeiSeed.SeedCertificaat> Certificates { get; } = new List<KeiSeed.SeedCertificaat>();

        /// <summary>Listens on a free port of 127.0.0.1, under /kei/.</summary>
        public KeiServer() : this($"http://127.0.0.1:{FreePort()}/kei/")
        {
        }

        /// <summary>Listens on prefix, e.g. http://127.0.0.1:8089/kei/.</summary>
        public KeiServer(string prefix)
        {
            prefix = prefix.TrimEnd('/') + "/";
            Url = prefix.TrimEnd('/');
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "KEI" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Adds a case of organisation and notifies that the organisation may now see it.</summary>
        public void AddCase(string organisation, string identification, Zaak.ZaakDetail zaak)
        {
            lock (this)
            {
                Organisations.Add(organisation);
                Cases[identification] = new KeiCase { Organisatie = organisation, Zaak = zaak };
                Notify(Notificatie.SoortObject.Zaak, identification, Notificatie.SoortGebeurtenis.Startautorisatie);
            }
        }

        /// <summary>Adds a notification about an object with the next sequence number.</summary>
        public Notificatie.Notificatie Notify(Notificatie.SoortObject type, string identification, Notificatie.SoortGebeurtenis gebeurtenis)
        {
            lock (this)
            {
                var notification = new Notificatie.Notificatie
                {
                    Volgnummer = Notifications.Count == 0 ? 1 : Notifications.Max(n => n.Volgnummer) + 1,
                    DatumWijziging = DateTime.Now,
                    Gebeurtenis = gebeurtenis,
                    Object = new Notificatie.NotificatieObjectReferentie { Identificatie = identification, Type = type }
                };
                Notifications.Add(notification);
                return notification;
            }
        }

        /// <summary>Takes over what a seed file holds.</summary>
        public void Seed(KeiSeed seed)
        {
            lock (this)
            {
                foreach (var organisation in seed.Organisaties ?? new string[0]) Organisations.Add(organisation);
                foreach (var c in seed.Zaken ?? new KeiSeed.SeedZaak[0]) AddCase(c.Organisatie, c.Identificatie, c.Zaak);
                foreach (var p in seed.Personen ?? new Persoon.PersoonDetail[0]) Persons[p.Identificatie] = p;
                foreach (var t in seed.Sjablonen ?? new KeiSeed.SeedSjabloon[0]) Templates.Add(new KeiTemplate { Identificatie = t.Identificatie, Specificatie = t.Specificatie });
                foreach (var t in seed.Taken ?? new Taak.TaakDetail[0]) Tasks[t.Identificatie] = t;
                foreach (var b in seed.Beslissingen ?? new Beslissing.BeslissingDetail[0]) Decisions[b.Identificatie] = b;
                foreach (var b in seed.Berichten ?? new Bericht.BerichtDetail[0])
                {
                    Messages[b.Identificatie] = b;
                    Notify(Notificatie.SoortObject.Bericht, b.Identificatie, Notificatie.SoortGebeurtenis.Begin);
                }
                Certificates.AddRange(seed.Certificaten ?? new KeiSeed.SeedCertificaat[0]);
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                int status = 200;
                try
                {
                    XDocument request;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = XDocument.Load(reader);
                    }
                    lock (this)
                    {
                        body = Answer(context.Request.Url.AbsolutePath, request);
                    }
                }
                catch (KeiFault fault)
                {
                    status = 500;
                    body = Envelope(w => WriteFault(w, fault.Message, fault.Detail));
                }
                catch (Exception e)
                {
                    status = 500;
                    body = Envelope(w => WriteFault(w, e.Message, null));
                }
                try
                {
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/soap+xml; charset=utf-8";
                    // each answer on a connection of its own: a client's kept connection, closed here, hung its next request
                    context.Response.KeepAlive = false;
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the client went away
                }
            }
        }

        private string Answer(string path, XDocument request)
        {
            // <Body><Operation><Verzoek>...</Verzoek></Operation></Body>; the answer goes into
            // <OperationResponse><OperationResult> in the namespace of the operation.
            XElement operation = request.Root.Element(XName.Get("Body", Soap12)).Elements().First();
            XElement parameter = operation.Elements().First();
            string op = operation.Name.LocalName;
            string ns = operation.Name.NamespaceName;
            string service = path.TrimEnd('/').Substring(path.TrimEnd('/').LastIndexOf('/') + 1).ToLowerInvariant();
            Requests.Add(service + " " + op);

            object antwoord;
            switch (service + " " + op)
            {
                case "zaak Zoek":
                {
                    var verzoek = Read<Zaak.Verzoek>(parameter);
                    var a = Ok<Zaak.ZoekAntwoord>(verzoek);
                    string organisation = verzoek.OperatieContext?.Organisatie;
                    if (!Organisations.Contains(organisation ?? ""))
                    {
                        a.Verwerkingsresultaat.IndicatieCorrectVerwerkt = false;
                        a.Verwerkingsresultaat.Meldingen = new[] { new Zaak.Melding { Code = Zaak.MeldingCode.Autorisatie, Omschrijving = "Geen toegang voor organisatie " + organisation } };
                    }
                    else
                    {
                        a.Zaken = new Zaak.ArrayOfIdentificatieCode();
                        a.Zaken.AddRange(Cases.Where(c => c.Value.Organisatie == organisation).Select(c => c.Key));
                    }
                    antwoord = a;
                    break;
                }
                case "zaak HaalOp":
                {
                    var verzoek = Read<Zaak.HaalOpVerzoek>(parameter);
                    if (!Cases.TryGetValue(verzoek.Identificatie ?? "", out var c))
                        throw Fault(verzoek, "Nietgevonden", "Zaak niet gevonden: " + verzoek.Identificatie);
                    if (c.Organisatie != verzoek.OperatieContext?.Organisatie)
                        throw Fault(verzoek, "Autorisatie", "Geen toegang tot zaak " + verzoek.Identificatie);
                    var a = Ok<Zaak.HaalOpAntwoord>(verzoek);
                    a.Zaak = c.Zaak;
                    antwoord = a;
                    break;
                }
                case "notificatie Zoek":
                {
                    var verzoek = Read<Notificatie.ZoekVerzoek>(parameter);
                    var found = Notifications.Where(n => n.Volgnummer >= (verzoek.VolgnummerVanaf ?? 0) && n.DatumWijziging >= verzoek.DatumVanaf.ToLocalTime())
                        .Where(n => (OrganisationOf(n.Object.Identificatie) ?? verzoek.OperatieContext?.Organisatie) == verzoek.OperatieContext?.Organisatie)
                        .OrderBy(n => n.Volgnummer).ToList();
                    int start = Math.Max(verzoek.Paginering?.StartRij ?? 1, 1);
                    var page = found.Skip(start - 1).Take(Math.Max(verzoek.Paginering?.AantalRijen ?? 50, 1)).ToArray();
                    var a = Ok<Notificatie.ZoekAntwoord>(verzoek);
                    a.Notificaties = page;
                    a.Paginering = new Notificatie.PagineerAntwoord { StartRij = start, AantalRijen = page.Length, IndicatieBeperking = start - 1 + page.Length < found.Count };
                    antwoord = a;
                    break;
                }
                case "formulier Raadpleeg":
                {
                    var verzoek = Read<Formulier.RaadpleegVerzoek>(parameter);
                    string belongsTo = verzoek.BehoortBij?.Identificatie ?? "";
                    if (!Cases.ContainsKey(belongsTo) && !Forms.ContainsKey(belongsTo))
                        throw Fault(verzoek, "Nietgevonden", "Zaak niet gevonden: " + belongsTo);
                    var a = Ok<Formulier.RaadpleegAntwoord>(verzoek);
                    a.Formulieren = Forms.Values.Where(f => !f.Ingetrokken && f.Detail.BehoortBij?.Identificatie == belongsTo).Select(f => new Formulier.RaadpleegFormulier
                    {
                        Data = new Formulier.FormulierReferentie { Identificatie = f.Identificatie, ModelVersie = f.Sjabloon.ModelVersie, Volgnummer = f.Detail.Volgnummer, DatumIngediend = f.Detail.DatumIngediend },
                        Sjabloon = f.Sjabloon,
                        ToegestaneVerwerking = f.Detail.ToegestaneVerwerking
                    }).ToArray();
                    antwoord = a;
                    break;
                }
                case "formulier HaalOp":
                {
                    var verzoek = Read<Formulier.HaalOpVerzoek>(parameter);
                    var a = Ok<Formulier.HaalOpAntwoord>(verzoek);
                    a.Formulier = FindForm(verzoek, verzoek.Object?.Identificatie).Detail;
                    antwoord = a;
                    break;
                }
                case "formulier DienIn":
                    antwoord = SubmitForm(Read<Formulier.DienInVerzoek>(parameter));
                    break;
                case "formulier DienInBijlage":
                {
                    var verzoek = Read<Formulier.DienInBijlageVerzoek>(parameter);
                    FindForm(verzoek, verzoek.Formulier).Bijlagen[verzoek.Gegeven + "#" + verzoek.Regelnummer] = verzoek.Bijlage;
                    antwoord = Ok<Formulier.DienInBijlageAntwoord>(verzoek);
                    break;
                }
                case "formulier HaalOpBijlage":
                {
                    var verzoek = Read<Formulier.HaalOpBijlageVerzoek>(parameter);
                    var form = FindForm(verzoek, verzoek.Formulier);
                    if (!form.Bijlagen.TryGetValue(verzoek.Gegeven + "#" + verzoek.Regelnummer, out var bijlage))
                        throw Fault(verzoek, "Nietgevonden", $"Bijlage {verzoek.Gegeven} regel {verzoek.Regelnummer} niet gevonden");
                    var a = Ok<Formulier.HaalOpBijlageAntwoord>(verzoek);
                    a.Bijlage = bijlage;
                    a.Volgnummer = form.Detail.Volgnummer;
                    antwoord = a;
                    break;
                }
                case "formulier TrekIn":
                {
                    var verzoek = Read<Formulier.TrekInVerzoek>(parameter);
                    var form = FindForm(verzoek, verzoek.Formulier);
                    form.Ingetrokken = true;
                    form.Detail.ToegestaneVerwerking = new[] { Formulier.SoortVerwerking.Inzien };
                    Notify(Notificatie.SoortObject.Formulier, form.Identificatie, Notificatie.SoortGebeurtenis.Einde);
                    antwoord = Ok<Formulier.Antwoord>(verzoek);
                    break;
                }
                case "formulier ZoekSjablonen":
                {
                    var verzoek = Read<Formulier.Verzoek>(parameter);
                    var a = Ok<Formulier.ZoekSjablonenAntwoord>(verzoek);
                    a.Sjablonen = Templates.Select(t => t.Identificatie).ToArray();
                    antwoord = a;
                    break;
                }
                case "formulier HaalOpSjabloon":
                {
                    var verzoek = Read<Formulier.StandaardHaalOpVerzoek>(parameter);
                    var template = FindTemplate(verzoek.Object?.Identificatie, verzoek.Object?.ModelVersie ?? 0)
                        ?? throw Fault(verzoek, "Nietgevonden", "Formuliersjabloon niet gevonden: " + verzoek.Object?.Identificatie);
                    var a = Ok<Formulier.HaalOpSjabloonAntwoord>(verzoek);
                    a.FormulierSjabloon = template.Specificatie;
                    antwoord = a;
                    break;
                }
                case "taak Raadpleeg":
                {
                    var verzoek = Read<Taak.RaadpleegVerzoek>(parameter);
                    var a = Ok<Taak.RaadpleegAntwoord>(verzoek);
                    a.Taken = Tasks.Values.Where(t => t.Formulier == verzoek.Formulier).Select(t => new Taak.TaakReferentie { Identificatie = t.Identificatie, Onderwerp = t.Onderwerp }).ToArray();
                    antwoord = a;
                    break;
                }
                case "taak HaalOp":
                {
                    var verzoek = Read<Taak.HaalOpVerzoek>(parameter);
                    if (!Tasks.TryGetValue(verzoek.Identificatie ?? "", out var task))
                        throw Fault(verzoek, "Nietgevonden", "Taak niet gevonden: " + verzoek.Identificatie);
                    var a = Ok<Taak.HaalOpAntwoord>(verzoek);
                    a.Taak = task;
                    antwoord = a;
                    break;
                }
                case "bericht Raadpleeg":
                {
                    var verzoek = Read<Bericht.RaadpleegVerzoek>(parameter);
                    var a = Ok<Bericht.RaadpleegAntwoord>(verzoek);
                    a.Berichten = Messages.Values.Where(m => m.BehoortBij?.Identificatie == verzoek.BehoortBij?.Identificatie)
                        .Select(m => new Bericht.BerichtReferentie { Identificatie = m.Identificatie, Onderwerp = m.Onderwerp, DatumVerzonden = m.DatumVerzonden }).ToArray();
                    antwoord = a;
                    break;
                }
                case "bericht HaalOp":
                {
                    var verzoek = Read<Bericht.HaalOpVerzoek>(parameter);
                    if (!Messages.TryGetValue(verzoek.Object?.Identificatie ?? "", out var message))
                        throw Fault(verzoek, "Nietgevonden", "Bericht niet gevonden: " + verzoek.Object?.Identificatie);
                    var a = Ok<Bericht.HaalOpAntwoord>(verzoek);
                    a.Bericht = message;
                    antwoord = a;
                    break;
                }
                case "bericht MaakAan":
                {
                    var verzoek = Read<Bericht.MaakAanVerzoek>(parameter);
                    string belongsTo = verzoek.BehoortBij?.Identificatie ?? "";
                    if (!Cases.ContainsKey(belongsTo) && !Forms.ContainsKey(belongsTo))
                        throw Fault(verzoek, "Nietgevonden", "Zaak niet gevonden: " + belongsTo);
                    string id = "BERICHT-" + ++lastMessage;
                    Messages[id] = new Bericht.BerichtDetail
                    {
                        Identificatie = id,
                        Auteur = verzoek.Auteur ?? "",
                        BehoortBij = new Bericht.ObjectReferentie { Identificatie = belongsTo, Type = verzoek.BehoortBij.Type },
                        Bijlagen = verzoek.Bijlagen,
                        DatumVerzonden = DateTime.Now,
                        Geadresseerde = Bericht.GeadresseerdePartij.TZToezichthouder,
                        InAntwoordOp = string.IsNullOrEmpty(verzoek.InAntwoordOp) ? null : new Bericht.ObjectIdentificatie { Identificatie = verzoek.InAntwoordOp },
                        IndicatieSpoed = verzoek.IndicatieSpoed,
                        IndicatieVertrouwelijk = verzoek.IndicatieVertrouwelijk,
                        Inhoud = verzoek.Inhoud ?? "",
                        Onderwerp = verzoek.Onderwerp ?? ""
                    };
                    Notify(Notificatie.SoortObject.Bericht, id, Notificatie.SoortGebeurtenis.Begin);
                    var a = Ok<Bericht.StandaardMaakAanAntwoord>(verzoek);
                    a.Identificatie = id;
                    antwoord = a;
                    break;
                }
                case "beslissing Raadpleeg":
                {
                    var verzoek = Read<Beslissing.RaadpleegVerzoek>(parameter);
                    var a = Ok<Beslissing.RaadpleegAntwoord>(verzoek);
                    a.Beslissingen = Decisions.Values.Where(d => d.BehoortBij?.Identificatie == verzoek.BehoortBij?.Identificatie)
                        .Select(d => new Beslissing.BeslissingReferentie { Identificatie = d.Identificatie, Beslissingsdatum = d.Beslissingsdatum }).ToArray();
                    antwoord = a;
                    break;
                }
                case "beslissing HaalOp":
                {
                    var verzoek = Read<Beslissing.HaalOpVerzoek>(parameter);
                    if (!Decisions.TryGetValue(verzoek.Object?.Identificatie ?? "", out var decision))
                        throw Fault(verzoek, "Nietgevonden", "Beslissing niet gevonden: " + verzoek.Object?.Identificatie);
                    var a = Ok<Beslissing.HaalOpAntwoord>(verzoek);
                    a.Beslissing = decision;
                    antwoord = a;
                    break;
                }
                case "persoon HaalOpBetrokkene":
                {
                    var verzoek = Read<Persoon.HaalOpVerzoek>(parameter);
                    if (!Persons.TryGetValue(verzoek.PersoonIdentificatie?.Identificatie ?? "", out var person))
                        throw Fault(verzoek, "Nietgevonden", "Persoon niet gevonden: " + verzoek.PersoonIdentificatie?.Identificatie);
                    var a = Ok<Persoon.HaalOpAntwoord>(verzoek);
                    a.Betrokkene = person;
                    antwoord = a;
                    break;
                }
                case "eindgebruiker ValideerCertificaat":
                {
                    var verzoek = Read<Eindgebruiker.ValideerCertificaatVerzoek>(parameter);
                    string subject = new X509Certificate2(verzoek.Certificaat).Subject;
                    var access = Certificates.FirstOrDefault(c => subject.IndexOf(c.Onderwerp, StringComparison.OrdinalIgnoreCase) >= 0);
                    var a = Ok<Eindgebruiker.ValideerCertificaatAntwoord>(verzoek);
                    a.IndicatieProductieOmgeving = access?.Productie ?? false;
                    a.IndicatieTestOmgeving = access?.Test ?? false;
                    antwoord = a;
                    break;
                }
                default:
                    throw new InvalidOperationException("Onbekende operatie " + service + " " + op);
            }
            return Envelope(w =>
            {
                w.WriteStartElement(op + "Response", ns);
                new DataContractSerializer(antwoord.GetType(), op + "Result", ns).WriteObject(w, antwoord);
                w.WriteEndElement();
            });
        }

        /// <summary>
        /// The organisation of the case that an object belongs to (through its form, message, task or
        /// decision); null for an object of no case, such as a template, which every organisation sees.
        /// </summary>
        private string OrganisationOf(string identification, int depth = 0)
        {
            if (identification == null || depth > 5) return null;
            if (Cases.TryGetValue(identification, out var c)) return c.Organisatie;
            string belongsTo = Forms.TryGetValue(identification, out var form) ? form.Detail?.BehoortBij?.Identificatie
                : Messages.TryGetValue(identification, out var message) ? message.BehoortBij?.Identificatie
                : Decisions.TryGetValue(identification, out var decision) ? decision.BehoortBij?.Identificatie
                : Tasks.TryGetValue(identification, out var task) ? task.Zaak ?? task.Formulier : null;
            return OrganisationOf(belongsTo, depth + 1);
        }

        /// <summary>
        /// A form sent in: it must belong to a known case (or form), and when its template is known
        /// every required field must have a value. A form sent again under its identification gets
        /// the next sequence number. Each accepted form is notified.
        /// </summary>
        private Formulier.DienInAntwoord SubmitForm(Formulier.DienInVerzoek verzoek)
        {
            string belongsTo = verzoek.BehoortBij?.Identificatie ?? "";
            if (!Cases.ContainsKey(belongsTo) && !Forms.ContainsKey(belongsTo))
                throw Fault(verzoek, "Nietgevonden", "Zaak niet gevonden: " + belongsTo);
            var template = FindTemplate(verzoek.FormulierSjabloon, verzoek.ModelVersie);
            var missing = (template?.Specificatie?.Gegevens ?? new Formulier.Gegeven1[0])
                .Where(g => g.IndicatieVerplicht && !(verzoek.Waarden ?? new Formulier.Gegeven[0]).Any(w => w.Identificatie == g.Identificatie && HasValue(w.Waarde)))
                .Select(g => g.Identificatie).ToList();
            if (missing.Count > 0)
                throw Fault(verzoek, "Ongeldigewaarde", "Gegeven is verplicht", missing);

            bool isNew = string.IsNullOrEmpty(verzoek.Formulier) || !Forms.ContainsKey(verzoek.Formulier);
            string id = isNew ? "FORM-" + ++lastForm : verzoek.Formulier;
            var form = isNew ? new KeiForm { Identificatie = id } : Forms[id];
            var submitted = verzoek.IndicatieConcept ? (DateTime?)null : DateTime.Now;
            form.Sjabloon = template?.Identificatie ?? new Formulier.FormulierSjabloonIdentificatie { Identificatie = verzoek.FormulierSjabloon, ModelVersie = verzoek.ModelVersie, Titel = verzoek.FormulierSjabloon };
            form.Detail = new Formulier.FormulierDetail
            {
                BehoortBij = new Formulier.ObjectReferentie { Identificatie = belongsTo, Type = verzoek.BehoortBij.Type, MogelijkeModelVersies = new Formulier.ArrayOfModelVersie { verzoek.ModelVersie } },
                DatumIngediend = isNew ? submitted : form.Detail.DatumIngediend ?? submitted,
                DatumLaatstIngediend = submitted,
                Volgnummer = isNew ? "1" : (int.Parse(form.Detail.Volgnummer ?? "0") + 1).ToString(),
                Waarden = verzoek.Waarden ?? new Formulier.Gegeven[0],
                ToegestaneVerwerking = verzoek.IndicatieConcept
                    ? new[] { Formulier.SoortVerwerking.Completeren, Formulier.SoortVerwerking.Indienen }
                    : new[] { Formulier.SoortVerwerking.Inzien, Formulier.SoortVerwerking.Intrekken }
            };
            Forms[id] = form;
            Notify(Notificatie.SoortObject.Formulier, id, isNew ? Notificatie.SoortGebeurtenis.Begin : Notificatie.SoortGebeurtenis.Wijziging);
            var antwoord = Ok<Formulier.DienInAntwoord>(verzoek);
            antwoord.Identificatie = id;
            return antwoord;
        }

        private static bool HasValue(Formulier.Waarde waarde)
        {
            switch (waarde)
            {
                case null: return false;
                case Formulier.Tekst t: return !string.IsNullOrEmpty(t.Waarde);
                case Formulier.Selectie s: return s.Waarde != null && s.Waarde.Length > 0;
                case Formulier.Lijst l: return l.Regels != null && l.Regels.Length > 0;
                default: return true;
            }
        }

        private KeiForm FindForm(object verzoek, string identification)
        {
            if (identification == null || !Forms.TryGetValue(identification, out var form))
                throw Fault(verzoek, "Nietgevonden", "Formulier niet gevonden: " + identification);
            return form;
        }

        /// <summary>The template with this version, else its latest version.</summary>
        private KeiTemplate FindTemplate(string identification, int modelVersion)
        {
            var versions = Templates.Where(t => t.Identificatie.Identificatie == identification).ToList();
            return versions.FirstOrDefault(t => t.Identificatie.ModelVersie == modelVersion) ?? versions.OrderByDescending(t => t.Identificatie.ModelVersie).FirstOrDefault();
        }

        /// <summary>A correctly processed answer of type T for this request.</summary>
        private static T Ok<T>(object verzoek) where T : new()
        {
            var antwoord = new T();
            var contextProperty = typeof(T).GetProperty("OperatieContext");
            var context = Activator.CreateInstance(contextProperty.PropertyType);
            var requestContext = verzoek.GetType().GetProperty("OperatieContext").GetValue(verzoek);
            context.GetType().GetProperty("ExterneReferentie").SetValue(context, requestContext?.GetType().GetProperty("ExterneReferentie").GetValue(requestContext));
            contextProperty.SetValue(antwoord, context);
            var resultProperty = typeof(T).GetProperty("Verwerkingsresultaat");
            var result = Activator.CreateInstance(resultProperty.PropertyType);
            result.GetType().GetProperty("IndicatieCorrectVerwerkt").SetValue(result, true);
            resultProperty.SetValue(antwoord, result);
            return antwoord;
        }

        /// <summary>
        /// A fault whose detail is the service's Antwoord with one message of code, or, with
        /// fields, one validation message per field.
        /// </summary>
        private static KeiFault Fault(object verzoek, string code, string description, IEnumerable<string> fields = null)
        {
            var type = verzoek.GetType();
            Type Own(string name) => type.Assembly.GetType(type.Namespace + "." + name);
            var antwoord = Activator.CreateInstance(Own("Antwoord"));
            var meldingType = Own("Melding");
            var codeValue = Enum.Parse(meldingType.GetProperty("Code").PropertyType, code);
            var meldingen = (fields ?? new string[] { null }).Select(field =>
            {
                var melding = Activator.CreateInstance(field == null ? meldingType : Own("ValidatieMelding"));
                melding.GetType().GetProperty("Code").SetValue(melding, codeValue);
                melding.GetType().GetProperty("Omschrijving").SetValue(melding, description);
                if (field != null)
                {
                    melding.GetType().GetProperty("Gegeven").SetValue(melding, field);
                    melding.GetType().GetProperty("Onderdeel").SetValue(melding, "Waarden");
                }
                return melding;
            }).ToList();
            var array = Array.CreateInstance(meldingType, meldingen.Count);
            for (int i = 0; i < meldingen.Count; i++) array.SetValue(meldingen[i], i);
            var resultProperty = antwoord.GetType().GetProperty("Verwerkingsresultaat");
            var result = Activator.CreateInstance(resultProperty.PropertyType);
            result.GetType().GetProperty("Meldingen").SetValue(result, array);
            resultProperty.SetValue(antwoord, result);
            var requestContext = type.GetProperty("OperatieContext").GetValue(verzoek);
            var contextProperty = antwoord.GetType().GetProperty("OperatieContext");
            var context = Activator.CreateInstance(contextProperty.PropertyType);
            context.GetType().GetProperty("ExterneReferentie").SetValue(context, requestContext?.GetType().GetProperty("ExterneReferentie").GetValue(requestContext));
            contextProperty.SetValue(antwoord, context);
            return new KeiFault(description, antwoord);
        }

        private static T Read<T>(XElement element)
        {
            using (var reader = element.CreateReader())
            {
                return (T)new DataContractSerializer(typeof(T), element.Name.LocalName, element.Name.NamespaceName).ReadObject(reader);
            }
        }

        private static void WriteFault(XmlWriter writer, string reason, object detail)
        {
            writer.WriteStartElement("s", "Fault", Soap12);
            writer.WriteStartElement("s", "Code", Soap12);
            writer.WriteElementString("s", "Value", Soap12, "s:Receiver");
            writer.WriteEndElement();
            writer.WriteStartElement("s", "Reason", Soap12);
            writer.WriteStartElement("s", "Text", Soap12);
            writer.WriteAttributeString("xml", "lang", null, "nl");
            writer.WriteString(reason);
            writer.WriteEndElement();
            writer.WriteEndElement();
            if (detail != null)
            {
                writer.WriteStartElement("s", "Detail", Soap12);
                new DataContractSerializer(detail.GetType(), "Antwoord", Algemeen).WriteObject(writer, detail);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static string Envelope(Action<XmlWriter> body)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("s", "Envelope", Soap12);
                writer.WriteStartElement("s", "Body", Soap12);
                body(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private sealed class KeiFault : Exception
        {
            public object Detail { get; }

            public KeiFault(string message, object detail) : base(message)
            {
                Detail = detail;
            }
        }
    }
}
