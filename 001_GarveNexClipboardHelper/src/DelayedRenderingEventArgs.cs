using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarveNex.ClipboardHelper.Enums;

namespace GarveNex.ClipboardHelper
{
    /// <summary>
    /// Carries the requested format to the handler and returns the global memory handle it fills
    /// through SendClipboardData.
    /// </summary>
    public class DelayedRenderingEventArgs
    {
        #region Properties

        /// <summary>
        /// This property describes the clipboard format in which data (DataToSend) is to be supplied
        /// </summary>
        public UInt32 DataFormat { get; set; }
        /// <summary>
        /// This property acts as a handle to a block of memory within the DelayedRenderingEventArgs.
        /// Use the SendClipboardData Method to set it.
        /// </summary>
        internal IntPtr DataToSend { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// This constructs a delayed renders event based on a custom clipboard format
        /// </summary>
        /// <param name="dataFormat">A custom (ie. not standard) clipboard format the user wants to send</param>
        public DelayedRenderingEventArgs(UInt32 dataFormat)
        {
            DataFormat = dataFormat;
        }

        /// <summary>
        /// This constructs a delayed renders event based on a clipboard format
        /// </summary>
        /// <param name="dataFormat">A clipboard format the user wants to send</param>
        public DelayedRenderingEventArgs(StandardClipboardFormats dataFormat) :
            this((UInt32)dataFormat)
        {
        }
        #endregion

        /// <summary>
        /// This method is used to supply a block of memory for which the clipboard 
        /// will be able to append a certain clipboard format to the clipboard data
        /// </summary>
        /// <typeparam name="T">The type of data you use to supply the memory. This can be a string or
        /// custom/user defined type</typeparam>
        /// <param name="data">A strongly typed object holding the clipboard data for which
        /// some program will remotely initiate a delayed rendering paste of</param>
        public void SendClipboardData<T>(T data)
        {
            string result = null;
            //transform data into byte stream
            if (typeof(T) == typeof(string))
            {

                // Appends a null terminator, because readers take the data as a null-terminated
                // UTF-16 string.
                result = (string)(Object)data + "\0";

            }
            else
            {
                //serialize the object into a base64 string
                result = BinarySerialization.SerializeToString<T>(data) + "\0";
            }

            //convert to character array (unicode)
            char[] serialized = result.ToCharArray();

            //allocate block of memory
            UInt32 size = (UInt32)(serialized.Length * sizeof(char) + 1);


            // Clipboard data must be movable global memory; after a successful paste, the system
            // owns it.
            IntPtr hDesired = GarveNex.ClipboardHelper.DangerousAllocation.GlobalAlloc(GlobalAllocFlags.GMEM_MOVEABLE, size);

            //copy array into block of memory
            try
            {
                IntPtr pStructDest = GarveNex.ClipboardHelper.DangerousAllocation.GlobalLock(hDesired);

                Marshal.Copy(serialized, 0, pStructDest, serialized.Length);

                GarveNex.ClipboardHelper.DangerousAllocation.GlobalUnlock(hDesired);
            }
            catch (Win32Exception)
            {

                // Frees the block only on Win32Exception; other exceptions leave it allocated.
                GarveNex.ClipboardHelper.DangerousAllocation.GlobalFree(hDesired);
                throw;
            }

            DataToSend = hDesired;

        }
    }

}
