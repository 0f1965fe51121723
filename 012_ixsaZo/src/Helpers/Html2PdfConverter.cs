/*
 * Renders HTML to PDF through NReco's HtmlToPdfConverter with a fixed page of 210 by 297 and
 * margins of 15 on every side. The resulting bytes can be returned raw, as Base64 text, or written
 * to a temporary file whose path is returned.
 */
using System;
using System.IO;
using NReco.PdfGenerator;

namespace _ixsaZo.Helpers
{
    public class Html2PdfConverter
    {
        public Html2PdfConverter() { }
        public string ConvertHtml(string html)
        {
            try
            {
                var b = ConvertHtmlToBytes(html);
                string tempFile = Path.GetTempFileName();
            
                File.WriteAllBytes(tempFile, b);
                return tempFile;
            }
            catch (Exception ex)
            {
                // On failure this returns a message beginning with "Error: " where a file path
                // would be, so callers must check for that prefix before using the result as a
                // path.
                return "Error: " + ex.Message;
            }
        }
        public string ConvertHtmlBase64(string html)
        {
            // No catch here, so converter exceptions reach the caller.
            var b = ConvertHtmlToBytes(html);
            return Convert.ToBase64String(b);
        }
        public byte[] ConvertHtmlToBytes(string html)
        {
            var htmlToPdf = new HtmlToPdfConverter();

            htmlToPdf.PageWidth = 210;
            htmlToPdf.PageHeight = 297;
            htmlToPdf.Margins = new PageMargins { Top = 15, Bottom = 15, Left = 15, Right = 15 };
            return htmlToPdf.GeneratePdf(html);
        }
    }
}
