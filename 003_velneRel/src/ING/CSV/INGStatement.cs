/*
 * Row model for an ING CSV export. CSVField attributes bind each header to a property, and Parse
 * picks the delimiter and hands the text to CSVParser. The Mededelingen setter strips label words
 * and stores the rest in Description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _velneRel.CSV;
using _velneRel.CSV.Attributes;

namespace _velneRel.ING.CSV
{
    public class INGStatement
    {
        private readonly string[] KEY_WORDS = new string[] {
            "Naam:",
            "Omschrijving:",
            "Kenmerk:",
            "IBAN:",
            "Incassant ID:",
            "Machtiging ID:",
        };

        [CSVField("Datum", "yyyyMMdd")]
        public DateTime Date { get; set; }

        [CSVField("Naam / Omschrijving")]
        public string Name { get; set; }

        [CSVField("Rekening")]
        public string IBAN { get; set; }

        [CSVField("Tegenrekening")]
        public string ToIBAN { get; set; }

        [CSVField("Code")]
        public string Code { get; set; }

        [CSVField("Af Bij")]
        public string AfBij { get; set; }

        /// <summary>
        /// Read with the nl-NL culture by default, so 1.234,56 becomes 1234.56.
        /// </summary>
        [CSVField("Bedrag (EUR)")]
        public decimal Value { get; set; }

        /// <summary>
        /// Gives the signed amount: Af makes it negative and any other AfBij value keeps it as is,
        /// so 12,50 with Af gives -12.50.
        /// </summary>
        public decimal Mutation { get => AfBij == "Af" ? Value * decimal.MinusOne : Value; }

        [CSVField("MutatieSoort")]
        public string MutationType { get; set; }

        [CSVField("Mededelingen")]
        public string Mededelingen
        {
            get
            {
                return Description;
            }
            set
            {
                // Builds a pattern of the form \bNaam:|\bOmschrijving:|… and removes every match
                // regardless of case. Naam: Shop Omschrijving: Food therefore becomes " Shop
                // Food", with the spaces kept.
                Description = Regex.Replace(value, @"\b" + string.Join("|\\b", KEY_WORDS), "", RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Parsed with TryParse, so an empty or unreadable cell leaves null.
        /// </summary>
        [CSVField("Saldo na mutatie")]
        public decimal? SaldoNaMutatie { get; set; }

        [CSVField("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// Filled through the Mededelingen setter. It has no CSVField attribute, so a header named
        /// exactly Description would also bind to it.
        /// </summary>
        public string Description { get; set; }

        // Not yet used, but the rest of the description.
        public string DescriptionRest { get; set; }


        /// <summary>
        /// Convert CSV string to ING_Statement models.
        /// </summary>
        public static List<INGStatement> Parse(string csv)
        {
            // ING writes its CSV with commas or with semicolons; the header line tells which.
            // nl-NL numbers, the parser's default.
            string delimiter = csv.Split('\n')[0].Contains(";") ? ";" : ",";
            return CSVParser.Deserialize<INGStatement>(csv, delimiter: delimiter);
        }
    }
}
