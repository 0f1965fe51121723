// Stand-in for EO.Pdf (not served): HtmlToPdf. EO renders HTML with a browser engine; this plain stand-in writes the
// HTML's text (headings and bold kept, blocks and line breaks as new lines) page after page into the output area,
// with the header and footer text, and reports where each INPUT element landed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using EO.Pdf.Internal;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using Hap = HtmlAgilityPack;

namespace EO.Pdf
{
    public delegate void PdfPageEventHandler(object sender, PdfPageEventArgs e);

    public class PdfPageEventArgs : EventArgs
    {
        public PdfPageEventArgs(PdfPage page)
        {
            Page = page;
        }

        public PdfPage Page { get; }
    }

    public class HtmlToPdfOptions
    {
        /// <summary>Inches.</summary>
        public SizeF PageSize { get; set; } = new SizeF(8.5f, 11f);

        /// <summary>Where the HTML goes on each page, in inches.</summary>
        public RectangleF OutputArea { get; set; } = new RectangleF(1f, 1f, 6.5f, 9f);

        public PdfPageEventHandler BeforeRenderPage { get; set; }

        public PdfPageEventHandler AfterRenderPage { get; set; }

        public int FirstPageNumber { get; set; } = 1;

        /// <summary>HTML above each page's output area; {page_number} and {total_pages} are filled in.</summary>
        public string HeaderHtmlFormat { get; set; } = "";

        /// <summary>HTML below each page's output area; {page_number} and {total_pages} are filled in.</summary>
        public string FooterHtmlFormat { get; set; } = "";

        public bool RetrieveNodeText { get; set; }
    }

    /// <summary>A position on a page, in inches from its top left corner.</summary>
    public class PdfPageLocation
    {
        internal PdfPageLocation(PdfPage page, float x, float y)
        {
            Page = page;
            X = x;
            Y = y;
        }

        public PdfPage Page { get; }
        public float X { get; }
        public float Y { get; }
    }

    public class HtmlElement
    {
        internal HtmlElement(string tagName, string id, string name, string value, PdfPageLocation location, SizeF size)
        {
            TagName = tagName;
            ID = id;
            Name = name;
            Value = value;
            Location = location;
            Size = size;
        }

        public string TagName { get; }
        public string ID { get; }
        /// <summary>The name attribute, null if there is none.</summary>
        public string Name { get; }
        /// <summary>The value attribute; for a check box "on" when checked, else "off".</summary>
        public string Value { get; }
        public PdfPageLocation Location { get; }
        /// <summary>Inches.</summary>
        public SizeF Size { get; }
    }

    public class HtmlDocument
    {
        private readonly List<HtmlElement> _elements;

        internal HtmlDocument(List<HtmlElement> elements)
        {
            _elements = elements;
        }

