// Stand-in for EO.Pdf (not served): PdfDocument, its pages and form fields, handed on to PDFsharp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EO.Pdf.Contents;
using EO.Pdf.Drawing;
using EO.Pdf.Internal;
using PdfSharp.Pdf.IO;
using Sharp = PdfSharp.Pdf;

namespace EO.Pdf
{
    public enum PdfStandard
    {
        None = 0,
        PdfA = 1
    }

    public class PdfDocument
    {
        private readonly Dictionary<Sharp.PdfPage, PdfPage> _pages = new Dictionary<Sharp.PdfPage, PdfPage>();

        internal Sharp.PdfDocument Inner { get; private set; }

        /// <summary>Pages taken out by Pages.Clear, that Pages.Add may put back.</summary>
        internal HashSet<Sharp.PdfPage> Removed { get; } = new HashSet<Sharp.PdfPage>();

        static PdfDocument()
        {
            FontFinder.Install();
        }

        public PdfDocument()
        {
            Inner = new Sharp.PdfDocument();
        }

        /// <summary>Reads the document from the stream's current position.</summary>
        public PdfDocument(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                Inner = Open(ms.ToArray(), PdfDocumentOpenMode.Modify);
            }
        }

        public PdfDocument(string fileName) : this(File.ReadAllBytes(fileName))
        {
        }

        private PdfDocument(byte[] pdf)
        {
            Inner = Open(pdf, PdfDocumentOpenMode.Modify);
        }

        private PdfDocument(Sharp.PdfDocument inner)
        {
            Inner = inner;
        }

        public PdfStandard Standard { get; set; }

        public PdfPageCollection Pages => new PdfPageCollection(this);

        /// <summary>The top level fields of the document's form.</summary>
        public PdfFieldCollection Fields
        {
            get
            {
                var form = Inner.Internals.Catalog.Elements.ContainsKey("/AcroForm") ? Inner.AcroForm : null;
                var list = new List<PdfField>();
                if (form != null)
                {
                    for (int i = 0; i < form.Fields.Count; i++)
                        list.Add(PdfField.Wrap(form.Fields[i], null));
                }
                return new PdfFieldCollection(list);
            }
        }

        public PdfDocument Clone()
        {
            return new PdfDocument(ToArray());
        }

        /// <summary>A new document of count pages from the zero-based startIndex.</summary>
        public PdfDocument Clone(int startIndex, int count)
        {
            var result = new Sharp.PdfDocument();
            var source = Open(ToArray(), PdfDocumentOpenMode.Import);
            for (int i = startIndex; i < startIndex + count; i++)
                result.AddPage(source.Pages[i]);
            FormWriter.CollectFields(result);
            return new PdfDocument(result);
        }

        /// <summary>A new document with the pages of all the given documents, in order.</summary>
        public static PdfDocument Merge(params PdfDocument[] docs)
        {
            var result = new Sharp.PdfDocument();
            foreach (var doc in docs)
            {
                if (doc.Inner.PageCount == 0)
                    continue;
                var source = Open(doc.ToArray(), PdfDocumentOpenMode.Import);
                for (int i = 0; i < source.PageCount; i++)
                    result.AddPage(source.Pages[i]);
            }
            FormWriter.CollectFields(result);
            return new PdfDocument(result);
        }

