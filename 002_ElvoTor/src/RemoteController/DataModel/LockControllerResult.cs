/*
 * Result of locking a controller: a CLM certificate filename, certificate and CA contents, and the
 * controller certificate thumbprint, all strings. All four start empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class LockControllerResult
    {
        public LockControllerResult()
        {
            CLMCertificateFilename = "";
            CertificateContent = "";
            CAContent = "";
            ControllerCertificateThumbprint = "";
        }

        public string CLMCertificateFilename { get; set; }
        public string CertificateContent { get; set; }
        public string CAContent { get; set; }
        public string ControllerCertificateThumbprint { get; set; }
    }
}
