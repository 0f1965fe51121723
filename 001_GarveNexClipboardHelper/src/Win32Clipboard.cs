/*
 * Wraps the user32 clipboard calls so that failures throw Win32Exception with the error code shown
 * in hex. A caller opens the clipboard with a window handle, empties it or reads or writes it,
 * then closes it. GetClipboardData passes the code explicitly as NativeErrorCode, and readers
 * check that code for zero.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarveNex.ClipboardHelper
{
    public static class Win32Clipboard
    {
        #region Native
        private static class Native
        {
            #region Format

            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern UInt32 RegisterClipboardFormat(String lpszFormat);
            #endregion

            #region data
            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern IntPtr GetClipboardData(UInt32 uFormat);
            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern IntPtr SetClipboardData(UInt32 uFormat, IntPtr hMem); 
            #endregion

            #region Behavior
            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern Boolean OpenClipboard(IntPtr hWndNewOwner);
            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern Boolean CloseClipboard();
            [DllImport(@"User32.dll", SetLastError = true)]
            public static extern Boolean EmptyClipboard();

            #endregion

            #region Error Handling

            [DllImport(@"Kernel32.dll")]
            public static extern UInt32 GetLastError();

            #endregion
        }
        #endregion

        #region Managed
        /// <summary>
        /// The given window becomes the clipboard owner if EmptyClipboard is called while the
        /// clipboard is open; a false return throws.
        /// </summary>
        public static void OpenClipboard(IntPtr handle)
        {
            if (!Native.OpenClipboard(handle))
            {
                throw new Win32Exception(String.Format("Couldn't open clipboard! Error: {0:X}", NativeMethods.GetLastError()));
            }
        }

        public static void CloseClipboard()
        {
            if (!Native.CloseClipboard())
            {
                throw new Win32Exception(String.Format("Couldn't close clipboard! Error: {0:X}", NativeMethods.GetLastError()));
            }
        }

        public static void EmptyClipboard()
        {
            if (!Native.EmptyClipboard())
            {
                throw new Win32Exception(String.Format("Couldn't close clipboard! Error: {0:X}", NativeMethods.GetLastError()));
            }
        }

        /// <summary>
        /// Returns the format number for the name. The same name gives the same number in every
        /// process, which is how two programs agree on a custom format; zero means failure.
        /// </summary>
        public static uint RegisterClipboardFormat(String format)
        {
            uint handle = Native.RegisterClipboardFormat(format);

            if (handle == 0)
            {
                throw new Win32Exception(String.Format("Couldn't register clipboard format! Error: {0:X}", NativeMethods.GetLastError()));
            }

            return handle;
        }

        /// <summary>
        /// A zero handle throws, and the exception carries the last error as NativeErrorCode;
        /// readers treat a zero code there as nothing to retry.
        /// </summary>
        public static IntPtr GetClipboardData(UInt32 uFormat)
        {
            IntPtr hMem = Native.GetClipboardData(uFormat);

            if (hMem == IntPtr.Zero)
            {
                UInt32 error = (UInt32)Marshal.GetLastWin32Error();
                throw new Win32Exception((int)error, String.Format("Couldn't get clipboard data! Error: {0:X}", error));
            }

            return hMem;
        }

        /// <summary>
        /// A zero return counts as failure only when the last error is non-zero. BeginCopy calls
        /// this with a zero hMem to announce delayed rendering, and OnDelayedRendering calls it
        /// with a real handle.
        /// </summary>
        public static void SetClipboardData(UInt32 uFormat, IntPtr hMem)
        {
            IntPtr hModified = Native.SetClipboardData(uFormat, hMem);

            if (hModified == IntPtr.Zero)
            {
                UInt32 error = (UInt32)Marshal.GetLastWin32Error();

                if (error != 0)
                {
                    throw new Win32Exception(String.Format("Couldn't set clipboard data! Error: {0:X}", error));
                }
            }
        }

        #endregion

    }

}
