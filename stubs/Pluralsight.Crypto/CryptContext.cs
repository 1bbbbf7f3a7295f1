// Stands in for Pluralsight.Crypto (a Win32 CryptoAPI wrapper, not served on NuGet): makes a
// self-signed certificate with its private key, here through Mono.Security.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mono.Security.X509;

namespace Pluralsight.Crypto
{
    public class SelfSignedCertProperties
    {
        public bool IsPrivateKeyExportable { get; set; }
        public int KeyBitLength { get; set; }
        public X500DistinguishedName Name { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
    }

    public class CryptContext : IDisposable
    {
        private bool open;

        /// <summary>
        /// Open only sets a flag here, where Pluralsight's acquires a CryptoAPI key container, so
        /// Dispose has nothing to release but the flag.
        /// </summary>
        public void Open() { open = true; }

        public X509Certificate2 CreateSelfSignedCertificate(SelfSignedCertProperties properties)
        {
            if (!open)
                throw new InvalidOperationException("CryptContext is not open");
            using (var key = new RSACryptoServiceProvider(properties.KeyBitLength))
            {
                string name = properties.Name.Name;
                var builder = new X509CertificateBuilder(3)
                {
                    SerialNumber = Guid.NewGuid().ToByteArray(),
                    IssuerName = name,
                    SubjectName = name,
                    NotBefore = properties.ValidFrom,
                    NotAfter = properties.ValidTo,
                    SubjectPublicKey = key,
                    Hash = "SHA256"
                };
                byte[] raw = builder.Sign(key);
                var p12 = new PKCS12();
                p12.Password = "";
                p12.AddCertificate(new Mono.Security.X509.X509Certificate(raw));
                p12.AddPkcs8ShroudedKeyBag(key);
                var flags = properties.IsPrivateKeyExportable ? X509KeyStorageFlags.Exportable : X509KeyStorageFlags.DefaultKeySet;
                return new X509Certificate2(p12.GetBytes(), "", flags);
            }
        }

        public void Dispose() { open = false; }
    }
}
