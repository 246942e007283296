/*
 * A task that carries the C options bytes to write to the target cylinder.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Writes the C options of a cylinder.
    /// </summary>
    public class CKeyTaskSyncCOptions : CKeyTaskBase
    {
        public CKeyTaskSyncCOptions(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cylinderCOptions)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            // Keeps the array reference it is given without copying it, so later changes the
            // caller makes to that array show through CylinderCOptions.
            CylinderCOptions = cylinderCOptions;
        }

        public byte[] CylinderCOptions { get; private set; }
    }
}
