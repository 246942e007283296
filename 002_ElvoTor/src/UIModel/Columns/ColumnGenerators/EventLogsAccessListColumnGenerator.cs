namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the access change event list.
    /// </summary>
    public class EventLogsAccessListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EventLogsAccessList_"; }
        }
    }
}
