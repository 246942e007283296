/*
 * Carries an AACode and MKS pair that identifies whose certificates to request; by default AACode
 * is zero and MKS is empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
    // Value pair given to identity an AA.
    public class GetWallPDCertificatesRequest
    {
        public GetWallPDCertificatesRequest()
        {
            AACode = 0;
            MKS = "";
        }

        /// <summary>
        /// Stores both values as given, with no checks.
        /// </summary>
        public GetWallPDCertificatesRequest(byte aaCode, string mks)
        {
            AACode = aaCode;
            MKS = mks;
        }

        public byte AACode { get; set; }

        public string MKS { get; set; }
    }
}
