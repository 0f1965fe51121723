/*
 * Reads tasks from the Taak SOAP endpoint: either one task by identifier, or the task references
 * for a form. Both methods run the same loop: build a request with a context from CreateContext,
 * call the inherited Client, write the request and reply as JSON under TracePath if it is set, and
 * return the payload only when the result is flagged as correctly processed. They differ in what
 * counts as "nothing". GetTask returns null for invalid-value or not-found notices.
 * GetAvailableTasks returns an empty array when a notice text starts with "formulier niet
 * gevonden".
 */
using _elmeVik;
using _selraLio;
using _calviTra.Kei.TaakService;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace _calviTra.Services
{

    public class TaskService : KeiService<TaakServiceClient, TaakService>
    {
        /// <summary>
        /// Appended to the base URL in the constructor; this service uses the v2.1 path.
        /// </summary>
        const string ENDPOINT = "/v2.1/soap12mtom/Taak";

        public TaskService(string certName, string organisation, string rechtspraakUrl) : base(certName, organisation, rechtspraakUrl + ENDPOINT)
        {
        }

        public static new TaskService GetService(string serviceId, string tracePath) => (TaskService)BaseGetService(serviceId, tracePath);

        /// <summary>
        /// Returns null both when a fault reports an invalid value or not-found, and when the reply
        /// or its result is null.
        /// </summary>
        public TaakDetail GetTask(string id, string externalReference = "_")
        {
            int retries = 0;
            while (true)
            {
                try
                {
                    // The context is built from an empty string here, whereas GetAvailableTasks
                    // passes the form identifier.
                    var verzoek = new HaalOpVerzoek
                    {
                        Identificatie = id,
                        OperatieContext = CreateContext<VerzoekContext>("")
                    };
                    var antwoord = Client.HaalOp(verzoek);
                    // trace json
                    if (!TracePath.IsBlank())
                    {
                        string p = Path.Combine(TracePath,
                            $"Notifatie{DateTime.Now: yyyyMMddHHmmss}.json");
                        File.WriteAllText(p, verzoek!.ToJson() + "\r\n" + antwoord!.ToJson());
                    }

                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                        {
                            return antwoord.Taak;
                        }
                        else
                        {
                            // If this reaches the general catch below, it is logged and rethrown
                            // at once, without a retry.
                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }
                }
                catch (FaultException<Antwoord> faultException)
                {
                    // These two notice codes end the call immediately with null instead of
                    // consuming retries. Any other fault falls through to the retry counter.
                    if (faultException.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Ongeldigewaarde))
                    {
                        return null;
                    }
                    if (faultException.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Nietgevonden))
                    {
                        return null;
                    }

                    // Only faults without those codes are retried: the fourth one is wrapped in a
                    // KeiException and thrown.
                    retries++;
                    if (retries > 3)
                    {
                        // Pauses in an attached debugger before throwing; when no debugger is
                        // attached, this has no effect.
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                        throw new KeiException<Antwoord>(faultException, faultException.Detail);
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    // Unlike GetAvailableTasks, a non-fault exception is not retried here; it is
                    // logged and rethrown on the first failure.
                    Logger.Error(exception, "TaskService.GetTask failed with an exception", []);
                    throw;
                }

                // Reached only when the reply or its result is null, which leads to the null
                // return below.
                break;
            }
            return null;
        }

        /// <summary>
        /// FormIdentificatie is used both as the context argument and as the Formulier field of the
        /// query.
        /// </summary>
        public TaakReferentie[] GetAvailableTasks(string FormIdentificatie)
        {
            int retries = 0;
            while (true)
            {
                try
                {
                    var verzoek = new RaadpleegVerzoek
                    {
                        OperatieContext = CreateContext<VerzoekContext>(FormIdentificatie),
                        Formulier = FormIdentificatie
                    };
                    var antwoord = Client.Raadpleeg(verzoek);
                    // trace json
                    if (!TracePath.IsBlank())
                    {
                        string p = Path.Combine(TracePath,
                            $"taken{DateTime.Now: yyyyMMddHHmmss}.json");
                        File.WriteAllText(p, verzoek!.ToJson()+ "\r\n" + antwoord!.ToJson());
                    }

                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                        {
                            return antwoord.Taken;
                        }
                        else
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }
                }
                catch (FaultException<Antwoord> faultException)
                {
                    // Case-insensitive prefix match on the notice text: "Formulier niet gevonden:
                    // X" matches and yields an empty array instead of a retry.
                    if (faultException.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Omschrijving.StartsWith("formulier niet gevonden", StringComparison.OrdinalIgnoreCase)))
                    {
                        return Array.Empty<TaakReferentie>();
                    }
                    else
                    {
                        // Faults and other exceptions share one counter. For example, fault,
                        // fault, then two timeouts: the fourth failure raises the count to 4 and
                        // is rethrown from the general catch.
                        retries++;
                        if (retries > 3)
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                            throw new KeiException<Antwoord>(faultException, faultException.Detail);
                        }
                        Console.Write("TaskService retry " + retries);
                        continue;
                    }


                }
                catch (Exception exception)
                {
                    retries++;
                    if (retries > 3)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                        Logger.Error(exception, "FormService.GetAvaibleForms failed with an exception", []);

                        throw;
                    }
                    // Written without a newline, so successive retry messages run together on one
                    // console line.
                    Console.Write("retry " + retries);
                    continue;
                }
                // Reached only when the reply or its result is null; in that case this method
                // returns an empty array rather than null.
                break;
            }
            return Array.Empty<TaakReferentie>();
        }
    }
}
