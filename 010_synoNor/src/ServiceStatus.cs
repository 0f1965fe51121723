using System.Runtime.InteropServices;

namespace _synoNor
{
    /// <summary>
    /// The SERVICE_STATUS structure that advapi32's SetServiceStatus takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceStatus
    {
        public int dwServiceType;
        public int dwCurrentState;
        public int dwControlsAccepted;
        public int dwWin32ExitCode;
        public int dwServiceSpecificExitCode;
        public int dwCheckPoint;
        public int dwWaitHint;
    }
}
