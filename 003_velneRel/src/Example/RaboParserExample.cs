/*
 * Follows the same flow as AbnParserExample, but reads through CAMTDocument's shared Serializer
 * into the full CAMT classes. Parse stores the statements for IsRelated and Process.
 */
using _velneRel;
using _velneRel.CAMT;
using System.IO;
using System.Linq;
using System.Text;

namespace _velneRel.Example
{
    public class RaboParserExample : IConditionaType<YourType>
    {
        private CAMTDocument.DocumentStatements statements;
        public bool Parse(string xml)
        {
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    CAMTDocument obj = (CAMTDocument)CAMTDocument.Serializer.Deserialize(stream);
                    statements = obj.Data;
                }
            }
            catch (System.Exception)
            {
                // On any failure, statements keeps its earlier value.
                return false;
            }
            return true;
        }
        public bool IsRelated()
        {
            // True when deserializing produced a group header.
            if (statements != null && statements.Header != null) return true;
            return false;
        }
        /// <summary>
        /// Expects the first statement to hold an EUR balance. BSN gets the message id, while IBAN
        /// and Name stay empty.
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
