/*
 * Message with a view ID, a main text and a step text, fixed by the constructor.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
    /// <summary>
    /// Changes the texts of a progress view.
    /// </summary>
    public class ProgressViewChangeTextMessage : MessageBase
    {
        public ProgressViewChangeTextMessage(string viewID, string newText, string newStepText)
        {
            ViewID = viewID;
            NewText = newText;
            NewStepText = newStepText;
        }

        public string ViewID { get; private set; }
        public string NewText { get; private set; }
        public string NewStepText { get; private set; }
    }
}
