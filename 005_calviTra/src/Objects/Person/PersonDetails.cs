/*
 * Wraps one person, fetched by id from the person service, as a KeiObject under entity "persoon".
 * A null or empty id returns null without calling the service.
 */
using _calviTra.Kei.PersoonsService;
using _calviTra.Services;

namespace _calviTra.Objects.Person
{
    public class PersonDetails : KeiServiceDictionary<PersoonDetail>
    {
        public PersonDetails(PersoonDetail Source)
        {
            Original = Source;
        }

        public static KeiObject GetPerson(string id, int pkioId, string tracePath, string serviceId = "")
        {
            if (!string.IsNullOrEmpty(id))
            {
                var persoon = PersonService.GetService(serviceId, tracePath);
                return new PersonDetails(persoon.GetPerson(id)).FromService("persoon", pkioId, id, serviceId, "", "");
            }

            return null;
        }
    }
}
