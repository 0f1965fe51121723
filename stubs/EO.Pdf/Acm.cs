// Stand-in for EO.Pdf (not served): EO.Pdf.Acm's blocks, text and form fields, placed where their styles say
// (inches from the top left of the page's content area) and drawn with PDFsharp; fields become AcroForm fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using EO.Pdf.Internal;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;

namespace EO.Pdf.Acm
{
    public class AcmStyle
    {
        public float Left { get; set; }
        public float Top { get; set; }
        /// <summary>NaN when not set.</summary>
        public float Width { get; set; } = float.NaN;
        /// <summary>NaN when not set.</summary>
        public float Height { get; set; } = float.NaN;
        public float OffsetY { get; set; }
        public Color BackgroundColor { get; set; } = Color.Empty;
        public string FontName { get; set; }
        /// <summary>Points; 0 for the default of 12.</summary>
        public float FontSize { get; set; }
        public AcmPadding Padding { get; set; }
        public AcmBorder Border { get; set; }
    }

    public class AcmPadding
    {
        public AcmPadding() : this(0f)
        {
        }

        public AcmPadding(float all) : this(all, all, all, all)
        {
        }

        public AcmPadding(float top, float right, float bottom, float left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
        public float Left { get; }
    }

    public class AcmLineInfo
    {
        /// <summary>width in inches.</summary>
        public AcmLineInfo(Color color, float width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; }
        public float Width { get; }
    }

    public class AcmBorder
    {
        public AcmBorder(AcmLineInfo line)
        {
            Line = line;
        }

        public AcmLineInfo Line { get; }
    }

    public abstract class AcmContent
    {
        public AcmStyle Style { get; set; } = new AcmStyle();
    }

    public class AcmContentCollection : IEnumerable<AcmContent>
    {
        private readonly List<AcmContent> _items = new List<AcmContent>();

        public int Count => _items.Count;

        public void Add(AcmContent content) => _items.Add(content);

        public IEnumerator<AcmContent> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AcmBlock : AcmContent
    {
        public AcmBlock()
        {
        }

        public AcmBlock(params AcmContent[] children)
        {
            foreach (var child in children ?? new AcmContent[0])
                Children.Add(child);
        }

        public AcmContentCollection Children { get; } = new AcmContentCollection();
    }

