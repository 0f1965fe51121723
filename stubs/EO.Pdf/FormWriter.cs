// Stand-in for EO.Pdf (not served): writes AcroForm fields (text boxes, check boxes, radio buttons) into a PDFsharp
// document, each a field with one widget and, for the buttons, on and off appearances.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EO.Pdf.Acm;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace EO.Pdf.Internal
{
    internal static class FormWriter
    {
        private const int Print = 4;
        private const int Radio = 1 << 15, NoToggleToOff = 1 << 14;

        public static void AddTextField(EO.Pdf.PdfPage page, XRect rect, string name, string value, AcmLineInfo border)
        {
            var field = NewWidget(page, rect, "/Tx", name, border);
            field.Elements.SetString("/V", value ?? "");
            field.Elements.SetString("/DA", "/Helv 0 Tf 0 g");
        }

        public static void AddCheckBox(EO.Pdf.PdfPage page, XRect rect, string name, bool isChecked, AcmLineInfo border)
        {
            var field = NewWidget(page, rect, "/Btn", name, border);
            AddButtonLook(page, field, rect, "/Yes", "4", isChecked, border);
        }

        public static void AddRadioButton(EO.Pdf.PdfPage page, XRect rect, string name, string value, bool isChecked, AcmLineInfo border)
        {
            var field = NewWidget(page, rect, "/Btn", name, border);
            field.Elements.SetInteger("/Ff", Radio | NoToggleToOff);
            AddButtonLook(page, field, rect, "/" + PdfSafeName(string.IsNullOrEmpty(value) ? "on" : value), "l", isChecked, border);
        }

        /// <summary>
        /// After pages were imported: every widget's top field goes into the document's form, so the fields of the
        /// source documents stay fields.
        /// </summary>
        public static void CollectFields(PdfSharp.Pdf.PdfDocument doc)
        {
            var seen = new HashSet<PdfDictionary>();
            PdfArray fields = null;
            foreach (var page in doc.Pages)
            {
                var annots = page.Elements.GetArray("/Annots");
                if (annots == null)
                    continue;
                for (int i = 0; i < annots.Elements.Count; i++)
                {
                    var widget = annots.Elements.GetDictionary(i);
                    if (widget == null || widget.Elements.GetName("/Subtype") != "/Widget")
                        continue;
                    var top = widget;
                    while (top.Elements.GetDictionary("/Parent") != null)
                        top = top.Elements.GetDictionary("/Parent");
                    if (!top.Elements.ContainsKey("/FT") && !top.Elements.ContainsKey("/T"))
                        continue;
                    if (!seen.Add(top) || top.Reference == null)
                        continue;
                    fields = fields ?? Form(doc).Elements.GetArray("/Fields");
                    fields.Elements.Add(top.Reference);
                }
            }
        }

        private static PdfDictionary NewWidget(EO.Pdf.PdfPage page, XRect rect, string type, string name, AcmLineInfo border)
        {
            var doc = page.Document.Inner;
            var form = Form(doc);
            var field = new PdfDictionary(doc);
            doc.Internals.AddObject(field);
            field.Elements.SetName("/Type", "/Annot");
            field.Elements.SetName("/Subtype", "/Widget");
            field.Elements.SetName("/FT", type);
            if (!string.IsNullOrEmpty(name))
                field.Elements.SetString("/T", name);
            field.Elements["/Rect"] = new PdfArray(doc, new PdfReal(rect.Left), new PdfReal(rect.Top), new PdfReal(rect.Right), new PdfReal(rect.Bottom));
            field.Elements.SetInteger("/F", Print);
            field.Elements.SetReference("/P", page.Inner);
            var mk = new PdfDictionary(doc);
            mk.Elements["/BG"] = new PdfArray(doc, new PdfReal(1), new PdfReal(1), new PdfReal(1));
            if (border != null)
            {
                mk.Elements["/BC"] = Rgb(doc, border.Color);
                var bs = new PdfDictionary(doc);
                bs.Elements.SetReal("/W", border.Width * 72);
                field.Elements["/BS"] = bs;
            }
            field.Elements["/MK"] = mk;

            var annots = page.Inner.Elements.GetArray("/Annots");
            if (annots == null)
            {
                annots = new PdfArray(doc);
                page.Inner.Elements["/Annots"] = annots;
            }
            annots.Elements.Add(field.Reference);
            form.Elements.GetArray("/Fields").Elements.Add(field.Reference);
            return field;
        }

        /// <summary>The on and off appearances: a ZapfDingbats mark (4 = check, l = dot) inside an optional border.</summary>
        private static void AddButtonLook(EO.Pdf.PdfPage page, PdfDictionary field, XRect rect, string onName, string mark, bool on, AcmLineInfo border)
        {
            var doc = page.Document.Inner;
            double w = rect.Width, h = rect.Height;
            var culture = CultureInfo.InvariantCulture;
            string frame = "";
            if (border != null)
            {
                double bw = border.Width * 72;
                frame = string.Format(culture, "{0:0.####} {1:0.####} {2:0.####} RG {3:0.####} w {4:0.####} {4:0.####} {5:0.####} {6:0.####} re S\n",
                    border.Color.R / 255.0, border.Color.G / 255.0, border.Color.B / 255.0, bw, bw / 2, w - bw, h - bw);
            }
            double size = System.Math.Min(w, h) * 0.8;
            string check = string.Format(culture, "q 0 g BT /ZaDb {0:0.####} Tf {1:0.####} {2:0.####} Td ({3}) Tj ET Q\n", size, (w - size * 0.85) / 2, (h - size * 0.7) / 2, mark);
            var normal = new PdfDictionary(doc);
            normal.Elements[onName] = Appearance(doc, w, h, frame + check).Reference;
            normal.Elements["/Off"] = Appearance(doc, w, h, frame).Reference;
            var ap = new PdfDictionary(doc);
            ap.Elements["/N"] = normal;
            field.Elements["/AP"] = ap;
            field.Elements.SetName("/V", on ? onName : "/Off");
            field.Elements.SetName("/AS", on ? onName : "/Off");
            field.Elements.SetString("/DA", "/ZaDb 0 Tf 0 g");
        }

        private static PdfDictionary Appearance(PdfSharp.Pdf.PdfDocument doc, double w, double h, string content)
        {
            var stream = new PdfDictionary(doc);
            doc.Internals.AddObject(stream);
            stream.Elements.SetName("/Type", "/XObject");
            stream.Elements.SetName("/Subtype", "/Form");
            stream.Elements["/BBox"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0), new PdfReal(w), new PdfReal(h));
            var fonts = new PdfDictionary(doc);
            fonts.Elements["/ZaDb"] = Form(doc).Elements.GetDictionary("/DR").Elements.GetDictionary("/Font").Elements["/ZaDb"];
            var resources = new PdfDictionary(doc);
            resources.Elements["/Font"] = fonts;
            stream.Elements["/Resources"] = resources;
            stream.CreateStream(Encoding.ASCII.GetBytes(content));
            return stream;
        }

        /// <summary>The document's form, made with its default resources (Helvetica, ZapfDingbats) if it has none.</summary>
        private static PdfDictionary Form(PdfSharp.Pdf.PdfDocument doc)
        {
            var catalog = doc.Internals.Catalog;
            var form = catalog.Elements.GetDictionary("/AcroForm");
            if (form == null)
            {
                form = new PdfDictionary(doc);
                doc.Internals.AddObject(form);
                catalog.Elements["/AcroForm"] = form.Reference;
            }
            if (form.Elements.GetArray("/Fields") == null)
                form.Elements["/Fields"] = new PdfArray(doc);
            form.Elements["/NeedAppearances"] = new PdfBoolean(true);
            if (!form.Elements.ContainsKey("/DA"))
                form.Elements.SetString("/DA", "/Helv 0 Tf 0 g");
            var dr = form.Elements.GetDictionary("/DR");
            if (dr == null)
            {
                dr = new PdfDictionary(doc);
                form.Elements["/DR"] = dr;
            }
            var fonts = dr.Elements.GetDictionary("/Font");
            if (fonts == null)
            {
                fonts = new PdfDictionary(doc);
                dr.Elements["/Font"] = fonts;
            }
            if (!fonts.Elements.ContainsKey("/Helv"))
                fonts.Elements["/Helv"] = StandardFont(doc, "/Helvetica", true).Reference;
            if (!fonts.Elements.ContainsKey("/ZaDb"))
                fonts.Elements["/ZaDb"] = StandardFont(doc, "/ZapfDingbats", false).Reference;
            return form;
        }

        private static PdfDictionary StandardFont(PdfSharp.Pdf.PdfDocument doc, string baseFont, bool winAnsi)
        {
            var font = new PdfDictionary(doc);
            doc.Internals.AddObject(font);
            font.Elements.SetName("/Type", "/Font");
            font.Elements.SetName("/Subtype", "/Type1");
            font.Elements.SetName("/BaseFont", baseFont);
            if (winAnsi)
                font.Elements.SetName("/Encoding", "/WinAnsiEncoding");
            return font;
        }

        private static PdfArray Rgb(PdfSharp.Pdf.PdfDocument doc, System.Drawing.Color color)
        {
            return new PdfArray(doc, new PdfReal(color.R / 255.0), new PdfReal(color.G / 255.0), new PdfReal(color.B / 255.0));
        }

        private static string PdfSafeName(string value)
        {
            var sb = new StringBuilder();
            foreach (var c in value)
                sb.Append(char.IsLetterOrDigit(c) && c < 128 ? c.ToString() : "#" + ((int)c & 0xFF).ToString("X2"));
            return sb.ToString();
        }
    }
}
