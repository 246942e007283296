using System;

namespace ElvoTor.RemoteController.DataModel
{
    // Information about the Controller certificate
    public class ControllerCertificateRenewalInformation
    {
        // Default constructor
        public ControllerCertificateRenewalInformation()
        {
                // Empty thumbprint and DateTime.MinValue expiration are the unset values; code
                // reading this should treat MinValue as "not provided".
                NewControllerCertificateThumbprint = "";
                NewControllerCertificateExpiration = DateTime.MinValue;
            }

        // Thumbprint of the Controller certificate
        public string NewControllerCertificateThumbprint { get; set; }

        // Expiration date of the Controller certificate
        public DateTime NewControllerCertificateExpiration { get; set; }
    }
}
