using System;
using System.Collections.Generic;
using System.IO;
using _elmeVik;
using Xunit;

namespace Tests.elmeVik
{
    public class PdfTests
    {
        private static MemoryStream Page(string text) => new MemoryStream(PDF.HtmlToPDF("<html><body><p>" + text + "</p></body></html>"));

        [Fact]
        public void FormFieldsAreFilledAndReadBack()
        {
            var form = new PDF(Page("Aanvraagformulier"));
            form.RenderExtraFields(new List<PDF.PdfFieldInfo>
            {
                new PDF.PdfFieldInfo { Name = "naam", Value = "", Type = PDF.PdfFieldType.TextBox, Page = 0, Left = 1, Top = 1, Width = 3, Height = 0.3f, FontName = "Arial" },
                new PDF.PdfFieldInfo { Name = "akkoord", Value = "", Type = PDF.PdfFieldType.CheckBox, Page = 0, Left = 1, Top = 2, Width = 0.2f, Height = 0.2f }
            });

            var filled = PDF.FillPdfForm(new MemoryStream(form.ToArray()), new Dictionary<string, object> { { "naam", "J. Jansen" }, { "akkoord", true }, { "onbekend", "x" } });
            var fields = PDF.ExtractPdfForm(new MemoryStream(filled));

            Assert.Equal("J. Jansen", (string)fields["naam"]);
            Assert.True((bool)fields["akkoord"]);
            Assert.Equal(2, fields.Count);
        }

        [Fact]
        public void PagesAreMergedAndTextExtracted()
        {
            var merged = PDF.MergePages(Page("Eerste pagina"), Page("Tweede pagina"));

            Assert.Equal(2, new PDF(new MemoryStream(merged)).PageCount);
            Assert.Contains("Tweede pagina", PDF.ExtractText(new MemoryStream(merged), 1, 1));
            Assert.DoesNotContain("Eerste", PDF.ExtractText(new MemoryStream(merged), 1, 1));
        }

        [Fact]
        public void InsertedPagesFollowTheGivenPage()
        {
            var pdf = new PDF(new MemoryStream(PDF.MergePages(Page("Alfa"), Page("Bravo"))));

            pdf.Insert(new PDF(Page("Charlie")), 1);

            var text = PDF.ExtractText(new MemoryStream(pdf.ToArray()));
            Assert.Equal(3, pdf.PageCount);
            Assert.True(text.IndexOf("Alfa") < text.IndexOf("Charlie") && text.IndexOf("Charlie") < text.IndexOf("Bravo"), text);
        }

        [Fact]
        public void PageOutsideTheDocumentIsRefused()
        {
            var pdf = new PDF(Page("Alfa"));

            Assert.Throws<ArgumentException>(() => pdf.ExtractPage(2));
            Assert.Throws<ArgumentException>(() => pdf.ExtractRange(1, 0));
        }
    }
}
