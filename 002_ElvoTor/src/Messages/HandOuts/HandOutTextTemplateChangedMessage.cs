using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    /// <summary>
    /// Sent when a hand-out text template has been changed.
    /// </summary>
    public class HandOutTextTemplateChangedMessage : MessageBase
    {
        public HandOutTextTemplateChangedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
