using System.Drawing;
using System.Windows.Forms;

namespace _zalviTorGeneral
{
    /// <summary>
    /// Marks an area of the screen with a red frame of the given border width, drawn just outside
    /// the area; the inside stays see-through. Remove closes it.
    /// </summary>
    public class ShowArea : Form
    {
        public ShowArea(int x, int y, int width, int height, int borderWidth)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Red;
            TransparencyKey = Color.Magenta;
            Bounds = new Rectangle(x - borderWidth, y - borderWidth, width + 2 * borderWidth, height + 2 * borderWidth);
            var inside = new Panel
            {
                BackColor = Color.Magenta,
                Bounds = new Rectangle(borderWidth, borderWidth, width, height)
            };
            Controls.Add(inside);
        }

        public void Remove()
        {
            Close();
            Dispose();
        }
    }
}
