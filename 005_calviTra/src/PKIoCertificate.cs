using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace _calviTra
{
    /// <summary>
    /// The PKIoverheid certificate of an organisation, looked up in the personal certificate store
    /// of the current user and then of the machine by a text in its subject (the organisation's
    /// name or KvK number) and, when given, its number.
    /// </summary>
    public class PKIoCertificate
    {
        public string Name { get; }

        public string Number { get; }

        /// <summary>
        /// Null when no matching certificate is installed; the one that stays valid longest wins.
        /// </summary>
        public X509Certificate2 X509Certificate { get; }

        public PKIoCertificate(string name, string number = null)
        {
            Name = name;
            Number = number;
            X509Certificate = Find(StoreLocation.CurrentUser) ?? Find(StoreLocation.LocalMachine);
        }

        private X509Certificate2 Find(StoreLocation location)
        {
            var store = new X509Store(StoreName.My, location);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                return store.Certificates.Cast<X509Certificate2>()
                    .Where(c => c.Subject.IndexOf(Name, StringComparison.OrdinalIgnoreCase) >= 0
                        && (string.IsNullOrEmpty(Number) || c.Subject.Contains(Number) || string.Equals(c.SerialNumber, Number, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(c => c.NotAfter)
                    .FirstOrDefault();
            }
            catch (CryptographicException)
            {
                // The store does not exist for this location.
                return null;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The reasons the certificate can't be used; an empty list means it can.
        /// </summary>
        public List<string> Validate()
        {
            var result = new List<string>();
            if (X509Certificate == null)
            {
                result.Add($"certificaat {Name} {Number} niet gevonden".Replace("  ", " "));
                return result;
            }
            if (!X509Certificate.HasPrivateKey)
            {
                result.Add("certificaat heeft geen private key");
            }
            if (X509Certificate.NotBefore > DateTime.Now)
            {
                result.Add($"certificaat is geldig vanaf {X509Certificate.NotBefore:dd-MM-yyyy}");
            }
            if (X509Certificate.NotAfter < DateTime.Now)
            {
                result.Add($"certificaat is verlopen op {X509Certificate.NotAfter:dd-MM-yyyy}");
            }
            return result;
        }
    }
}
