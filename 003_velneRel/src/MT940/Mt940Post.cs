/*
 * Turns one MT940 transaction, a field 61 line plus its field 86 text, into a flat record.
 * Properties tagged with MTKey are found once by reflection; for each, the raw text runs through
 * the property's ordered FormatDescriptor chain and is then converted to the property type. Field
 * 61 properties read the whole line, while field 86 text is first cut into code/value pairs in a
 * bank-specific way and each property takes the value of its code. Setter-only internal properties
 * validate a result before copying it into PaymentReference or IBAN, and the final steps derive
 * Kenmerk and split Description.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using _selraLio;
using _velneRel.MT940.Attributes;
using System.Collections.Generic;

namespace _velneRel.MT940
{
    /// <summary>
    /// In Date's chain, FormatPart(0, 6) keeps "180919" and the replace rewrites it as "2018-09-19"
    /// before conversion.
    /// </summary>
    public class Mt940Post
    {
        // 180919
        // 0919
        // 0923

        [MTKey("61")]
        [FormatPart(0, 6, 0)]
        [FormatReplace("(\\w{2})(\\w{2})(\\w{2})","20$1-$2-$3",1)]
        public DateTime Date { get; set; }

        // N142
        
        [MTKey("61")]
        [FormatPartStart("N",false,1)]
        [FormatPart(0, 4, 2)]
        public string Type { get; set; }        

        //C DEBIT 240
        //D CREDIT 240
        [MTKey("61")]
        [FormatPart(6, -1, 0)]
        [FormatPartTill("N",1)]
        [FormatContains("C",2)]
        [FormatPartStart("C",true,3)]
        public decimal Creditted { get; set; }
        /// <summary>
        /// Creditted and Deducted receive the same text from position 6 onward; only the property
        /// whose letter appears in it keeps the text, and the other's chain carries an empty
        /// string.
        /// </summary>
        [MTKey("61")]
        [FormatPart(6, -1, 0)]
        [FormatPartTill("N",1)]
        [FormatContains("D", 2)]
        [FormatPartStart("D", true, 3)]
        public decimal Deducted { get; set; }

        /// <summary>
        /// With credit 240 and debit 0 this gives 240, and with credit 0 and debit 240 it gives
        /// -240; when the two are equal, the negated debit is returned.
        /// </summary>
        public decimal Mutation => Creditted > Deducted ? Creditted : Deducted * -1;

        //NMSC/NONREF//148900
        //NONREF/HKHK4196922956
        //NONREF/
        //NONREF//0096741331
        // PaymentReferenceSNS or PaymentReferenceRABO
        // depending when was setter defined..
        public string PaymentReference { get; private set; }

        /// <summary>
        /// Setter-only sink for field 61 text: values without "//" are dropped by the chain.
        /// Because field 86 properties are set later in Parse, a valid PaymentReferenceRABO value
        /// overwrites whatever is stored here.
        /// </summary>
        [MTKey("61")]
        [FormatContains("//", 1)]
        [FormatPartStart("//", true, 2)]
        [FormatPart(0, -1, 3)]
        [FormatPartTill("/", 4)]
        internal string PaymentReferenceSNS
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                // Only a trimmed result made of digits is stored, so "148900" is kept while
                // anything containing letters is ignored.
                if (value.Trim().All(char.IsNumber))
                {
                    this.PaymentReference = value.Trim();
                }
            }
        }

        

        /// <summary>
        /// Field 61 text after a line break is kept only if it fits the IBAN-shaped pattern; all
        /// three descriptors share order 999, so they run in reflection order. A later IBAN entry
        /// from field 86 overwrites what this setter writes.
        /// </summary>
        [MTKey("61")]
        [FormatContains("\r\n", 999)]
        [FormatPartStart("\r\n", true, 999)]
        [FormatMatches("[a-zA-Z]{2}[0-9]{2}\\s?[a-zA-Z]{4}\\s?[0-9]{4}\\s?[0-9]{4}\\s?[0-9]{2}([a-zA-Z0-9]?){0,16}", false,999)]
        public string RaboIBAN
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.IBAN = value;
                }
            }
        }

        /// <summary>
        /// Takes the REMI value of field 86 and passes it on only if it contains one of the
        /// payment-reference markers; the setter then requires the marker at the very start.
        /// </summary>
        [MTKey("86")]
        [MTDescriptionField("REMI")]
        [FormatPartTill("/", 1)]
        [FormatContainsOne(2, "BETALINGKENM.:", "BETALINGSKENM.", "BetalingsKenmerk:", "BETKENM.:")]
        internal string PaymentReferenceRABO
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                string[] splits = null;

                // The splitting depends on the marker; for example, "BETALINGKENM.:
                // 1234567890123456" split on ".:" gives "BETALINGKENM" and " 1234567890123456".
                if (value.StartsWith("BETALINGKENM.:") || value.StartsWith("BETKENM.:"))
                {
                    splits = value.Split(new[] { ".:" }, StringSplitOptions.RemoveEmptyEntries);
                }
                else if (value.StartsWith("BETALINGSKENM."))
                {
                    // "BETALINGSKENM. 1234567890123456" split on '.' leaves the number as the
                    // second piece.
                    splits = value.Split('.');
                }
                else if (value.StartsWith("BetalingsKenmerk:"))
                {
                    splits = value.Split(':');
                }

                // No recognised prefix, no second piece, or a second piece that is not exactly 16
                // digits after trimming leaves PaymentReference unchanged.
                if (splits == null || splits.Length <= 1 || splits[1].Trim().Length != 16 || splits[1].Trim().Any(x => !char.IsNumber(x)))
                    return;

                splits[1] = splits[1].Trim();
                this.PaymentReference = splits[1];
            }
        }

        /// <summary>
        /// REMI text with each "/" turned into a line break; the "" default keeps the Contains and
        /// += calls later in Parse working when no REMI is found.
        /// </summary>
        [MTKey("86")]
        [MTDescriptionField("REMI")]
        [FormatReplace("/", "\r\n",999)]
        public string Description { get; set; } = "";
        [MTKey("86")]
        [MTDescriptionField("NAME")]
        public string Name { get; set; }

        [MTKey("86")]
        [MTDescriptionField("BIC")]
        public string BIC { get; set; }

        [MTKey("86")]
        [MTDescriptionField("IBAN")]
        public string IBAN { get; set; }

        [MTKey("86")]
        [MTDescriptionField("EREF")]
        public string Eref { get; set; }

        [MTKey("86")]
        [MTDescriptionField("ULTD")]
        public string UltimateDebtor { get; set; }

        [MTKey("86")]
        [MTDescriptionField("ULTC")]
        public string UltimateCreditor { get; set; }
        

        /// <summary>
        /// Holds the characters of Description beyond the first 75; Parse resets it to empty first.
        /// </summary>
        public string DescriptionRest { get; set; }

        /// <summary>
        /// Field 86 exactly as received, before any bank-specific rewriting.
        /// </summary>
        public string RawMt86 { get; set; }

        // we save the description that was in Eref if it is no integer
        public string Kenmerk { get; private set; }

        /// <summary>
        /// Built once: every public or non-public instance property that carries MTKey, mapped to
        /// that attribute. Including non-public properties is what lets the internal setter-only
        /// sinks receive values.
        /// </summary>
        public static Dictionary<PropertyInfo, MTKeyAttribute> MtKeyProperties { get; } = typeof(Mt940Post).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(x => MTKeyAttribute.HasAttributes(x)).ToDictionary(i => i, i => MTKeyAttribute.GetAttribute(i));
        /// <summary>
        /// True when the text already holds at least one of these slash-delimited codes; for ABN
        /// text without any of them, Parse rewrites the labels into such codes.
        /// </summary>
        public static bool IsMT940Description(string mt86)
        {
            var m = mt86.Contains("/TRIP/") || mt86.Contains("/NAME/") || mt86.Contains("/MARF/") || mt86.Contains("/REMI/") || mt86.Contains("/BIC/") || mt86.Contains("/IBAN/") || mt86.Contains("/EREF/") || mt86.Contains("/INIT/") || mt86.Contains("/TRCD/") || mt86.Contains("/BENM/") || mt86.Contains("/CNTP/");
            return m;
        }
        /// <summary>
        /// Builds a post from one field 61 line and its field 86 text, which may be empty, with
        /// bank choosing how field 86 is pre-split. Field 61 properties are set first, then field
        /// 86 properties, then Kenmerk and Description handling, so each later stage can overwrite
        /// the earlier ones.
        /// </summary>
        public static Mt940Post Parse(string mt61, string mt86,string bank)
        {

            var r = new Mt940Post();
            // Removing spaces first means FormatPart offsets count non-space characters only.
            mt61 = mt61.Replace(" ","");

            r.DescriptionRest = string.Empty;
            r.RawMt86 = mt86;

            var mt61part =
            MtKeyProperties
                .Where(x => x.Value.Key == "61")
                .Select(x => x.Key)
                .ToList();

            
            foreach (var mt61p in mt61part)
            {
                // Each property gets the whole line through its own chain; a setter-only property
                // receives the converted value through its setter logic.
                mt61p.SetValue(r, PropertyValueParser.ToType(mt61p.PropertyType, FormatDescriptor.Apply(mt61p,mt61)));
            }

            // 86
            var parseDict = new Dictionary<string, string>();

            //IGNORE 'Naam:' 'Omschrijving:' 'IBAN:'
            // as it's not part of the offical MT940 norm.
            string[] mt86array = null;
            // For SNS and RegioBank, the first line holds the IBAN followed by the name; the
            // remaining lines are joined and then cut at "/".
            if (bank.ToLower() == "snsb" || bank.ToLower() == "regiobank")
            {
                mt86array = mt86.Split("\r\n");
                // first line like this 
                // should be parsed like this, when 2 spaces.
                //NL00SNSB0000000000 1 9999 NAME
                if (!string.IsNullOrEmpty(mt86array[0]))
                {
                    // "NL00SNSB0000000000 1 9999 NAME" splits into four pieces, giving IBAN
                    // "NL00SNSB0000000000" and NAME "1 9999 NAME".
                    var firstLineSplit = mt86array[0].Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (firstLineSplit.Length > 0 && !string.IsNullOrEmpty(firstLineSplit[0]))
                    {
                        parseDict.Add("IBAN", firstLineSplit[0]);
                    }
                    var name = string.Empty;
                    for (var i = 1; i < firstLineSplit.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(firstLineSplit[i]))
                        {
                            name += firstLineSplit[i] + " ";
                        }
                    }
                    name = name.TrimEnd();
                    parseDict.Add("NAME", name);
                    // The consumed first line is dropped so that the join below starts at the
                    // second line.
                    mt86array = mt86array.Skip(1).ToArray();
                }
                var newMt86 = string.Empty;

                // Starts at 0: a parsed first line was already skipped above, and an empty one is
                // passed over by the check below.
                for (var i = 0; i < mt86array.Length; i++)
                {
                    // Lines are joined with no separator, so text wrapped across lines is
                    // rejoined, and empty lines are skipped.
                    if (!string.IsNullOrEmpty(mt86array[i]))
                    {
                        newMt86 = newMt86 + mt86array[i];
                    }
                }
                Array.Clear(mt86array, 0, 0);
                // ref = p..

                if (newMt86.Contains("Referentie: p"))
                {
                    // "Referentie: p12345" gives EREF "p12345", which the loop below reads as Eref
                    // "12345", and the phrase is removed from the remaining text.
                    var refphrase = Regex.Matches(newMt86, "Referentie: p\\d+").OfType<Match>().FirstOrDefault()?.ToString();
                    var referencenr = refphrase == null ? null : Regex.Matches(refphrase, "\\d+").OfType<Match>().FirstOrDefault()?.ToString();

                    if (!string.IsNullOrEmpty(referencenr))
                    {
                        parseDict.Add("EREF", "p" + referencenr);
                        newMt86 = newMt86.Replace(refphrase, "");
                    }
                }
                mt86 = newMt86;

                // Empty pieces are removed, so "//" leaves no empty token.
                mt86array = mt86.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

            }
            else if (bank.ToLower() == "abna")
            {

                // Line breaks are removed first so that labels wrapped across lines are rejoined;
                // if no slash codes are present, label words are replaced by codes without regard
                // to case.
                mt86 = mt86.Replace("\r\n", "");
                if (!IsMT940Description(mt86))
                {
                    mt86 = Regex.Replace(mt86, "NAAM:", "/NAME/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "OMSCHRIjving:", "/REMI/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "iban:", "/IBAN/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "bic:", "/BIC/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "MACHtiging:", "/MARF/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "kenmerk:", "/KENM/", RegexOptions.IgnoreCase);
                    mt86 = Regex.Replace(mt86, "incassant:", "/CSID/", RegexOptions.IgnoreCase);
                }

                // This split keeps empty pieces, so "/NAME/x" yields "", "NAME" and "x", and the
                // leading empty token only adds a "/" that the NAME code then discards.
                mt86array = mt86.Split("/");
            }
            else
            {
                mt86 = mt86.Replace("\r\n", "");
                // Line breaks and the text "USTD//" are removed before splitting on "/".
                mt86 = mt86.Replace("USTD//", "");
                mt86array = mt86.Split("/");
            }

            // Tokens are read as a key/value stream: for "", "EREF", "p123", "REMI", "abc", "def",
            // EREF gets "p123/" and REMI keeps "abc/def/" open until after the loop.
            var currentKey = "";
            var currentVal = "";


            for (int i = 0; i < mt86array.Length; i++)
            {
                switch (mt86array[i])
                {
                    case "TRTP":
                    case "CSID":
                    case "NAME":
                    case "MARF":
                    case "REMI":
                    case "BIC":
                    case "IBAN":
                    case "ADDR":
                    case "EREF":
                    case "INIT":
                    case "TRCD":
                    case "BENM":
                    case "KENM":
                    case "CNTP":
                    case "ULTD":
                    case "ULTC":
                    case "AGV":
                        // The first value stored for a key wins, so entries from the SNS first
                        // line, from the Referentie match or from an earlier repeat of the code
                        // are not overwritten.
                        if (currentKey != "" && !parseDict.ContainsKey(currentKey))
                        {
                            parseDict.Add(currentKey, currentVal);
                        }
                        currentVal = "";
                        currentKey = mt86array[i];
                        break;
                    default:
                        // Every other token is appended with a trailing "/", which rebuilds values
                        // that themselves contained slashes.
                        currentVal += mt86array[i] + "/";
                        break;
                }
            }

            // if the mt940 message was not an mt940 but some arbitrary non formatted message from a bank
            // le nous save it as remi decs..
            if (string.IsNullOrEmpty(currentKey))
            {
                // When no code was seen at all, the whole text becomes REMI, with runs of three
                // spaces removed.
                parseDict.Add("REMI", currentVal.Trim().Replace("   ", ""));
            }

            // Commits the last open key; when no code was seen, the text is also stored under an
            // empty key.
            if (!parseDict.ContainsKey(currentKey))
            {
                parseDict.Add(currentKey, currentVal.Trim().Replace("   ", ""));
            }

            var matches =
                MtKeyProperties
                    .Where(x => x.Value.Key == "86")
                    .Select(x => x.Key)
                    .ToList();

            foreach (var match in matches)
            {
                // Properties without a description field code, or whose code was not found, keep
                // their defaults.
                var key = MTDescriptionField.GetKey(match);
                if (key == null)
                    continue;
                if (!parseDict.ContainsKey(key))
                    continue;

                // Removes tabs and strips slashes, newlines and whitespace from both ends, which
                // drops the trailing "/" added by the tokenizer: "abc/def/" becomes "abc/def".
                var value = parseDict[key].Replace("\t", "").Trim('/').Trim('\n').Trim();

                if (key.Equals("EREF", StringComparison.OrdinalIgnoreCase))
                {
                    // EREF values never go through descriptors: "p" followed by text that passes
                    // IsInt goes to Eref without the p, so "p12345" becomes "12345".
                    if (string.IsNullOrEmpty(r.Eref) && value.StartsWith("p", StringComparison.OrdinalIgnoreCase) &&  value.Substring(1).IsInt())
                    {
                        r.Eref = value.Substring(1);
                        continue;
                    }
                    // Any other EREF value is kept as Kenmerk.
                    r.Kenmerk = value;
                    continue;
                        
                }

                match.SetValue(r, PropertyValueParser.ToType(match.PropertyType, FormatDescriptor.Apply(match, value)));
            }

            // A Kenmerk of at least 12 characters made only of digits, spaces and dots is shown in
            // grouped form.
            if (r.Kenmerk?.Length >= 12 && (r.Kenmerk.Replace(" ", "").Replace(".", "").All(c => char.IsNumber(c))))
            {
                try
                {
                    var fr = r.Kenmerk.Replace(" ", "");
                    var format = fr.Format("####.####.####.####");
                    // If Description already holds the raw Kenmerk, that text is replaced in
                    // place; otherwise the grouped form, with leading dots and zeros trimmed, is
                    // appended, behind a <br> separator when Description is not empty.
                    if (r.Description.Contains(r.Kenmerk))
                    {
                        r.Description = r.Description.Replace(r.Kenmerk, format);
                    }
                    else
                    {
                        r.Description += string.IsNullOrEmpty(r.Description) ? "" : "<br>";
                        r.Description += format.TrimStart('.', '0');
                    }
                }
                catch (Exception)
                {
                    // An exception here is swallowed after a console note, and Description keeps
                    // what it had before the failing call.
                    Console.Write("invalid kenmerk");
                }
            }

            // Falls back to Kenmerk as the description, except for the literal NOTPROVIDED in any
            // letter case.
            if (string.IsNullOrEmpty(r.Description) && !string.IsNullOrEmpty(r.Kenmerk) && !r.Kenmerk.Equals("NOTPROVIDED",StringComparison.OrdinalIgnoreCase))
            {
                r.Description = r.Kenmerk;
            }

            // Caps Description at 75 characters: a 100-character text keeps 75 and moves the last
            // 25 to DescriptionRest.
            if (!string.IsNullOrEmpty(r.Description) && r.Description.Length > 75)
            {
                r.DescriptionRest = r.Description.Substring(75);
                r.Description = r.Description.Substring(0, 75);
            }

            return r;
        }
    }
}
