/*
 * Client for the decision service: it lists the decision ids that belong to a case and fetches a
 * single decision by id. Both calls build a request with a context from CreateContext, record the
 * request JSON in the out parameter and call the SOAP client. When TracePath is set, they also
 * write the raw response to a timestamped file there. A correct result yields the data and an
 * incorrect one yields null; service faults are logged and turned into null, while other
 * exceptions are logged and rethrown.
 */
using _calviTra.Kei.BeslissingService;
using _selraLio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using _elmeVik;

namespace _calviTra.Services
{
    public class DecisionService : KeiService<BeslissingServiceClient, BeslissingService>
    {
        private const string ENDPOINT = @"/v2.1/soap12mtom/beslissing";
        private const int MAXAANTALRIJEN = 50;

        public DecisionService(string certName, string organisationId, string rechtspraakUrl)
            : base(certName, organisationId, rechtspraakUrl + ENDPOINT)
        {
        }

        /// <summary>
        /// Casts the object BaseGetService returns for serviceId, so it throws InvalidCastException
        /// if that object is not a DecisionService.
        /// </summary>
        public static new DecisionService GetService(string serviceId, string tracePath)
        {
            return (DecisionService)BaseGetService(serviceId, tracePath);
        }

        public List<string> GetDecisions(string caseId, out string jSon)
        {
            RaadpleegAntwoord result = null;

            try
            {
                var request = new RaadpleegVerzoek
                {
                    BehoortBij = new ObjectIdentificatieEnType
                    {
                        Identificatie = caseId,
                        Type = SoortObject.Beslissing
                    },
                    OperatieContext = CreateContext<VerzoekContext>("")
                };
                jSon = Json.ToJson(request);
                result = Client.Raadpleeg(request);
                // The timestamp has one-second resolution, so a second call within the same second
                // overwrites the earlier file.
                if (!TracePath.IsBlank())
                    File.WriteAllText(Path.Combine(TracePath, String.Format("beslissingen{0:yyyyMMddHHmmss}.json", DateTime.Now)), Json.ToJson(result));

                return result?.Verwerkingsresultaat?.IndicatieCorrectVerwerkt == true ? result.Beslissingen.Select(x => x.Identificatie).ToList() : null;
            }
            catch (FaultException<_calviTra.Kei.BeslissingService.Antwoord> fe)
            {
                // Only the first message of the fault is reported; a validation message also shows
                // the offending value in parentheses.
                string msg = "fout: " + fe.Detail.Verwerkingsresultaat.Meldingen[0].Omschrijving + ((fe.Detail.Verwerkingsresultaat.Meldingen[0]) is _calviTra.Kei.BeslissingService.ValidatieMelding mv ? " (" + mv.Gegeven + ")" : "");
                jSon = msg;
                Console.WriteLine("");
                Logger.Error(jSon, fe);
                return null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DecisionService.GetDecisions failed with an exception");
                throw;
            }
        }

        /// <summary>
        /// Retries on service faults, making the call up to four times: attempt reaches 4 on the
        /// fourth fault, and null is then returned. A fault whose text contains "Geen toegang", in
        /// any letter case, returns null at once without retrying. jSon ends as the request JSON on
        /// success, or as the text of the last fault.
        /// </summary>
        public BeslissingDetail GetDecision(string id, out string jSon)
        {
            var attempt = 0;
            while (true)
            {
                try
                {
                    var request = new HaalOpVerzoek { Object = new ObjectIdentificatie { Identificatie = id }, OperatieContext = CreateContext<VerzoekContext>("") };

                    jSon = Json.ToJson(request);
                    var result = Client.HaalOp(request);
                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, String.Format("beslissing{0:yyyyMMddHHmmss}.json", DateTime.Now)), Json.ToJson(result));

                    return result?.Verwerkingsresultaat?.IndicatieCorrectVerwerkt == true ? result.Beslissing : null;
                }
                catch (FaultException<_calviTra.Kei.BeslissingService.Antwoord> fe)
                {
                    // Joins all fault messages one per line, each validation message followed by
                    // its offending value.
                    jSon = "fout: " + String.Join("\r\n", fe.Detail.Verwerkingsresultaat.Meldingen.Select(x => x.Omschrijving + ((x) is _calviTra.Kei.BeslissingService.ValidatieMelding mv ? " (" + mv.Gegeven + ")" : "")));
                    if (jSon.Contains("Geen toegang", StringComparison.OrdinalIgnoreCase))
                        return null;

                    attempt++;
                    if (attempt > 3)
                    {
                        Console.WriteLine("");
                        Logger.Error(fe, jSon);
                        return null;
                    }
                    else
                    {
                        Console.Write($"DecisionService Retry {attempt}");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "DecisionService.GetDecision failed with an exception");
                    throw;
                }
            }
        }

    }
}
