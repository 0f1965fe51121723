using System;

namespace _elmeVik.Mail
{
    public static class MailProviderFactory
    {
        /// <summary>
        /// Why the last CreateMailProvider gave null.
        /// </summary>
        public static string LastError { get; private set; }

        /// <summary>
        /// A connected, logged-in provider, or null with LastError set when that fails. Only IMAP has a provider.
        /// </summary>
        public static IMailProvider CreateMailProvider(MailProtocol protocol, bool secure, string server, int port, string userName, string password)
        {
            LastError = null;
            if (protocol != MailProtocol.IMAP)
            {
                LastError = $"Geen mail provider voor protocol {protocol}.";
                return null;
            }
            var provider = new ImapMailProvider();
            try
            {
                provider.Connect(secure, server, port, userName, password);
                return provider;
            }
            catch (Exception e)
            {
                Logger.Warn("Mail provider voor {0}:{1} niet gemaakt: {2}", server, port, e.Message);
                LastError = e.Message;
                provider.Dispose();
                return null;
            }
        }
    }
}
