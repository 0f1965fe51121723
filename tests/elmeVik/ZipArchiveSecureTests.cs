using System.IO;
using System.Text;
using _elmeVik;
using Xunit;

namespace Tests.elmeVik
{
    public class ZipArchiveSecureTests
    {
        private static string NewArchivePath() => Path.Combine(Path.GetTempPath(), "elmeVik-" + Path.GetRandomFileName(), "dossier.2wk");

        [Fact]
        public void WrittenArchiveReadsBackWithItsPasswordAndName()
        {
            var archive = NewArchivePath();
            ZipArchiveSecure.WriteToFile(new MemoryStream(Encoding.UTF8.GetBytes("inhoud van de brief")), archive, Path.Combine("docs", "brief.pdf"), "geheim");

            using (var document = ZipArchiveSecure.ReadFromFile(archive, "geheim", out var fileName))
            {
                Assert.Equal("brief.pdf", fileName);
                Assert.Equal("inhoud van de brief", new StreamReader(document).ReadToEnd());
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var archive = NewArchivePath();
            ZipArchiveSecure.WriteToFile(new MemoryStream(Encoding.UTF8.GetBytes("inhoud")), archive, "brief.pdf", "geheim");

            Assert.Throws<Ionic.Zip.BadPasswordException>(() => ZipArchiveSecure.ReadAllBytes(archive, "fout"));
        }

        [Fact]
        public void AddedAttachmentSitsBesideTheDocument()
        {
            var archive = NewArchivePath();
            ZipArchiveSecure.WriteToFile(new MemoryStream(Encoding.UTF8.GetBytes("brief")), archive, "brief.pdf", "geheim");
            ZipArchiveSecure.AddToFile(new MemoryStream(Encoding.UTF8.GetBytes("bijlage")), archive, "Attachment/bon.txt", "geheim");

            Assert.Equal("brief.pdf", ZipArchiveSecure.GetOriginalFileName(archive));
            Assert.Equal(new[] { "bon.txt" }, ZipArchiveSecure.GetAttachmentNames(archive));
            Assert.Equal("bijlage", Encoding.UTF8.GetString(ZipArchiveSecure.RealAllAttachmentBytes(archive, "geheim", "bon.txt")));
            Assert.Equal("brief", Encoding.UTF8.GetString(ZipArchiveSecure.ReadAllBytes(archive, "geheim")));
        }

        [Fact]
        public void DeletedAttachmentIsGoneFromTheArchive()
        {
            var archive = NewArchivePath();
            ZipArchiveSecure.WriteToFile(new MemoryStream(Encoding.UTF8.GetBytes("brief")), archive, "brief.pdf", "geheim");
            ZipArchiveSecure.AddToFile(new MemoryStream(Encoding.UTF8.GetBytes("bijlage")), archive, "Attachment/bon.txt", "geheim");

            Assert.True(ZipArchiveSecure.DeleteAttachmentFromFile(archive, "geheim", "bon.txt"));

            Assert.Empty(ZipArchiveSecure.GetAttachmentNames(archive));
            Assert.Equal("brief", Encoding.UTF8.GetString(ZipArchiveSecure.ReadAllBytes(archive, "geheim")));
        }

        [Fact]
        public void ArchiveWithTwoRootEntriesHasNoOriginal()
        {
            var archive = new MemoryStream();
            Zip.ZipStreams(new System.Collections.Generic.Dictionary<string, Stream>
            {
                { "a.pdf", new MemoryStream(new byte[] { 1 }) },
                { "b.pdf", new MemoryStream(new byte[] { 2 }) }
            }, archive, "geheim");

            Assert.Throws<System.ArgumentException>(() => ZipArchiveSecure.GetOriginalFileName(archive));
        }
    }
}
