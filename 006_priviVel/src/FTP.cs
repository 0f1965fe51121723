/*
 * Wraps one FluentFTP client for plain FTP transfers, reporting percentages through an optional
 * delegate keyed by a task id. The client is built once and connected per call. CreateDirectory,
 * DownloadFile and DirectoryListing connect only when needed and disconnect only if they opened
 * the connection, so a connection the caller already holds stays open. Downloads either fill a
 * memory stream or fetch one or more name-matched remote chunks to disk, joining chunks or
 * unpacking a single ".2wk" archive. Uploads send raw bytes, optionally packed into a
 * password-protected ".2wk" zip first, or a local file resumed onto the remote one.
 */
using _selraLio.Enums;
using _selraLio.Interfaces;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FluentFTP;
using FluentFTP.Exceptions;

namespace _priviVel
{
    public class FTP : IDisposable
    {
        /// <summary>
        /// Shared by UploadFile when packing ".2wk" archives and DownloadFile when unpacking them,
        /// so both sides must use the same value.
        /// </summary>
        public const string Ftp2wkPassword = "<zip-password>";

        /// <summary>
        /// May be null; every call site invokes it with ?.Invoke, passing the task id, a percentage
        /// and "downloading" or "uploading".
        /// </summary>
        private readonly InformProgressDelegate informProgress;
        public String Address { get; private set; }
        private NetworkCredential Credentials { get; set; }
        private FtpClient client;
        public FTP(string address, string user, string password, InformProgressDelegate informProgress)
        {
            _elmeVik.Logger.Trace("FTP.Constructor({0}, user,password)", address);
            if (!address.EndsWith("/"))
                address += "//";

            this.Address = address;
            this.Credentials = new NetworkCredential(user, password);
            this.informProgress = informProgress;
            // The constructor does not connect. EncryptionMode None means plain unencrypted FTP,
            // data goes over extended passive (EPSV) connections, downloads use binary mode, and
            // FluentFTP retries transfers up to 5 times.
            this.client = new FtpClient(address, user, password)
            {
                Config = new FtpConfig
                {
                    EncryptionMode = FtpEncryptionMode.None,
                    ConnectTimeout = 30000,                
                    DataConnectionConnectTimeout = 30000,  
                    DataConnectionReadTimeout = 300000,    
                    ReadTimeout = 300000,                  
                    NoopInterval = 60,                     
                    SocketKeepAlive = true,                
                    DownloadDataType = FtpDataType.Binary,
                    DataConnectionType = FtpDataConnectionType.EPSV,
                    RetryAttempts = 5
                }
            };
        }

    
        /// <summary>
        /// The true argument has FluentFTP create missing parent directories too. Any exception is
        /// logged and turned into false instead of propagating.
        /// </summary>
        public bool CreateDirectory(string path)
        {
            _elmeVik.Logger.Trace("FTP.CreateDirectory({0})", path);
            // Set when this call opened the connection, so the finally block closes only what it
            // opened.
            bool wasConnected = false;
            if (!client.IsConnected)
            {
                client.Connect();
                wasConnected = true;
            }
            try
            {
                client.CreateDirectory(path, true);
            }
            catch (Exception ex)
            {
                _elmeVik.Logger.Error(ex, "CreateDirectory failed: {0}", ex.Message);
                return false;
            }
            finally { if (wasConnected) client.Disconnect(); }
            return true;
        }
        /// <summary>
        /// Returns the whole file in memory, rewound to position 0, or null after logging any
        /// failure. An empty path throws before any connection is made.
        /// </summary>
        public MemoryStream DownloadFile(int taskId, string remotePath)
        {
            _elmeVik.Logger.Trace("FTP.DownloadFile({0})", remotePath);
            MemoryStream result = null;
            bool wasConnected = false;
            if (string.IsNullOrEmpty(remotePath))
                throw new ArgumentException("Remote path cannot be null or empty.", nameof(remotePath));
            if (!client.IsConnected)
            {
                client.Connect();
                wasConnected = true;
            }
            MemoryStream ms = new MemoryStream();
            try
            {
                // The 0 is the restart position, so the download always starts at the beginning of
                // the remote file.
                client.DownloadStream(ms, remotePath, 0,
                //progress for download
                (FtpProgress p) =>
                {
                    // p.Progress is a double percentage and Convert.ToInt32 rounds half to even,
                    // so 42.5 reports 42.
                    int progresPercent = Convert.ToInt32(p.Progress);
                    informProgress?.Invoke(taskId, ProgressBarType.Progress, progresPercent, "downloading");
                }
                );
                // Without the rewind a caller reading the stream would start at its end and get no
                // data.
                ms.Seek(0, SeekOrigin.Begin); // Reset position to the beginning
                result = ms;

            }
            catch (Exception ex)
            {
                _elmeVik.Logger.Error(ex, "Download failed: {0}", ex.Message);
                return null;
            }
            finally { if (wasConnected) client.Disconnect(); }
            return result;
        }



