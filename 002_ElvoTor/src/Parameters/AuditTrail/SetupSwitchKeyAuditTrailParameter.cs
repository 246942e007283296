using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Opens the switch audit trail card for the given key.
    /// </summary>
    public class SetupSwitchKeyAuditTrailParameter : ParameterBase
    {
        public SetupSwitchKeyAuditTrailParameter(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
