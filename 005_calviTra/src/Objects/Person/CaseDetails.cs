/*
 * Wraps one case, fetched by id from the case service, as a KeiObject under entity "zaak". A null
 * or empty id returns null without contacting the service.
 */
using System;
using _calviTra.Kei.ZaakService;
using _calviTra.Services;

namespace _calviTra.Objects.Person
{
    public class CaseDetails : KeiServiceDictionary<ZaakDetail>
    {
        public CaseDetails(ZaakDetail Source)
        {
            Original = Source;
        }

        public static KeiObject GetCase(string id, int pkioId, string tracePath, string serviceId="")
        {
            if (!String.IsNullOrEmpty(id))
            {
                var cs = CaseService.GetService(serviceId, tracePath);
                return new CaseDetails(cs.GetCase(id, out _)).FromService("zaak", pkioId, id, serviceId, "", "");
            }
            else
                return null;
        }

    }

}
