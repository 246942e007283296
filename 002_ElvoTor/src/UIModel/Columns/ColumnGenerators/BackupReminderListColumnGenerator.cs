namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the backup reminder list.
    /// </summary>
    public class BackupReminderListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "BackupReminderList_"; }
        }
    }
}
