// A plain page drawer over PdfPig, which does not render pages itself: white paper, the page's images where
// System.Drawing can decode them, and its text in a plain font. Compiled into the PDFBox and DevExpress stand-ins.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

namespace PdfPigRendering
{
    internal static class PdfPageRenderer
    {
        public static Bitmap Render(UglyToad.PdfPig.Content.Page page, double scale)
        {
            var box = page.MediaBox.Bounds;
            int width = Math.Max(1, (int)Math.Ceiling(box.Width * scale));
            int height = Math.Max(1, (int)Math.Ceiling(box.Height * scale));
            Func<double, float> px = x => (float)((x - box.Left) * scale);
            Func<double, float> py = y => (float)((box.Top - y) * scale);

            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                foreach (var image in page.GetImages())
                {
                    byte[] bytes;
                    if (!image.TryGetPng(out bytes))
                        bytes = image.RawBytes.ToArray();
                    try
                    {
                        using (var ms = new MemoryStream(bytes))
                        using (var img = Image.FromStream(ms))
                        {
                            var r = image.Bounds;
                            g.DrawImage(img, px(r.Left), py(r.Top), (float)(r.Width * scale), (float)(r.Height * scale));
                        }
                    }
                    catch (ArgumentException)
                    {
                        // an image in a form System.Drawing can't decode is left out
                    }
                }
                foreach (var letter in page.Letters)
                {
                    if (string.IsNullOrWhiteSpace(letter.Value))
                        continue;
                    float size = (float)Math.Max(1, letter.PointSize * scale);
                    using (var font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
                        g.DrawString(letter.Value, font, Brushes.Black, px(letter.StartBaseLine.X), py(letter.StartBaseLine.Y) - size);
                }
            }
            return bitmap;
        }
    }
}
