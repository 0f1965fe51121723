using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509.Store;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;

namespace _elmeVik
{
    /// <summary>
    /// Puts an invisible digital signature (detached CMS, SHA-256) into a PDF, with reason, location and contact.
    /// </summary>
    public class PdfSigner : IDigitalSigner
    {
        private readonly X509Certificate2 certificate;

        public string Reason { get; set; }
        public string Location { get; set; }
        public string ContactInfo { get; set; }

        public PdfSigner(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        public byte[] Sign(byte[] pdf)
        {
            Logger.Trace("PdfSigner.Sign()");
            using (var input = new MemoryStream(pdf))
            using (var output = new MemoryStream())
            {
                var document = PdfReader.Open(input, PdfDocumentOpenMode.Modify);
                DigitalSignatureHandler.ForDocument(document, this, new DigitalSignatureOptions { Reason = Reason, Location = Location, ContactInfo = ContactInfo });
                document.Save(output);
                return output.ToArray();
            }
        }

        public string CertificateName => certificate.GetNameInfo(X509NameType.SimpleName, false);

        /// <summary>
        /// Room for the signature: one made over a single byte, and some to spare.
        /// </summary>
        public Task<int> GetSignatureSizeAsync() => Task.FromResult(CreateSignature(new byte[1]).Length + 64);

        public Task<byte[]> GetSignatureAsync(Stream stream)
        {
            // Read by its Length: PDFsharp's ranged stream refuses the Seek of Stream.CopyTo and
            // reads nothing when asked for more than it holds.
            var data = new byte[stream.Length];
            var read = 0;
            int count;
            while (read < data.Length && (count = stream.Read(data, read, data.Length - read)) > 0)
                read += count;
            return Task.FromResult(CreateSignature(data));
        }

        private byte[] CreateSignature(byte[] data)
        {
            var signerCertificate = DotNetUtilities.FromX509Certificate(certificate);
            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(DotNetUtilities.GetKeyPair(certificate.PrivateKey).Private, signerCertificate, CmsSignedGenerator.DigestSha256);
            generator.AddCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new[] { signerCertificate })));
            return generator.Generate(new CmsProcessableByteArray(data), false).GetEncoded();
        }
    }
}
