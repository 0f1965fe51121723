using System.Drawing;
using System.Windows.Forms;

namespace _zalviTorGeneral
{
    /// <summary>
    /// A see-through frame the user moves and sizes over the screen to pick an area. It starts at
    /// the given rectangle; Enter or a double click accepts (DialogResult.OK), Escape cancels. The
    /// Capture values are the chosen area in screen coordinates.
    /// </summary>
    public class SelectArea : Form
    {
        private Point dragStart;

        public int CaptureLeft => Bounds.Left;
        public int CaptureTop => Bounds.Top;
        public int CaptureWidth => Bounds.Width;
        public int CaptureHeight => Bounds.Height;

        public SelectArea(int x, int y, int width, int height)
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ControlBox = false;
            Text = string.Empty;
            ShowInTaskbar = false;
            TopMost = true;
            Opacity = 0.4;
            BackColor = Color.LightSkyBlue;
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(x, y, width, height);
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { DialogResult = DialogResult.OK; }
                else if (e.KeyCode == Keys.Escape) { DialogResult = DialogResult.Cancel; }
            };
            DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            MouseDown += (s, e) => dragStart = e.Location;
            MouseMove += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    Location = new Point(Left + e.X - dragStart.X, Top + e.Y - dragStart.Y);
                }
            };
        }
    }
}
