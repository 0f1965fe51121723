/*
 * Maps one phase-setting row onto English property names, each bound to a Dutch column by its
 * Column attribute. PhaseId is the only nullable value here.
 */
using _selraLio.Attributes;

namespace _selraLio.Dossiers
{
    public class Fasering
    {
        [Column("faseringid")] public int FaseringId { get; set; }

        [Column("faseid")] public int? PhaseId { get; set; }

        [Column("fase")] public string Phase { get; set; }

        [Column("onderwerpid")] public int SubjectId { get; set; }

        [Column("onderwerp")] public string Subject { get; set; }

        [Column("modelid")] public int ModelId { get; set; }

        [Column("model")] public string Model { get; set; }

        [Column("groep")] public string Group { get; set; }

        [Column("tabbladen")] public string TabPages { get; set; }

        [Column("modellayer")] public string ModelLayer { get; set; }

        [Column("icon")] public string Icon { get; set; }

        [Column("nieuwcertificaat")] public string NewCertificate { get; set; }

        /// <summary>
        /// AccessCertificate reads column beheercertificaat.
        /// </summary>
        [Column("beheercertificaat")] public string AccessCertificate { get; set; }

        /// <summary>
        /// newAllowed is an int rather than a bool, and it is the only property here written in
        /// lower camel case.
        /// </summary>
        [Column("magnieuw")] public int newAllowed { get; set; }

        [Column("locatieid")] public int LocationId { get; set; }
    }
}
