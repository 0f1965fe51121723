/*
 * Assembles one MT940 statement from an ordered list of field tag/value pairs. Parse walks the
 * list once: each 61 is paired with a directly following 86 and both go to Mt940Post.Parse, while
 * 60F, 62F and 65 also produce a Mt940Balance. Every other tag, and the 60F and 62F tags too,
 * fills the properties whose MTKey matches through their FormatDescriptor chains. Dates are
 * rewritten from six digits to the 20YY-MM-DD form before conversion, and unset dates stay at 1
 * January 1900.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using _velneRel.MT940.Attributes;
using System.Linq;

namespace _velneRel.MT940
{
    public class Mt940Statement
    {
        /// <summary>
        /// Maps each public property to all of its MTKey attributes, so one property can answer to
        /// several tags, such as 28 and 28C.
        /// </summary>
        public static Dictionary<PropertyInfo, MTKeyAttribute[]> MtKeyProperties { get; } = typeof(Mt940Statement).GetProperties().Where(x => MTKeyAttribute.HasAttributes(x)).ToDictionary(i => i, i => MTKeyAttribute.GetAttributes(i));
        public string BankName { get; set; }
        public bool Intrastat { get; set; }

        public List<Mt940Post> Posts { get; set; } = new List<Mt940Post>();

        public List<Mt940Balance> Balances { get; set; } = new List<Mt940Balance>();

        /// <summary>
        /// "180919" is cut from the start and rewritten to "2018-09-19".
        /// </summary>
        [MTKey("13D")]
        [FormatPart(0, 6, 1)]
        [FormatReplace("(\\w{2})(\\w{2})(\\w{2})", "20$1-$2-$3", 1)]
        public DateTime IntraDate { get; set; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// The first three characters are skipped and the rest is converted to decimal.
        /// </summary>
        [MTKey("90C")]
        [FormatPart(3,-1,1)]
        public decimal IntraCredit { get; set; }

        [MTKey("90D")]
        [FormatPart(3, -1,1)]
        public decimal IntraDebet { get; set; }

        /// <summary>
        /// IBAN and OtherId apply the same pattern to the same field 25 text in opposite senses, so
        /// the text reaches exactly one of them and the other's chain carries an empty string.
        /// </summary>
        [MTKey("25")]
        [FormatPartTill("EUR", 0)]
        [FormatMatches("[a-zA-Z]{2}[0-9]{2}[a-zA-Z0-9]{4}[0-9]{7}([a-zA-Z0-9]?){0,16}", false, 1)]
        [FormatTrim(' ', 2)]
        public string IBAN { get; set; }

        //ASN has other format for IBAN..
        [MTKey("25")]
        [FormatPartTill("EUR", 0)]
        [FormatMatches("[a-zA-Z]{2}[0-9]{2}[a-zA-Z0-9]{4}[0-9]{7}([a-zA-Z0-9]?){0,16}", true, 1)]
        [FormatTrim(' ', 2)]
        public string OtherId { get; set; }


        /// <summary>
        /// Prefers IBAN and falls back to OtherId.
        /// </summary>
        public string IdOrIBAN => !string.IsNullOrEmpty(this.IBAN) ? this.IBAN : this.OtherId;


        /// <summary>
        /// Tags 28 and 28C both feed this property, and the one that comes later in the list wins.
        /// </summary>
        [MTKey("28")]
        [MTKey("28C")]
        [FormatPartTill("/", 999)]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// The descriptor result is overwritten in Parse by the date that Mt940Balance.Parse reads.
        /// </summary>
        [MTKey("60F")]
        [FormatPart(1, 6, 0)]
        [FormatReplace("(\\w{2})(\\w{2})(\\w{2})", "20$1-$2-$3", 1)]
        public DateTime OpeningBalanceDate { get; set; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// The amount is read from position 10 to the end and the currency from positions 7 to 9.
        /// </summary>
        [MTKey("60F")]
        [FormatPart(10, -1, -1)]
        public double OpeningBalance { get; set; }

        [MTKey("60F")]
        [FormatPart(7, 3, -1)]
        public string OpeningBalanceCurrency { get; set; }


        [MTKey("62F")]
        [FormatPart(1, 6, 0)]
        [FormatReplace("(\\w{2})(\\w{2})(\\w{2})", "20$1-$2-$3", 1)]
        public DateTime ClosingBalanceDate { get; set; } = new DateTime(1900, 1, 1);

        [MTKey("62F")]
        [FormatPart(10, -1, -1)]
        public double ClosingBalance { get; set; }

        [MTKey("62F")]
        [FormatPart(7, 3, -1)]
        public string ClosingBalanceCurrency { get; set; }

        /// <summary>
        /// Expects the pairs in file order; the bank name is stored and passed on to every post.
        /// </summary>
        public static Mt940Statement Parse(List<KeyValuePair<string, string>> mt940part, string bank)
        {
            var result = new Mt940Statement();

            var properties = typeof(Mt940Statement).GetProperties();

            result.BankName = bank;
            
            for (var i = 0; i < mt940part.Count; i++)
            {

                var line = mt940part[i];
                switch (line.Key)
                {

                    // Tag 34F only sets Intrastat; its value is not read.
                    case "34F":
                        result.Intrastat = true;
                        break;
                    case "61":
                        var post = new Mt940Post();
                        string t61 = line.Value;
                        // Only an 86 directly after the 61 belongs to it; otherwise the post is
                        // parsed with empty field 86 text.
                        var m = mt940part[i + 1];
                        if (m.Key != "86")
                        {
                            string mt86 = "";
                            result.Posts.Add(Mt940Post.Parse(t61, mt86, bank));
                            continue;
                        }

                        // Consumes the 86 here so that the loop does not treat it as a tag of its
                        // own.
                        i++;
                        var next = mt940part[i];
                        string mt861 = next.Value;
                        result.Posts.Add(Mt940Post.Parse(t61, mt861, bank));

                        break;
                    // Balance tags add a Mt940Balance and fill matching properties; no property is
                    // tagged 65, so that tag only adds a balance.
                    case "65":
                    case "60F":
                    case "62F":
                        var newBalance = Mt940Balance.Parse(line.Key, line.Value);
                        result.Balances.Add(newBalance);
                        foreach (var match in MtKeyProperties.Where(x => x.Value.Any(y => y.Key == line.Key)).Select(x => x.Key))
                        {
                            match.SetValue(result, PropertyValueParser.ToType(match.PropertyType, FormatDescriptor.Apply(match, line.Value)));
                        }
                        // The balance's own date replaces the date that the descriptor chain
                        // produced just above.
                        if (line.Key == "60F")
                        {
                            result.OpeningBalanceDate = newBalance.Date;
                        }
                        if (line.Key == "62F")
                        {
                            result.ClosingBalanceDate = newBalance.Date;
                        }

                        break;
                    default:

                        // Other tags fill every property carrying that tag, and tags with no
                        // matching property are ignored.
                        var matches =
                        MtKeyProperties
                            .Where(x => x.Value.Any(y => y.Key == line.Key))
                            .Select(x => x.Key)
                            .ToList();

                        foreach (var match in matches)
                        {

                            // A repeated tag overwrites the value from its earlier occurrence.
                            match.SetValue(result, PropertyValueParser.ToType(match.PropertyType, FormatDescriptor.Apply(match, line.Value)));
                        }
                        break;
                }

            }

            return result;
        }


    }
}
