// Example for GarveNexClipboardHelper (001): a window puts an object on the clipboard with delayed rendering (only
// the format is announced), and the data is made when someone pastes: here the program itself reads it back, which
// makes Windows ask the window for it (WM_RENDERFORMAT) and raises PasteDelayedRendering. It needs Windows' user32
// clipboard; under Mono there is no user32, so each step prints what happens. The window closes itself when done.
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GarveNex.ClipboardHelper;

namespace ClipboardExample
{
    [DataContract]
    public class Payment
    {
        [DataMember] public string Account { get; set; }
        [DataMember] public decimal Amount { get; set; }
    }

    static class Program
    {
        [STAThread]
        static int Main()
        {
            int failures = 0;
            var form = new Form { Text = "Delayed rendering clipboard" };
            form.Shown += (s, e) =>
            {
                IDelayedRenderingClipboard clipboard = null;
                failures += Step("create the clipboard on the window (registers the format)", () =>
                    clipboard = Utilities.CreateDefaultDelayedRenderingClipboard(form));
                if (clipboard == null)
                {
                    // Utilities stopped at RegisterClipboardFormat; set the window up without it to go on.
                    failures += Step("create the clipboard on the window without a format", () =>
                    {
                        clipboard = new DelayedRenderingClipboard();
                        clipboard.Init(form, new InternalDelayedRenderingControl());
                    });
                }
                clipboard.PasteDelayedRendering += (sender, args) =>
                {
                    Console.WriteLine("  PasteDelayedRendering: format {0} asked for, sending the payment", args.DataFormat);
                    args.SendClipboardData(new Payment { Account = "NL91ABNA0417164300", Amount = 12.50m });
                };
                failures += Step("BeginCopy: announce the format, no data yet", () => clipboard.BeginCopy());
                failures += Step("paste: GetClipboardObject<Payment>() makes the data now", () =>
                {
                    var payment = clipboard.GetClipboardObject<Payment>();
                    Console.WriteLine(payment == null ? "  nothing on the clipboard"
                        : string.Format("  pasted: {0} {1}", payment.Account, payment.Amount));
                });
                failures += Step("BeginCopy(isString: true), then paste the text", () =>
                {
                    clipboard.BeginCopy(true);
                    Console.WriteLine("  pasted: " + clipboard.GetClipboardObject<string>());
                });
                clipboard.Dispose();
                form.Close();
            };
            Application.Run(form);
            Console.WriteLine(failures == 0 ? "done" : failures + " step(s) failed: the clipboard calls need Windows' user32.dll");
            return failures == 0 ? 0 : 1;
        }

        static int Step(string title, Action action)
        {
            Console.WriteLine(title);
            try
            {
                action();
                Console.WriteLine("  ok");
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("  failed: {0}: {1}", ex.GetType().FullName, ex.Message);
                return 1;
            }
        }
    }
}
