namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the keys of the lockchart.
    /// </summary>
    public class LockchartKeysColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "KeyList_"; }
        }
    }
}
