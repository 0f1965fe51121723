using System.Collections.Generic;
using System.Linq;
using _calviTra.Kei.BeslissingService;
using _calviTra.Services;

namespace _calviTra.Objects.Decisions
{
    public class Decision : KeiServiceDictionary<BeslissingDetail>
    {
        public Decision(BeslissingDetail beslissingDetail)
        {
            Original = beslissingDetail;
        }

        /// <summary>
        /// Sets Identificatie afterwards so the result carries the requested ID whatever
        /// FromService fills in.
        /// </summary>
        public static KeiObject GetDecision(string id, out string jSon, int pkioId, string tracePath, string serviceId="")
        {
            var decisionService = DecisionService.GetService(serviceId, tracePath);
            var result = new Decision(decisionService.GetDecision(id, out jSon)).FromService("beslissing", pkioId, id, tracePath,
                serviceId, "") as KeiObject;
            result.Identificatie = id;
            return result;
        }

        public static List<KeiObject> GetDecisions(string caseId, int pkioId, string tracePath, string serviceId="")
        {
            var decisionService = DecisionService.GetService(serviceId, tracePath);
            // GetDecisions returns null on a fault or on an incorrect result, and Select on that
            // null throws here.
            return decisionService.GetDecisions(caseId, out _).Select(d => new Decision(decisionService.GetDecision(d, out _))
                    .FromService("beslissing", pkioId, d, tracePath, serviceId, "")).ToList();
        }
    }
}
