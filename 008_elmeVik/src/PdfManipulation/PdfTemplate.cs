/*
 * Holds a list of PDF elements, fills them from a key/value source, and renders them all into one
 * document.
 */
using System.Collections.Generic;
using System.Drawing;
using EO.Pdf;
using EO.Pdf.Acm;
using _elmeVik.PdfManipulation.Elements;

namespace _elmeVik.PdfManipulation
{
    public class PdfTemplate
    {
        public List<PdfElement> Elements { get; set; } = new List<PdfElement>();

        /// <summary>
        /// An element with an empty Source, or a key that is missing from source, keeps its current
        /// values.
        /// </summary>
        public void ApplySource(Dictionary<string, string> source)
        {
            foreach (var element in Elements)
            {
                if (!string.IsNullOrEmpty(element.Source) && source.ContainsKey(element.Source))
                    element.ApplySource(source[element.Source]);
            }
        }

        public void Render(PdfDocument doc)
        {
            var content = new List<AcmContent>();
            foreach(var elm in Elements)
                content.Add(elm.Render());

            // All elements go to one renderer in list order, using zero padding and the default
            // page size set on the next line.
            var render = new AcmRender(doc, new[] {new AcmPageLayout(new AcmPadding(0))});
            render.SetDefPageSize(new SizeF(8.27f, 11.69f));
            render.Render(content.ToArray());
        }

    }
}