    public class AcmText : AcmContent
    {
        public AcmText(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public abstract class AcmField : AcmContent
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class AcmTextBox : AcmField
    {
        public string Text { get; set; }
    }

    public class AcmCheckBox : AcmField
    {
        public bool Checked { get; set; }
    }

    public class AcmRadioButton : AcmField
    {
        public bool Checked { get; set; }
    }

    public class AcmPageLayout
    {
        public AcmPageLayout(AcmPadding padding)
        {
            Padding = padding ?? new AcmPadding();
        }

        public AcmPadding Padding { get; }
    }

    /// <summary>
    /// Places contents on one page (from y inches down), or on a document, where pages of the default size are added
    /// as the contents' Top values run past a page (each page holding one page height of the column).
    /// </summary>
    public class AcmRender
    {
        private readonly PdfPage _page;
        private readonly PdfDocument _document;
        private readonly int _firstPage;
        private readonly float _y;
        private readonly AcmPadding _padding;
        private SizeF _pageSize = new SizeF(8.27f, 11.69f);

        public AcmRender(PdfPage page, float y, params AcmPageLayout[] layouts)
        {
            _page = page;
            _y = y;
            _padding = layouts != null && layouts.Length > 0 ? layouts[0].Padding : new AcmPadding();
        }

        public AcmRender(PdfDocument document, params AcmPageLayout[] layouts)
        {
            _document = document;
            _firstPage = document.Pages.Count;
            _padding = layouts != null && layouts.Length > 0 ? layouts[0].Padding : new AcmPadding();
        }

        public void SetDefPageSize(SizeF size)
        {
            _pageSize = size;
        }

        public void Render(params AcmContent[] contents)
        {
            foreach (var content in contents)
                Place(content, 0f, 0f, new AcmStyle());
        }

        private void Place(AcmContent content, float left, float top, AcmStyle parentStyle)
        {
            if (content is AcmField field)
            {
                AddField(field, left, top, parentStyle);
                return;
            }
            var style = content.Style;
            left += style.Left;
            top += style.Top + style.OffsetY;
            if (content is AcmBlock block)
            {
                if (style.BackgroundColor.A > 0 && !float.IsNaN(style.Width) && !float.IsNaN(style.Height))
                {
                    var brush = new XSolidBrush(XColor.FromArgb(style.BackgroundColor.ToArgb()));
                    Draw(left, top, (g, x, y) => g.DrawRectangle(brush, x, y, style.Width * 72, style.Height * 72));
                }
                foreach (var child in block.Children)
                    Place(child, left, top, style);
            }
            else if (content is AcmText text)
            {
                var font = new XFont(string.IsNullOrEmpty(style.FontName) ? "Arial" : style.FontName, style.FontSize > 0 ? style.FontSize : 12);
                Draw(left + (style.Padding?.Left ?? 0f), top + (style.Padding?.Top ?? 0f), (g, x, y) =>
                {
                    double width = !float.IsNaN(style.Width) ? style.Width * 72 : g.PageSize.Width - x;
                    new XTextFormatter(g).DrawString(text.Text ?? "", font, XBrushes.Black, new XRect(x, y, width, g.PageSize.Height - y));
                });
            }
        }

        /// <summary>A field fills its block unless its own style gives a size.</summary>
        private void AddField(AcmField field, float left, float top, AcmStyle blockStyle)
        {
            left += field.Style.Left;
            top += field.Style.Top + field.Style.OffsetY;
            float width = !float.IsNaN(field.Style.Width) ? field.Style.Width : !float.IsNaN(blockStyle.Width) ? blockStyle.Width : 1.5f;
            float height = !float.IsNaN(field.Style.Height) ? field.Style.Height : !float.IsNaN(blockStyle.Height) ? blockStyle.Height : 0.25f;
            var (page, x, y) = Locate(left, top);
            var pageHeight = page.Inner.MediaBox.Height;
            var rect = new XRect(x * 72, pageHeight - (y + height) * 72, width * 72, height * 72);
            var border = field.Style.Border?.Line;
            switch (field)
            {
                case AcmTextBox box:
                    FormWriter.AddTextField(page, rect, field.Name, box.Value ?? box.Text, border);
                    break;
                case AcmCheckBox check:
                    FormWriter.AddCheckBox(page, rect, field.Name, check.Checked, border);
                    break;
                case AcmRadioButton radio:
                    FormWriter.AddRadioButton(page, rect, field.Name, radio.Value, radio.Checked, border);
                    break;
            }
        }

        private void Draw(float left, float top, Action<XGraphics, double, double> draw)
        {
            var (page, x, y) = Locate(left, top);
            using (var g = XGraphics.FromPdfPage(page.Inner, XGraphicsPdfPageOptions.Append))
                draw(g, x * 72, y * 72);
        }

        /// <summary>The page and its position (inches from the top left of the page) for a point of the column.</summary>
        private (PdfPage page, float x, float y) Locate(float left, float top)
        {
            float x = _padding.Left + left;
            if (_page != null)
                return (_page, x, _y + _padding.Top + top);
            float perPage = _pageSize.Height - _padding.Top - _padding.Bottom;
            int index = Math.Max(0, (int)Math.Floor(top / perPage));
            while (_document.Pages.Count <= _firstPage + index)
            {
                var added = _document.Pages.Add();
                added.Size = new Drawing.PdfSize(_pageSize.Width, _pageSize.Height);
            }
            return (_document.Pages[_firstPage + index], x, _padding.Top + top - index * perPage);
        }
    }
}
