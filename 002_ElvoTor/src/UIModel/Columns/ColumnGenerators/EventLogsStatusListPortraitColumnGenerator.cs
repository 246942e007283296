namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the status change event list printed in portrait.
    /// </summary>
    public class EventLogsStatusListPortraitColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "EventLogsStatusList_"; }
        }
    }
}