        /// <summary>
        /// Returns false without touching the network when the local file exists and overrideFile
        /// is false. Otherwise it lists the remote file's directory and downloads every file whose
        /// name contains the local base name. For local "C:\d\report.dat", "report.dat.001" and
        /// "report.dat.002" both match, and so would any other file containing "report".
        /// </summary>
        public bool DownloadFile(int taskId, string remotePath, string localFileName, bool overrideFile = false)
        {
            _elmeVik.Logger.Trace("FTP.DownloadFile({0},{1},{2})", remotePath, localFileName, overrideFile);
            if(File.Exists(localFileName) == true && overrideFile == false)
            {
                return false;
            }
            else
            {
                string path = string.Empty;
                // Backslash paths are checked first. Math.Max keeps a slash-free name from
                // failing, because Substring(0, 0) gives "" and the listing then covers the
                // current remote directory. For "a/b/c.bin" the path is "a/b".
                if (remotePath.LastIndexOf('\\') > -1)
                {
                    path = remotePath.Substring(0, remotePath.LastIndexOf('\\'));
                }
                else
                {
                    path = remotePath.Substring(0, Math.Max(0, remotePath.LastIndexOf('/')));
                }
                bool wasConnected = false;
                if (!client.IsConnected)
                {
                    client.Connect();
                    wasConnected = true;
                }
                var listing= client.GetListing(path);
                var filename = Path.GetFileNameWithoutExtension(localFileName);
                List<string> files = new List<string>();
                foreach (var file in listing)
                {
                    // string.Contains is an ordinal, case-sensitive match on the name only.
                    if (file.Type == FtpObjectType.File && file.Name.Contains(filename))
                    {
                        files.Add(file.FullName);
                    }
                }
                var totalChunks = files.Count();
                // When nothing matches, the connection is closed if this call opened it and false
                // is returned.
                if (totalChunks == 0)
                {
                    if (wasConnected) client.Disconnect();
                    return false;
                }
                var chunk = 0;
                // localFileName needs a directory part. Chunks are saved there under their remote
                // file names.
                string directoryName = Path.GetDirectoryName(localFileName);
                if(!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                foreach (string file in files)
                {
                    string localPath = Path.Combine(directoryName, Path.GetFileName(file));
                    if (File.Exists(directoryName) && !overrideFile)
                    {
                        chunk++;
                        continue;
                    }

                    FtpStatus status = client.DownloadFile(localPath, file, FtpLocalExists.Overwrite, FtpVerify.None,
                        //progress for download
                        (FtpProgress p) =>
                        {
                            // Each chunk fills an equal slice of 0–100. With 4 chunks, chunk index
                            // 2 at 50% gives 2*25 + 50/4 = 62.5, reported as 62.
                            int progresPercent = Convert.ToInt32(chunk * (100.0 / totalChunks) + p.Progress / totalChunks);
                            informProgress?.Invoke(taskId, ProgressBarType.Progress, progresPercent, "downloading");
                        }
                    );
                    chunk++;

                    // The first failed chunk ends the whole download with false. When a debugger
                    // is attached, execution breaks there first.
                    if (status != FtpStatus.Success)
                    {
                        _elmeVik.Logger.Error("Download failed: {0}", status);
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                    
                        return false;

                    }
                    else
                    {
                        // Unpacking happens only when exactly one remote file matched and it has a
                        // ".2wk" extension.
                        if (totalChunks == 1 && Path.GetExtension(localPath).Equals(".2wk", StringComparison.OrdinalIgnoreCase))
                        {
                            string localDirectoryName = Path.GetFullPath(directoryName);
                            using (var zip = new ZipFile(localPath) { Password = Ftp2wkPassword })
                            {
                                // A multi-entry archive goes into a subfolder named after it, so
                                // "C:\d\pack.2wk" with 3 entries extracts to "C:\d\pack". A single
                                // entry lands directly in the download directory.
                                if(zip.Count > 1)
                                {
                                    localDirectoryName= Path.Combine(localDirectoryName, Path.GetFileNameWithoutExtension(localPath));
                                    Directory.CreateDirectory(localDirectoryName);
                                }
                                zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                                // Every entry is checked before ExtractAll, so nothing is written
                                // if any entry would land outside the target folder.
                                EnsureEntriesWithin(zip, localDirectoryName);
                                zip.ExtractAll(localDirectoryName, ExtractExistingFileAction.OverwriteSilently);
                            }
                            // Only the extracted content remains after the archive is deleted.
                            File.Delete(localPath);
                        }
                    }
                }
                // The chunks are concatenated into localFileName in name order and stay on disk
                // afterwards. The ordering is a string sort, so ".10" sorts before ".9" and only
                // zero-padded suffixes keep numeric order.
                if (files.Count > 1)
                {
                    
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    // Merge the downloaded chunks into a single file
                    var chunkFiles = files.OrderBy(x => x)
                                          .Select(f => Path.Combine(directoryName, Path.GetFileName(f)))
                                          .ToArray();
                    JoinFiles(chunkFiles, localFileName);
                }
                Console.WriteLine("Download voltooid!");
                if (wasConnected) client.Disconnect();
                return true;
            }
        }

        /// <summary>
        /// Resolves each entry name against the root and throws IOException when the result is not
        /// inside it. With root "C:\d", the entry "../x.txt" resolves to "C:\x.txt" and is
        /// rejected. The appended separator stops "C:\data2" from passing as inside "C:\data", and
        /// the equality check still admits an entry that resolves to the root itself.
        /// </summary>
        private static void EnsureEntriesWithin(ZipFile zip, string baseDirectory)
        {
            string root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string rootWithSeparator = root + Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in zip)
            {
                string target = Path.GetFullPath(Path.Combine(rootWithSeparator, entry.FileName));
                if (!target.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(target, root, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Archive entry lies outside the target folder: " + entry.FileName);
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing output file. Chunks are appended in array order,
        /// and a missing chunk makes FileMode.Open throw.
        /// </summary>
        private void JoinFiles(string[] chunkFiles, string outputFile)
        {
            using (var output = new FileStream(outputFile, FileMode.Create))
            {
                foreach (var chunkPath in chunkFiles)
                {
                    using (var chunkStream = new FileStream(chunkPath, FileMode.Open))
                    {
                        chunkStream.CopyTo(output);
                        Console.WriteLine("📦 Toegevoegd: " + Path.GetFileName(chunkPath));
                    }
                }

                Console.WriteLine("🎉 Samengevoegd bestand geschreven naar: " + outputFile);
            }
        }

        /// <summary>
        /// Returns false without connecting when remotePath is empty. The client is connected
        /// unconditionally, and an existing remote file is overwritten.
        /// </summary>
        public bool UploadFile(int taskId, byte[] data, string remotePath, bool Create2wk = false)
        {
            bool result = false;
            if (String.IsNullOrEmpty(remotePath) == false)
            {
                if (Create2wk)
                {
                    using(MemoryStream zippedBytesStream = new MemoryStream())
                    {
                        // The entry name is taken before ".2wk" is appended, so "out/report.xml"
                        // is uploaded as "out/report.xml.2wk" containing the entry "report.xml".
                        string fileName = Path.GetFileName(remotePath);
                        if(remotePath.EndsWith(".2wk", StringComparison.OrdinalIgnoreCase)==false)
                        {
                            remotePath = remotePath + ".2wk";
                        }
                        using (ZipFile zip = new ZipFile() { Password = Ftp2wkPassword })
                        {
                            zip.AddEntry(fileName, data); // Add entry by name and content
                            zip.Save(zippedBytesStream);
                        }
                        // Read only after Save has written the whole archive, and this replaces
                        // the raw bytes that get uploaded.
                        data = zippedBytesStream.ToArray();   

                    }
                }
                client.Connect();
                FtpStatus result2= client.UploadBytes(data, remotePath, FtpRemoteExists.Overwrite, false,
                    //progress for upload
                   (FtpProgress p) => {
                        Console.WriteLine(String.Format("Upload voortgang: {0}%", p.Progress));
                        informProgress?.Invoke(taskId, ProgressBarType.Progress, Convert.ToInt32(p.Progress), "uploading");
                    }
                   );

                result = result2 == FtpStatus.Success;
            }


            return result;
        }
        /// <summary>
        /// FtpRemoteExists.Resume continues onto an existing partial remote file instead of
        /// replacing it. Progress is scaled as chunk*(100/totalChunks) + p/totalChunks, so chunk 1
        /// of 4 at 40% reports 25 + 10 = 35.
        /// </summary>
        public bool UploadFile(int taskId, string localPath, string remotePath, int chunk = 1, int totalChunks = 1)
        {
            bool result = false;
            _elmeVik.Logger.Trace("FTP.UploadFile({0},{1})", localPath,remotePath);
            client.Connect();
            FtpStatus status;
            try
            {
                status = client.UploadFile(localPath, remotePath, FtpRemoteExists.Resume, false, FtpVerify.None,
                //progress for upload
                    (FtpProgress p) =>
                    {
                        Console.WriteLine(String.Format("Upload voortgang: {0} -> {1}%", chunk, p.Progress));
                        informProgress?.Invoke(taskId, ProgressBarType.Progress, Convert.ToInt32(chunk * (100.0 / totalChunks) + p.Progress / totalChunks), "uploading");
                    }
                    );
                client.Disconnect();
            }
            catch (Exception e)
            {
                // After a 2-second pause, the remote file is deleted while the session is still
                // authenticated, so a later resume does not continue from a broken partial upload.
                _elmeVik.Logger.Warn("Upload failed: {2} {1} {0}", e.Message, chunk,remotePath);
                System.Threading.Thread.Sleep(2000);
                if(client.IsConnected == true && client.IsAuthenticated)
                {
                    client.DeleteFile(remotePath);
                }                
                client.Disconnect();
                return false;
            }
            chunk++;
            if (status == FtpStatus.Success)
            {
                result = true;
            }
            else
            {
                _elmeVik.Logger.Error("Upload failed: {0}", status);
                return false;
            }
            client.Disconnect();
            return result;
        }
        /// <summary>
        /// Takes a comma-separated list of paths and turns backslashes into forward slashes.
        /// Command errors never stop the loop, and code 550 (file unavailable) is not even logged.
        /// The method returns true whenever no other exception escapes.
        /// </summary>
        public bool DeleteFile(string file)
        {
            string[] files = file.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            client.Connect();
            foreach (var f in files)
            {
                try
                {
                    client.DeleteFile(f.Replace('\\', '/'));
                }
                catch (FtpCommandException fce)
                {
                    if(fce.CompletionCode!="550")
                    _elmeVik.Logger.Error(fce, "Ftp Error while deleting file");

                    continue;
                }
            }
            client.Disconnect();
            return true;
        }

        /// <summary>
        /// Returns bare entry names, not full paths, using the same connect-only-if-needed pattern.
        /// </summary>
        public List<string> DirectoryListing(string folder)
        {
            List<string> result = new List<string>();
            bool wasConnected = false;
            if (!client.IsConnected)
            {
                client.Connect();
                wasConnected = true;
            }
            var items = client.GetListing(folder);

            result = items.Select(x => x.Name).ToList();
            if (wasConnected) client.Disconnect();
            return result;
        }
        /// <summary>
        /// The null-conditional call makes Dispose harmless when the client is null.
        /// </summary>
        public void Dispose()
        {
            client?.Dispose();
        }
    }
}
