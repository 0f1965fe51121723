namespace _synoNor
{
    /// <summary>
    /// The kind of a file extension (FileExtension.Kind, column "soort").
    /// </summary>
    public static class FileUsage
    {
        public const int Unknown = 0;
        public const int Document = 1;
        public const int WordXML = 2;
        public const int Text = 3;
        public const int Pdf = 4;
        public const int Html = 5;
        public const int OpenOffice = 6;
        public const int Image = 7;
        public const int RichText = 8;
        public const int Excel = 9;
        public const int ExcelXML = 10;
    }

    /// <summary>
    /// The viewer of a file extension (FileExtension.Viewer, column "viewer"), numbered as 012's
    /// DocumentViewerMode numbers the viewers it opens (Internet 2, Excel 4).
    /// </summary>
    public static class FileViewer
    {
        public const int External = 0;
        public const int Internal = 1;
        public const int Browser = 2;
        public const int Excel = 4;
    }
}
