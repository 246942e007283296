/*
 * Holds the AA code and MKS reported for a controller's system lock.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerLockedBySystem
    {
        public ControllerLockedBySystem()
        {
            // The AA code is a raw byte here, not the CLIQAACode enum used in AvailableWallPD, so
            // converting between them needs a cast.
            LockedBySystemAACode = 0;
            LockedBySystemMKS = "";
        }

        public ControllerLockedBySystem(byte lockedBySystemAACode, string lockedBySystemMKS)
        {
            LockedBySystemAACode = lockedBySystemAACode;
            LockedBySystemMKS = lockedBySystemMKS;
        }


        public byte LockedBySystemAACode { get; set; }
        public string LockedBySystemMKS { get; set; }

    }
}
