/*
 * Message that carries a text and three progress integers for one view, so a single message
 * updates both; every property is set once by the constructor.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
    /// <summary>
    /// Changes the text and the progress of a progress view.
    /// </summary>
    public class ProgressViewChangeTextAndProgressMessage : MessageBase
    {
        public ProgressViewChangeTextAndProgressMessage(string viewID, string newText, int startProgress, int endProgress, int currentProgress)
        {
            ViewID = viewID;
            NewText = newText;
            // Progress values are stored as given, without any range or order check.
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
        }

        public string ViewID { get; private set; }
        public string NewText { get; private set; }
        public int StartProgress { get; private set; }
        public int EndProgress { get; private set; }
        public int CurrentProgress { get; private set; }
    }
}
