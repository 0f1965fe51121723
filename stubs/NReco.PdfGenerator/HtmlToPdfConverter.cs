// Stand-in for NReco.PdfGenerator (not served): HtmlToPdfConverter. The real one runs wkhtmltopdf; this plain stand-in
// hands the HTML to the EO.Pdf stand-in's renderer on a page of PageWidth x PageHeight mm inside the margins.
using System.Drawing;
using System.IO;
using EO.Pdf;

namespace NReco.PdfGenerator
{
    /// <summary>Page margins in mm.</summary>
    public class PageMargins
    {
        public float? Top { get; set; }
        public float? Bottom { get; set; }
        public float? Left { get; set; }
        public float? Right { get; set; }
    }

    public class HtmlToPdfConverter
    {
        private const float MmPerInch = 25.4f;
        private static readonly object Lock = new object();

        /// <summary>mm; A4 when not set.</summary>
        public float? PageWidth { get; set; }

        /// <summary>mm; A4 when not set.</summary>
        public float? PageHeight { get; set; }

        public PageMargins Margins { get; set; } = new PageMargins();

        public byte[] GeneratePdf(string htmlContent)
        {
            float width = (PageWidth ?? 210f) / MmPerInch;
            float height = (PageHeight ?? 297f) / MmPerInch;
            float top = (Margins?.Top ?? 10f) / MmPerInch, bottom = (Margins?.Bottom ?? 10f) / MmPerInch;
            float left = (Margins?.Left ?? 10f) / MmPerInch, right = (Margins?.Right ?? 10f) / MmPerInch;

            // HtmlToPdf.Options is shared by every conversion: set for this one and put back afterwards.
            lock (Lock)
            {
                var options = HtmlToPdf.Options;
                SizeF pageSize = options.PageSize;
                RectangleF outputArea = options.OutputArea;
                string header = options.HeaderHtmlFormat, footer = options.FooterHtmlFormat;
                try
                {
                    options.PageSize = new SizeF(width, height);
                    options.OutputArea = new RectangleF(left, top, width - left - right, height - top - bottom);
                    options.HeaderHtmlFormat = "";
                    options.FooterHtmlFormat = "";
                    var doc = new PdfDocument();
                    HtmlToPdf.ConvertHtml(htmlContent, doc);
                    using (var stream = new MemoryStream())
                    {
                        doc.Save(stream);
                        return stream.ToArray();
                    }
                }
                finally
                {
                    options.PageSize = pageSize;
                    options.OutputArea = outputArea;
                    options.HeaderHtmlFormat = header;
                    options.FooterHtmlFormat = footer;
                }
            }
        }
    }
}
