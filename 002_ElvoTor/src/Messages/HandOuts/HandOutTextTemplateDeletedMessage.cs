using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    /// <summary>
    /// Sent when a hand-out text template has been deleted.
    /// </summary>
    public class HandOutTextTemplateDeletedMessage : MessageBase
    {
        public HandOutTextTemplateDeletedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
