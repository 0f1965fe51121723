// Stand-in for Limilabs Mail.dll (Limilabs.Client): what Imap, Pop3 and Smtp share, handed on to MailKit's MailService.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Limilabs.Mail;
using MailKit.Security;

namespace Limilabs.Client
{
    public class ServerException : Exception
    {
        public ServerException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class ServerCertificateValidateEventArgs : EventArgs
    {
        public X509Certificate Certificate { get; set; }
        public X509Chain Chain { get; set; }
        public SslPolicyErrors SslPolicyErrors { get; set; }
        public bool IsValid { get; set; }
    }

    /// <summary>
    /// Connecting (plain, SSL, STARTTLS, also asynchronously), login and closing. The socket is opened here and
    /// handed to MailKit, so that Socket shows its state. STARTTLS is done by connecting again with
    /// SecureSocketOptions.StartTls, as MailKit upgrades a connection only while connecting.
    /// </summary>
    public abstract class ClientBase<TService> : IDisposable where TService : MailKit.MailService
    {
        internal TService Service { get; }
        private string host;
        private int port;

        public Socket Socket { get; private set; }

        protected ClientBase(TService service)
        {
            Service = service;
        }

        private Action Open(string server, int serverPort, SecureSocketOptions options)
        {
            var addresses = Dns.GetHostAddresses(server);
            var address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
            host = server;
            port = serverPort;
            Socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            var socket = Socket;
            return () =>
            {
                socket.Connect(address, serverPort);
                Service.Connect(socket, server, serverPort, options);
            };
        }

        internal void Connect(string server, int serverPort, bool ssl) => Run(Open(server, serverPort, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None));

        internal IAsyncResult BeginConnect(string server, int serverPort, bool ssl) => Task.Run(Open(server, serverPort, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None));

        public void EndConnect(IAsyncResult result) => Run(() => ((Task)result).GetAwaiter().GetResult());

        public void StartTLS()
        {
            Run(() =>
            {
                Service.Disconnect(true);
                Socket.Dispose();
                Open(host, port, SecureSocketOptions.StartTls)();
            });
        }

        public void UseBestLogin(string user, string password) => Run(() => Service.Authenticate(user, password));

        public void Close() => Run(() => Service.Disconnect(true));

        public void Dispose()
        {
            Service.Dispose();
            Socket?.Dispose();
        }

        internal void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is ServerException) && !(e is SocketException) && Translate(e) != null)
            {
                throw Translate(e);
            }
        }

        internal T Run<T>(Func<T> function)
        {
            T result = default(T);
            Run(() => { result = function(); });
            return result;
        }

        /// <summary>MailKit's errors as the library's: a refused command or a broken session is a ServerException.</summary>
        internal virtual Exception Translate(Exception e)
        {
            if (e is MailKit.CommandException || e is MailKit.ProtocolException || e is AuthenticationException || e is SslHandshakeException
                || e is MailKit.ServiceNotConnectedException || e is MailKit.ServiceNotAuthenticatedException || e is NotSupportedException || e is IOException)
                return new ServerException(e.Message, e);
            return null;
        }
    }

    /// <summary>Hands MailKit's protocol log to Limilabs.Mail.Log, with passwords masked.</summary>
    internal sealed class LogProtocolLogger : MailKit.IProtocolLogger
    {
        public MailKit.IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

        public void LogConnect(Uri uri) => Log.Write("Connected to " + uri);

        public void LogClient(byte[] buffer, int offset, int count)
        {
            if (!Log.Enabled)
                return;
            var copy = (byte[])buffer.Clone();
            foreach (var secret in AuthenticationSecretDetector?.DetectSecrets(buffer, offset, count) ?? Enumerable.Empty<MailKit.AuthenticationSecret>())
            {
                for (var i = secret.StartIndex; i < secret.StartIndex + secret.Length; i++)
                    copy[i] = (byte)'*';
            }
            Log.Write("C: " + Encoding.UTF8.GetString(copy, offset, count).TrimEnd());
        }

        public void LogServer(byte[] buffer, int offset, int count)
        {
            if (Log.Enabled)
                Log.Write("S: " + Encoding.UTF8.GetString(buffer, offset, count).TrimEnd());
        }

        public void Dispose()
        {
        }
    }
}
