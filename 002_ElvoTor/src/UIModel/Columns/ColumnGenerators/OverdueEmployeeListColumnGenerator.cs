namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the overdue employee list.
    /// </summary>
    public class OverdueEmployeeListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "OverdueEmployeeList_"; }
        }
    }
}
