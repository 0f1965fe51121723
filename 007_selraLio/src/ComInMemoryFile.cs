/*
 * Wraps a byte array and an optional file name for COM callers. The contents can be read as text,
 * as a ComString or as a COM IStream. CreateInMemoryFile assigns a new GUID as ID, and Path is
 * built from that ID and the name. The static Exists, ReadAllText and ReadAllBytes use the
 * physical file system only when physicalFallback is true. Otherwise Exists returns false, so both
 * read methods throw FileNotFoundException.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using _selraLio.Archive;
using _selraLio.General;

namespace _selraLio
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IComInMemoryFile))]
    public class ComInMemoryFile : IComInMemoryFile
    {
        [DllImport("ole32.dll", EntryPoint = "CreateStreamOnHGlobal")]
        private static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out System.Runtime.InteropServices.ComTypes.IStream ppstm);

        public string OriginalName { get; set; }
        public string ID { get; private set; }

        /// <summary>
        /// E.g. ID "abc" and name "a.pdf" give "InMem_abc/a.pdf"; with no name, just "InMem_abc".
        /// </summary>
        public string Path => "InMem_" + ID + (!string.IsNullOrEmpty(OriginalName) ? "/" + OriginalName : "");
        /// <summary>
        /// "report.PDF" gives "PDF"; the case is kept, so the Viewer lookup compares extensions
        /// case-sensitively.
        /// </summary>
        public string Extension => !string.IsNullOrEmpty(OriginalName) ? System.IO.Path.GetExtension(OriginalName).Trim('.') : string.Empty;
        /// <summary>
        /// Looks up the extension in the session's extension list; yields 0 when there is no match.
        /// </summary>
        public int Viewer => VelraVexSession.Instance.FileExtensions.FirstOrDefault(X => X.Extension == Extension)?.Viewer ?? 0;
        public int DocID { get; set; }
        public string OriginalPath { get; set; }
        public string PhysicalName { get; set; }
        public byte[] Data { get; set; }
        /// <summary>
        /// Each access creates a new stream over Data, starting at position 0.
        /// </summary>
        public MemoryStream DataStream => new MemoryStream(Data);

        /// <summary>
        /// ID stays null with this constructor; only CreateInMemoryFile sets it.
        /// </summary>
        public ComInMemoryFile(string originalName, byte[] data)
        {
            this.OriginalName = originalName;
            this.Data = data;
        }

        public ComInMemoryFile() { }

        public void Dispose()
        {
            // Only drops the byte array; later calls that read Data fail on null.
            Data = null;
        }

        public string AsString()
        {
            return System.Text.Encoding.UTF8.GetString(Data);
        }

        public ComString AsLongString()
        {
            return new ComString() { Value = System.Text.Encoding.UTF8.GetString(Data) };
        }

        public System.Runtime.InteropServices.ComTypes.IStream AsStream()
        {
            // Copies the bytes into a ComStream positioned at its start.
            return new ComStream(DataStream.ToArray());
        }

        public static ComInMemoryFile GetInMemoryFileByID(string id)
        {
            return null;
        }

        public static ComInMemoryFile CreateInMemoryFile(byte[] data, string originalName = "")
        {

            var id = Guid.NewGuid().ToString();
            // Each call gets a new GUID; the byte array is stored by reference, not copied.
            return new ComInMemoryFile(originalName, data) { ID = id };
        }

        public static bool Exists(string path, bool physicalFallback = false)
        {
            if (physicalFallback)
            {
                return File.Exists(path);
            }

            return false;
        }

        public static string ReadAllText(string path, bool physicalFallback = false)
        {
            if (!Exists(path, physicalFallback))
            {
                throw new FileNotFoundException();
            }

            if (physicalFallback)
            {
                return File.ReadAllText(path);
            }

            return null;
        }

        public static byte[] ReadAllBytes(string path, bool physicalFallback = false)
        {
            if (!Exists(path, physicalFallback))
            {
                throw new FileNotFoundException();
            }

            if (physicalFallback)
            {
                return File.ReadAllBytes(path);
            }

            return null;
        }
    }
}
