using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    /// <summary>
    /// Sent when a hand-in text template has been created.
    /// </summary>
    public class HandInTextTemplateCreatedMessage : MessageBase
    {
        public HandInTextTemplateCreatedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
