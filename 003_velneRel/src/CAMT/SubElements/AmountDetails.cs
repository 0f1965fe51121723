/*
 * Maps the children of one CAMT amount-details element for XmlSerializer: amounts, transaction
 * code, charges, parties, agents, purpose, remittance, dates and return information. Every member
 * is a reference type, so an absent element leaves its property null.
 */
using _velneRel.CAMT.Attributes;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace _velneRel.CAMT.SubElements
{
    public class AmountDetails
    {
        [Optional, XmlElement("TxAmt")]
        public TransActionAmount TransActionAmount { get; set; }

        [Optional, XmlElement("PrtryAmt")]
        public ProprietaryAmount ProprietaryAmount { get; set; }

        [Optional, XmlElement("InstdAmt")]
        public InstructedAmount InstructedAmount { get; set; }

        [Optional, XmlElement("BkTxCd")]
        public BankTransactionCode BankTransactionCode { get; set; }

        /// <summary>
        /// Each Chrgs element found becomes one list entry in document order, because XmlElement on
        /// a list maps repeated elements with no wrapper element.
        /// </summary>
        [XmlElement("Chrgs")]
        public List<Charge> Charges { get; set; }

        [Optional, XmlElement("RltdPties")]
        public RelatedParties RelatedParties { get; set; }

        [Optional, XmlElement("RltdAgts")]
        public RelatedAgents RelatedAgents { get; set; }

        [Optional, XmlElement("Purp")]
        public Purpose Purpose { get; set; }

        [Optional, XmlElement("RmtInf")]
        public RemittanceInformation RemittanceInformation { get; set; }

        [Optional, XmlElement("RltdDts")]
        public RelatedDates RelatedDates { get; set; }

        [Optional, XmlElement("RtrInf")]
        public ReturnInformation ReturnInformation { get; set; }
    
    }
}
