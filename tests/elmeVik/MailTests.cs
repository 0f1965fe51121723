using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using _elmeVik;
using _elmeVik.Mail;
using Limilabs.Mail;
using MailKit;
using MailKit.Search;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Xunit;

namespace Tests.elmeVik
{
    public class MailTests
    {
        private const string MixedEml =
            "From: Jan Jansen <jan@example.nl>\r\n" +
            "To: Bewind <bewind@example.nl>, Team: piet@example.nl, kees@example.nl;\r\n" +
            "Cc: cc@example.nl\r\n" +
            "Subject: Afschrift maart\r\n" +
            "Message-ID: <abc123@example.nl>\r\n" +
            "Date: Tue, 05 Mar 2024 10:15:00 +0100\r\n" +
            "X-Priority: 1\r\n" +
            "MIME-Version: 1.0\r\n" +
            "Content-Type: multipart/mixed; boundary=\"m\"\r\n" +
            "\r\n" +
            "--m\r\n" +
            "Content-Type: multipart/related; boundary=\"r\"\r\n" +
            "\r\n" +
            "--r\r\n" +
            "Content-Type: text/html; charset=utf-8\r\n" +
            "\r\n" +
            "<html><body>Zie bijlage <img src=\"cid:logo@x\"></body></html>\r\n" +
            "--r\r\n" +
            "Content-Type: image/png\r\n" +
            "Content-ID: <logo@x>\r\n" +
            "Content-Transfer-Encoding: base64\r\n" +
            "\r\n" +
            "iVBORw0KGgo=\r\n" +
            "--r--\r\n" +
            "--m\r\n" +
            "Content-Type: application/pdf; name=\"afschrift.pdf\"\r\n" +
            "Content-Disposition: attachment; filename=\"afschrift.pdf\"\r\n" +
            "Content-Transfer-Encoding: base64\r\n" +
            "\r\n" +
            "JVBERi0xLjQ=\r\n" +
            "--m--\r\n";

        [Fact]
        public void EmlIsParsedIntoItsParts()
        {
            var mail = InMail.ImportFromEml(Encoding.ASCII.GetBytes(MixedEml));

            Assert.Equal("Afschrift maart", mail.Subject);
            Assert.Equal("abc123@example.nl", mail.MessageId);
            Assert.Equal("jan@example.nl", mail.From.Single().Mail);
            Assert.Equal("Jan Jansen", mail.From.Single().Name);
            // The group in To is opened up into its members.
            Assert.Equal(new[] { "bewind@example.nl", "piet@example.nl", "kees@example.nl" }, mail.To.Select(p => p.Mail));
            Assert.Equal("cc@example.nl", mail.CC.Single().Mail);
            Assert.True(mail.IsHtml);
            Assert.Contains("Zie bijlage", mail.Body);
            Assert.Equal(1, mail.Priority);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 15, 0, DateTimeKind.Utc), mail.Date.ToUniversalTime());

