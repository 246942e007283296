using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Key whose audit trail list is shown.
    /// </summary>
    public class KeyAuditTrailKeyParameter : ParameterBase
    {
        public KeyAuditTrailKeyParameter(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
