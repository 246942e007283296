namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the cylinder group list.
    /// </summary>
    public class CylinderGroupListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CylinderGroupList_"; }
        }
    }
}
