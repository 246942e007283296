using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    /// <summary>
    /// Sent when the daylight saving time update setting has been changed.
    /// </summary>
    public class UpdateDSTChangedMessage : MessageBase
    {
        public UpdateDSTChangedMessage(bool updateDSTEnabled)
        {
            UpdateDSTEnabled = updateDSTEnabled;
        }

        public bool UpdateDSTEnabled { get; private set; }
    }
}
