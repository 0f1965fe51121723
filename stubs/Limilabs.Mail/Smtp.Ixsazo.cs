// Stand-in for Limilabs Mail.dll (Limilabs.Client.SMTP), the piece 012 ixsaZo's mail sending uses: the server's answer when it refuses a message.
using System.Collections.Generic;

namespace Limilabs.Client.SMTP
{
    /// <summary>A refusal by the SMTP server: its reply code and text.</summary>
    public class SmtpError
    {
        public int Code { get; }
        public string Message { get; }

        public SmtpError(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }

    public partial interface ISendMessageResult
    {
        /// <summary>Why sending failed; empty after success.</summary>
        IList<SmtpError> GeneralErrors { get; }
    }

    internal partial class SendMessageResult
    {
        public IList<SmtpError> GeneralErrors { get; } = new List<SmtpError>();
    }
}
