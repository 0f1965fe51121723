/*
 * A minimal XmlSerializer model of a camt.053 statement: document, customer statements, group
 * header with paging, statements, account and balances. The root carries the same camt.053.001.02
 * namespace as CAMTDocument, so one file can be read by either model. The serializer skips
 * elements that have no matching property here.
 */
using _velneRel;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace _velneRel.Example
{

    [XmlRoot("Document", Namespace = "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02", IsNullable = false)]
    public class AbnDocument
    {
        [XmlElement("BkToCstmrStmt")]
        public AbnCustomerStatements Data { get; set; }
    }

    public class AbnCustomerStatements
    {
        [XmlElement("GrpHdr")]
        public GroupHeader Header { get; set; }
        [XmlElement("Stmt")]
        public List<Statement> Statements { get; set; }


    }

    public class GroupHeader
    {
        [XmlElement("MsgId")]
        public string MessageId { get; set; }
        [XmlElement("CreDtTm")]
        public DateTime Date { get; set; }
        // Message page
        [XmlElement("MsgPgntn")]
        public MessagePage Page { get; set; }
    }

    public class MessagePage
    {
        [XmlElement("PgNb")]
        public int PageNumber { get; set; }
        /// <summary>
        /// Read as xs:boolean text, which is true, false, 1 or 0.
        /// </summary>
        [XmlElement("LastPgInd")]
        public bool IsLastPage { get; set; }
    }

    public class Statement
    {
        [XmlElement("Id")]
        public string ID { get; set; }
        [XmlElement("ElctrncSeqNb")]
        public int SomeNumber { get; set; }
        [XmlElement("CreDtTm")]
        public DateTime Date { get; set; }

        [XmlElement("Bal")]
        public List<Balance> Balances { get; set; }

        [XmlElement("Acct")]
        public Account Account { get; set; }
    }

    public class Account
    {
        [XmlElement("Id")]
        public Id ID { get; set; }
        [XmlElement("Ccy")]
        public string Currency { get; set; }

        [XmlElement("Svcr")]
        public Svcr SVCR { get; set; }

        public class Id
        {
            [XmlElement("Othr")]
            public Othr Other { get; set; }

            public class Othr
            {
                /// <summary>
                /// Read as xs:int, so the Othr Id text must be a whole number in int range.
                /// Anything else makes deserialization throw, and AbnParserExample.Parse then
                /// returns false.
                /// </summary>
                [XmlElement("Id")]
                public int ID { get; set; }
            }
        }
        public class Svcr
        {
            [XmlElement("FinInstnId")]
            public FinInstnId Dunno { get; set; }
            
            public class FinInstnId
            {
                [XmlElement("BIC")]
                public string BIC { get; set; }
            }
        }
    }

    public class Balance
    {
        [XmlElement("Tp")]
        public Tp TP { get; set; }
        [XmlElement("Amt")]
        public BalanceAmount Amount { get; set; }
        [XmlElement("CdtDbtInd")]
        public string CdtDbtInd { get; set; }
        /// <summary>
        /// The Dt element wraps a second Dt child that holds the date, so the XML nests Dt inside
        /// Dt.
        /// </summary>
        [XmlElement("Dt")]
        public Date DateVal { get; set; }

        public class Tp
        {
            [XmlElement("CdOrPrtry")]
            public CdOrPrtryVal CdOrPrtry { get; set; }
            
            public class CdOrPrtryVal
            {
                [XmlElement("Cd")]
                public string CD { get; set; }
            }
        }

        public class Date
        {
            /// <summary>
            /// DataType date reads xs:date text, year-month-day without a time, so the time part
            /// stays at midnight.
            /// </summary>
            [XmlElement("Dt", DataType = "date")]
            public DateTime DateVal { get; set; }
        }

        /// <summary>
        /// An Amt element with Ccy attribute EUR and text 100.23 binds to Currency EUR and Value
        /// 100.23. The text is read in the invariant xs:decimal form, with a dot as the decimal
        /// mark.
        /// </summary>
        public class BalanceAmount
        {
            [XmlAttribute("Ccy")]
            public string Currency { get; set; }
        
            [XmlText]
            public decimal Value { get; set; }
        }
    }

}
