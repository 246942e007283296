namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the audit trail list of a key.
    /// </summary>
    public class KeyAuditTrailListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "KeyAuditTrailList_"; }
        }
    }
}
