namespace ElvoTor.Managers.Messages.DataModel
{
    using ElvoTor.Managers.Notifications.Interfaces;

    /// <summary>
    /// Asks the main window to show a short notification text to the user.
    /// </summary>
    public class VisualNotificationMessage : MessageBase
    {
        public VisualNotificationMessage(string text) : this(text, EventLevel.Info)
        {
        }

        public VisualNotificationMessage(string text, EventLevel level)
        {
            Text = text;
            Level = level;
        }

        public string Text { get; private set; }

        public EventLevel Level { get; private set; }
    }
}
