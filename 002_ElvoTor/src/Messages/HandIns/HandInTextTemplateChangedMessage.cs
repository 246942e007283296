using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    /// <summary>
    /// Sent when a hand-in text template has been changed.
    /// </summary>
    public class HandInTextTemplateChangedMessage : MessageBase
    {
        public HandInTextTemplateChangedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
