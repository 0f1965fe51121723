/*
 * YourType is the target that the example parsers fill. RaboTestXmlTypeParser fills it by
 * searching an XmlWalker over the document for elements by name, after Parse has built the walker.
 */
using _velneRel.Xml;
using System;
using System.Globalization;

namespace _velneRel.Example
{
    public class YourType
    {
        public string BSN { get; set; }
        public string IBAN { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
    }

    public class RaboTestXmlTypeParser : IConditionaType<YourType>
    {
        private XmlWalker walker;
        public bool Parse(string xml)
        {
            // No validation happens here, and Parse always reports true.
            walker = new XmlWalker(xml);
            return true;
        }

        public bool IsRelated()
        {
            // A document with no matching Bsn element yields null here.
            var atrib = walker.FindDescendant(x => x.Name == "Bsn" && x["exampleAttribute"] != null)?.Value;
            if (atrib == null) return false;

            // The match is on the prefix only and is case-sensitive.
            if (atrib.StartsWith("RABO")) return true;
            return false;
        }

        /// <summary>
        /// The Bsn, Balance, IBAN and Name elements must all exist, because each lookup reads Value
        /// directly. An unparsable balance leaves Balance at 0.
        /// </summary>
        public YourType Process()
        {
            var yourType = new YourType();
            yourType.BSN = walker.FindDescendant(x => x.Name == "Bsn").Value;
            decimal balance;
            // Decimal parse: "100.23" is read with its cents.
            if (decimal.TryParse(walker.FindDescendant(x => x.Name == "Balance").Value, NumberStyles.Number, CultureInfo.InvariantCulture, out balance))
                yourType.Balance = balance;
            yourType.IBAN = walker.FindDescendant(x => x.Name == "IBAN").Value;
            yourType.Name = walker.FindDescendant(x => x.Name == "Name").Value;
            return yourType;
        }
    }
}
