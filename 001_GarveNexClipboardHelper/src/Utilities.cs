using System;
using System.Windows.Forms;

namespace GarveNex.ClipboardHelper
{
    /// <summary>
    /// Helpers to build a ready-to-use clipboard bound to one window.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// This method can be used to simplify code where you want to only have a single delayed rendering
        /// clipboard.  Using this method you can create an easier instance of the clipboard by just supplying
        /// a handle to a container that the clipboard will use internally to track windows clipboard related messages
        /// </summary>
        /// <param name="container">This is the container against which the internally created DelayedRenderingClipboard
        /// will be bound.  Usually this is the class that creates the internal DelayedRenderingClipboard 
        /// with this method.  (Designed so that the DRH can be used across multiple parts (windows/forms/controls) within
        /// your application)</param>
        /// <param name="renderFormat">If not supplied, then this method uses a default format string for communicating 
        /// with the clipboard (a guid: {F28B1858-3F19-4232-BA5E-8D6B1A3D09A5})</param>
        /// <returns></returns>
        public static IDelayedRenderingClipboard CreateDefaultDelayedRenderingClipboard(ContainerControl container,
            String renderFormat = null)
        {
            
            // The control is created before the clipboard, because Init passes it in and then
            // subclasses the container's handle.
            IInternalDelayedRenderingControl delayedRenderingControl = new InternalDelayedRenderingControl();
            IDelayedRenderingClipboard retVal = new DelayedRenderingClipboard();
            retVal.Init( container, delayedRenderingControl);

            // Setting the format after Init registers it with the internal control right away.
            retVal.CustomFormatString = renderFormat ?? Consts.DefaultDelayedRenderingFormat;

            return retVal;
        }
    }

}
