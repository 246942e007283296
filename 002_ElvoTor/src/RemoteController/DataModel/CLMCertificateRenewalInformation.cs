using System;

namespace ElvoTor.RemoteController.DataModel
{
    // Information about the CLM certificate
    public class CLMCertificateRenewalInformation
    {
        // Default constructor
        public CLMCertificateRenewalInformation()
        {
                // Strings start empty rather than null so a freshly built instance never carries
                // null text; DateTime.MinValue marks an expiration that has not been set.
                NewCLMCertificateFilename = "";
                NewCLMCertificateThumbprint = "";
                // DateTime.MinValue stands for "no expiration known yet", because this property is
                // a non-nullable DateTime.
                NewCLMCertificateExpiration = DateTime.MinValue;
                NewCLMCertificateContent = "";
            }

        // Filename the CLM must save the certificate with
        public string NewCLMCertificateFilename { get; set; }

        // Thumbprint of the CLM certificate
        public string NewCLMCertificateThumbprint { get; set; }

        // Expiration date of the CLM certificate
        public DateTime NewCLMCertificateExpiration { get; set; }

        // Content of the CLM certificate
        public string NewCLMCertificateContent { get; set; }
    }
}
