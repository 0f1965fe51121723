using System.IO;
using _elmeVik;

namespace _selraLio
{
    /// <summary>
    /// The helpers 012 (ixsaZo) layout calls: documents read from their password-protected archive,
    /// and speech (Wrap and FormatFileSize: Utilities.ixsaZoModules.cs).
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// Reads the one document stored in a password-protected archive (a .2wk file) into memory,
        /// under its original file name.
        /// </summary>
        public ComInMemoryFile ReadZipArchiveToMemory(string zipArchivePath, string password)
        {
            using (var stream = ZipArchiveSecure.ReadFromFile(zipArchivePath, password, out string fileName))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new ComInMemoryFile(fileName, memory.ToArray());
            }
        }

        /// <summary>
        /// Says text without waiting for the speech to end, faster when fast.
        /// </summary>
        public void SpeakAsync(string text, bool fast)
        {
            Speak(text, fast);
        }
    }
}
