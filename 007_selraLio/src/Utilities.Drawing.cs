using System.Drawing;

namespace _selraLio
{
    /// <summary>
    /// Colours and images for the screens.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// A colour from its HTML text: "#E2E2E2", "#FFF" or a name such as "Red".
        /// </summary>
        public Color GetColor(string color)
        {
            return ColorTranslator.FromHtml(color);
        }

        /// <summary>
        /// The text drawn in the font and colour on a transparent image just large enough to hold
        /// it.
        /// </summary>
        public Image CreateStringImage(string text, Font font, Color color)
        {
            Size size;
            using (var measure = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(measure))
            {
                size = Size.Ceiling(g.MeasureString(text, font));
            }

            var image = new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
            using (var g = Graphics.FromImage(image))
            using (var brush = new SolidBrush(color))
            {
                g.Clear(Color.Transparent);
                g.DrawString(text, font, brush, 0, 0);
            }
            return image;
        }
    }
}
