using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Audit trail state chosen for each cylinder side, with the notes given.
    /// </summary>
    public class SwitchAuditTrailParameter : ParameterBase
    {
        public SwitchAuditTrailParameter(bool enableAuditTrail, bool enableAuditTrailB, string notes)
        {
            EnableAuditTrail = enableAuditTrail;
            EnableAuditTrailB = enableAuditTrailB;
            Notes = notes;
        }

        public bool EnableAuditTrail { get; private set; }
        public bool EnableAuditTrailB { get; private set; }
        public string Notes { get; private set; }
    }
}
