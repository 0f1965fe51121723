// Stand-in for IKVM PDFBox (org.apache.pdfbox, not served): reading PDFs, their text and page images is handed on to PdfPig.
// Page images come from a plain renderer (PdfPig does not render): the page's images and its text drawn with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using Pig = UglyToad.PdfPig;

namespace org.apache.pdfbox.pdmodel
{
    public class PDDocument
    {
        internal readonly Pig.PdfDocument Document;

        private PDDocument(Pig.PdfDocument document)
        {
            Document = document;
        }

        public static PDDocument load(java.io.InputStream input)
        {
            using (var ms = new MemoryStream())
            {
                var buffer = new byte[81920];
                int n;
                while ((n = input.read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, n);
                return new PDDocument(Pig.PdfDocument.Open(ms.ToArray()));
            }
        }

        public static PDDocument load(string fileName)
        {
            return new PDDocument(Pig.PdfDocument.Open(File.ReadAllBytes(fileName)));
        }

        public PDDocumentCatalog getDocumentCatalog() => new PDDocumentCatalog(this);

        public int getNumberOfPages() => Document.NumberOfPages;

        public void close() => Document.Dispose();
    }

    public class PDDocumentCatalog
    {
        private readonly PDDocument _document;

        internal PDDocumentCatalog(PDDocument document)
        {
            _document = document;
        }

        /// <summary>The pages (PDPage) in order.</summary>
        public java.util.List getAllPages()
        {
            return new java.util.ArrayList(Enumerable.Range(1, _document.Document.NumberOfPages).Select(i => (object)new PDPage(_document, i)));
        }
    }

    public class PDPage
    {
        private readonly PDDocument _document;
        private readonly int _number;

        internal PDPage(PDDocument document, int number)
        {
            _document = document;
            _number = number;
        }

        /// <summary>
        /// Draws the page at resolution dots per inch: white paper, the page's images where they can be decoded,
        /// and its text in a plain font. imageType BufferedImage.TYPE_BYTE_BINARY gives a black and white image.
        /// </summary>
        public java.awt.image.BufferedImage convertToImage(int imageType, int resolution)
        {
            var page = _document.Document.GetPage(_number);
            var box = page.MediaBox.Bounds;
            double scale = resolution / 72.0;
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
                    {
                        g.DrawString(letter.Value, font, Brushes.Black, px(letter.StartBaseLine.X), py(letter.StartBaseLine.Y) - size);
                    }
                }
            }
            if (imageType == java.awt.image.BufferedImage.TYPE_BYTE_BINARY)
            {
                var binary = bitmap.Clone(new Rectangle(0, 0, width, height), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                bitmap.Dispose();
                bitmap = binary;
            }
            return new java.awt.image.BufferedImage(bitmap);
        }
    }
}

namespace org.apache.pdfbox.pdmodel.common.filespecification
{
    /// <summary>Declared so the namespace exists as in PDFBox; PDF.cs names the namespace only.</summary>
    public abstract class PDFileSpecification
    {
    }
}

namespace org.apache.pdfbox.util
{
    using org.apache.pdfbox.pdmodel;

    public class PDFTextStripper
    {
        /// <summary>The text of every page in reading order, each line ended by a line separator.</summary>
        public string getText(PDDocument document)
        {
            var text = new StringBuilder();
            foreach (var page in document.Document.GetPages())
            {
                var pageText = ContentOrderTextExtractor.GetText(page);
                foreach (var line in pageText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                    text.Append(line).Append(Environment.NewLine);
            }
            return text.ToString();
        }
    }
}
