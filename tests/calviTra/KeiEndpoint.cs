// Test stand-in for the court's KEI Toezicht S2S services: an HttpListener on 127.0.0.1 that takes
// SOAP 1.2 requests for the Zaak, Notificatie and Formulier services, keeps the cases, notifications
// and forms it is seeded with or sent, and answers each request from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Zaak = _calviTra.Kei.ZaakService;
using Notificatie = _calviTra.Kei.NotificatieService;
using Formulier = _calviTra.Kei.FormulierService;

namespace Tests.calviTra
{
    internal sealed class KeiEndpoint : IDisposable
    {
        private const string Soap12 = "http://www.w3.org/2003/05/soap-envelope";
        private const string ZaakNs = "http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3";
        private const string NotificatieNs = "http://rechtspraak.nl/ToezichtS2S/Notificatie/v2";
        private const string FormulierNs = "http://rechtspraak.nl/ToezichtS2S/Formulier/v2";

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        /// <summary>Base address; the clients append their service paths to it.</summary>
        public string Url { get; }

        /// <summary>Every request as "path operation".</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Case identifications per organisation (KvK number in the request context).</summary>
        public Dictionary<string, List<string>> Cases { get; } = new Dictionary<string, List<string>>();

        public List<Notificatie.Notificatie> Notifications { get; } = new List<Notificatie.Notificatie>();

        /// <summary>The StartRij of every notification page asked for.</summary>
        public List<int> PageStarts { get; } = new List<int>();

        /// <summary>Fields a form template requires; a form sent without one of them is refused.</summary>
        public Dictionary<string, string[]> RequiredFields { get; } = new Dictionary<string, string[]>();

        /// <summary>Templates whose submission always fails with a technical fault.</summary>
        public HashSet<string> BrokenTemplates { get; } = new HashSet<string>();

        /// <summary>Form templates by identification.</summary>
        public Dictionary<string, Formulier.FormulierSjabloonSpecificatie> Templates { get; } = new Dictionary<string, Formulier.FormulierSjabloonSpecificatie>();

        /// <summary>Forms accepted, by the identification given to them.</summary>
        public Dictionary<string, Formulier.DienInVerzoek> Forms { get; } = new Dictionary<string, Formulier.DienInVerzoek>();

