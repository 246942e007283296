namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the firmware upgrade session list.
    /// </summary>
    public class FirmwareUpgradeSessionListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "FirwareUpgradeSessionList_"; }
        }
    }
}
