/*
 * Holds three certificate texts as strings, each starting empty rather than null, so a result can
 * be read before anything is filled in.
 */
namespace ElvoTor.RemoteController.DataModel
{
    // Contains the certificates
    public class GetWallPDCertificatesResult
    {
        public GetWallPDCertificatesResult()
        {
                CAContent = "";
                CertContent = "";
                PrivateContent = "";
            }

        public string CAContent { get; set; }

        public string CertContent { get; set; }

        public string PrivateContent { get; set; }
    }
}
