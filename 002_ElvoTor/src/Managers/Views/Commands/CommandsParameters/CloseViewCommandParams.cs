namespace ElvoTor.Managers.Views.Commands.CommandsParameters
{
    /// <summary>
    /// View that CloseViewCommand closes, and the dialog result it closes with.
    /// </summary>
    public class CloseViewCommandParams
    {
        public CloseViewCommandParams(string viewID, bool dialogResult = false)
        {
            ViewID = viewID;
            DialogResult = dialogResult;
        }

        public string ViewID { get; private set; }

        public bool DialogResult { get; private set; }
    }
}
