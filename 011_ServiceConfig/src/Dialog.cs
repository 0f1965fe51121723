using System.Drawing;
using System.Windows.Forms;

namespace ServiceConfig
{
    public static class Dialog
    {
        /// <summary>
        /// Asks for two values, each under its own label, filled with the given values; on OK the
        /// entered values are handed back.
        /// </summary>
        public static DialogResult InputBox(IWin32Window owner, string title, string label1, ref string value1, string label2, ref string value2)
        {
            using (var form = new Form())
            {
                var text1 = new TextBox { Text = value1, Location = new Point(12, 28), Width = 320 };
                var text2 = new TextBox { Text = value2, Location = new Point(12, 76), Width = 320 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(176, 110) };
                var cancel = new Button { Text = "Annuleer", DialogResult = DialogResult.Cancel, Location = new Point(257, 110) };
                form.Text = title;
                form.ClientSize = new Size(344, 145);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new Control[]
                {
                    new Label { Text = label1, Location = new Point(12, 9), AutoSize = true }, text1,
                    new Label { Text = label2, Location = new Point(12, 57), AutoSize = true }, text2,
                    ok, cancel
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    value1 = text1.Text;
                    value2 = text2.Text;
                }
                return result;
            }
        }
    }
}
