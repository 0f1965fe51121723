/*
 * Address and agent sub-elements for the CAMT classes, bound to their ISO 20022 tags by
 * XmlSerializer attributes.
 */
using _velneRel.CAMT.Attributes;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace _velneRel.CAMT.SubElements
{
    public class Address
    {
        [Optional]
        [XmlElement("AdrTp")]
        public string AddressType { get; set; }
        [Optional]
        [XmlElement("Ctry")]
        public string Country { get; set; }
        /// <summary>
        /// Each AdrLine element becomes one string, kept in document order.
        /// </summary>
        [Optional]
        [XmlElement("AdrLine")]
        public List<string> AddressLine { get; set; }
    }

    public class Agent
    {
        [XmlElement("FinInstnId")]
        public FinanicialInstitutionIdentification FinanicialInstitutionID { get; set; }
    }
}
