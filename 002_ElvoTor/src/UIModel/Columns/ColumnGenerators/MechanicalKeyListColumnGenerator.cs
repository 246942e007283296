namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the mechanical key list.
    /// </summary>
    public class MechanicalKeyListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "MechanicalKeyList_"; }
        }
    }
}
