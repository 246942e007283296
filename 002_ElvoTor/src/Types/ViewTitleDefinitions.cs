namespace ElvoTor.Types
{
    /// <summary>
    /// View titles of the cylinder actions.
    /// </summary>
    public static class ViewTitleDefinitions
    {
        public const string SelectCylinderSide = "ViewSelectCylinderSide";
        public const string AuditTrailSelectCylinderSide = "ViewSelectAuditTrailCylinderSide";
        public const string AuditTrailTitle = "ViewCylinderAuditTrailList";
    }
}