        public void Save(Stream stream)
        {
            var bytes = ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, ToArray());
        }

        internal PdfPage Wrap(Sharp.PdfPage page)
        {
            lock (_pages)
            {
                if (!_pages.TryGetValue(page, out var wrapper))
                {
                    wrapper = new PdfPage(this, page);
                    _pages.Add(page, wrapper);
                }
                return wrapper;
            }
        }

        internal static Sharp.PdfDocument Open(byte[] pdf, PdfDocumentOpenMode mode)
        {
            using (var ms = new MemoryStream(pdf))
                return PdfReader.Open(ms, mode);
        }

        /// <summary>
        /// Writes the document. PDFsharp writes no document without pages, so such a one is written as the smallest
        /// valid PDF with an empty page tree.
        /// </summary>
        internal byte[] ToArray()
        {
            if (Inner.PageCount == 0)
                return Encoding.ASCII.GetBytes(EmptyPdf());
            if (Standard == PdfStandard.PdfA && !Inner.IsPdfA)
                Inner.SetPdfA();
            // PDFsharp closes a document for changes once it is saved, so a copy is saved and the document is
            // opened again from it.
            using (var ms = new MemoryStream())
            {
                Inner.Save(ms, false);
                var bytes = ms.ToArray();
                Reopen(bytes);
                return bytes;
            }
        }

        private void Reopen(byte[] bytes)
        {
            var indexes = new Dictionary<PdfPage, int>();
            lock (_pages)
            {
                foreach (var pair in _pages)
                {
                    int index = Array.IndexOf(Inner.Pages.Cast<Sharp.PdfPage>().ToArray(), pair.Key);
                    if (index >= 0)
                        indexes.Add(pair.Value, index);
                }
                var pdfA = Inner.IsPdfA;
                Inner = Open(bytes, PdfDocumentOpenMode.Modify);
                _pages.Clear();
                Removed.Clear();
                foreach (var pair in indexes)
                {
                    pair.Key.Inner = Inner.Pages[pair.Value];
                    _pages.Add(pair.Key.Inner, pair.Key);
                }
            }
        }

        private static string EmptyPdf()
        {
            var body = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            foreach (var obj in new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [] /Count 0 >>" })
            {
                offsets.Add(body.Length);
                body.Append(offsets.Count).Append(" 0 obj\n").Append(obj).Append("\nendobj\n");
            }
            int xref = body.Length;
            body.Append("xref\n0 3\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                body.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            body.Append("trailer\n<< /Size 3 /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return body.ToString();
        }
    }

    public class PdfPageCollection : IEnumerable<PdfPage>
    {
        private readonly PdfDocument _document;

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
        }

        public int Count => _document.Inner.PageCount;

        public PdfPage this[int index] => _document.Wrap(_document.Inner.Pages[index]);

        /// <summary>Adds a new A4 page.</summary>
        public PdfPage Add()
        {
            var page = _document.Inner.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromInch(8.27);
            page.Height = PdfSharp.Drawing.XUnit.FromInch(11.69);
            return _document.Wrap(page);
        }

        /// <summary>Adds a page of this document back after Clear, or a copy of a page of another one.</summary>
        public PdfPage Add(PdfPage page)
        {
            var inner = _document.Inner;
            if (page.Document == _document && _document.Removed.Remove(page.Inner))
            {
                // PDFsharp keeps a removed page in its object table, so it goes back into the page tree directly.
                var kids = inner.Pages.Elements.GetArray("/Kids");
                kids.Elements.Add(page.Inner.Reference);
                inner.Pages.Elements.SetInteger("/Count", kids.Elements.Count);
                return page;
            }
            if (page.Document == _document)
                return _document.Wrap(inner.AddPage(page.Inner));
            var source = PdfDocument.Open(page.Document.ToArray(), PdfDocumentOpenMode.Import);
            var added = _document.Wrap(inner.AddPage(source.Pages[page.Index]));
            FormWriter.CollectFields(inner);
            return added;
        }

        public void Clear()
        {
            var pages = _document.Inner.Pages;
            while (pages.Count > 0)
            {
                _document.Removed.Add(pages[pages.Count - 1]);
                pages.RemoveAt(pages.Count - 1);
            }
        }

        public IEnumerator<PdfPage> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PdfPage
    {
        internal PdfPage(PdfDocument document, Sharp.PdfPage inner)
        {
            Document = document;
            Inner = inner;
            Contents = new PdfContentCollection(this);
        }

        internal Sharp.PdfPage Inner { get; set; }

        public PdfDocument Document { get; }

        /// <summary>Zero-based position in the document, -1 once removed.</summary>
        public int Index
        {
            get
            {
                var pages = Document.Inner.Pages;
                for (int i = 0; i < pages.Count; i++)
                    if (ReferenceEquals(pages[i], Inner))
                        return i;
                return -1;
            }
        }

        /// <summary>Contents added to the page (drawn on it as they are added).</summary>
        public PdfContentCollection Contents { get; }

        /// <summary>Page size in inches.</summary>
        public PdfSize Size
        {
            get
            {
                var box = Inner.MediaBox;
                return new PdfSize((float)(box.Width / 72.0), (float)(box.Height / 72.0));
            }
            set
            {
                Inner.MediaBox = new Sharp.PdfRectangle(new PdfSharp.Drawing.XPoint(0, 0), new PdfSharp.Drawing.XPoint(value.Width * 72.0, value.Height * 72.0));
                Inner.Elements.Remove("/CropBox");
            }
        }

        /// <summary>Applies the matrix (in points) to everything already on the page.</summary>
        public void Transform(PdfMatrix matrix)
        {
            var m = matrix.Inner;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            var cm = string.Format(culture, "q {0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} cm\n", m.M11, m.M12, m.M21, m.M22, m.OffsetX, m.OffsetY);
            Inner.Contents.PrependContent().CreateStream(Encoding.ASCII.GetBytes(cm));
            Inner.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes("Q\n"));
        }
    }
}
