using System;
using System.IO;
using System.Text;
using _priviVel;
using Xunit;

namespace Tests.priviVel
{
    /// <summary>
    /// FTP against the FTP server on 127.0.0.1 that tests/priviVel/ftp-start.sh starts
    /// (ZALVITOR_FTP_ADDRESS, ZALVITOR_FTP_USER, ZALVITOR_FTP_PASSWORD).
    /// </summary>
    public class FtpTests : IDisposable
    {
        private static readonly string Address = Environment.GetEnvironmentVariable("ZALVITOR_FTP_ADDRESS") ?? "127.0.0.1";
        private static readonly string User = Environment.GetEnvironmentVariable("ZALVITOR_FTP_USER") ?? "zalvitorftp";
        private static readonly string Password = Environment.GetEnvironmentVariable("ZALVITOR_FTP_PASSWORD") ?? "zalvitorftp";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "privivel-" + Guid.NewGuid().ToString("N"));
        private readonly string remoteFolder = "privivel-" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadFile_Sends2wkFileThatDownloadFileFetchesAndUnpacks()
        {
            using (var ftp = new FTP(Address, User, Password, null))
            {
                Assert.True(ftp.CreateDirectory(remoteFolder));

                Assert.True(ftp.UploadFile(0, Encoding.UTF8.GetBytes("regel 1"), $"{remoteFolder}/overzicht.txt", true));

                Assert.Equal(new[] { "overzicht.txt.2wk" }, ftp.DirectoryListing(remoteFolder));
                Assert.True(ftp.DownloadFile(0, $"{remoteFolder}/overzicht.txt.2wk", Path.Combine(folder, "overzicht.txt.2wk")));
                Assert.Equal("regel 1", File.ReadAllText(Path.Combine(folder, "overzicht.txt")));
                Assert.False(File.Exists(Path.Combine(folder, "overzicht.txt.2wk")));
                ftp.DeleteFile($"{remoteFolder}/overzicht.txt.2wk");
                // once the remote file is gone, nothing is downloaded
                Assert.False(ftp.DownloadFile(0, $"{remoteFolder}/overzicht.txt.2wk", Path.Combine(folder, "overzicht.txt.2wk")));
            }
        }
    }
}
