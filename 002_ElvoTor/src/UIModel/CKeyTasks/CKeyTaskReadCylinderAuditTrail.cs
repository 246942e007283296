using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Reads the last NumberAudits events of the audit trail of a cylinder.
    /// </summary>
    public class CKeyTaskReadCylinderAuditTrail : CKeyTaskBase
    {
        public CKeyTaskReadCylinderAuditTrail(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, int numberAudits)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            NumberAudits = numberAudits;
        }

        public int NumberAudits { get; private set; }
    }
}
