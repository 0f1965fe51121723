// Stand-in for EO.Pdf (not served): EO.Pdf.Drawing's matrix, point, size and image, handed on to PDFsharp's drawing types.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;

namespace EO.Pdf.Drawing
{
    /// <summary>A transformation in PDF points. Rotate and Translate apply before what the matrix already holds.</summary>
    public class PdfMatrix
    {
        internal XMatrix Inner = XMatrix.Identity;

        /// <summary>Rotates counter-clockwise by angle degrees.</summary>
        public void Rotate(float angle)
        {
            Inner.RotatePrepend(angle);
        }

        public void Translate(float offsetX, float offsetY)
        {
            Inner.TranslatePrepend(offsetX, offsetY);
        }
    }

    public struct PdfPoint
    {
        public PdfPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>A size in inches.</summary>
    public struct PdfSize
    {
        public PdfSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class PdfImage
    {
        private readonly byte[] _png;

        /// <summary>Keeps the image's current frame (as PNG), so the image may be disposed afterwards.</summary>
        public PdfImage(Image image)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                _png = ms.ToArray();
            }
            HorizontalResolution = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
            VerticalResolution = image.VerticalResolution > 0 ? image.VerticalResolution : 96f;
            PixelWidth = image.Width;
            PixelHeight = image.Height;
        }

        internal float HorizontalResolution { get; }
        internal float VerticalResolution { get; }
        internal int PixelWidth { get; }
        internal int PixelHeight { get; }

        internal XImage ToXImage() => XImage.FromStream(new MemoryStream(_png));
    }
}
