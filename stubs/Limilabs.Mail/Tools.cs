// Stand-in for Limilabs Mail.dll (Limilabs.Mail.Tools): checking the form of an e-mail address, handed on to MimeKit's address parser.
using MimeKit;

namespace Limilabs.Mail.Tools
{
    public enum AddressValidationResult
    {
        Success,
        InvalidFormat
    }

    public class AddressValidator
    {
        /// <summary>Success when the text is one plain address: local part, '@' and a domain.</summary>
        public AddressValidationResult ValidateFormat(string address)
        {
            if (!string.IsNullOrWhiteSpace(address)
                && MailboxAddress.TryParse(ParserOptions.Default, address.Trim(), out MailboxAddress mailbox)
                && mailbox.Address == address.Trim()
                && mailbox.Address.IndexOf('@') > 0 && mailbox.Address.IndexOf('@') < mailbox.Address.Length - 1)
                return AddressValidationResult.Success;
            return AddressValidationResult.InvalidFormat;
        }
    }
}
