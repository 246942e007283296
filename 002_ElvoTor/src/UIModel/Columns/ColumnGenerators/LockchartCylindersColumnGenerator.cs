namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the cylinders of the lockchart.
    /// </summary>
    public class LockchartCylindersColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CylinderList_"; }
        }
    }
}
