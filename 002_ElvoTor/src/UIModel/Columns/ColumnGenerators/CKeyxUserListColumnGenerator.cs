namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Columns of the list of C-Keys of a user.
    /// </summary>
    public class CKeyxUserListColumnGenerator : ColumnGeneratorBase
    {
        protected override string FieldPrefix
        {
            get { return "CKeysxUser_"; }
        }
    }
}
