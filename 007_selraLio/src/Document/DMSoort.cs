/*
 * Maps one row of document-kind settings onto properties. Each property uses mixed case and is
 * bound to its lowercase column name by a Column attribute.
 */
using _selraLio.Attributes;

namespace _selraLio.Document
{
    public class DMSoort
    {
        [Column("dmsoortid")] public int DMSoortID { get; set; }
        [Column("documentsoort")] public string DocumentSoort { get; set; }
        [Column("volgnummer")] public int VolgNummer { get; set; }
        [Column("groep")] public string Groep { get; set; }
        [Column("schermid")] public int SchermID { get; set; }
        [Column("trefwoorden")] public string Trefwoorden { get; set; }
        [Column("formulier")] public string Formulier { get; set; }
        [Column("certificaat")] public string Certificaat { get; set; }
        /// <summary>
        /// Every id here is a plain int and cannot hold null, unlike the nullable ids declared in
        /// other records.
        /// </summary>
        [Column("boekendoorid")] public int BoekenDoorID { get; set; }
        [Column("vakgebied")] public string VakGebied { get; set; }
        [Column("beheerderid")] public int BeheerderID { get; set; }
        [Column("tweedepersoonid")] public int TweedePersoonID { get; set; }
        [Column("certificaattweede")] public string CertificaatTweede { get; set; }
        [Column("origineelnaarid")] public int OrigineelNaarID { get; set; }
    }
}
