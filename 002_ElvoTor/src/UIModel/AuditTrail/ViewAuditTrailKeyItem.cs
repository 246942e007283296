namespace ElvoTor.UIModel.AuditTrail
{
    /// <summary>
    /// One row of the audit trail list of a key.
    /// </summary>
    public class ViewAuditTrailKeyItem : ViewAuditTrailItem
    {
    }
}
