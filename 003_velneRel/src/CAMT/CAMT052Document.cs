/*
 * Deserializes a camt.052 account report into objects with XmlSerializer. The Document root, in
 * the camt.052.001.02 namespace, wraps one BkToCstmrAcctRpt that holds a group header and a list
 * of reports. The header, balance and account shapes are the CAMTDocument classes, so camt.052 and
 * camt.053 share them.
 */
using _velneRel;
using _velneRel.CAMT.SubElements;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace _velneRel.CAMT
{
    /// <summary>
    /// CAMT.052.001.02, CAMT account reports.
    /// </summary>
    [XmlRoot("Document", Namespace = "urn:iso:std:iso:20022:tech:xsd:camt.052.001.02")]
    public class CAMT052Document
    {
        /// <summary>
        /// Built once and shared by every Parse call.
        /// </summary>
        public static XmlSerializer Serializer = new XmlSerializer(typeof(CAMT052Document));

        [XmlElement("BkToCstmrAcctRpt")]
        public ReportStatements Data { get; set; }

        public class ReportStatements
        {
            [XmlElement("GrpHdr")]
            public CAMTDocument.GroupHeader Header { get; set; }


            /// <summary>
            /// XmlElement on a list binds each repeated Rpt element directly under the parent, with
            /// no wrapping element; the Bal list works the same way.
            /// </summary>
            [XmlElement("Rpt")]
            public List<Report> Reports { get; set; }
        }

        public class Report
        {
            [XmlElement("Id")]
            public string ID { get; set; }
            [XmlElement("CreDtTm")]
            public DateTime CreationDateTime { get; set; }


            [XmlElement("Bal")]
            public List<CAMTDocument.Balance> Balances { get; set; }

            [XmlElement("Acct")]
            public CAMTDocument.Account Account { get; set; }
        }

        /// <summary>
        /// Turns the string into UTF-8 bytes before deserializing. Malformed XML, or a root that is
        /// not Document in the camt.052 namespace, makes Deserialize throw
        /// InvalidOperationException.
        /// </summary>
        public static CAMT052Document Parse(string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                // We get Document
                var t = Serializer.Deserialize(stream);
                // Unwrap
                CAMT052Document obj = (CAMT052Document)t;
                if (obj == null)
                {
                    throw new NullReferenceException("Serializer returned nothing, xml invalid?");
                }
                return obj;
            }
        }

    }

}
