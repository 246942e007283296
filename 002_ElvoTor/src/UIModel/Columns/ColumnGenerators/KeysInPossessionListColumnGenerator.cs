namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of the keys a person holds.
    /// </summary>
    public class KeysInPossessionListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "KeysInPossessionList_"; }
        }
    }
}
