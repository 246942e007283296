namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the status change event list.
    /// </summary>
    public class EventLogsStatusListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EventLogsStatusList_"; }
        }
    }
}
