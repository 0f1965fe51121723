using System;

namespace _selraLio.FormGenerator
{
    /// <summary>
    /// Gegevens van een veld in een PDF formulier
    /// </summary>
    public class FieldStruct
    {
        
        /// <summary>
        /// These are public fields, not properties, so they are plain data. Left, Top, Right and
        /// Bottom give the field rectangle on page PageNumber.
        /// </summary>
        public int PageNumber;
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
        public string Name;
        public string Value;
        public _elmeVik.PDF.PdfFieldType Type;
        public string FontName;
    }
}
