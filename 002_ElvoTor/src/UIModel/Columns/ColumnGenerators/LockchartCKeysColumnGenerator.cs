namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the C-Keys of the lockchart.
    /// </summary>
    public class LockchartCKeysColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CKeys_"; }
        }
    }
}
