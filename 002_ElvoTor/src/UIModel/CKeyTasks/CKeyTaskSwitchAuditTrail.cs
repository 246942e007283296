using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Writes the C options of a cylinder that switch its audit trail on or off.
    /// </summary>
    public class CKeyTaskSwitchAuditTrail : CKeyTaskBase
    {
        public CKeyTaskSwitchAuditTrail(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cylinderCOptions)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            CylinderCOptions = cylinderCOptions;
        }

        public byte[] CylinderCOptions { get; private set; }
    }
}
