namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the overdue visitor list.
    /// </summary>
    public class OverdueVisitorListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "OverdueVisitorList_"; }
        }
    }
}
