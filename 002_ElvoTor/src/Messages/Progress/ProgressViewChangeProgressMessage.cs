/*
 * Message with a view ID and three progress integers, set once by the constructor and read-only
 * afterwards.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
    /// <summary>
    /// Changes the progress of a progress view.
    /// </summary>
    public class ProgressViewChangeProgressMessage : MessageBase
    {
        public ProgressViewChangeProgressMessage(string viewID, int startProgress, int endProgress, int currentProgress)
        {
            ViewID = viewID;
            // The three values are stored as passed, with no check that CurrentProgress lies
            // between StartProgress and EndProgress.
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
        }

        public string ViewID { get; private set; }
        public int StartProgress { get; private set; }
        public int EndProgress { get; private set; }
        public int CurrentProgress { get; private set; }
    }
}
