/*
 * Subclasses an application window so that it can own the clipboard and render data only when
 * another program pastes. BeginCopy empties the clipboard and announces one format with no data.
 * Windows later sends WM_RENDERFORMAT, which WndProc hands to OnDelayedRendering; that method
 * raises PasteDelayedRendering and places the handler's memory handle on the clipboard.
 * GetClipboardObject reads plain text back out, or Base64 text that it deserializes. BeginCopy
 * requires Handle, because it is both the owner window and the window whose messages are watched.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarveNex.ClipboardHelper;
using GarveNex.ClipboardHelper.Enums;

public class InternalDelayedRenderingControl : NativeWindow, GarveNex.ClipboardHelper.IInternalDelayedRenderingControl
    {

        #region Events

        public event GarveNex.ClipboardHelper.DelayedRenderingClipboard.DelayedRendering PasteDelayedRendering;


        #endregion
        private String _CustomFormatString;

        private const int WM_RENDERFORMAT = 0x0305;
        private const int WM_RENDERALLFORMATS = 0x0306;
       

        #region Natively Assignable Properties

        /// <summary>
        /// Registered number of the custom format. Zero means none is registered yet, which
        /// BeginCopy checks.
        /// </summary>
        protected uint CustomClipboardFormat
        {
            get;
            set;
        }
        #endregion


        #region Managed Properties
       public string CustomFormatString 
        { 
            get { return _CustomFormatString; }
            set
            {

                // Registering before storing the name leaves both values unchanged if registration
                // throws.
                CustomClipboardFormat = GarveNex.ClipboardHelper.Win32Clipboard.RegisterClipboardFormat(value);
                _CustomFormatString = value;
            }
        }
        #endregion
        #region Variable Declarations
        protected IntPtr _Handle = IntPtr.Zero;
        #endregion

        #region Constructors

        public InternalDelayedRenderingControl()
        {
            CustomClipboardFormat = 0;
        }

        public InternalDelayedRenderingControl(IntPtr win32Handle)
            : this()
        {
            Handle = win32Handle;
        }
        #endregion

        // the methods below, are here so that all functions are externally
        // invokable (Handle has complicated syncronization and external invokation is not desired
        public IntPtr Handle
        {
            get { return _Handle; }
            set
            {
                // Attaches this object to the window so that WndProc receives that window's
                // messages.
                AssignHandle(value);
                _Handle = value;
            }
        }
        #region Copy To Clipboard
        /// <summary>
        /// This method must be called by external code in order to setup and enable delayed rendering for
        /// the clipboard format. This must be called prior to your call to set the clipboard via
        /// </summary>
        public void BeginCopy(bool isString = false)
        {
            if (Handle == IntPtr.Zero)
            {
                throw new NullReferenceException("A window handle must be set before calling BeginCopy");
            }
            // Falls back to the default format name when no custom format has been registered yet.
            if (CustomClipboardFormat == 0)
            {
                CustomFormatString = GarveNex.ClipboardHelper.Consts.DefaultDelayedRenderingFormat;
            }

            // Text goes out as CF_UNICODETEXT (13) so any program can paste it; everything else
            // uses the registered format.
            if (isString)
            {
                BeginCopy((uint)StandardClipboardFormats.CF_UNICODETEXT);
            }
            else
            {
                this.BeginCopy(CustomClipboardFormat);
            }
        }

        protected void BeginCopy(UInt32 dataFormat)
        {
            bool opened = false;
            try
            {
                GarveNex.ClipboardHelper.Win32Clipboard.OpenClipboard(Handle);
                // Set only after OpenClipboard succeeds, so the finally block does not close a
                // clipboard this call never opened.
                opened = true;

                // Emptying the clipboard while it is open makes Handle's window the clipboard
                // owner, the window to which Windows sends render requests.
                GarveNex.ClipboardHelper.Win32Clipboard.EmptyClipboard();

                // A zero handle announces the format without supplying data, which is what later
                // triggers WM_RENDERFORMAT.
                GarveNex.ClipboardHelper.Win32Clipboard.SetClipboardData(dataFormat, IntPtr.Zero);
            }
            finally
            {
                if (opened)
                {
                    GarveNex.ClipboardHelper.Win32Clipboard.CloseClipboard();
                }
            }
        }
       
        /// <summary>
        /// This method will attempt to retrieve an object from the clipboard based on its type.  If
        /// the clipboard doesn't contain an object of the type supplied, then the method return null/default type
        /// </summary>
        /// <typeparam name="T">The object type you want to attempt to retrieve from the clipboard</typeparam>
        /// <returns>If successful, then it will return the desired object. If not, it will return the
        /// nulled/defaulted object</returns>
        public T GetClipboardObject<T>()
        {
            string data = String.Empty;
            
            if (typeof(T) == typeof(String))
            {
                // Strings are read from CF_UNICODETEXT; when the format is missing, the null
                // result is passed through the cast to T.
                data = GetClipboardObject((uint)StandardClipboardFormats.CF_UNICODETEXT, Consts.CLIPBOARD_RETRY, Consts.CLIPBOARD_RETRY_DELAY);
                return (T)((Object)data);
            }
            
            data = GetClipboardObject(CustomClipboardFormat, Consts.CLIPBOARD_RETRY, Consts.CLIPBOARD_RETRY_DELAY);
            T result = default(T);

            if (data == null) return result;

            // A payload that fails to deserialize as T is ignored, and default(T) is returned.
            try
            {
                result = BinarySerialization.DeserializeFromString<T>(data);

            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Opens the clipboard, fetches the handle for uFormat, copies its text out under a lock,
        /// and attempts CloseClipboard in the finally block.
        /// </summary>
        protected String GetClipboardObject(UInt32 uFormat, int retryCount, int retryDelay)
        {
            String result = String.Empty;
            IntPtr pBuffer = IntPtr.Zero;
            try
            {
                GarveNex.ClipboardHelper.Win32Clipboard.OpenClipboard(Handle);

                // The wrapper throws on a zero handle, so the loop ends only on success, on a zero
                // error code, or on the last failure. With retryCount 5, that means five attempts
                // and four 100 ms sleeps before the fifth failure is rethrown.
                do
                {
                    try
                    {
                        pBuffer = GarveNex.ClipboardHelper.Win32Clipboard.GetClipboardData(uFormat);
                    }
                    catch (System.ComponentModel.Win32Exception W32Ex)
                    {
                        //if 0, pausing won't make a difference.
                        if (W32Ex.NativeErrorCode == 0)
                        {
                            //pBuffer is still null
                            return null;
                        }

                        retryCount -= 1;

                        if (retryCount == 0)
                        {
                            throw;
                        }

                        System.Threading.Thread.Sleep(Consts.CLIPBOARD_RETRY_DELAY);
                    }
                }
                while (pBuffer == System.IntPtr.Zero);

                IntPtr pMem = GarveNex.ClipboardHelper.DangerousAllocation.GlobalLock(pBuffer);

                // Reads UTF-16 text up to the first null character, the terminator that
                // SendClipboardData appends.
                result = Marshal.PtrToStringUni(pMem);

                GarveNex.ClipboardHelper.DangerousAllocation.GlobalUnlock(pBuffer);

            }
             catch (Exception)
            {
                throw;
            }
            finally
            {
                try
                {
                    // This runs even when OpenClipboard failed, and a failed close is swallowed so
                    // it does not replace the exception already in flight.
                    GarveNex.ClipboardHelper.Win32Clipboard.CloseClipboard();
                }
                catch
                {
                    //One last try
                }
            }

            return result;
        }
        #endregion



        #region Respond To DR Clipboard

        /// <summary>
        /// Handles one render request: it asks the subscriber for data in the requested format and
        /// places the resulting handle on the clipboard. Without a subscriber, nothing is supplied.
        /// </summary>
        private void OnDelayedRendering(StandardClipboardFormats format)
        {
            if (PasteDelayedRendering != null)
            {
                var args = new DelayedRenderingEventArgs(format);

              
                args.DataToSend = IntPtr.Zero;

                
                PasteDelayedRendering(this, args);

               

                // A handler that never called SendClipboardData leaves the handle at zero, which
                // is treated as an error.
                if (args.DataToSend == IntPtr.Zero)
                {
                    throw new ArgumentNullException("When handling the PasteDelayedRendering event, you must call the SendClipboardData() method to supply data in the requested format.");
                }
                int retryCount = GarveNex.ClipboardHelper.Consts.CLIPBOARD_RETRY;

                bool passed = false;

                // No OpenClipboard call happens here, because during WM_RENDERFORMAT the owner
                // sets data directly while the requesting program holds the clipboard. There are
                // up to five attempts, 100 ms apart.
                do
                {
                    try
                    {
                        GarveNex.ClipboardHelper.Win32Clipboard.SetClipboardData((uint)format, args.DataToSend);
                        passed = true;
                    }
                    catch 
                    {
                        retryCount -= 1;
                        if (retryCount == 0)
                        {
                            throw;
                        }
                        System.Threading.Thread.Sleep(Consts.CLIPBOARD_RETRY_DELAY);
                    }
                }
                while (passed == false);
            }
        }


        #endregion

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_RENDERFORMAT:

                    // wParam carries the requested format number. A registered format in the
                    // 0xC000 range is not an enum member, but the cast keeps its value.
                    Int32 format = m.WParam.ToInt32();
                    OnDelayedRendering((StandardClipboardFormats)format);

                    break;
                case WM_RENDERALLFORMATS:
                    //This is so rare as to be negligable
                    break;
                default:
                    break;
            }


            // Every message, render requests included, still goes on to the default handling.
            base.WndProc(ref m);

        }
    }