        /// <summary>The laid out elements of that tag (this stand-in lays out INPUT elements only).</summary>
        public HtmlElement[] GetElementsByTagName(string tagName)
        {
            return _elements.Where(e => string.Equals(e.TagName, tagName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }
    }

    public class HtmlToPdfResult
    {
        internal HtmlToPdfResult(HtmlDocument document)
        {
            HtmlDocument = document;
        }

        public HtmlDocument HtmlDocument { get; }
    }

    public static class HtmlToPdf
    {
        private static readonly string[] Skipped = { "head", "script", "style", "title", "meta", "link", "img", "#comment" };
        private static readonly string[] Blocks =
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "tr", "table", "ul", "ol", "section", "article",
            "header", "footer", "blockquote", "pre", "hr", "form", "center", "address", "dl", "dt", "dd", "body", "thead", "tbody"
        };

        static HtmlToPdf()
        {
            FontFinder.Install();
        }

        public static HtmlToPdfOptions Options { get; } = new HtmlToPdfOptions();

        public static int MaxConcurrentTaskCount { get; set; } = 1;

        private static HtmlToPdfResult _result;

        /// <summary>Appends the HTML's pages to the document.</summary>
        public static HtmlToPdfResult ConvertHtml(string html, PdfDocument doc)
        {
            var options = Options;
            var hap = new Hap.HtmlDocument();
            hap.LoadHtml(html ?? "");
            var runs = new List<Run>();
            Collect(hap.DocumentNode, false, 10, runs);

            var layout = new Layout(options);
            layout.Place(runs);

            var pages = new List<PdfPage>();
            for (int i = 0; i < layout.Pages.Count; i++)
            {
                var page = doc.Pages.Add();
                page.Size = new Drawing.PdfSize(options.PageSize.Width, options.PageSize.Height);
                pages.Add(page);
            }
            var elements = new List<HtmlElement>();
            for (int i = 0; i < pages.Count; i++)
            {
                var page = pages[i];
                options.BeforeRenderPage?.Invoke(null, new PdfPageEventArgs(page));
                using (var g = XGraphics.FromPdfPage(page.Inner, XGraphicsPdfPageOptions.Append))
                {
                    foreach (var op in layout.Pages[i])
                    {
                        if (op.Input == null)
                        {
                            g.DrawString(op.Text, op.Font, XBrushes.Black, op.X, op.Y, XStringFormats.BaseLineLeft);
                            continue;
                        }
                        var node = op.Input;
                        var type = node.GetAttributeValue("type", "text").ToLowerInvariant();
                        var value = type == "checkbox" ? (node.Attributes["checked"] != null ? "on" : "off") : node.GetAttributeValue("value", "");
                        elements.Add(new HtmlElement("INPUT", node.Id, node.Attributes["name"]?.Value, Hap.HtmlEntity.DeEntitize(value),
                            new PdfPageLocation(page, (float)(op.X / 72), (float)(op.Y / 72)), new SizeF((float)(op.Width / 72), (float)(op.Height / 72))));
                    }
                    int number = options.FirstPageNumber + i;
                    DrawMargin(g, options, options.HeaderHtmlFormat, number, pages.Count, true);
                    DrawMargin(g, options, options.FooterHtmlFormat, number, pages.Count, false);
                }
                options.AfterRenderPage?.Invoke(null, new PdfPageEventArgs(page));
            }
            _result = new HtmlToPdfResult(new HtmlDocument(elements));
            return _result;
        }

        /// <summary>Lets go of the last conversion's result.</summary>
        public static void ClearResult()
        {
            _result = null;
        }

        private static void DrawMargin(XGraphics g, HtmlToPdfOptions options, string format, int number, int total, bool header)
        {
            if (string.IsNullOrWhiteSpace(format))
                return;
            var html = Regex.Replace(format, "{page_number}", number.ToString(), RegexOptions.IgnoreCase);
            html = Regex.Replace(html, "{total_pages}", total.ToString(), RegexOptions.IgnoreCase);
            var hap = new Hap.HtmlDocument();
            hap.LoadHtml(html);
            var text = Regex.Replace(Hap.HtmlEntity.DeEntitize(hap.DocumentNode.InnerText), @"\s+", " ").Trim();
            var area = options.OutputArea;
            double top = header ? 0.25 : area.Bottom + 0.1;
            double height = header ? area.Top - 0.35 : options.PageSize.Height - area.Bottom - 0.35;
            if (height <= 0)
                return;
            new XTextFormatter(g).DrawString(text, new XFont("Arial", 9), XBrushes.Black,
                new XRect(area.Left * 72, top * 72, area.Width * 72, height * 72));
        }

        private class Run
        {
            public string Word;
            public bool Bold;
            public double Size;
            public bool Break;
            public Hap.HtmlNode Input;
        }

        private static void Collect(Hap.HtmlNode node, bool bold, double size, List<Run> runs)
        {
            var name = node.Name.ToLowerInvariant();
            if (Skipped.Contains(name))
                return;
            if (node.NodeType == Hap.HtmlNodeType.Text)
            {
                foreach (var word in Hap.HtmlEntity.DeEntitize(node.InnerText).Split(new[] { ' ', '\t', '\r', '\n', '\u00a0' }, StringSplitOptions.RemoveEmptyEntries))
                    runs.Add(new Run { Word = word, Bold = bold, Size = size });
                return;
            }
            switch (name)
            {
                case "br":
                    runs.Add(new Run { Break = true, Size = size });
                    return;
                case "input":
                    if (node.GetAttributeValue("type", "text").ToLowerInvariant() != "hidden")
                        runs.Add(new Run { Input = node, Size = size });
                    return;
                case "b": case "strong": case "th":
                    bold = true;
                    break;
                case "h1": bold = true; size = 18; break;
                case "h2": bold = true; size = 15; break;
                case "h3": bold = true; size = 13; break;
                case "h4": case "h5": case "h6": bold = true; size = 11; break;
            }
            bool block = Blocks.Contains(name);
            if (block)
                runs.Add(new Run { Break = true, Size = size });
            foreach (var child in node.ChildNodes)
                Collect(child, bold, size, runs);
            if (block)
                runs.Add(new Run { Break = true, Size = size });
            else if (name == "td" || name == "th")
                runs.Add(new Run { Word = "  ", Size = size });
        }

        private class Op
        {
            public string Text;
            public XFont Font;
            public double X, Y, Width, Height;
            public Hap.HtmlNode Input;
        }

        /// <summary>Words and inputs in lines across the output area, in points from each page's top left.</summary>
        private class Layout
        {
            private readonly double _left, _top, _width, _height;
            private readonly XGraphics _measure;
            private readonly List<Op> _line = new List<Op>();
            private double _x, _y, _lineHeight;
            private bool _emptyLine = true;

            public readonly List<List<Op>> Pages = new List<List<Op>> { new List<Op>() };

            public Layout(HtmlToPdfOptions options)
            {
                _left = options.OutputArea.Left * 72;
                _top = options.OutputArea.Top * 72;
                _width = options.OutputArea.Width * 72;
                _height = options.OutputArea.Height * 72;
                _measure = XGraphics.CreateMeasureContext(new XSize(options.PageSize.Width * 72, options.PageSize.Height * 72), XGraphicsUnit.Point, XPageDirection.Downwards);
            }

            public void Place(List<Run> runs)
            {
                foreach (var run in runs)
                {
                    if (run.Break)
                    {
                        // consecutive breaks (block ends and starts) give one new line, not empty ones
                        if (!_emptyLine)
                            EndLine(run.Size);
                        continue;
                    }
                    double width, height;
                    XFont font = null;
                    if (run.Input != null)
                    {
                        var type = run.Input.GetAttributeValue("type", "text").ToLowerInvariant();
                        bool box = type == "checkbox" || type == "radio";
                        width = box ? 0.15 * 72 : Math.Min(_width, Math.Max(1, run.Input.GetAttributeValue("size", 20)) * 0.075 * 72);
                        height = box ? 0.15 * 72 : 0.22 * 72;
                    }
                    else
                    {
                        font = new XFont("Arial", run.Size, run.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                        width = _measure.MeasureString(run.Word, font).Width;
                        height = run.Size * 1.3;
                    }
                    double space = _emptyLine ? 0 : _measure.MeasureString(" ", font ?? new XFont("Arial", run.Size)).Width;
                    if (!_emptyLine && _x + space + width > _width)
                    {
                        EndLine(run.Size);
                        space = 0;
                    }
                    _x += space;
                    _line.Add(new Op { Text = run.Word, Font = font, X = _x, Width = width, Height = height, Input = run.Input });
                    _x += width;
                    _lineHeight = Math.Max(_lineHeight, height);
                    _emptyLine = false;
                }
                if (!_emptyLine)
                    EndLine(10);
            }

            private void EndLine(double size)
            {
                double height = _emptyLine ? size * 1.3 : _lineHeight;
                if (_y + height > _height && _y > 0)
                {
                    Pages.Add(new List<Op>());
                    _y = 0;
                }
                foreach (var op in _line)
                {
                    op.X += _left;
                    // text on the line's baseline, inputs standing on it
                    op.Y = op.Input == null ? _top + _y + height * 0.8 : _top + _y + height * 0.8 - op.Height;
                    Pages[Pages.Count - 1].Add(op);
                }
                _y += height;
                _line.Clear();
                _x = 0;
                _lineHeight = 0;
                _emptyLine = true;
            }
        }
    }
}
