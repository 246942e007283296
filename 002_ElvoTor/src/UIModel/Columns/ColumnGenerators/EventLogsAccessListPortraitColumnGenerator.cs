namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the access change event list printed in portrait.
    /// </summary>
    public class EventLogsAccessListPortraitColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EventLogsAccessList_"; }
        }
    }
}
