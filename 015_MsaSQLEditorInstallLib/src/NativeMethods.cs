using System;
using System.Runtime.InteropServices;

namespace MsaSQLEditorInstallLib
{
    public static class NativeMethods
    {
        public enum BinaryType : uint
        {
            SCS_32BIT_BINARY = 0,
            SCS_64BIT_BINARY = 6,
            SCS_DOS_BINARY = 1,
            SCS_OS216_BINARY = 5,
            SCS_PIF_BINARY = 3,
            SCS_POSIX_BINARY = 4,
            SCS_WOW_BINARY = 2
        }

        [DllImport("Ole32.dll", CharSet = CharSet.Auto)]
        public static extern uint CLSIDFromProgID(string lpszProgID, out Guid clsid);


        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetBinaryType(string lpApplicationName, out BinaryType lpBinaryType);

        [DllImport("user32.dll", SetLastError = false)]
        public static extern IntPtr GetActiveWindow();

    }
}
