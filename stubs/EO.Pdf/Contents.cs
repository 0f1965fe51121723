// Stand-in for EO.Pdf (not served): EO.Pdf.Contents' text and image contents; a content added to a page is drawn
// on it at once with PDFsharp.
using System;
using System.Collections;
using System.Collections.Generic;
using EO.Pdf.Drawing;
using PdfSharp.Drawing;

namespace EO.Pdf.Contents
{
    public abstract class PdfContent
    {
        protected PdfContent()
        {
            Contents = new PdfContentCollection(null);
        }

        public virtual bool HasChildren => Contents.Count > 0;

        public PdfContentCollection Contents { get; }

        internal abstract void Draw(PdfPage page);

        internal static XGraphics Graphics(PdfPage page) => XGraphics.FromPdfPage(page.Inner, XGraphicsPdfPageOptions.Append);
    }

    public class PdfContentCollection : IEnumerable<PdfContent>
    {
        private readonly PdfPage _page;
        private readonly List<PdfContent> _items = new List<PdfContent>();

        internal PdfContentCollection(PdfPage page)
        {
            _page = page;
        }

        public int Count => _items.Count;

        public PdfContent this[int index] => _items[index];

        /// <summary>Adds the content; on a page's collection it is drawn on the page.</summary>
        public void Add(PdfContent content)
        {
            _items.Add(content);
            if (_page != null)
                content.Draw(_page);
        }

        public IEnumerator<PdfContent> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum PdfTextPositionMode
    {
        Default = 0,
        Offset = 1
    }

    /// <summary>A group of text contents drawn together.</summary>
    public class PdfTextLayer : PdfContent
    {
        public string FontName { get; set; } = "Arial";

        public float FontSize { get; set; } = 12f;

        internal override void Draw(PdfPage page)
        {
            using (var g = Graphics(page))
            {
                var font = new XFont(FontName, FontSize);
                foreach (var content in Contents)
                    (content as PdfTextContent)?.Draw(g, font, page);
            }
        }
    }

    public class PdfTextContent : PdfContent
    {
        public PdfTextContent(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public PdfTextPositionMode PositionMode { get; set; }

        /// <summary>Where the text starts, in points from the page's lower left corner.</summary>
        public PdfPoint Offset { get; set; }

        public override bool HasChildren => false;

        internal override void Draw(PdfPage page)
        {
            using (var g = Graphics(page))
                Draw(g, new XFont("Arial", 12), page);
        }

        internal void Draw(XGraphics g, XFont font, PdfPage page)
        {
            double height = page.Inner.MediaBox.Height;
            g.DrawString(Text ?? "", font, XBrushes.Black, Offset.X, height - Offset.Y);
        }
    }

    public class PdfImageContent : PdfContent
    {
        private readonly PdfImage _image;
        private bool _autoScale;

        public PdfImageContent(PdfImage image)
        {
            _image = image;
        }

        /// <summary>Places the image; only its translation (in points) is used.</summary>
        public PdfMatrix GfxMatrix { get; } = new PdfMatrix();

        public override bool HasChildren => false;

        /// <summary>Scales the image to fit the page, keeping its proportions.</summary>
        public void AutoScale()
        {
            _autoScale = true;
        }

        internal override void Draw(PdfPage page)
        {
            double pageWidth = page.Inner.MediaBox.Width, pageHeight = page.Inner.MediaBox.Height;
            double width = _image.PixelWidth * 72.0 / _image.HorizontalResolution;
            double height = _image.PixelHeight * 72.0 / _image.VerticalResolution;
            if (_autoScale)
            {
                double scale = Math.Min(pageWidth / width, pageHeight / height);
                width *= scale;
                height *= scale;
            }
            using (var g = Graphics(page))
            {
                g.DrawImage(_image.ToXImage(), GfxMatrix.Inner.OffsetX, -GfxMatrix.Inner.OffsetY, width, height);
            }
        }
    }
}
