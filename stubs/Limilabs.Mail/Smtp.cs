// Stand-in for Limilabs Mail.dll (Limilabs.Client.SMTP): the SMTP client, handed on to MailKit's SmtpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail;
using MailKit.Net.Smtp;

namespace Limilabs.Client.SMTP
{
    public class SmtpResponseException : ServerException
    {
        public SmtpResponseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public enum SendMessageStatus
    {
        Success,
        PartialSuccess,
        Failure
    }

    public partial interface ISendMessageResult
    {
        SendMessageStatus Status { get; }
    }

    internal partial class SendMessageResult : ISendMessageResult
    {
        public SendMessageStatus Status { get; set; }
    }

    public class SmtpExtension
    {
        public string Name { get; }

        public SmtpExtension(string name)
        {
            Name = name;
        }

        public static readonly SmtpExtension StartTLS = new SmtpExtension(SmtpCapabilities.StartTLS.ToString());

        public override bool Equals(object obj) => obj is SmtpExtension other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();
    }

    public class Smtp : ClientBase<SmtpClient>
    {
        public Smtp() : base(new SmtpClient(new LogProtocolLogger()))
        {
        }

        public void Connect(string host) => Connect(host, 25);
        public void Connect(string host, int port) => Connect(host, port, false);
        public void ConnectSSL(string host) => ConnectSSL(host, 465);
        public void ConnectSSL(string host, int port) => Connect(host, port, true);

        internal override Exception Translate(Exception e) => e is SmtpCommandException ? new SmtpResponseException(e.Message, e) : base.Translate(e);

        public List<SmtpExtension> SupportedExtensions() =>
            Enum.GetValues(typeof(SmtpCapabilities)).Cast<SmtpCapabilities>().Where(c => c != SmtpCapabilities.None && Service.Capabilities.HasFlag(c)).Select(c => new SmtpExtension(c.ToString())).ToList();

        /// <summary>Failure when the server refuses the sender, a recipient or the message; other errors throw.</summary>
        public ISendMessageResult SendMessage(IMail mail)
        {
            try
            {
                Run(() => Service.Send(((MailMessage)mail).Message));
                return new SendMessageResult { Status = SendMessageStatus.Success };
            }
            catch (SmtpResponseException e) when (e.InnerException is SmtpCommandException command && command.ErrorCode != SmtpErrorCode.UnexpectedStatusCode)
            {
                return new SendMessageResult { Status = SendMessageStatus.Failure, GeneralErrors = { new SmtpError((int)command.StatusCode, command.Message) } };
            }
        }
    }
}
