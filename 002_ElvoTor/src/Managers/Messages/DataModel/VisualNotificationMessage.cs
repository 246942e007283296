namespace ElvoTor.Managers.Messages.DataModel
{
    /// <summary>
    /// Asks the main window to show a short notification text to the user.
    /// </summary>
    public class VisualNotificationMessage : MessageBase
    {
        public VisualNotificationMessage(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
