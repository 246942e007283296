using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    /// <summary>
    /// Sent when a hand-in text template has been deleted.
    /// </summary>
    public class HandInTextTemplateDeletedMessage : MessageBase
    {
        public HandInTextTemplateDeletedMessage(HandOutInTextTemplate handOutInTextTemplate)
        {
            HandOutInTextTemplate = handOutInTextTemplate;
        }

        public HandOutInTextTemplate HandOutInTextTemplate { get; private set; }
    }
}
