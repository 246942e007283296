namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the dynamic key job list.
    /// </summary>
    public class JobListDynamicKeysColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "JobKeyList_"; }
        }
    }
}
