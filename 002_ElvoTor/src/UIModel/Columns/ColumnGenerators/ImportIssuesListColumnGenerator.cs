namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the import issue list.
    /// </summary>
    public class ImportIssuesListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "ImportIssuesList_"; }
        }
    }
}
