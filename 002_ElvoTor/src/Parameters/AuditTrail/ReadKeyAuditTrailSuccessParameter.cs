using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    /// <summary>
    /// Left when the audit trail of a key has been read.
    /// </summary>
    public class ReadKeyAuditTrailSuccessParameter : ParameterBase
    {
        public ReadKeyAuditTrailSuccessParameter()
        {
        }
    }
}
