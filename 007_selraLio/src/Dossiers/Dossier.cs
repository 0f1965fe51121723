/*
 * Holds one dossier row, binding each property to a column through a Column attribute. Most
 * property names equal their column names, but model reads column opbouw and faseplus reads column
 * fase_. modelid is typed as DossierModel rather than as a number. Ids are mostly plain int, with
 * a few nullable ones for values a dossier may lack.
 */
using System;
using _selraLio.Attributes;
using _selraLio.Enums;

namespace _selraLio.Dossiers
{
    public class Dossier
    {
        [Column("dossierid")] public int dossierid { get; set; }

        [Column("groep_srt")] public string groep_srt { get; set; }

        [Column("dossier")] public string dossier { get; set; }

        /// <summary>
        /// Because this is typed as DossierModel, whatever fills this row must convert the stored
        /// column value to that type.
        /// </summary>
        [Column("modelid")] public DossierModel modelid { get; set; }

        /// <summary>
        /// The property model reads column opbouw, not a column named model.
        /// </summary>
        [Column("opbouw")] public string model { get; set; }

        [Column("certificaat")] public string certificaat { get; set; }

        [Column("groep")] public string groep { get; set; }

        [Column("icon")] public string icon { get; set; }

        [Column("onderwerp")] public string onderwerp { get; set; }

        /// <summary>
        /// faseid may be null, while faseringid is a plain int.
        /// </summary>
        [Column("faseid")] public int? faseid { get; set; }

        [Column("fase")] public string fase { get; set; }

        [Column("faseringid")] public int faseringid { get; set; }

        /// <summary>
        /// faseplus is bound to column fase_, next to fase above.
        /// </summary>
        [Column("fase_")] public string faseplus { get; set; }

        [Column("beheerder2id")] public int beheerder2id { get; set; }

        [Column("bedrijfid")] public int bedrijfid { get; set; }

        [Column("trefwoorden")] public string trefwoorden { get; set; }

        [Column("plaats")] public string plaats { get; set; }

        [Column("ingeschreven")] public string ingeschreven { get; set; }

        [Column("ingeschrevenid")] public int? ingeschrevenid { get; set; }

        [Column("telefoonid")] public int? telefoonid { get; set; }

        [Column("correspondentieid")] public int? correspondentieid { get; set; }

        [Column("telefoon")] public string telefoon { get; set; }

        [Column("correspondentie")] public string correspondentie { get; set; }

        [Column("beheerder")] public string beheerder { get; set; }

        [Column("ondersteuning")] public string ondersteuning { get; set; }

        [Column("clientaard")] public int? clientaard { get; set; }

        [Column("klant")] public string klant { get; set; }

        /// <summary>
        /// klantids is a string, while klantid below holds a single int.
        /// </summary>
        [Column("klantids")] public string klantids { get; set; }

        [Column("klantid")] public int klantid { get; set; }

        [Column("beheerderid")] public int beheerderid { get; set; }

        [Column("ondersteuningid")] public int ondersteuningid { get; set; }

        [Column("bedrijf")] public string bedrijf { get; set; }

        [Column("groepid")] public int groepid { get; set; }

        [Column("computermap")] public string computermap { get; set; }

        [Column("locatieid")] public int locatieid { get; set; }

        /// <summary>
        /// This is a nullable DateTime, so afgesloten can be left without a value.
        /// </summary>
        [Column("afgesloten")] public DateTime? afgesloten { get; set; }

        [Column("onderhanden")] public int onderhanden { get; set; }

        [Column("procesid")] public int? procesid { get; set; }

        [Column("onderwerpid")] public int onderwerpid { get; set; }

        [Column("afstand")] public string afstand { get; set; }
    }
}
