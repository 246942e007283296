namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the audit trail list of a cylinder.
    /// </summary>
    public class CylinderAuditTrailListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CylinderAuditTrailList_"; }
        }
    }
}
