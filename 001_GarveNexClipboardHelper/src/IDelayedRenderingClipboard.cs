/*
 * Public surface of the clipboard component. Init or SetContainerControl binds a window and an
 * internal control, BeginCopy claims the clipboard, and PasteDelayedRendering asks the caller for
 * the data when another program pastes.
 */
using System;
using System.Windows.Forms;

namespace GarveNex.ClipboardHelper
{
    public interface IDelayedRenderingClipboard : IDisposable
    {
        void BeginCopy(bool isString = false);

        String CustomFormatString { get; set; }

        T GetClipboardObject<T>();

        ContainerControl GetContainerControl();

        IInternalDelayedRenderingControl GetInternalRenderingControl();

        event DelayedRenderingClipboard.DelayedRendering PasteDelayedRendering;

        void Init( ContainerControl container, IInternalDelayedRenderingControl delayedRenderingControl);

        void SetContainerControl(ContainerControl value);
    }

}
