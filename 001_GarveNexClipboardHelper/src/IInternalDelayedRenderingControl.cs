/*
 * Contract for the window-bound worker that owns the clipboard, registers the custom format and
 * raises the paste event.
 */
using System;

namespace GarveNex.ClipboardHelper
{
    public interface IInternalDelayedRenderingControl
    {
        String CustomFormatString { get; set; }

        IntPtr Handle { get; set; }

        void BeginCopy(bool isString = false);

        T GetClipboardObject<T>();


        event DelayedRenderingClipboard.DelayedRendering PasteDelayedRendering;
    }

}
