using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Windows
{
    /// <summary>
    /// Result of a find in a document viewer: a text to show, empty when something was found.
    /// </summary>
    public class FindResultMessage : MessageBase
    {
        public FindResultMessage(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
