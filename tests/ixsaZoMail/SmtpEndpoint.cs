using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.ixsaZoMail
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 (a free port) for the mail tests: AUTH PLAIN and LOGIN
    /// with one account, MAIL, RCPT (an address in Refused gets 550), DATA; keeps what it
    /// receives.
    /// </summary>
    public sealed class SmtpEndpoint : IDisposable
    {
        public class Received
        {
            public string From;
            public List<string> To = new List<string>();
            public byte[] Data;
        }

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string user, password;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
        public List<Received> Messages { get; } = new List<Received>();
        public HashSet<string> Refused { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public SmtpEndpoint(string user, string password)
        {
            this.user = user;
            this.password = password;
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                bool authenticated = false;
                Received current = null;
                writer.WriteLine("220 127.0.0.1 ESMTP tests");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Split(' ')[0].ToUpperInvariant();
                    switch (command)
                    {
                        case "EHLO":
                            writer.WriteLine("250-127.0.0.1");
                            writer.WriteLine("250 AUTH PLAIN LOGIN");
                            break;
                        case "HELO":
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "AUTH":
                            authenticated = Authenticate(line, reader, writer);
                            writer.WriteLine(authenticated ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication credentials invalid");
                            break;
                        case "MAIL":
                            if (!authenticated)
                            {
                                writer.WriteLine("530 5.7.0 Authentication required");
                                break;
                            }
                            current = new Received { From = Address(line) };
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            string to = Address(line);
                            if (Refused.Contains(to))
                            {
                                writer.WriteLine("550 5.1.1 Mailbox unavailable");
                                break;
                            }
                            current?.To.Add(to);
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            }
                            current.Data = Encoding.ASCII.GetBytes(data.ToString());
                            lock (Messages)
                            {
                                Messages.Add(current);
                            }
                            current = null;
                            writer.WriteLine("250 OK queued");
                            break;
                        case "RSET":
                            current = null;
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private bool Authenticate(string line, StreamReader reader, StreamWriter writer)
        {
            string[] parts = line.Split(' ');
            string Decode(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));
            if (parts[1].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
            {
                string response = parts.Length > 2 ? parts[2] : Ask(reader, writer, "");
                string[] fields = Decode(response).Split('\0');
                return fields.Length == 3 && fields[1] == user && fields[2] == password;
            }
            string name = parts.Length > 2 ? Decode(parts[2]) : Decode(Ask(reader, writer, "Username:"));
            string secret = Decode(Ask(reader, writer, "Password:"));
            return name == user && secret == password;
        }

        private static string Ask(StreamReader reader, StreamWriter writer, string prompt)
        {
            writer.WriteLine("334 " + Convert.ToBase64String(Encoding.ASCII.GetBytes(prompt)));
            return reader.ReadLine();
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
