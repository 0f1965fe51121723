/*
 * Wraps a PDF document so COM callers can work with it. It loads from a file, stream, byte array,
 * image or password-protected zip archive. It can delete or keep page ranges, swap, rotate, append
 * and insert pages, extract text and render form fields. It saves to a file, stream, PNG image,
 * PDF/A or zip. Edits either change the private Pdf instance or replace it with a new one.
 * FilePath records the source and is the target of Save. Page numbers passed in are 1-based;
 * RotatePage converts its page number to 0-based before calling the library.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using _elmeVik;
using DevExpress.Pdf;
using System;
using _selraLio.General;
using static _elmeVik.PDF;

namespace _selraLio
{
    public class ComPdf : IComPdf
    {
        public string FilePath { get; private set; }

        /// <summary>
        /// Replaced as a whole by Load, LoadZipArchive, Clear, DeleteRange and ReverseDelete; the
        /// other edits change it in place.
        /// </summary>
        private PDF Pdf { get; set; }

        public int PageCount => Pdf.PageCount;

        public ComPdf()
        {
            this.FilePath = "";
            this.Pdf = new PDF();
        }

        /// <summary>
        /// Wraps a document produced by a library call; FilePath is empty, so Save needs SaveTo or
        /// a Load first.
        /// </summary>
        private ComPdf(PDF pdf)
        {
            this.FilePath = "";
            this.Pdf = pdf;
        }

        public ComPdf(string path)
        {
            this.FilePath = path;

            // The file is closed as soon as the PDF has been built from it.
            using (var f = File.OpenRead(path))
            {
                this.Pdf = new PDF(f);
            }
        }

        public ComPdf(Stream stream)
        {
            this.FilePath = "";
            // The stream is not disposed here; the caller still owns it.
            Pdf = new PDF(stream);
        }

        public ComPdf(byte[] bytes)
        {
            this.FilePath = "";

            using (var ms = new MemoryStream(bytes))
            {
                this.Pdf = new PDF(ms);
            }
        }

        public static ComPdf CreateFromImageStream(Stream imageStream)
        {
            var pdf = PDF.FromImage(imageStream);
            return new ComPdf(pdf);
        }

        public static ComPdf CreateFromFile(string fileName)
        {
            return new ComPdf(fileName);
        }

        /// <summary>
        /// Without attachmentName, the zip is read for its PDF entry and that entry's name is
        /// returned; otherwise the named attachment is read. FilePath then holds the entry name,
        /// not the zip path.
        /// </summary>
        public static ComPdf CreateFromZipArchive(string zipArchivePath, string password, string attachmentName = null)
        {
            string pdfAttachmentName = null;

            using (var stream = string.IsNullOrEmpty(attachmentName) ?
                ZipArchiveSecure.ReadFromFile(zipArchivePath, password, out pdfAttachmentName) :
                ZipArchiveSecure.ReadAttachmentFromFile(zipArchivePath, password, attachmentName))
            {
                return new ComPdf(stream) { FilePath = string.IsNullOrEmpty(attachmentName) ? pdfAttachmentName : attachmentName };
            }
        }

        public void Load(string fileName)
        {
            this.FilePath = fileName;

            using (var f = File.OpenRead(fileName))
            {
                this.Pdf = new PDF(f);
            }
        }

        public void LoadZipArchive(string zipArchivePath, string password)
        {
            string pdfAttachmentName = null;
            using (var stream = ZipArchiveSecure.ReadFromFile(zipArchivePath, password, out pdfAttachmentName))
            {
                Pdf = new PDF(stream);
                FilePath = pdfAttachmentName;
            }
        }

        public void Save()
        {
            // Overwrites FilePath; after the default constructor or Clear, FilePath is empty.
            Pdf.Save(FilePath, SaveOptions.None);
        }

        public MemoryStream SaveAsStream()
        {
            // The returned stream is positioned at 0 and belongs to the caller.
            MemoryStream memoryStream = new MemoryStream(Pdf.ToArray());
            return memoryStream;
        }

        public MemoryStream SaveAsImageStream(int pageNumber)
        {
            // Locks the current document instance while it is serialized and rendered.
            lock (Pdf)
            {
                using (MemoryStream memoryStream = new MemoryStream(Pdf.ToArray()))
                {
                    using (var documentProcessor = new PdfDocumentProcessor())
                    {
                        documentProcessor.LoadDocument(memoryStream);

                        // Pages is 0-based, so page 1 is index 0; CreateBitmap below takes the
                        // 1-based number.
                        PdfRectangle mediaBoxOfPage = documentProcessor.Document.Pages[pageNumber - 1].MediaBox;

                        var height =
                            mediaBoxOfPage.Height >=
                            mediaBoxOfPage.Width
                                ? mediaBoxOfPage.Height
                                : mediaBoxOfPage.Width;
                        const int resolution = 200;
                        // Uses the longer page side so portrait and landscape get the same scale.
                        // Truncation happens before multiplying: an 842-point side gives 842/72 =
                        // 11.69, then 11, then 2200 pixels.
                        int widthInPixels = (int)(height / 72) * resolution;

                        // The stream is returned to the caller positioned at its start and is not
                        // disposed here.
                        var ms = new MemoryStream();

                        using (Bitmap bitmap = documentProcessor.CreateBitmap(pageNumber, widthInPixels))
                        {
                            bitmap.Save(ms, ImageFormat.Png);
                        }
                        // Closed before returning; the PNG data is already in ms.
                        documentProcessor.CloseDocument();
                        ms.Position = 0;
                        return ms;
                    }
                }
            }
        }
        public void SaveTo(string pdfFilePath)
        {
            Pdf.Save(pdfFilePath, SaveOptions.None);
        }

        public void SaveAsPDFA(string fileName)
        {
            Pdf.SaveAsPDFA(fileName);
        }

        public void SaveToZipArchive(string zipArchivePath, string password, string pdfFileName)
        {
            try
            {
                using (var stream = SaveAsStream())
                ZipArchiveSecure.WriteToFile(stream, zipArchivePath, pdfFileName, password, true);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as ArgumentException naming the archive path, with the
                // original exception as inner exception.
                throw new ArgumentException($"Unable to create zip archive at '{zipArchivePath}': {e.Message}", e);
            }
        }

        public void AddToZipArchive(string zipArchivePath, string password, string pdfFileName)
        {
            try
            {
                using (var stream = SaveAsStream())
                    ZipArchiveSecure.AddToFile(stream, zipArchivePath, pdfFileName, password);
            }
            catch (Exception e)
            {
                // Same wrapping as SaveToZipArchive, but the PDF is added to an existing archive.
                throw new ArgumentException($"Unable to add to zip archive at '{zipArchivePath}': {e.Message}", e);
            }
        }

        public byte[] ToByteArray()
        {
            return Pdf.ToArray();
        }

        public ComInMemoryFile ToMemoryFile()
        {
            // The in-memory file has no original name, so its Path is just the GUID form.
            return ComInMemoryFile.CreateInMemoryFile(ToByteArray());
        }

        public void Clear()
        {
            this.FilePath = "";
            this.Pdf = new PDF();
        }

        public ComPdf Clone()
        {
            // The copy starts with an empty FilePath.
            return new ComPdf(Pdf.Clone());
        }

        public void ExtractRange(string output, int from, int to)
        {
            // Writes the extracted pages to output; this document is unchanged.
            this.ExtractRangeAsPdf(from, to).SaveTo(output);
        }

        public ComPdf ExtractRangeAsPdf(int from, int to)
        {
            return new ComPdf(Pdf.ExtractRange(from, to));
        }

        public void SwitchPages(int indicated, int with)
        {
            Pdf.Swap(indicated, with);
        }

        public ComInMemoryFile ExtractRangeAsMemoryFile(int from, int to)
        {
            return new ComPdf(Pdf.ExtractRange(from, to)).ToMemoryFile();
        }

        /// <summary>
        /// Rebuilds the document from the pages before start and after end. With 10 pages,
        /// DeleteRange(3,5) keeps 1–2 and merges 6–10, giving 7 pages. DeleteRange(1,10) leaves an
        /// empty document. A start past the last page does nothing, and end is clamped to
        /// PageCount.
        /// </summary>
        public void DeleteRange(int start, int end)
        {
            if (start > end)
            {
                throw new ApplicationException($"The parameter start ({start}) should be lower or equal to the parameter end ({end}).");
            }
            if (start < 1)
            {
                throw new ApplicationException($"The parameter start ({start}) should be equal to or bigger than 1.");
            }
            if (start > PageCount)
            {
                return;
            }

            var pdf = new PDF();

            if (end > PageCount)
            {
                end = PageCount;
            }

            if (start > 1)
            {
                pdf = Pdf.ExtractRange(1, start - 1);
            }

            if (end < PageCount)
            {
                pdf.Merge(Pdf.ExtractRange(end + 1, Pdf.PageCount));
            }

            Pdf = pdf;
        }

        /// <summary>
        /// Keeps only pages start to end and drops the rest. Unlike DeleteRange, end is not
        /// clamped, so a value beyond PageCount is passed to ExtractRange as is.
        /// </summary>
        public void ReverseDelete(int start, int end)
        {

            if (start > end)
            {
                throw new ApplicationException($"The parameter start ({start}) should be lower or equal to the parameter end ({end}).");
            }
            if (start < 1)
            {
                throw new ApplicationException($"The parameter start ({start}) should be equal to or bigger than 1.");
            }
            if (start > PageCount)
            {
                return;
            }

            var pdf = new PDF();

            if (start <= end)
            {
                pdf = Pdf.ExtractRange(start, end);
            }

            Pdf = pdf;
        }

        public void DeletePage(int page)
        {
            DeleteRange(page, page);
        }

        public void Append(string fileName)
        {
            using (var f = File.OpenRead(fileName))
            {
                Pdf.Merge(new PDF(f));
            }
        }

        public void AppendPdf(ComPdf pdfToAdd)
        {
            Pdf.Merge(pdfToAdd.Pdf);
        }

        /// <summary>
        /// pageNumber is passed unchanged to the library's Insert.
        /// </summary>
        public void AppendPdfAfter(ComPdf pdfToAdd, int pageNumber)
        {
            Pdf.Insert(pdfToAdd.Pdf, pageNumber);
        }

        /// <summary>
        /// Merges into a clone, so this document and FilePath stay unchanged; only output is
        /// written.
        /// </summary>
        public void MergeTo(string fileName, string output)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                var pdfCloned = this.Pdf.Clone();
                pdfCloned.Merge(new PDF(fs));
                pdfCloned.Save(output, SaveOptions.None);
            }
        }

        public string ExtractText(int pageNumber = 1)
        {
            return Pdf.ExtractText(pageNumber, pageNumber);
        }

        public string ExtractText(int fromPage, int toPage)
        {
            return Pdf.ExtractText(fromPage, toPage);
        }

        public void Rotate(int clockwiseDegrees)
        {
            Pdf.Rotate(clockwiseDegrees);
        }

        /// <summary>
        /// Page numbers past the last page are ignored. Positive numbers become 0-based, so page 3
        /// becomes 2; zero and negative values are passed through unchanged.
        /// </summary>
        public void RotatePage(int clockwiseDegrees, int pageNumber)
        {
            if (pageNumber > PageCount)
            {
                return;
            }

            if (pageNumber > 0)
            {
                pageNumber--;
            }

            Pdf.Rotate(clockwiseDegrees, pageNumber);
        }

        /// <summary>
        /// Positions are divided by 72, and Top is measured down from 11.7. E.g. Left 144 becomes
        /// 2, and Top 72 becomes 11.7 - 1 = 10.7. Checkbox values are normalised to "on" or "off"
        /// through StringToBoolean.
        /// </summary>
        public void RenderExtraFields(List<PdfFieldInfo> fields)
        {
            // On PDFs, the Y axis is inverted, and the values are presented in a different unit
            // This transformation is done to allow the correct alignment of the values, as they are presented on the rendering
            Pdf.RenderExtraFields(fields.Select(f => new PdfFieldInfo
            {
                Name = f.Name,
                Type = f.Type,
                Page = f.Page,
                Left = f.Left / 72f,
                Top = 11.7f - (f.Top / 72f),
                Width = f.Width / 72f,
                Height = f.Height / 72f,
                Value = f.Type == PdfFieldType.CheckBox ? (Tools.StringToBoolean(f.Value) ? "on" : "off") : f.Value
            }).ToList());
        }

        public void RenderExtraFields(List<object> fieldList)
        {
            // Every item must be a ComDictionary, or Cast throws InvalidCastException; each
            // dictionary is mapped onto a PdfFieldInfo.
            RenderExtraFields(fieldList.Cast<ComDictionary>().Select(f => Tools.DictionaryToStruct<PdfFieldInfo>(f.ToDictionary<string, object>())).ToList());
        }
    }
}
