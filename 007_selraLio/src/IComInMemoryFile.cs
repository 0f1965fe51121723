/*
 * Defines a COM-visible contract for a file held in memory. The fixed Guid is the identity COM
 * clients bind to, so changing it or reordering members breaks existing callers.
 */
using _selraLio.Editor.Fields;
using System;
using System.Runtime.InteropServices;

namespace _selraLio
{
    [ComVisible(true)]
    [Guid("9C66B45B-8231-4AEE-9015-C56A042429D5")]
    public interface IComInMemoryFile
    {
        string OriginalName { get; set; }
        string ID { get; }
        string Path { get; }
        string Extension { get; }
        int Viewer { get; }
        int DocID { get; set; }
        string OriginalPath { get; set;}
        string PhysicalName { get; set;}

        void Dispose();

        string AsString();

        ComString AsLongString();
    }
}
