using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using Ionic.Zip;

namespace _elmeVik;

public class FileNameHelper 
{
    public static string CleanFileName(string fileName)
    {
        // Removes the characters in the set, so "a:b?.txt" becomes "ab.txt"; backslash is not in
        // the set.
        return Regex.Replace(fileName, @"[\/?:*""><|,!]+", "");
    }
}

public static class Zip
{
    /// <summary>
    /// Bestanden comprimeren en opslaan
    /// </summary>
    /// <param name="files">Te comprimeren bestanden</param>
    /// <param name="outputPath">Plaats van op te slaan ZIP</param>
    /// <param name="password">Password van opgeslagen ZIP file</param>
    /// <param name="onProgressFile">Action die percentage binnen een file logt</param>
    /// <param name="onProgressFiles">Action die aantal bestanden gecomprimeerd logt</param>
    public static void ZipFiles(string[] files, string outputPath, string password, Action<string, int> onProgressFile = null, Action<int> onProgressFiles = null, bool suppressPaths = false)
    {
        Logger.Trace("Zip.ZipFiles(files, {0}, password,action)", outputPath);

        // Opens all files up front; if one open fails, those already opened are not closed,
        // because the finally is not reached yet.
        Dictionary<string, Stream> inputStreams = files.ToDictionary<string, string, Stream>(f => suppressPaths ? Path.GetFileName(f) : f, f => File.OpenRead(f));
        try
        {
            using (var outputStream = File.Create(outputPath))
            {
                // The per-file total callback only passes the percentage on to onProgressFiles.
                ZipStreams(inputStreams, outputStream, password, onProgressFile, (string f, int p) => { onProgressFiles?.Invoke(p); });
            }

        }
        finally
        {
            inputStreams.Values.ToList().ForEach(fs=>fs.Dispose());
        }
    }

