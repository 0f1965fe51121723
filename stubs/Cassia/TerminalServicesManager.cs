// Stand-in for Cassia (not served): Terminal Services session information. A plain stand-in: the current session's
// client name is the CLIENTNAME environment variable that Windows sets in a remote session, empty on a console.
using System;

namespace Cassia
{
    public interface ITerminalServicesSession
    {
        string ClientName { get; }
    }

    public interface ITerminalServicesManager
    {
        ITerminalServicesSession CurrentSession { get; }
    }

    public class TerminalServicesManager : ITerminalServicesManager
    {
        public ITerminalServicesSession CurrentSession => new TerminalServicesSession();

        private class TerminalServicesSession : ITerminalServicesSession
        {
            public string ClientName => Environment.GetEnvironmentVariable("CLIENTNAME") ?? string.Empty;
        }
    }
}
