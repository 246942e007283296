/*
 * Snapshot of a controller's state: whether it is alive, its lock state with the locking AA code
 * and MKS, three certificate-renewal flags and an IP address. It is a plain settable container
 * with no checks between fields.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerStatus
    {
        public ControllerStatus()
        {
            // A default instance reports not alive, unlocked and nothing renewed, with empty
            // strings.
            Alive = false;
            Locked = false;
            LockedAACode = 0;
            LockedMKS = "";
            ControllerCertificateRenewed = false;
            CLMCertificateRenewed = false;
            WallPDCertificatesRenewed = false;
            IPAddress = "";
        }

        /// <summary>
        /// Arguments are positional and five of them are bool, so swapping two of those flags still
        /// compiles.
        /// </summary>
        public ControllerStatus(bool alive, bool locked, byte lockedAACode, string lockedMKS, bool controllerCertificateRenewed, bool clmCertificateRenewed, bool wallPDCertificatesRenewed, string ipAddress)
        {
            Alive = alive;
            Locked = locked;
            LockedAACode = lockedAACode;
            LockedMKS = lockedMKS;
            ControllerCertificateRenewed = controllerCertificateRenewed;
            CLMCertificateRenewed = clmCertificateRenewed;
            WallPDCertificatesRenewed = wallPDCertificatesRenewed;
            IPAddress = ipAddress;
        }


        public bool Alive { get; set; }
        public bool Locked { get; set; }
        public byte LockedAACode { get; set; }
        public string LockedMKS { get; set; }
        public bool ControllerCertificateRenewed { get; set; }
        public bool CLMCertificateRenewed { get; set; }
        public bool WallPDCertificatesRenewed { get; set; }
        public string IPAddress { get; set; }

    }
}
