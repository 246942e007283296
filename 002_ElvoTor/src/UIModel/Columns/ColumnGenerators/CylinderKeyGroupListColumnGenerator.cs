namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of the key groups of a cylinder.
    /// </summary>
    public class CylinderKeyGroupListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CylinderKeyGroupList_"; }
        }
    }
}
