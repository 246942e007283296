namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of the cylinders of a firmware upgrade session.
    /// </summary>
    public class FirmwareUpgradeSessionDetailListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "FirwareUpgradeSessionDetailList_"; }
        }
    }
}
