/*
 * Reads and writes camt.053 bank statements with XmlSerializer. The Document root, in the
 * camt.053.001.02 namespace, holds one BkToCstmrStmt with a group header and its statements, and
 * each statement carries an account, balances, an optional transaction summary and entries. Parse
 * turns a string into this tree through the shared Serializer, and Export writes a tree back as
 * indented UTF-8 XML with a declaration. The nested GroupHeader, Account and Balance classes are
 * also used by CAMT052Document.
 */
using _velneRel;
using _velneRel.CAMT;
using _velneRel.CAMT.Attributes;
using _velneRel.CAMT.SubElements;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace _velneRel.CAMT
{
    /// <summary>
    /// CAMT.053.001.02, CAMT Statements.
    /// https://www.iso20022.org/message/graph/camt.053.001.02
    /// </summary>
    [XmlRoot("Document", Namespace = "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02")]
    public class CAMTDocument
    {
        /// <summary>
        /// Created once for the type and shared by Parse here and by other readers such as
        /// RaboParserExample.
        /// </summary>
        public static XmlSerializer Serializer = new XmlSerializer(typeof(CAMTDocument));
        
        [XmlElement("BkToCstmrStmt")]
        public DocumentStatements Data { get; set; }

        public class DocumentStatements
        {
            [XmlElement("GrpHdr")]
            public GroupHeader Header { get; set; }
            /// <summary>
            /// Each Stmt element is one list entry, read in document order with no wrapping
            /// element; the Bal and Ntry lists work the same way.
            /// </summary>
            [XmlElement("Stmt")]
            public List<Statement> Statements { get; set; }
        }
        public class GroupHeader
        {
            [XmlElement("MsgId")]
            public string MessageId { get; set; }
            [XmlElement("CreDtTm")]
            public DateTime CreationDateTime { get; set; }
            // Message page
            [XmlElement("MsgPgntn")]
            public MessagePage Page { get; set; }
        }

        public class Statement
        {
            [XmlElement("Id")]
            public string ID { get; set; }
            /// <summary>
            /// Read as xs:int, and a statement without ElctrncSeqNb leaves 0.
            /// </summary>
            [XmlElement("ElctrncSeqNb")]
            public int SequenceNumber { get; set; }
            [XmlElement("CreDtTm")]
            public DateTime CreationDateTime { get; set; }

            [XmlElement("Acct")]
            public Account Account { get; set; }

            [XmlElement("Bal")]
            public List<Balance> Balances { get; set; }

            [Optional]
            [XmlElement("TxsSummry")]
            public TransactionSum TransactionSum { get; set; }

            [XmlElement("Ntry")]
            public List<Entry> Entries { get; set; }
        }

        public class Account
        {
            [XmlElement("Id")]
            public Identification ID { get; set; }
            [XmlElement("Ccy")]
            public string Currency { get; set; }
            [Optional]
            [XmlElement("Nm")]
            public string Name { get; set; }

            [XmlElement("Svcr")]
            public Svcr SVCR { get; set; }
        }

        public class Balance
        {
            [XmlElement("Tp")]
            public BalanceType Type { get; set; }
            [XmlElement("Amt")]
            public Amount Amount { get; set; }
            /// <summary>
            /// Holds the ISO 20022 code text as written, CRDT or DBIT, with no conversion to a
            /// sign.
            /// </summary>
            [XmlElement("CdtDbtInd")]
            public string CreditDebitIndicator { get; set; }
            [XmlElement("Dt")]
            public Date DateVal { get; set; }
        }

        public class Entry
        {
            [XmlElement("NtryRef")]
            public string EntryReference { get; set; }
            [XmlElement("Amt")]
            public Amount Amount { get; set; }
            [XmlElement("CdtDbtInd")]
            public string CreditDebitIndicator { get; set; }
            [Optional]
            [XmlElement("RvslInd")]
            public string ReversalIndicator { get; set; }
            [XmlElement("Sts")]
            public string Status { get; set; }
            [XmlElement("BookgDt")]
            public Date BookingDate { get; set; }
            [Optional]
            [XmlElement("ValDt")]
            public Date ValueDate { get; set; }
            [Optional]
            [XmlElement("AcctSvcrRef")]
            public string AccountServicerReference { get; set; }
            [XmlElement("BkTxCd")]
            public BankTransactionCode BankTransactionCode { get; set; }
            /// <summary>
            /// Each NtryDtls element becomes one EntryDetail, in document order.
            /// </summary>
            [XmlElement("NtryDtls")]
            public List<EntryDetail> EntryDetails { get; set; }
            [XmlElement("AddtlNtryInf")]
            public string Description { get; set; }
        }

        /// <summary>
        /// Encodes the string as UTF-8 bytes and deserializes it. Malformed XML, or a root other
        /// than Document in the camt.053 namespace, makes Deserialize throw
        /// InvalidOperationException before the null check is reached.
        /// </summary>
        public static CAMTDocument Parse(string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                // We get Document
                var t = Serializer.Deserialize(stream);
                // Unwrap
                CAMTDocument obj = (CAMTDocument)t;
                if (obj == null)
                {
                    throw new NullReferenceException("Serializer returned nothing, xml invalid?");
                }
                return obj;
            }
        }

        /// <summary>
        /// Produces indented UTF-8 XML text that includes the declaration and has no byte order
        /// mark.
        /// </summary>
        public static string Export(CAMTDocument xmlDoc)
        {
            var settings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = new UTF8Encoding(false),
                OmitXmlDeclaration = false
            };

            // A plain StringWriter reports UTF-16, so this writer reports UTF-8 to make the written
            // declaration match the encoding setting.
            using (var stringWriter = new Utf8StringWriter())
            {
                // The XmlWriter is disposed before ToString below, which flushes its buffered
                // output into the StringWriter; reading the text earlier could return only part of
                // it.
                using (var xmlTextWriter = XmlWriter.Create(stringWriter, settings))
                {
                    var serializer = new XmlSerializer(typeof(CAMTDocument));
                    serializer.Serialize(xmlTextWriter, xmlDoc);
                }

                return stringWriter.ToString();
            }
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                // Affects only the encoding named in the XML declaration; the characters
                // themselves stay in the StringWriter's string.
                get { return new UTF8Encoding(false); }
            }
        }
    }


}
