namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of the cylinders a key opens.
    /// </summary>
    public class KeyAccessesCylinderListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "KeyAccessesCylinderList_"; }
        }
    }
}
