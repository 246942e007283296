namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of the cylinders a broken or lost key opens.
    /// </summary>
    public class BrokenLostCylinderListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "BrokenLostCylinderList_"; }
        }
    }
}
