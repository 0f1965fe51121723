/*
 * Reads and writes password-protected zip archives made of one main document at the archive root
 * plus attachments under an "Attachment/" folder. The file-name overloads open a FileStream and
 * hand it to the stream overloads. Creating, reading, deleting and renaming entries go through the
 * Zip helper, while adding to a non-empty archive uses DotNetZip directly. Entry names are listed
 * through ZipGetEntries, which copies the archive and rewinds the source to 0, so a later read
 * starts at the beginning. Root entries are told apart from attachments only by whether the name
 * contains a slash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _elmeVik
{
    public static class ZipArchiveSecure
    {
        /// <summary>
        /// Prefix for attachment entries, joined with "/" and a bare file name, e.g.
        /// "Attachment/scan.png".
        /// </summary>
        private const string ATTACHMENT_FOLDER = "Attachment";

        /// <summary>
        /// Write один файл into an Encrypted ZipStream
        /// </summary>
        /// <param name="documentStream">Document Stream</param>
        /// <param name="archiveStream">Archive Stream</param>
        /// <param name="fileName">Original File Name</param>
        /// <param name="password">Password</param>
        public static void WriteToStream(Stream documentStream, Stream archiveStream, string fileName, string password)
        {
            Logger.Trace("ZipArhive.WriteToStream(stream, stream, {0})", fileName);

            // The using disposes the caller's documentStream once it is zipped. Path.GetFileName
            // drops any directory part, so "in/report.pdf" becomes the root entry "report.pdf",
            // which is where GetOriginalFileName looks for it.
            using (documentStream)
            {
                var dict = new Dictionary<string, Stream>
                {
                    { Path.GetFileName(fileName), documentStream }
                };

                Zip.ZipStreams(dict, archiveStream, password);
                dict.Clear();
            }
        }

        /// <summary>
        /// Write single file into an Encrypted ZipFile
        /// </summary>
        public static void WriteToFile(Stream documentStream, string archiveFileName, string fileName, string password, bool alwaysCreateNewFile = true)
        {
            Logger.Trace("ZipArchive.WriteToFile(stream, {0}, {1})", archiveFileName, fileName);

            //check if directory exists.
            var archivePath = Path.GetDirectoryName(archiveFileName);
            // Missing parent directories are created first. A bare file name has an empty
            // directory part and skips this step.
            if (!string.IsNullOrEmpty(archivePath) && !Directory.Exists(archivePath))
            {
                Directory.CreateDirectory(archivePath);
            }

            // With alwaysCreateNewFile the file is created or truncated. Otherwise an existing
            // file is opened at position 0 without truncation and overwritten from there.
            using (var archiveStream = alwaysCreateNewFile ? File.Create(archiveFileName) : File.Open(archiveFileName, FileMode.OpenOrCreate))
            {
                WriteToStream(documentStream, archiveStream, fileName, password);
            }
        }

        /// <summary>
        /// Add a file into an existing encrypted ZipStream.
        /// </summary>
        /// <param name="documentStream">Document Stream</param>
        /// <param name="archiveStream">Archive Stream</param>
        /// <param name="fileName">File Name</param>
        /// <param name="password">Password</param>
        public static void AddToStream(Stream documentStream, Stream archiveStream, string fileName, string password)
        {
            Logger.Trace("ZipArchive.AddToStream(stream, stream, {0})", fileName);
            // Here the archive stream must be readable, writable and seekable, because it is
            // measured, copied, truncated and rewritten. An empty stream gets a new archive from
            // Zip.ZipStreams instead. Unlike WriteToStream, fileName is used as given, so
            // "Attachment/a.pdf" adds an attachment. documentStream is not disposed here.
            if (archiveStream.Length > 0)
            {
                // An archive already in the stream keeps its entries: it is read from a copy and
                // written back whole with the new entry.
                using (var copy = new MemoryStream())
                {
                    // Both the source and the copy are rewound, so the whole archive is copied
                    // wherever the caller left the position.
                    archiveStream.Seek(0, SeekOrigin.Begin);
                    archiveStream.CopyTo(copy);
                    copy.Seek(0, SeekOrigin.Begin);
                    using (var zip = Ionic.Zip.ZipFile.Read(copy))
                    {
                        // The password is set before AddEntry so that the new entry is encrypted
                        // with it. With an empty password no password is set.
                        if (!String.IsNullOrEmpty(password))
                            zip.Password = password;
                        zip.AddEntry(fileName, documentStream);
                        // The stream is emptied before saving so that no bytes of the old,
                        // possibly longer archive remain. It is then rewound for the caller.
                        archiveStream.SetLength(0);
                        zip.Save(archiveStream);
                        archiveStream.Seek(0, SeekOrigin.Begin);
                    }
                }
                return;
            }
            // The new archive holds just this one entry, named exactly as fileName.
            Zip.ZipStreams(new Dictionary<string, Stream>
            {
                { fileName, documentStream }
            }, archiveStream, password);
        }

        /// <summary>
        /// Add File into an existing encrypted ZipFile
        /// </summary>
        public static void AddToFile(Stream documentStream, string archiveFileName, string fileName, string password)
        {
            Logger.Trace("ZipArchive.AddToFIle(stream, {0}, {1}", archiveFileName, fileName);
            // OpenOrCreate gives a missing file length 0, which sends it to the new-archive branch
            // of AddToStream.
            using (var archiveStream = File.Open(archiveFileName, FileMode.OpenOrCreate))
            {
                AddToStream(documentStream, archiveStream, fileName, password);
            }
        }

        /// <summary>
        /// Read one File from an encryted ZipStream
        /// </summary>
        public static Stream ReadFromStream(Stream archiveStream, string password, out string fileName)
        {
            Logger.Trace("ZipArchive.ReadFromStream(tream, password, out)");

            // GetOriginalFileName reads the archive and rewinds it to 0, so UnzipEntry then reads
            // from the start. It throws ArgumentException unless exactly one root entry exists.
            fileName = GetOriginalFileName(archiveStream);
            var decryptedStream = Zip.UnzipEntry(archiveStream, fileName, password);
            decryptedStream.Seek(0, SeekOrigin.Begin);

            return decryptedStream;
        }

        public static Stream ReadFromArray(byte[] archiveArray, string password, out string fileName)
        {
            Logger.Trace("ZipArchive.ReadFromStream(tream, password, out)");
          
            // Same steps as ReadFromStream, over a MemoryStream that wraps archiveArray. That
            // memory stream is disposed when the method returns.
            using (var memoryStream = new System.IO.MemoryStream(archiveArray))
            {
                 fileName = GetOriginalFileName(memoryStream);
                var decryptedStream = Zip.UnzipEntry(memoryStream, fileName, password);
                decryptedStream.Seek(0, SeekOrigin.Begin);

                return decryptedStream;
            }
        }


        /// <summary>
        /// Read One file from an encrypted ZipFile
        /// </summary>
        public static Stream ReadFromFile(string archiveFileName, string password, out string fileName)
        {
            Logger.Trace("ZipArchive.ReadFromFile({0}, password,out)", archiveFileName);
            // Opened read-only with FileShare.Read so other readers can open the file at the same
            // time. The file is closed when the method returns.
            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ReadFromStream(archiveStream, password, out fileName);
            }
        }

        /// <summary>
        /// Read One File from an encrypeted ZipFile
        /// </summary>
        public static Stream ReadFromFile(string archiveFileName, string password)
        {
            Logger.Trace("ZipArchive.ReadFromFile({0}, password)", archiveFileName);

            // Same as the overload above, with the entry name discarded.
            return ReadFromFile(archiveFileName, password, out var _);
        }

        /// <summary>
        /// Read all binary data from an encrypted zipFile
        /// </summary>
        public static byte[] ReadAllBytes(string archiveFileName, string password)
        {
            Logger.Trace("ZipArchive.ReadAllBytes({0}, password)", archiveFileName);

            // The single root document is copied in full into a byte array, and both streams are
            // disposed before the bytes are returned.
            using (var docStream = ReadFromFile(archiveFileName, password))
            {
                using (var ms = new MemoryStream())
                {
                    docStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        public static byte[] ReadAllBytes(byte[] archiveArray, string password, string archiveFileName)
        {
            // archiveFileName appears only in the trace message; the bytes come from archiveArray.
            Logger.Trace("ZipArchive.ReadAllBytes({0}, password)", archiveFileName);

            using (var memoryStream = new MemoryStream(archiveArray))
            {
                var docStream = ReadFromStream(memoryStream, password, out var _);

                using (var ms = new MemoryStream())
                {
                    docStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Read one attachment from an encrypted ZipStream
        /// </summary>
        public static Stream ReadAttachmentFromStream(Stream archiveStream, string password, string fileName)
        {
            Logger.Trace("ZipArchive.ReadAttachmentfromStream(stream, password)");

            // Only the file name part of fileName is kept, behind the attachment prefix, so
            // "in/scan.png" looks up "Attachment/scan.png". The archive is handed to UnzipEntry at
            // its current position, without rewinding.
            var decryptedStream = Zip.UnzipEntry(archiveStream, ATTACHMENT_FOLDER + "/" + Path.GetFileName(fileName), password);
            decryptedStream.Seek(0, SeekOrigin.Begin);
            return decryptedStream;
        }

        public static Stream ReadAttachmentFromStream(byte[] archiveArray , string password, string fileName)
        {
            Logger.Trace("ZipArchive.ReadAttachmentfromStream(stream, password)");

            using (var memoryStream = new MemoryStream(archiveArray))
            {
                // Same lookup as the stream overload, over a MemoryStream that wraps archiveArray.
                var decryptedStream = Zip.UnzipEntry(memoryStream, ATTACHMENT_FOLDER + "/" + Path.GetFileName(fileName), password);
                decryptedStream.Seek(0, SeekOrigin.Begin);

                return decryptedStream;
            }
        }


        /// <summary>
        /// Recieve one attachment from an encrypted ZipFile.
        /// </summary>
        public static Stream ReadAttachmentFromFile(string archiveFileName, string password, string fileName)
        {
            Logger.Trace("ZipArchive.ReadAttachmentfromFile({0}, password)", archiveFileName);

            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The file is opened read-only and closed on return. The entry name is built in
                // ReadAttachmentFromStream.
                return ReadAttachmentFromStream(archiveStream, password, fileName);
            }
        }

        /// <summary>
        /// Read all bytes from one attachment inside an encrypted archive.
        /// </summary>
        public static byte[] RealAllAttachmentBytes(string archiveFileName, string password, string fileName)
        {
            Logger.Trace("ZipArchive.ReadAllAttachmentbytes({0}, password)", archiveFileName);

            // Copies the named attachment into a byte array. The file and both streams are closed
            // before the bytes are returned.
            using (var docStream = ReadAttachmentFromFile(archiveFileName, password, fileName))
            {
                using (var ms = new MemoryStream())
                {
                    docStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }


        public static bool DeleteAttachmentFromStream(Stream archiveStream, string password, string fileName)
        {
            Logger.Trace("ZipArchive.DeleteAttachmentFromStream(stream, password)");

            // Returns the result of Zip.DeleteEntry for the attachment prefix plus the bare file
            // name.
            return Zip.DeleteEntry(archiveStream, ATTACHMENT_FOLDER + "/" + Path.GetFileName(fileName), password);
        }

        public static bool DeleteAttachmentFromFile(string archiveFileName, string password, string fileName)
        {
            Logger.Trace("ZipArchive.DeleteattachmentFromfile({0}, password)", archiveFileName);

            // Opened read-write so that the deletion can be written back into the same file.
            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                return DeleteAttachmentFromStream(archiveStream, password, fileName);
            }
        }

        /// <summary>
        /// Get entries in this encrypted archive (except entries in the attachment Folder)
        /// </summary>
        private static Dictionary<string, int> ZipGetEntries(Stream zipStream)
        {
            Logger.Trace("ZipArchive.ZipGetEntries(stream)");

            //restore content position

            using (var ms = new MemoryStream())
            {
                // The copy is made from the stream's current position and the stream is then
                // rewound to 0. A stream that cannot seek will throw here, and callers read it
                // again from the start afterwards. The copy is rewound too, for DotNetZip to read it
                // from its start.
                zipStream.CopyTo(ms);
                zipStream.Seek(0, SeekOrigin.Begin);
                ms.Seek(0, SeekOrigin.Begin);

                // Returns the helper's map keyed by entry name; the callers here use only the
                // keys.
                return Zip.ZipGetEntries(ms);

            }

        }


        public static string GetOriginalFileName(Stream archiveStream)
        {
            Logger.Trace("ZipArchive.GetOriginalFileName(stream)");

            // Root entries are names without a slash. With {"doc.pdf", "Attachment/a.png"} the
            // result is "doc.pdf". Two root names, none at all, or a null map throw
            // ArgumentException.
            var fileNames = ZipGetEntries(archiveStream)?
                .Where(e => !e.Key.Contains("/"))?
                .Select(e => e.Key)?
                .ToList();

            if (fileNames is null || fileNames.Count != 1)
                throw new ArgumentException("The ZipArchive does not contain exactly one entry.");

            return fileNames.First();
        }

        public static string GetOriginalFileName(string archiveFileName)
        {
            Logger.Trace("ZipArchive.GetOriginalFileName({0})", archiveFileName);

            // Opened read-only with shared read access, and closed once the name is found.
            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return GetOriginalFileName(archiveStream);
            }
        }


        public static List<string> GetAttachmentNames(Stream archiveStream)
        {
            Logger.Trace("ZipArchive.GetAttachmentNames(stream)");

            // Every name containing a slash counts as an attachment and contributes its second
            // segment, so "Attachment/a.png" gives "a.png". A null entry map gives null.
            return ZipGetEntries(archiveStream)?
                .Where(e => e.Key.Contains("/"))?
                .Select(e => e.Key.Split('/')[1])?
                .ToList();
        }

        public static List<string> GetAttachmentNames(string archiveFileName)
        {
            Logger.Trace("ZipArchive.GetAttachmentNames({0})", archiveFileName);

            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return GetAttachmentNames(archiveStream);
            }
        }

        public static void RenameAttachmentFromStream(Stream archiveStream, string password, string originalName, string newName)
        {
            Logger.Trace("ZipArchive.RenameAttachmentFromStream(stream, passowrd)");

            // Both names are cut to their file name part and put under the attachment prefix
            // before the rename.
            RenameEntry(archiveStream, password, ATTACHMENT_FOLDER + "/" + Path.GetFileName(originalName), ATTACHMENT_FOLDER + "/" + Path.GetFileName(newName));
        }

        public static void RenameAttachmentFromFile(string archiveFileName, string password, string originalName, string newName)
        {
            Logger.Trace("ZipArchive.RenameAttachmentFromFile({0}, password)", archiveFileName);

            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                // Opened read-write because the rename is written back into the file.
                RenameAttachmentFromStream(archiveStream, password, originalName, newName);
            }
        }

        public static void RenameEntryFromFile(string archiveFileName, string password, string originalName, string newName)
        {
            Logger.Trace("ZipArchive.RenameEntryfromFile({0}, password, {1})", archiveFileName, originalName);

            using (var archiveStream = File.Open(archiveFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                // Takes full entry names, unlike RenameAttachmentFromFile, so root entries can be
                // renamed too.
                RenameEntry(archiveStream, password, originalName, newName);
            }
        }

        public static void RenameEntry(Stream archiveStream, string password, string originalName, string newName)
        {
            Logger.Trace("ZipArchive.Renameentry(sream, password, {0})", originalName);

            // Null names become empty strings before they reach Zip.RenameEntry.
            Zip.RenameEntry(archiveStream, originalName ?? "", newName ?? "", password);
        }
    }
}
