namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of remote programming devices and controllers.
    /// </summary>
    public class RemoteListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "RemoteList_"; }
        }
    }
}
