/*
 * Builds Case objects, each wrapping a ZaakDetail fetched from the case service and converted by
 * FromService under the entity name "Zaak".
 */
using _calviTra.Kei.ZaakService;
using _calviTra.Services;
using System.Collections.Generic;
using System.Linq;

namespace _calviTra.Objects.Case
{
    public class Case : KeiServiceDictionary<ZaakDetail>
    {
        public Case(ZaakDetail original)
        {
            Original = original;
        }

        /// <summary>
        /// Fetches the list of case ids, then makes one GetCase call per id, so n cases cost n+1
        /// service calls.
        /// </summary>
        public static List<KeiObject> GetCases(int pkioId, string tracePath, string serviceId="")
        {
            CaseService cs = CaseService.GetService(serviceId, tracePath);
            return cs.GetCases().Select(c => new Case(cs.GetCase(c, out _)).FromService("Zaak", pkioId, c, tracePath, serviceId, ""))
                .ToList();
        }

        /// <summary>
        /// Returns only the ids; no case details are fetched.
        /// </summary>
        public static List<string> GetAllCases(int pkiId, string tracePath, string serviceId = "")
        {
            var caseService = CaseService.GetService(serviceId, tracePath);
            return caseService.GetCases();
        }

        /// <summary>
        /// Uses the given ids instead of asking the service for the list, so n ids cost n GetCase
        /// calls.
        /// </summary>
        public static List<KeiObject> GetCases(IEnumerable<string> openCases, int pkioId, string tracePath, string serviceId="")
        {
            CaseService cs = CaseService.GetService(serviceId, tracePath);
            return openCases.Select(c => new Case(cs.GetCase(c, out _)).FromService("Zaak", pkioId, c, tracePath, serviceId, "")).ToList();
        }
    }
}
