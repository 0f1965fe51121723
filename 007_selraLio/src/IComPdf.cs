/*
 * Defines the contract for PDF operations on ComPdf: loading from files or password-protected zip
 * archives, saving, page rotation, text extraction, and deleting, reordering and appending page
 * ranges. Unlike the other Com interfaces, it carries no ComVisible or Guid attribute.
 */
using System.Collections.Generic;
using System.Linq;
using _selraLio.Editor.Fields;
using DevExpress.Pdf;
using NAudio.Wave;


namespace _selraLio
{
    public interface IComPdf
    {
        void Load(string fileName);

        void LoadZipArchive(string zipArchivePath, string password);

        void SaveToZipArchive(string zipArchivePath, string password, string pdfFileName);

        void AddToZipArchive(string zipArchivePath, string password, string pdfFileName);

        void SaveTo(string pdfFilePath);

        /// <summary>
        /// RotatePage targets one page, while Rotate below takes only an angle.
        /// </summary>
        void RotatePage(int clockwiseDegrees, int pageNumber);

        int PageCount { get; }

        ComPdf Clone();

        ComPdf ExtractRangeAsPdf(int from, int to);

        ComInMemoryFile ExtractRangeAsMemoryFile(int from, int to);

        void DeleteRange(int start, int end);

        void AppendPdf(ComPdf pdfToAdd);

        string ExtractText(int pageNumber);

        void Rotate(int clockwiseDegrees);

        void Clear();

        void DeletePage(int page);

        ComInMemoryFile ToMemoryFile();

        void ReverseDelete(int start, int end);

        void SwitchPages(int indicated, int with);

        void AppendPdfAfter(ComPdf pdfToAdd, int pageNumber);

        void SaveAsPDFA(string fileName);

        /// <summary>
        /// The list is typed as object, so element types are not checked at compile time.
        /// </summary>
        void RenderExtraFields(List<object> fieldList);
    }
}
