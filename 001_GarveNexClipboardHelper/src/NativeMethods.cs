/*
 * Exposes kernel32's GetLastError for building the error messages in the wrappers.
 */
using System;
using System.Runtime.InteropServices;

namespace GarveNex.ClipboardHelper
{
    public static class NativeMethods
    {
        [DllImport(@"Kernel32.dll")]
        public static extern UInt32 GetLastError();
    }
}
