/*
 * Maps one row of a payable-prognosis query onto an object. Each property's Column attribute names
 * the result column whose value it receives. The account number is the one indirect case. The
 * "bankrekening" column text goes to the write-only BankRekeningString. Its setter wraps the text
 * in an AccountNumber and stores it in BankRekening, which has a private setter. The date, amount
 * and id properties are non-nullable value types.
 */
using System;
using _taltaTix.Objects;
using _selraLio.Attributes;

namespace _taltaTix.Betalen
{
    public class BetaalbarePrognoses
    {
        [Column("waarmerk")]
        public int Waarmerk { get; set; }

        [Column("controlegetal")]
        public int ControleGetal { get; set; }

        [Column("aantal")]
        public int Aantal { get; set; }

        [Column("einddatum")]
        public DateTime EindDatum { get; set; }

        [Column("aanduiding")]
        public string Aanduiding { get; set; }

        [Column("prognoseid")]
        public int PrognoseID { get; set; }

        [Column("vsoortid")]
        public int VSoortID { get; set; }

        [Column("foutcode")]
        public int FoutCode { get; set; }

        [Column("prioriteit")]
        public int Prioriteit { get; set; }

        [Column("dossierid")]
        public int DossierID { get; set; }

        [Column("soort")]
        public string Soort { get; set; }

        [Column("datum")]
        public DateTime Datum { get; set; }

        [Column("bankrekeningid")]
        public int BankrekeningID { get; set; }

        [Column("overmaken")]
        public DateTime Overmaken { get; set; }

        [Column("betaalrunid")]
        public int BetaalrunID { get; set; }

        /// <summary>
        /// This is typed decimal, unlike the int ids and counts, so amounts with cents keep their
        /// exact value.
        /// </summary>
        [Column("bedrag")]
        public decimal Bedrag { get; set; }

        /// <summary>
        /// This property has no getter, so callers read the account through BankRekening. Each
        /// assignment builds a new AccountNumber from the string. Empty or malformed input is left
        /// to that constructor.
        /// </summary>
        [Column("bankrekening")]
        public string BankRekeningString
        {
            set
            {
                BankRekening = new AccountNumber(value);
            }
        }

        /// <summary>
        /// The Column name here is "unknown" and the setter is private. This property is therefore
        /// filled through BankRekeningString from the "bankrekening" column.
        /// </summary>
        [Column("unknown")]
        public AccountNumber BankRekening { get; private set; }

        [Column("Naamstelling")]
        public string Naamstelling { get; set; }

        [Column("statusid")]
        public int StatusID { get; set; }

        [Column("oormerk")]
        public string Oormerk { get; set; }

        [Column("Relatieid")]
        public int RelatieID { get; set; }

        [Column("reksoortid")]
        public int RekSoortID { get; set; }

        [Column("l9")]
        public int L9 { get; set; }

        [Column("beloofdedag")]
        public int BeloofdeDag { get; set; }

        [Column("exportformaat")]
        public int ExportFormaat { get; set; }

        [Column("betaalomschrijving")]
        public string BetaalOmschrijving { get; set; }

        /// <summary>
        /// PlanDatum, Overmaken, Datum and EindDatum are separate non-nullable DateTime columns.
        /// Each one must come back from the query on its own.
        /// </summary>
        [Column("plandatum")]
        public DateTime PlanDatum { get; set; }

        [Column("betaalbaar")]
        public int Betaalbaar { get; set; }

        [Column("verplichtingid")]
        public int VerplichtingID { get; set; }
    }
}
