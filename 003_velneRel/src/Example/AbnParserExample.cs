/*
 * Reads a camt.053 statement into the AbnSchema classes and maps it onto YourType. Parse stores
 * the statements, which IsRelated and Process then read, so Parse must run first.
 */
using _velneRel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace _velneRel.Example
{
    public class AbnParserExample : IConditionaType<YourType>
    {
        private static XmlSerializer Serializer = new XmlSerializer(typeof(AbnDocument));
        private AbnCustomerStatements statements;
        /// <summary>
        /// Any exception, malformed XML included, returns false and leaves statements as an earlier
        /// call set it.
        /// </summary>
        public bool Parse(string xml)
        {
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    AbnDocument obj = (AbnDocument)Serializer.Deserialize(stream);
                    statements = obj.Data;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        public bool IsRelated()
        {
            if (statements != null && statements.Header != null) return true;
            return false;
        }
        /// <summary>
        /// Expects IsRelated to have returned true and the first statement to hold an EUR balance.
        /// BSN gets the message id, while IBAN and Name stay empty.
        /// </summary>
        public YourType Process()
        {
            return new YourType
            {
                BSN = statements.Header.MessageId.ToString(),
                Balance = statements.Statements[0].Balances.FirstOrDefault(x => x.Amount.Currency == "EUR").Amount.Value,
                IBAN = "",
                Name = ""
            };
        }
    }
}
