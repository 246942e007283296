namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the C-Key list.
    /// </summary>
    public class CKeyListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CKeys_"; }
        }
    }
}
