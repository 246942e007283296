namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the electronic key list.
    /// </summary>
    public class ElectronicKeyListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "ElectronicKeyList_"; }
        }
    }
}
