/*
 * Fetches one person's details by identifier from the Persoon SOAP endpoint, using the client
 * inherited from KeiService, and retries on failure. Each attempt builds a HaalOpVerzoek whose
 * context comes from CreateContext. If TracePath is set, it writes the request and the reply as
 * JSON into that folder. It returns the person only when the reply's processing result is flagged
 * as correct.
 */
using _calviTra.Kei.PersoonsService;
using System;
using System.IO;
using System.ServiceModel;
using _elmeVik;
using _selraLio;

namespace _calviTra.Services
{

    /// <summary>
    /// this service uses web services to retrieve person data by id.
    /// </summary>
    public class PersonService : KeiService<PersoonServiceClient, PersoonService>
    {
        /// <summary>
        /// Appended to the supplied base URL in the constructor, so a base ending in a slash would
        /// produce a double slash.
        /// </summary>
        const string ENDPOINT = "/v2/soap12mtom/Persoon";

        public PersonService(string certName, string organisation, string rechtspraakUrl) : base(certName, organisation, rechtspraakUrl + ENDPOINT)
        {
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if BaseGetService returns an object that
        /// is not a PersonService.
        /// </summary>
        public static new PersonService GetService(string serviceId, string tracePath) => (PersonService)BaseGetService(serviceId, tracePath);

        public PersoonDetail GetPerson(string id)
        {
            // Counts failed attempts; with the "> 3" checks below, the fourth failure in a row is
            // rethrown, so at most four requests are sent, with no delay between them.
            int retries = 0;
            while (true)
            {
                try
                {
                    var verzoek = new HaalOpVerzoek
                    {
                        PersoonIdentificatie = new ObjectIdentificatie()
                        {
                            Identificatie = id
                        },
                        OperatieContext = CreateContext<VerzoekContext>(id)
                    };
                    var antwoord = Client.HaalOpBetrokkene(verzoek);
                    // trace json

                    if (!TracePath.IsBlank())
                    {
                        // The format string starts with a space, so the file name has a space
                        // after "persoon". Names only resolve to the second, so two calls within
                        // one second overwrite the same file.
                        string p = Path.Combine(TracePath,
                            $"persoon{DateTime.Now: yyyyMMddHHmmss}.json");
                        File.WriteAllText(p, verzoek!.ToJson()+"\r\n" + antwoord!.ToJson());
                    }

                    // A null reply or a null result skips both returns and reaches the break, so
                    // the method returns null.
                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                        {
                            return antwoord.Betrokkene;
                        }
                        else
                        {
                            // Thrown inside the try, so one of the catch blocks below handles it
                            // and counts it as a failed attempt, which means a rejected request is
                            // sent again.
                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }
                }
                catch (FaultException<global::_calviTra.Kei.PersoonsService.Antwoord> faultException)
                {
                    retries++;
                    if (retries > 3)
                    {
                        // After the fourth fault, the SOAP fault and its Antwoord detail are
                        // wrapped in a KeiException.
                        throw new KeiException<Antwoord>(faultException, faultException.Detail);
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    retries++;
                    if (retries > 3)
                    {
                        // Only the final failure is logged; earlier ones only write a console
                        // line, which has no trailing newline.
                        Logger.Error(exception, "PersonService.GetPerson failed with an exception", []);
                        throw;
                    }
                    Console.Write($"PersonService Retry {retries}");
                    continue;
                }
                break;
            }
            return null;
        }
    }
}
