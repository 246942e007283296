using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ElvoTor.Utils.Certificates
{
    /// <summary>
    /// Installs the certificates that the remote controller hands over.
    /// </summary>
    public static class CertificateUtils
    {
        /// <summary>
        /// Adds the CA certificate, given in base 64, to the trusted root store of the current
        /// user. False when the content is no certificate or the store refuses it.
        /// </summary>
        public static bool InstallCAInRootStore(string caContent)
        {
            try
            {
                X509Certificate2 caCertificate = new X509Certificate2(Convert.FromBase64String(caContent));
                using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(caCertificate);
                }

                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
