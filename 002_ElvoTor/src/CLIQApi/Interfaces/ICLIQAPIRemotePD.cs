using ElvoTor.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Configuration and certificates of the remote programming devices
    /// </summary>
    public interface ICLIQAPIRemotePD
    {
        /// <summary>
        /// Decrypts a certificate of a wall PD
        /// </summary>
        ProtectedBytes DecryptWallPDCertificate(int statusCode, ProtectedBytes certificate);

        /// <summary>
        /// Generates the parameters of the configuration of a remote PD
        /// </summary>
        string GenerateRemotePDConfigParameters(RemotePD remotePD, int platformId, string companyCACertificate, string remotePDPrivateCertificate, string remotePDCertificate);

        /// <summary>
        /// Generates the parameters of the renewal of the certificate of a remote PD
        /// </summary>
        string GenerateRemotePDRenewalCertificateParameters(RemotePD remotePD, string remotePDCertificate, string companyCACertificate);

        /// <summary>
        /// Generates the USB trace file of a remote PD
        /// </summary>
        bool GenerateRemotePDUSBTraceFile(RemotePD remotePD, string fileLocation);
    }
}