    /// <summary>
    /// Streams comprimeren en opslaan/return (afhankelijk van wat je mee geeft as output) 
    /// </summary>
    /// <param name="inputStreams">Te comprimeren streams</param>
    /// <param name="outputStream">Uitvoer streams</param>
    /// <param name="password">Password van opgeslagen ZIP file</param>
    /// <param name="onProgressFile">Action die percentage binnen een stream logt</param>
    /// <param name="onProgressFiles">Action die aantal gecomprimeerd bestanden logt</param>
    public static void ZipStreams(Dictionary<string, Stream> inputStreams, Stream outputStream, string password = null, Action<string, int> onProgressFile = null, Action<string, int> onProgressFiles = null)
    {
        Logger.Trace("Zip.ZipStreams(inputStream, outputStream)");
        if (inputStreams == null || inputStreams.Count == 0) throw new ArgumentException("Empty inputStreams.");
        if (outputStream == null) throw new ArgumentException("No outputStream given.");

        // Entries are read from the input streams only when Save runs, so they must stay open
        // until then.
        var zip = new ZipFile();
        try
        {
            if (!String.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }
            int i = 0;

            foreach (KeyValuePair<string, Stream> inputStream in inputStreams)
            {
                zip.AddEntry(inputStream.Key, inputStream.Value);
                onProgressFile?.Invoke(inputStream.Key, 100);
                // Integer division: with 3 streams each step adds 33, so the last report is 99,
                // not 100.
                i += 100 / inputStreams.Count;
                onProgressFiles?.Invoke(inputStream.Key, i);
            }
        }
        finally
        {
            // Save runs in finally, so an archive is written even if adding entries threw. The
            // output stream must be seekable for the rewind.
            zip.Save(outputStream);
            outputStream.Seek(0, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// Return het aantal bestanden in een ZIP file
    /// </summary>
    /// <param name="zipStream"></param>
    /// <returns></returns>
    public static int ZipFileCount(Stream zipStream)
    {
        Logger.Trace("Zip.ZipFileCount(stream)");
        return ZipGetEntries(zipStream).Count;
    }

    /// <summary>
    /// Stuur lijst van bestanden in een ZIP file terug  
    /// </summary>
    /// <param name="zipStream"></param>
    /// <returns></returns>
    public static Dictionary<string, int> ZipGetEntries(Stream zipStream)
    {
        Logger.Trace("Zip.ZipGetEntries(stream)");
        var zip = ZipFile.Read(zipStream);

        try
        {
            // Directories are left out; sizes above int.MaxValue overflow in the cast.
            return zip.Cast<ZipEntry>().Where(ze => !ze.IsDirectory).ToDictionary(ze => ze.FileName, ze => (int)ze.UncompressedSize);
        }
        finally
        {
            zip.Dispose();
        }
    }

    /// <summary>
    /// Maak één bestand uit een ZIP file 
    /// </summary>
    /// <param name="zipStream">Stream met handtekeningbestanden</param>
    /// <param name="entryName">Naam van bestand die er uitgehaald moet worden</param>
    /// <param name="password">ZIP-bestand met password beveiligen</param>
    /// <returns></returns>
    public static Stream UnzipEntry(Stream zipStream, string entryName, string password = null)
    {
        Logger.Trace("Zip.UnzipEntry(stream, {0},password)", entryName);
        // Throws when the entry is missing or a directory, as UnzipEntries does.
        return UnzipEntries(zipStream, new List<string> { entryName }, password).First().Value;
    }

    /// <summary>
    /// Maak bestanden uit een ZIP
    /// </summary>
    /// <param name="zipStream">Stream met ZIP bestand</param>
    /// <param name="entryNames">Lijst van bestanden in ZIP die er uitgehaald moeten worden</param>
    /// <param name="password">ZIP-bestand met password beveiligen</param>
    /// <returns></returns>
    public static Dictionary<string, Stream> UnzipEntries(Stream zipStream, List<string> entryNames, string password = null)
    {
        Logger.Trace("Zip.UnzipEntries(stream, entryNames)");
        Dictionary<string, Stream> streams = new Dictionary<string, Stream>();

        ZipFile zip = ZipFile.Read(zipStream);

        try
        {
            if (!String.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }

            // A repeated name makes Add throw, and one missing name fails the whole call.
            foreach (string entryName in entryNames)
            {
                ZipEntry entry = zip[entryName];
                if (entry == null || entry.IsDirectory) throw new ArgumentException("Zip entry '" + entryName + "' not found.");

                MemoryStream ms = new MemoryStream();
                byte[] buf = new byte[4096];

                // An empty entry gives an empty stream without opening a reader.
                if (entry.UncompressedSize > 0)
                {
                    // Copieer de stream: anders geeft deze een error
                    using (var stream = entry.OpenReader())
                    {
                        int cnt;
                        do
                        {
                            cnt = stream.Read(buf, 0, buf.Length);
                            if (cnt > 0) ms.Write(buf, 0, cnt);
                        } while (cnt > 0);
                    }
                }

                // The stream is rewound for the caller, as the streams from Unzip are.
                ms.Seek(0, SeekOrigin.Begin);
                streams.Add(entryName, ms);

            }
            Logger.Trace("Return from Zip.UnzipEntries(stream, entryNames) => entrynames = " + String.Join(",", streams.Keys));
            return streams;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Pak een file/folder structuur uit in een map
    /// </summary>
    /// <param name="sourceFileName"></param>
    /// <param name="destinationPath"></param>
    /// <param name="password"></param>
    public static void Unzip(string sourceFileName, string destinationPath, string password)
    {
        if (!File.Exists(sourceFileName)) return;
        using (Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile(sourceFileName))
        {
            // The password is set only for .2wk files; other archives are opened without it.
            if (!String.IsNullOrEmpty(password) && Path.GetExtension(sourceFileName).Equals(".2wk", StringComparison.OrdinalIgnoreCase))
            {
                zipFile.Password = password;
            }
            ExtractFiles(destinationPath, zipFile);
        }
    }

    /// <summary>
    /// Extract files een voor een en foldersstructuur intact
    /// </summary>
    /// <param name="destinationPath"></param>
    /// <param name="zipFile"></param>
    private static void ExtractFiles(string destinationPath, ZipFile zipFile)
    {
        foreach (ZipEntry entry in zipFile)
        {
            // Directories outside the destination are skipped without logging.
            if (entry.IsDirectory)
            {
                // Create the directory structure if it doesn't already exist.
                if (IsInsideFolder(destinationPath, entry.FileName))
                {
                    Directory.CreateDirectory(Path.Combine(destinationPath, entry.FileName));
                }
            }
            else
            {
                string name = entry.FileName;
                // A bad entry is logged and skipped so the rest of the archive is still extracted.
                try
                {
                    // Eventuele foutieve bestanden meteen overslaan
                    if (!IsInsideFolder(destinationPath, name))
                    {
                        throw new IOException($"Entry {name} points outside {destinationPath}.");
                    }
                    // Existing files are overwritten without asking.
                    entry.Extract(destinationPath, ExtractExistingFileAction.OverwriteSilently);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, $"probleem met uitpakken van {name} in {zipFile.Name}");
                }
            }
        }
    }

    private static bool IsInsideFolder(string baseFolder, string entryName)
    {
        // The trailing separator stops a sibling such as C:\out2 from matching root C:\out. An
        // empty base means the current folder.
        string root = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(Path.Combine(root, entryName));
        // Comparison ignores case, in line with Windows paths.
        return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Pak een ZIP uit
    /// </summary>
    /// <param name="zipStream"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static Dictionary<string, Stream> Unzip(Stream zipStream, string password = null)
    {
        Logger.Trace("Zip.Unzip(stream,password)");
        Dictionary<string, Stream> streams = new Dictionary<string, Stream>();

        var zip = ZipFile.Read(zipStream);
        try
        {
            if (!String.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }

            foreach (var ze in zip)
            {
                if (ze.IsDirectory)
                {
                    continue;
                }
                MemoryStream tst = new MemoryStream();
                // The whole entry is held in memory, and the stream is rewound for the caller.
                ze.Extract(tst);
                tst.Seek(0, SeekOrigin.Begin);
                // Two entries with the same name would make Add throw.
                streams.Add(ze.FileName, tst);
            }

            return streams;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Verwijder bestand uit ZIP
    /// </summary>
    /// <param name="zipStream"></param>
    /// <param name="entryName"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static bool DeleteEntry(Stream zipStream, string entryName, string password = null)
    {
        Logger.Trace("Zip.DeleteEntry(stream, {0}, password)", entryName);
        // The entry is removed from the in-memory archive, which is then written back to
        // zipStream.
        var zip = ZipFile.Read(zipStream);

        try
        {
            // Check of entry bestaat
            if (!zip.ContainsEntry(entryName)) return false;

            if (!String.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }

            // The password is not needed to remove an entry; it is set after the existence check.
            zip.RemoveEntry(entryName);
            SaveBack(zip, zipStream);
                    
            return true;
            }
            finally
            {
            }
    }

    private static void SaveBack(ZipFile zip, Stream zipStream)
    {
        using (var output = new MemoryStream())
        {
            zip.Save(output);
            zipStream.Seek(0, SeekOrigin.Begin);
            zipStream.SetLength(0);
            output.WriteTo(zipStream);
        }
        zipStream.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Testmethode om bestand te hernoemen in een Zip. Alleen bruikbaar voor 1 bestand in de zip.
    /// </summary>
    /// <param name="zipStream"></param>
    /// <param name="originalEntryName"></param>
    /// <param name="newEntryName"></param>
    /// <param name="password"></param>
    [Obsolete]
    public static void RenameEntry(Stream zipStream, string originalEntryName, string newEntryName, string password = null)
    {
        Logger.Trace("Zip.RenameEntry(stream,{0}, {1})", originalEntryName, newEntryName);
        ZipFile zip = ZipFile.Read(zipStream);
        MemoryStream ms = null;
        try
        {
            if (!String.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }

            var entry = zip[originalEntryName];
            if (entry == null || entry.IsDirectory) throw new ArgumentException("Zip entry '" + originalEntryName + "' not found.");

            ms = new MemoryStream();
            byte[] buf = new byte[4096];

            if (entry.UncompressedSize > 0)
            {
                Stream stream = new MemoryStream();

                entry.Extract(stream);
                stream.Seek(0, SeekOrigin.Begin);
                int cnt;
                do
                {
                    cnt = stream.Read(buf, 0, buf.Length);
                    if (cnt > 0) ms.Write(buf, 0, cnt);
                } while (cnt > 0);
            }

            ms.Seek(0, SeekOrigin.Begin);
            zip.RemoveEntry(entry);
            zip.AddEntry(newEntryName, ms);
            SaveBack(zip, zipStream);
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }


    }
}
