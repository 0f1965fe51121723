using System.IO;
using System.Security.Cryptography;
using System.Text;
using _elmeVik;
using Xunit;

namespace Tests.elmeVik
{
    public class EncryptionTests
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("zoutzout");

        [Fact]
        public void TextRoundTrip()
        {
            var encrypted = Encryption.Encrypt("rekening NL91 ABNA 0417 1643 00", "wachtwoord", Salt);

            Assert.NotEqual(Encoding.UTF8.GetBytes("rekening NL91 ABNA 0417 1643 00"), encrypted);
            Assert.Equal("rekening NL91 ABNA 0417 1643 00", Encryption.Decrypt(encrypted, "wachtwoord", Salt));
        }

        [Fact]
        public void StreamRoundTripLeavesTargetOpen()
        {
            var plain = new byte[10000];
            new System.Random(3).NextBytes(plain);
            var encrypted = new MemoryStream();
            var decrypted = new MemoryStream();

            Encryption.EncryptStream(new MemoryStream(plain), encrypted, "wachtwoord", Salt);
            encrypted.Seek(0, SeekOrigin.Begin);
            Encryption.DecryptStream(encrypted, decrypted, "wachtwoord", Salt);

            Assert.Equal(plain, decrypted.ToArray());
        }

        [Fact]
        public void WrongPasswordFails()
        {
            var encrypted = Encryption.Encrypt("geheim", "wachtwoord", Salt);

            Assert.ThrowsAny<CryptographicException>(() => Encryption.Decrypt(encrypted, "anders", Salt));
        }
    }
}
