// Stand-in for Limilabs Mail.dll (Limilabs.Mail.Tools): recognising bounces, from the delivery status notification (RFC 3464) a mail server sends back, read with MimeKit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Limilabs.Mail.Tools
{
    /// <summary>One recipient of a delivery status notification.</summary>
    public class BounceResult
    {
        /// <summary>The address the message could not be delivered to (Final-Recipient).</summary>
        public string Recipient { get; internal set; }
        /// <summary>failed, delayed, delivered, relayed or expanded.</summary>
        public string Action { get; internal set; }
        /// <summary>The status code, as "5.1.1".</summary>
        public string Status { get; internal set; }
        public string Reason { get; internal set; }

        /// <summary>Action "failed", or a permanent (5.x.x) status.</summary>
        public bool IsDeliveryFailure => string.Equals(Action, "failed", StringComparison.OrdinalIgnoreCase) || (Status ?? "").StartsWith("5");
    }

    public class Bounce
    {
        /// <summary>
        /// A result per recipient of each message/delivery-status part of the mail; empty for a mail that is no
        /// delivery status notification.
        /// </summary>
        public List<BounceResult> ExamineAll(IMail mail)
        {
            var message = ((MailMessage)mail).Message;
            return message.BodyParts.OfType<MimeKit.MessageDeliveryStatus>()
                .SelectMany(part => part.StatusGroups.Skip(1))
                .Select(fields => new BounceResult
                {
                    Recipient = Address(fields["Final-Recipient"] ?? fields["Original-Recipient"]),
                    Action = fields["Action"]?.Trim(),
                    Status = fields["Status"]?.Trim(),
                    Reason = fields["Diagnostic-Code"]?.Trim()
                }).ToList();
        }

        /// <summary>"rfc822; someone@example.com" gives "someone@example.com".</summary>
        private static string Address(string field)
        {
            if (field == null)
                return null;
            var semicolon = field.IndexOf(';');
            return (semicolon < 0 ? field : field.Substring(semicolon + 1)).Trim().Trim('<', '>');
        }
    }
}
