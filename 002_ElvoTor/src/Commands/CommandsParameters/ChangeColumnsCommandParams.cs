namespace ElvoTor.Commands.CommandsParameters
{
    using ElvoTor.UIModel.Columns;

    /// <summary>
    /// Parameter of the ChangeColumnsCommand: the columns of a list as the user left them.
    /// </summary>
    public class ChangeColumnsCommandParams
    {
        public ColumnsDataModel Columns { get; set; }
    }
}
