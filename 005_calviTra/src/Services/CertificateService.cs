/*
 * Asks the end-user service whether a client certificate grants access to the production and test
 * environments, and reports the outcome as readable lines. The constructor builds the SOAP client
 * against the given base address. TestCertificate attaches the certificate to the client, sends it
 * in a validation request and turns the answer, a service fault or any other exception into a list
 * of strings. When logFolder is set, each request and outcome is also written there as a JSON
 * file.
 */
using _calviTra.Kei.EindgebruikerService;
using _selraLio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;

namespace _calviTra.Services
{
    public class CertificateService
    {
        private EindgebruikerServiceClient Client { get; set; }
        private string endPoint = @"/v2/soap12/eindgebruiker";

        private string logFolder;

        public CertificateService(string endpoint, string logFolder)
        {
            this.logFolder = logFolder;
            // ORs in TLS 1.2, so protocols that are already enabled stay on; the setting applies
            // to the whole process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            // The client is created while AppConfig.Change points configuration at the .config
            // file named after the app domain in the base directory, and that scope ends right
            // after construction.
            using (AppConfig.Change(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config")))
                Client = new EindgebruikerServiceClient();
            Client.Endpoint.Address = new EndpointAddress(endpoint + endPoint);
        }

        public List<string> TestCertificate(X509Certificate2 certificate, string organisation)
        {
            try
            {
                // The first certificate set on this client stays in use for later calls on the
                // same instance, even when a different certificate is passed.
                if (Client.ClientCredentials.ClientCertificate.Certificate == null)
                    Client.ClientCredentials.ClientCertificate.Certificate = certificate;

                var request = new ValideerCertificaatVerzoek()
                {
                    Certificaat = certificate.Export(X509ContentType.Cert),
                    OperatieContext = new VerzoekContext()
                    {
                        ExterneReferentie = string.Empty,
                        Organisatie = organisation,
                        Register = SoortPersoonsRegister.NHR,
                        SoftwareVersie = new SoftwareVersie
                        {
                            Leverancier = "zalviTor",
                            Pakketnaam = "zalvitor",
                            Versie = "1"
                        }
                    }
                };

                if (!string.IsNullOrEmpty(logFolder))
                    File.WriteAllText(Path.Combine(logFolder, string.Format("test{0:yyyyMMdd_HHmmss}.Json", DateTime.Now)), string.Format("verzoek op {0} \r\n {1}", Client.Endpoint.Address, Json.ToJson(request, true)));
                var result = Client.ValideerCertificaat(request);
                if (result?.Verwerkingsresultaat.IndicatieCorrectVerwerkt ?? false)
                {
                    if (!string.IsNullOrEmpty(logFolder))
                        File.WriteAllText(Path.Combine(logFolder, string.Format("test_result{0:yyyyMMdd_HHmmss}.Json", DateTime.Now)), Json.ToJson(result, true));
                    return new List<string>()
                    {
                        (result.IndicatieProductieOmgeving ? "" : "geen ") + "toegang tot productie omgeving",
                        (result.IndicatieTestOmgeving ? "" : "geen ") + "toegang tot test omgeving"
                    };
                }

                // Reached when the service reports an incorrect result. Each message becomes
                // "code: description", and null is returned when there is no result or no
                // messages.
                return result?.Verwerkingsresultaat.Meldingen?.Select(m => string.Format("{0}: {1}", m.Code, m.Omschrijving)).ToList();
            }
            catch (FaultException<Antwoord> fe)
            {
                if (!string.IsNullOrEmpty(logFolder))
                    File.WriteAllText(Path.Combine(logFolder, string.Format("test_result{0:yyyyMMdd_HHmmss}.Json", DateTime.Now)), Json.ToJson(fe, true));
                // Null is returned when the fault has no detail, no processing result or no
                // messages.
                return fe.Detail?.Verwerkingsresultaat?.Meldingen?.Select(m => string.Format("{0}: {1}", m.Code, m.Omschrijving)).ToList();
            }
            catch (Exception e)
            {
                // Any other failure becomes a single-item list holding the exception message.
                if (!string.IsNullOrEmpty(logFolder))
                    File.WriteAllText(Path.Combine(logFolder, string.Format("test_result{0:yyyyMMdd_HHmmss}.Json", DateTime.Now)), Json.ToJson(e, true));
                return new List<string>() { e.Message };
            }
        }
    }
}
