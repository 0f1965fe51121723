/*
 * Text and document formats numbered 0 to 14 in listing order, with Detect set apart at 99.
 */
namespace _selraLio.Enums
{
    public enum TextFormat
    {
        PlainText,
        Html,
		HtmlBody,
        Pdf,
        PdfA,
        MsWord,
        DocX,
        OpenOfficeDoc,
        RTF,
        Image,
        ePub,
        Csv,
        Xls,
        XlsX,
        xml,

        Detect=99
    }
}
