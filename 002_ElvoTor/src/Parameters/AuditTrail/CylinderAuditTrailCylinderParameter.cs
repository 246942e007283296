using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Cylinder whose audit trail list is shown.
    /// </summary>
    public class CylinderAuditTrailCylinderParameter : ParameterBase
    {
        public CylinderAuditTrailCylinderParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
