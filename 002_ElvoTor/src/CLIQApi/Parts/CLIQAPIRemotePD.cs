// Stand-in for the remote programming devices: their certificates and configuration are in the
// device maker's own format, which can't be had here. Certificates pass unchanged, the
// configuration and renewal parameters are empty and no USB trace file is written.
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPIRemotePD : CLIQAPIBase, ICLIQAPIRemotePD
    {
        public ProtectedBytes DecryptWallPDCertificate(int statusCode, ProtectedBytes certificate)
        {
            return certificate;
        }

        public string GenerateRemotePDConfigParameters(RemotePD remotePD, int platformId, string companyCACertificate, string remotePDPrivateCertificate, string remotePDCertificate)
        {
            return string.Empty;
        }

        public string GenerateRemotePDRenewalCertificateParameters(RemotePD remotePD, string remotePDCertificate, string companyCACertificate)
        {
            return string.Empty;
        }

        public bool GenerateRemotePDUSBTraceFile(RemotePD remotePD, string fileLocation)
        {
            return false;
        }
    }
}
