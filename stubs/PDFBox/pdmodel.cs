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
            var bitmap = PdfPigRendering.PdfPageRenderer.Render(page, resolution / 72.0);
            if (imageType == java.awt.image.BufferedImage.TYPE_BYTE_BINARY)
            {
                var binary = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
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
