namespace ElvoTor.UIModel.AuditTrail
{
    /// <summary>
    /// One row of the audit trail list of a cylinder.
    /// </summary>
    public class ViewAuditTrailCylinderItem : ViewAuditTrailItem
    {
    }
}
