/*
 * Identifies a wall PD by AACode, MKS, FCode, Group and UID and carries its RenewalParameters
 * string; the codes are raw bytes here, not the enums used in WallPDStatus.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class WallPDCertificateRenewalConfirmation
    {
        public WallPDCertificateRenewalConfirmation()
        {
            AACode = 0;
            MKS = "";
            FCode = 0;
            Group = 0;
            UID = 0;
            RenewalParameters = "";
        }

        public byte AACode { get; set; }
        public string MKS { get; set; }
        public byte FCode { get; set; }
        public int Group { get; set; }
        public int UID { get; set; }
        public string RenewalParameters { get; set; }
    }
}
