using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    /// <summary>
    /// Sent when a hand-out text template has been created.
    /// </summary>
    public class HandOutTextTemplateCreatedMessage : MessageBase
    {
        public HandOutTextTemplateCreatedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
