namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the hand-out list of a person's event logs.
    /// </summary>
    public class EventLogsHandOutListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EventLogsHandOutList_"; }
        }
    }
}
