/*
 * A plain record describing a file by folder, name, full name, extension, creation time, size text
 * and a long volume, with no Column attributes.
 */
using System;

namespace _selraLio.Document
{
    public class FileSpecification
    {
        public int Id { get; set; }

        public string Map { get; set; }

        public string Naam { get; set; }

        public string FullName { get; set; }

        public string Extensie { get; set; }

        public DateTime Aangemaakt { get; set; }

        public string Grootte { get; set; }

        public long Volume { get; set; }
    }
}
