namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the overdue key list.
    /// </summary>
    public class OverdueKeyListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "OverdueKeyList_"; }
        }
    }
}
