using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace _elmeVik
{
    /// <summary>
    /// A certificate with its private key, found by subject name in the "My" store of the user, or else of the
    /// machine.
    /// </summary>
    public class Certificate
    {
        public X509Certificate2 X509Certificate { get; }

        public Certificate(string certificateName)
        {
            Logger.Trace("Certificate.Constructor({0})", certificateName);
            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                var store = new X509Store(StoreName.My, location);
                store.Open(OpenFlags.ReadOnly);
                try
                {
                    X509Certificate = store.Certificates.Find(X509FindType.FindBySubjectName, certificateName, false)
                        .Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
                }
                finally
                {
                    store.Close();
                }
                if (X509Certificate != null)
                    return;
            }
            throw new ArgumentException("Certificate '" + certificateName + "' not found.");
        }
    }
}
