/*
 * Declares the mutable session state shared by the API: the serial port number and speed, the
 * authenticated company and MKS, the software's own FCode, group and UID, and the session keys,
 * Ksys and encryption method, with key material held as ProtectedBytes.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Communication settings and session of the CLIQ API
    /// </summary>
    public interface ICLIQAPISettings
    {
        int ComPort { get; set; }

        int ComSpeed { get; set; }

        CLIQAPIAACompany AACompany { get; set; }

        string AuthenticatedMKS { get; set; }

        CLIQAPIFCode SoftwareFCode { get; set; }

        int SoftwareGroup { get; set; }

        int SoftwareUID { get; set; }

        ProtectedBytes SessionKeyA2 { get; set; }

        ProtectedBytes SessionKeyA3 { get; set; }

        ProtectedBytes Ksys { get; set; }

        CLIQAPIEncryptionMethod EncryptionMethod { get; set; }
    }
}
