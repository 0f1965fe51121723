/*
 * Turns decisions from the decision service into KeiObjects. The static helpers resolve a
 * DecisionService for serviceId, fetch each BeslissingDetail and pass it through FromService as
 * entity "beslissing". The override then adds the decision's document content as an attachment.
 */
using System.Collections.Generic;
using System.Linq;
using _calviTra.Kei.BeslissingService;
using _calviTra.Services;
using _selraLio;

namespace _calviTra.Objects.Decisions
{
    public class Decision : KeiServiceDictionary<BeslissingDetail>
    {
        public Decision(BeslissingDetail beslissingDetail)
        {
            Original = beslissingDetail;
        }

        /// <summary>
        /// The decision's document also as its file of its own (wusbeschikking, by WusAddBeschikking).
        /// </summary>
        public override KeiObject FromService(string entity, int pkioId, string identification, string tracePath, string serviceId = "", string ignore = "")
        {
            var result = base.FromService(entity, pkioId, identification, tracePath, serviceId, ignore);
            // Adds no attachment when Original is null, which happens when GetDecision returns
            // null for an incorrect result or a fault, or when the document has no content.
            if (Original?.Document?.Inhoud != null)
            {
                result.Data.Set("beschikking", new WusAttachment { ContextType = Original.Document.ContentType.ToString(), Content = Original.Document.Inhoud, Beschrijving = "beschikking " + identification });
            }
            return result;
        }

        /// <summary>
        /// jSon receives the request JSON, or the fault text when the service faults. Identificatie
        /// is set after FromService, so it always equals the requested id.
        /// </summary>
        public static KeiObject GetDecision(string id, out string jSon, int pkioId, string tracePath, string serviceId="")
        {
            var decisionService = DecisionService.GetService(serviceId, tracePath);
            var result = new Decision(decisionService.GetDecision(id, out jSon)).FromService("beslissing", pkioId, id, tracePath,
                serviceId, "");
            result.Identificatie = id;
            return result;
        }

        /// <summary>
        /// Each decision id returned for the case costs one extra GetDecision call.
        /// </summary>
        public static List<KeiObject> GetDecisions(string caseId, int pkioId, string tracePath, string serviceId="")
        {
            var decisionService = DecisionService.GetService(serviceId, tracePath);
            // GetDecisions returns null on a fault or on an incorrect result, which is treated
            // as no decisions here.
            return (decisionService.GetDecisions(caseId, out _) ?? Enumerable.Empty<string>()).Select(d => new Decision(decisionService.GetDecision(d, out _))
                    .FromService("beslissing", pkioId, d, tracePath, serviceId, "")).ToList();
        }
    }
}
