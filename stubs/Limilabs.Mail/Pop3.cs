// Stand-in for Limilabs Mail.dll (Limilabs.Client.POP3): the POP3 client, handed on to MailKit's Pop3Client.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit.Net.Pop3;

namespace Limilabs.Client.POP3
{
    public class Pop3ResponseException : ServerException
    {
        public Pop3ResponseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class Pop3AuthenticationMethod
    {
        public string Name { get; }

        public Pop3AuthenticationMethod(string name)
        {
            Name = name;
        }

        public static readonly Pop3AuthenticationMethod CramMD5 = new Pop3AuthenticationMethod("CRAM-MD5");

        public override bool Equals(object obj) => obj is Pop3AuthenticationMethod other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();
    }

    public class Pop3 : ClientBase<Pop3Client>
    {
        public Pop3() : base(new Pop3Client(new LogProtocolLogger()))
        {
        }

        public void Connect(string host) => Connect(host, 110);
        public void Connect(string host, int port) => Connect(host, port, false);
        public void ConnectSSL(string host) => ConnectSSL(host, 995);
        public void ConnectSSL(string host, int port) => Connect(host, port, true);
        public IAsyncResult BeginConnect(string host, int port) => BeginConnect(host, port, false);
        public IAsyncResult BeginConnectSSL(string host, int port) => BeginConnect(host, port, true);

        internal override Exception Translate(Exception e) => e is Pop3CommandException ? new Pop3ResponseException(e.Message, e) : base.Translate(e);

        public List<Pop3AuthenticationMethod> SupportedAuthenticationMethods() => Service.AuthenticationMechanisms.Select(m => new Pop3AuthenticationMethod(m)).ToList();
    }
}