            var attachment = mail.NonVisuals.Single();
            Assert.Equal("afschrift.pdf", attachment.FileName);
            Assert.Equal("application/pdf", attachment.MimeType);
            Assert.Equal("%PDF-1.4", Encoding.ASCII.GetString(attachment.Data));
            var image = mail.Visuals.Single();
            Assert.Equal("logo@x", image.ContentId);
            Assert.Equal(2, mail.Attachments.Count);
            Assert.Equal("afschrift maart", mail.Headers["subject"].ToLower());
        }

        [Fact]
        public void GroupInCcIsOpenedUp()
        {
            var eml = "From: a@example.nl\r\nTo: b@example.nl\r\nCc: Mentoren: m1@example.nl, m2@example.nl;\r\nSubject: x\r\n\r\ntekst\r\n";

            var mail = InMail.ImportFromEml(Encoding.ASCII.GetBytes(eml));

            Assert.Equal(new[] { "m1@example.nl", "m2@example.nl" }, mail.CC.Select(p => p.Mail));
        }

        [Fact]
        public void HtmlIsDecodedWithTheCharsetItDeclares()
        {
            // The MIME part says windows-1252, the HTML itself iso-8859-1: the HTML's charset wins and the
            // declaration becomes utf-8.
            var eml =
                "From: a@example.nl\r\nTo: b@example.nl\r\nSubject: x\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: text/html; charset=windows-1252\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n" +
                "<html><head><meta http-equiv=3D\"Content-Type\" content=3D\"text/html; charset=3Diso-8859-1\"></head>" +
                "<body>caf=E9</body></html>\r\n";

            var mail = InMail.ImportFromEml(Encoding.ASCII.GetBytes(eml));

            Assert.Contains("café", mail.Body);
            Assert.Contains("charset=utf-8", mail.Body);
            Assert.DoesNotContain("charset=iso-8859-1", mail.Body);
        }

        [Fact]
        public void PlainTextMailKeepsItsText()
        {
            var eml = "From: a@example.nl\r\nTo: b@example.nl\r\nSubject: x\r\n\r\nregel 1\r\nregel 2\r\n";

            var mail = InMail.ImportFromEml(Encoding.ASCII.GetBytes(eml));

            Assert.False(mail.IsHtml);
            Assert.Equal("regel 1\r\nregel 2\r\n", mail.Body);
            Assert.Empty(mail.Attachments);
        }

        [Fact]
        public void PgpMailIsDecryptedWithoutLeavingTheTextOnDisk()
        {
            var leftover = Path.Combine(Path.GetTempPath(), "output.eml");
            File.Delete(leftover);

            var mail = InMail.FromIMail(ExchangePgpMail(PgpEncrypt(InnerEml, false, false)), null, new ProviderMessageIdentifier(), PgpKeyFile());

            Assert.True(mail.IsPGPEncrypted);
            Assert.Equal("Geheim", mail.Subject);
            Assert.Contains("Saldo rekening", mail.Body);
            Assert.False(File.Exists(leftover));
        }

        [Fact]
        public void TamperedPgpMailIsNotTakenAsDecrypted()
        {
            var encrypted = PgpEncrypt(InnerEml, false, false);
            // In the body text, well before the integrity packet at the end.
            encrypted[encrypted.Length - 100] ^= 1;

            var mail = InMail.FromIMail(ExchangePgpMail(encrypted), null, new ProviderMessageIdentifier(), PgpKeyFile());

            Assert.Equal("Versleuteld", mail.Subject);
        }

        [Fact]
        public void CompressedPgpMailIsDecrypted()
        {
            var compressed = InMail.FromIMail(ExchangePgpMail(PgpEncrypt(InnerEml, false, true)), null, new ProviderMessageIdentifier(), PgpKeyFile());
            var signed = InMail.FromIMail(ExchangePgpMail(PgpEncrypt(InnerEml, true, true)), null, new ProviderMessageIdentifier(), PgpKeyFile());

            Assert.Equal("Geheim", compressed.Subject);
            Assert.Equal("Geheim", signed.Subject);
        }

        [Fact]
        public void DecryptAndVerifyReadsTheSecretKeyFromItsOwnStream()
        {
            var message = new MemoryStream(PgpEncrypt(InnerEml, true, true));

            var mail = InMail.DecryptAndVerify(message, new MemoryStream(PgpSecretKey.PublicKey.GetEncoded()),
                new MemoryStream(PgpSecretKey.GetEncoded()), "wachtwoord".ToCharArray());

            Assert.Equal("Geheim", mail.Subject);
        }

        private static readonly byte[] InnerEml = Encoding.ASCII.GetBytes(
            "From: a@example.nl\r\nTo: b@example.nl\r\nSubject: Geheim\r\n\r\n" +
            string.Concat(Enumerable.Repeat("Saldo rekening NL91 ABNA 0417 1643 00 is 1250,00 euro.\r\n", 6)));

        private static readonly Lazy<PgpSecretKey> PgpKey = new Lazy<PgpSecretKey>(() =>
        {
            var generator = GeneratorUtilities.GetKeyPairGenerator("RSA");
            generator.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(0x10001), new SecureRandom(), 2048, 12));
            var pair = new PgpKeyPair(PublicKeyAlgorithmTag.RsaGeneral, generator.GenerateKeyPair(), DateTime.UtcNow);
            return new PgpSecretKey(PgpSignature.DefaultCertification, pair, "kantoor@example.nl", SymmetricKeyAlgorithmTag.Aes256,
                "wachtwoord".ToCharArray(), true, null, null, new SecureRandom());
        });

        private static PgpSecretKey PgpSecretKey => PgpKey.Value;

        private static PGPKey PgpKeyFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".gpg");
            File.WriteAllBytes(file, PgpSecretKey.GetEncoded());
            return new PGPKey { FileName = file, Password = "wachtwoord" };
        }

        /// <summary>eml encrypted to the test key (with integrity packet), optionally signed and compressed, unarmoured.</summary>
        private static byte[] PgpEncrypt(byte[] eml, bool sign, bool compress)
        {
            var result = new MemoryStream();
            var encryptor = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
            encryptor.AddMethod(PgpSecretKey.PublicKey);
            using (var encrypted = encryptor.Open(result, new byte[4096]))
            {
                var compressor = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                var target = compress ? compressor.Open(encrypted) : encrypted;
                var signer = new PgpSignatureGenerator(PgpSecretKey.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
                if (sign)
                {
                    signer.InitSign(PgpSignature.BinaryDocument, PgpSecretKey.ExtractPrivateKey("wachtwoord".ToCharArray()));
                    signer.GenerateOnePassVersion(false).Encode(target);
                }
                using (var literal = new PgpLiteralDataGenerator().Open(target, PgpLiteralData.Binary, "mail.eml", eml.Length, DateTime.UtcNow))
                    literal.Write(eml, 0, eml.Length);
                if (sign)
                {
                    signer.Update(eml);
                    signer.Generate().Encode(target);
                }
                if (compress)
                    compressor.Close();
            }
            return result.ToArray();
        }

        /// <summary>A PGP/MIME mail as Exchange passes it on: multipart/mixed, the encrypted data as the third part.</summary>
        private static IMail ExchangePgpMail(byte[] encrypted)
        {
            var armoured = new MemoryStream();
            using (var armour = new ArmoredOutputStream(armoured))
                armour.Write(encrypted, 0, encrypted.Length);
            var eml =
                "From: a@example.nl\r\nTo: b@example.nl\r\nSubject: Versleuteld\r\nX-MS-Exchange-Organization-SCL: -1\r\n" +
                "MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"p\"\r\n\r\n" +
                "--p\r\nContent-Type: text/plain\r\n\r\n\r\n" +
                "--p\r\nContent-Type: application/pgp-encrypted\r\nContent-Disposition: attachment\r\n\r\nVersion: 1\r\n" +
                "--p\r\nContent-Type: application/octet-stream; name=\"encrypted.asc\"\r\nContent-Disposition: attachment; filename=\"encrypted.asc\"\r\n\r\n" +
                Encoding.ASCII.GetString(armoured.ToArray()) + "\r\n--p--\r\n";
            return new MailBuilder().CreateFromEml(Encoding.ASCII.GetBytes(eml));
        }

        [Fact]
        public void BuiltMessageIsSentOverSmtp()
        {
            // To the SMTP server that tests/ixsaZoMail/mail-start.sh starts on 127.0.0.1:25, which delivers
            // to the IMAP user's mailbox (the CC through an extension of that address).
            var user = Tests.ixsaZoMail.MailTests.ImapUser;
            var attachment = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            File.WriteAllText(attachment, "bijlage");
            var mail = new OutMail { Subject = "Betaaladvies", Body = "<p>Zie bijlage</p>", IsHtml = true, RequestReadCallback = true };
            mail.AddFromPerson("kantoor@example.nl", "Kantoor");
            mail.AddTo(user);
            mail.AddCC(user.Replace("@", "+mentor@"));
            mail.AddAttachment(attachment);
            mail.AddAttachment(Encoding.ASCII.GetBytes("a;b"), "lijst.csv", "text/csv");

            Assert.True(mail.SendMailToSMTP(new OutMail.Settings { Server = "127.0.0.1", Port = 25 }));

            var sent = InMail.ImportFromEml(Delivered(mail.MessageId));
            Assert.Equal("Betaaladvies", sent.Subject);
            Assert.Equal(mail.MessageId, sent.MessageId);
            Assert.Equal("Kantoor", sent.From.Single().Name);
            Assert.Equal(user, sent.To.Single().Mail);
            Assert.Equal(user.Replace("@", "+mentor@"), sent.CC.Single().Mail);
            Assert.Contains("<p>Zie bijlage</p>", sent.Body);
            Assert.Equal(new[] { "kantoor@example.nl" }, sent.ReadReceiptAddresses);
            Assert.Equal(new[] { Path.GetFileName(attachment), "lijst.csv" }, sent.NonVisuals.Select(a => a.FileName));
            Assert.Equal("text/csv", sent.NonVisuals[1].MimeType);
            Assert.Equal("a;b", Encoding.ASCII.GetString(sent.NonVisuals[1].Data));
        }

        [Fact]
        public void MailWithoutReceiverIsNotSent()
        {
            var mail = new OutMail { Subject = "x", Body = "y" };
            mail.AddFrom("kantoor@example.nl");

            // Checked before any connection is made: the server named here does not exist.
            Assert.Throws<ArgumentException>(() => mail.SendMailToSMTP(new OutMail.Settings { Server = "127.0.0.1", Port = 1 }));
        }

        [Fact]
        public void FailedConnectionLeavesNoProvider()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var connection = new InMailConnection(MailProtocol.IMAP, false, "127.0.0.1", port, "u", "p"))
            {
                Assert.NotNull(connection.LastError);
                Assert.Null(connection.GetMailFolders());
            }
        }

        /// <summary>The message with this Message-ID from the INBOX, once both its copies (To and CC) are there; they are removed.</summary>
        private static byte[] Delivered(string messageId)
        {
            using (var imap = Tests.ixsaZoMail.MailTests.Imap())
            using (var data = new MemoryStream())
            {
                imap.Inbox.Open(FolderAccess.ReadWrite);
                var found = imap.Inbox.Search(SearchQuery.HeaderContains("Message-ID", messageId));
                for (int i = 0; i < 40 && found.Count < 2; i++)
                {
                    Thread.Sleep(250);
                    imap.NoOp();
                    found = imap.Inbox.Search(SearchQuery.HeaderContains("Message-ID", messageId));
                }
                Assert.Equal(2, found.Count);
                imap.Inbox.GetMessage(found[0]).WriteTo(data);
                imap.Inbox.AddFlags(found, MessageFlags.Deleted, true);
                imap.Inbox.Expunge();
                return data.ToArray();
            }
        }
    }
}
