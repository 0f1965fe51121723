// Replacement for the court's KEI Toezicht S2S services: what a seed file (DataContract XML) gives
// the replacement to start with.
using System.Runtime.Serialization;
using Zaak = _calviTra.Kei.ZaakService;
using Formulier = _calviTra.Kei.FormulierService;
using Taak = _calviTra.Kei.TaakService;
using Bericht = _calviTra.Kei.BerichtService;
using Beslissing = _calviTra.Kei.BeslissingService;
using Persoon = _calviTra.Kei.PersoonsService;

namespace KeiService
{
    [DataContract(Namespace = "urn:zalvitor:kei-seed")]
    public class KeiSeed
    {
        /// <summary>KvK numbers of the organisations that have access, also without cases.</summary>
        [DataMember] public string[] Organisaties { get; set; }
        [DataMember] public SeedZaak[] Zaken { get; set; }
        [DataMember] public Persoon.PersoonDetail[] Personen { get; set; }
        [DataMember] public SeedSjabloon[] Sjablonen { get; set; }
        [DataMember] public Taak.TaakDetail[] Taken { get; set; }
        [DataMember] public Beslissing.BeslissingDetail[] Beslissingen { get; set; }
        [DataMember] public Bericht.BerichtDetail[] Berichten { get; set; }
        [DataMember] public SeedCertificaat[] Certificaten { get; set; }

        [DataContract(Namespace = "urn:zalvitor:kei-seed")]
        public class SeedZaak
        {
            [DataMember] public string Identificatie { get; set; }
            [DataMember] public string Organisatie { get; set; }
            [DataMember] public Zaak.ZaakDetail Zaak { get; set; }
        }

        [DataContract(Namespace = "urn:zalvitor:kei-seed")]
        public class SeedSjabloon
        {
            [DataMember] public Formulier.FormulierSjabloonIdentificatie Identificatie { get; set; }
            [DataMember] public Formulier.FormulierSjabloonSpecificatie Specificatie { get; set; }
        }

        /// <summary>The KEI environments that a certificate gives access to.</summary>
        [DataContract(Namespace = "urn:zalvitor:kei-seed")]
        public class SeedCertificaat
        {
            /// <summary>A text in the certificate's subject, e.g. its KvK number.</summary>
            [DataMember] public string Onderwerp { get; set; }
            [DataMember] public bool Productie { get; set; }
            [DataMember] public bool Test { get; set; }
        }
    }
}
