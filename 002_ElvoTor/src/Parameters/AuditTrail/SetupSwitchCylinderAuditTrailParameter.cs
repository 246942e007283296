using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Opens the switch audit trail card for the given cylinder.
    /// </summary>
    public class SetupSwitchCylinderAuditTrailParameter : ParameterBase
    {
        public SetupSwitchCylinderAuditTrailParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
