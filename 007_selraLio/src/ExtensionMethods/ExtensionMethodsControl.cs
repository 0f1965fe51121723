/*
 * Extension helpers that run UI work on the right thread. InvokeIfNeeded runs an action on the
 * control's owning thread through Control.Invoke when that is required or forced, and otherwise
 * runs it inline. ShowPanel and HidePanel route their visibility change through it. staticThread
 * instead starts the action on a new STA thread and returns without waiting.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;
using _elmeVik;

namespace _selraLio.ExtensionMethods
{
    /// <summary>
    /// Extensions on (Winforms) control
    /// </summary>
    public static class ExtensionMethodsControl
    {

        /// <summary>
        /// Invoke and perform some task if someone is invoking of the task.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="action"></param>
        public static void InvokeIfNeeded(this Control control, Action action, bool forceInvoke = false)
        {
            // The single | evaluates both operands, and either being true leads to Invoke. Invoke
            // blocks until the UI thread has run the action and rethrows its exceptions on the
            // caller.
            if (control.InvokeRequired | forceInvoke)
            {
                _ = control.Invoke(new MethodInvoker(() =>
                 {
                     action.Invoke();
                 }));
            }
            else
            {
                action.Invoke();
            }
        }

        public static void staticThread(this Control control, Action action, bool forceInvoke = false)
        {
            Logger.Trace(string.Format("Control {0} : InvokeIfNeeded(action, {1})", control.Name, forceInvoke));

            System.Threading.Thread newWindowThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                action.Invoke();
            }));
            // The apartment state has to be set before Start, because it can't be changed once the
            // thread runs.
            newWindowThread.SetApartmentState(System.Threading.ApartmentState.STA);
            newWindowThread.Start();
        }

        public static void ShowPanel(this PanelControl control)
        {
            // Visible is read on the calling thread, and Invoke happens only when the value would
            // actually change.
            if(!control.Visible)
                control.InvokeIfNeeded(() => control.Visible = true);
        }

        public static void HidePanel(this PanelControl control)
        {
            if(control.Visible)
                control.InvokeIfNeeded(() => control.Visible = false);
        }

       
    }
}
