/*
 * Mirrors the AdBoekRegel table one property per column, each named after its column in lower case
 * and typed after the column type given beside it. Several names match columns DBBankPost reads
 * from adbankpost, such as tegenrekening, rekendatum, bedrag, naamstelling, bankcode and
 * endtoendid. Others match the verwerking, verwerkteposten and verwerktbedrag columns that
 * SaveMapping sets there.
 */
using System;

namespace _taltaTix.TableObj
{
    public class adboekregel
    {
        public int boekregelid { get; set; } // AdBoekRegel.BoekRegelId (int, not null)
        public string tegenrekening { get; set; } // AdBoekRegel.Tegenrekening (char)
        public int dossierid { get; set; } // AdBoekRegel.DossierId (int, not null)
        public int rekdogid { get; set; } // AdBoekRegel.RekDogId (int, not null)
        public System.DateTime rekendatum { get; set; } // AdBoekRegel.RekenDatum (datetime, not null)
        public int afschriftid { get; set; } // AdBoekRegel.AfschriftId (int, not null)
        public int volgnummer { get; set; } // AdBoekRegel.VolgNummer (int, not null)
        public System.DateTime datum { get; set; } // AdBoekRegel.Datum (datetime, not null)
        public int bedrag { get; set; } // AdBoekRegel.Bedrag (int, not null)
        public string toelichting { get; set; } // AdBoekRegel.Toelichting (varchar)
        public int vandossierid { get; set; } // AdBoekRegel.VanDossierId (int, not null)
        public int af { get; set; } // AdBoekRegel.AF (int, not null)
        public int bij { get; set; } // AdBoekRegel.BIJ (int, not null)
        public int verwerkteposten { get; set; } // AdBoekRegel.VerwerkteposTen (int, not null)
        public int verwerktbedrag { get; set; } // AdBoekRegel.VerwerktBedrag (int, not null)
        public int verwerking { get; set; } // AdBoekRegel.Verwerking (int, not null)
        public int bankcode { get; set; } // AdBoekRegel.Bankcode (int, not null)
        public int specificatie { get; set; } // AdBoekRegel.Specificatie (int, not null)
        public int endtoendid { get; set; } // AdBoekRegel.EndToEndId (int, not null)
        public string naamstelling { get; set; } // AdBoekRegel.Naamstelling (varchar(50))
        public int rubriekid { get; set; } // AdBoekRegel.RubriekId (int, not null)
        /// <summary>
        /// transactiecode, postidentificatie and afschriftrekening are fixed-length char columns of
        /// 4, 35 and 34 characters, so their values may carry trailing spaces up to those lengths.
        /// </summary>
        public string transactiecode { get; set; } // AdBoekRegel.TransactieCode (char(4))
        public string postidentificatie { get; set; } // AdBoekRegel.PostIdentificatie (char(35))
        public string afschriftrekening { get; set; } // AdBoekRegel.AfschriftRekening (char(34))

        /// <summary>
        /// Ints start at 0, both dates at DateTime.MinValue, and the strings at null until they are
        /// assigned.
        /// </summary>
        public adboekregel()
        {
        }
    }
}
