namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the hand-out list.
    /// </summary>
    public class HandOutColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "HandOut_"; }
        }
    }
}
