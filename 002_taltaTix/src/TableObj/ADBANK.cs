/*
 * Mirrors the AdBank table one property per column, each named after its column in lower case.
 * Types follow the column type noted beside each property: ints for the not-null int columns,
 * DateTime for boekdatum, and strings for the char and varchar columns.
 */
using System;

namespace _taltaTix.TableObj
{
    public class adbank
    {
        public int afschriftid { get; set; } // AdBank.AfschriftId (int, not null)
        public int dossierid { get; set; } // AdBank.DossierId (int, not null)
        /// <summary>
        /// This is a fixed-length char column, so its value may come back padded with trailing
        /// spaces.
        /// </summary>
        public string rekening { get; set; } // AdBank.Rekening (char)
        public int soort { get; set; } // AdBank.Soort (int, not null)
        public int rekdogid { get; set; } // AdBank.RekDogId (int, not null)
        public int nummer { get; set; } // AdBank.Nummer (int, not null)
        public int beginsaldo { get; set; } // AdBank.BeginSaldo (int, not null)
        public int eindsaldo { get; set; } // AdBank.EindSaldo (int, not null)
        public System.DateTime boekdatum { get; set; } // AdBank.BoekDatum (datetime, not null)
        public int aantalposten { get; set; } // AdBank.AantalPosten (int, not null)
        public int credit { get; set; } // AdBank.Credit (int, not null)
        public int debet { get; set; } // AdBank.Debet (int, not null)
        public int inleesdogid { get; set; } // AdBank.InleesDogid (int, not null)
        public int methode { get; set; } // AdBank.Methode (int, not null)
        public int laatste { get; set; } // AdBank.Laatste (int, not null)
        public int probleemid { get; set; } // AdBank.ProbleemId (int, not null)
        public int eindeffecten { get; set; } // AdBank.EindEffecten (int, not null)
        public int fiscaalbeginsaldo { get; set; } // AdBank.FiscaalBeginSaldo (int, not null)
        public int fiscaaleindsaldo { get; set; } // AdBank.FiscaalEindSaldo (int, not null)
        public int eerste { get; set; } // AdBank.Eerste (int, not null)
        public string docids { get; set; } // AdBank.DocIds (varchar(50))

        /// <summary>
        /// The empty constructor lets a row object be created before any property is set. All ints
        /// start at 0, boekdatum at DateTime.MinValue, and the strings at null.
        /// </summary>
        public adbank()
        {
        }
    }
}