        public KeiEndpoint()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/kei";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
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
                    body = Answer(context.Request.Url.AbsolutePath, request, ref status);
                }
                catch (Exception e)
                {
                    status = 500;
                    body = Envelope(w => WriteFault(w, e.Message, null));
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/soap+xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(string path, XDocument request, ref int status)
        {
            // <Body><Operation><Verzoek>...</Verzoek></Operation></Body>
            XElement operation = request.Root.Element(XName.Get("Body", Soap12)).Elements().First();
            XElement parameter = operation.Elements().First();
            string op = operation.Name.LocalName;
            string service = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            lock (this)
            {
                Requests.Add(service + " " + op);
            }

            switch (service + " " + op)
            {
                case "zaak Zoek":
                {
                    var verzoek = Read<Zaak.Verzoek>(parameter);
                    var antwoord = new Zaak.ZoekAntwoord
                    {
                        OperatieContext = new Zaak.AntwoordContext { ExterneReferentie = verzoek.OperatieContext.ExterneReferentie },
                        Verwerkingsresultaat = new Zaak.Verwerkingsresultaat()
                    };
                    if (Cases.TryGetValue(verzoek.OperatieContext.Organisatie, out var cases))
                    {
                        antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt = true;
                        antwoord.Zaken = new Zaak.ArrayOfIdentificatieCode();
                        antwoord.Zaken.AddRange(cases);
                    }
                    else
                    {
                        antwoord.Verwerkingsresultaat.Meldingen = new Zaak.Melding[]
                        {
                            new Zaak.Melding { Code = Zaak.MeldingCode.Autorisatie, Omschrijving = "Geen toegang voor organisatie " + verzoek.OperatieContext.Organisatie }
                        };
                    }
                    return Envelope(w => WriteResult(w, op, ZaakNs, antwoord));
                }
                case "notificatie Zoek":
                {
                    var verzoek = Read<Notificatie.ZoekVerzoek>(parameter);
                    var found = Notifications.Where(n => n.Volgnummer >= (verzoek.VolgnummerVanaf ?? 0) && n.DatumWijziging >= verzoek.DatumVanaf).OrderBy(n => n.Volgnummer).ToList();
                    int start = Math.Max(verzoek.Paginering.StartRij, 1);
                    lock (this)
                    {
                        PageStarts.Add(verzoek.Paginering.StartRij);
                    }
                    var page = found.Skip(start - 1).Take(verzoek.Paginering.AantalRijen).ToArray();
                    var antwoord = new Notificatie.ZoekAntwoord
                    {
                        OperatieContext = new Notificatie.AntwoordContext { ExterneReferentie = verzoek.OperatieContext.ExterneReferentie },
                        Verwerkingsresultaat = new Notificatie.Verwerkingsresultaat { IndicatieCorrectVerwerkt = true },
                        Notificaties = page,
                        Paginering = new Notificatie.PagineerAntwoord
                        {
                            StartRij = start,
                            AantalRijen = page.Length,
                            IndicatieBeperking = start - 1 + page.Length < found.Count
                        }
                    };
                    return Envelope(w => WriteResult(w, op, NotificatieNs, antwoord));
                }
                case "formulier DienIn":
                {
                    var verzoek = Read<Formulier.DienInVerzoek>(parameter);
                    var context = new Formulier.AntwoordContext { ExterneReferentie = verzoek.OperatieContext.ExterneReferentie };
                    if (BrokenTemplates.Contains(verzoek.FormulierSjabloon))
                    {
                        status = 500;
                        return Envelope(w => WriteFault(w, "Technische fout", new Formulier.Antwoord
                        {
                            OperatieContext = context,
                            Verwerkingsresultaat = new Formulier.Verwerkingsresultaat
                            {
                                Meldingen = new Formulier.Melding[] { new Formulier.Melding { Code = Formulier.MeldingCode.Technischefout, Omschrijving = "Storing bij het verwerken" } }
                            }
                        }));
                    }
                    var missing = (RequiredFields.TryGetValue(verzoek.FormulierSjabloon, out var required) ? required : new string[0])
                        .Where(id => !verzoek.Waarden.Any(g => g.Identificatie == id && !(g.Waarde is Formulier.Tekst t && string.IsNullOrEmpty(t.Waarde))))
                        .ToList();
                    if (missing.Count > 0)
                    {
                        status = 500;
                        return Envelope(w => WriteFault(w, "Ongeldige waarde", new Formulier.Antwoord
                        {
                            OperatieContext = context,
                            Verwerkingsresultaat = new Formulier.Verwerkingsresultaat
                            {
                                Meldingen = missing.Select(id => (Formulier.Melding)new Formulier.ValidatieMelding
                                {
                                    Code = Formulier.MeldingCode.Ongeldigewaarde,
                                    Omschrijving = "Gegeven is verplicht",
                                    Gegeven = id,
                                    Onderdeel = "Waarden"
                                }).ToArray()
                            }
                        }));
                    }
                    string identification;
                    lock (this)
                    {
                        identification = verzoek.Formulier ?? "FORM-" + (Forms.Count + 1);
                        Forms[identification] = verzoek;
                    }
                    var antwoord = new Formulier.DienInAntwoord
                    {
                        OperatieContext = context,
                        Verwerkingsresultaat = new Formulier.Verwerkingsresultaat { IndicatieCorrectVerwerkt = true },
                        Identificatie = identification
                    };
                    return Envelope(w => WriteResult(w, op, FormulierNs, antwoord));
                }
                case "formulier HaalOpSjabloon":
                {
                    var verzoek = Read<Formulier.StandaardHaalOpVerzoek>(parameter);
                    var antwoord = new Formulier.HaalOpSjabloonAntwoord
                    {
                        OperatieContext = new Formulier.AntwoordContext { ExterneReferentie = verzoek.OperatieContext.ExterneReferentie },
                        Verwerkingsresultaat = new Formulier.Verwerkingsresultaat { IndicatieCorrectVerwerkt = true },
                        FormulierSjabloon = Templates[verzoek.Object.Identificatie]
                    };
                    return Envelope(w => WriteResult(w, op, FormulierNs, antwoord));
                }
                default:
                    throw new InvalidOperationException("Unknown operation " + service + " " + op);
            }
        }

        private static T Read<T>(XElement element)
        {
            using (var reader = element.CreateReader())
            {
                return (T)new DataContractSerializer(typeof(T), element.Name.LocalName, element.Name.NamespaceName).ReadObject(reader);
            }
        }

        private static void WriteResult(XmlWriter writer, string op, string ns, object antwoord)
        {
            writer.WriteStartElement(op + "Response", ns);
            new DataContractSerializer(antwoord.GetType(), op + "Result", ns).WriteObject(writer, antwoord);
            writer.WriteEndElement();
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
                new DataContractSerializer(detail.GetType(), "Antwoord", "http://rechtspraak.nl/ToezichtS2S/Algemeen/v2").WriteObject(writer, detail);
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
    }
}
