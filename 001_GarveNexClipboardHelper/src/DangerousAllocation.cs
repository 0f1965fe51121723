/*
 * Wraps kernel32's global-memory functions so that a failing return value becomes a
 * Win32Exception. Callers allocate with GlobalAlloc, GlobalLock the handle to get a writable
 * pointer, copy data in, and then GlobalUnlock it; GlobalFree releases a handle that is not passed
 * on to the clipboard.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarveNex.ClipboardHelper
{
    public static class DangerousAllocation
    {
        #region Native
        private static class Native
        {
            [DllImport(@"kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
            public static extern IntPtr GlobalAlloc(Enums.GlobalAllocFlags uFlags, UInt32 dwBytes);
            [DllImport(@"kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalFree(IntPtr hMem);
            [DllImport(@"kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalLock(IntPtr hMem);
            [DllImport(@"kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalUnlock(IntPtr hMem);
            [DllImport(@"kernel32.dll")]
            public static extern void SetLastError(UInt32 dwErrCode);
        }
        #endregion

        #region Managed
        /// <summary>
        /// Returns the new handle. A zero handle means the allocation failed, and the exception
        /// reports the last error code in hex.
        /// </summary>
        public static IntPtr GlobalAlloc(Enums.GlobalAllocFlags uFlags, UInt32 dwBytes)
        {
            IntPtr handle = Native.GlobalAlloc(uFlags, dwBytes);

            if (handle == IntPtr.Zero)
            {
                throw new Win32Exception(String.Format("Can't allocate global memory! Error: {0:X}", NativeMethods.GetLastError()));
            }
            return handle;
        }

        /// <summary>
        /// The native call returns zero on success and the same handle on failure, so any non-zero
        /// result throws; on success this returns zero.
        /// </summary>
        public static IntPtr GlobalFree(IntPtr hMem)
        {
            IntPtr error = Native.GlobalFree(hMem);

            if (error != IntPtr.Zero)
            {
                throw new Win32Exception(String.Format("Can't free global memory! Error: {0:X}", NativeMethods.GetLastError()));
            }
            return error;
        }

        /// <summary>
        /// Returns a pointer to the first byte of the block. For a GMEM_MOVEABLE block, that
        /// pointer stays valid only until the matching GlobalUnlock.
        /// </summary>
        public static IntPtr GlobalLock(IntPtr hMem)
        {
            IntPtr handle = Native.GlobalLock(hMem);

            if (handle == IntPtr.Zero)
            {
                throw new Win32Exception(String.Format("Can't lock global memory! Error: {0:X} Ptr: {1:X}", NativeMethods.GetLastError(), hMem.ToInt64()));
            }
            return handle;
        }

        public static IntPtr GlobalUnlock(IntPtr hMem)
        {
            // The last error is cleared first so that a stale code from an earlier call is not
            // mistaken for a failure of this unlock.
            Native.SetLastError(0);
            IntPtr error = Native.GlobalUnlock(hMem);
            int lastError = Marshal.GetLastWin32Error();

            // GlobalUnlock also returns zero when the lock count drops to zero without error, so
            // only a zero return with a non-zero last error is a failure.
            if (error == IntPtr.Zero && lastError != 0)
            {
                throw new Win32Exception(String.Format("Can't unlock global memory! Error: {0:X}", lastError));
            }
            return error;
        }

        #endregion


    }

}
