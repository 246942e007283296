/*
 * Message carrying a view ID and two flags for a progress view; the constructor sets the
 * properties once, and they are read-only to everyone else.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
    /// <summary>
    /// Changes the progress bar mode of a progress view.
    /// </summary>
    public class ProgressViewChangeProgressBarVisibilityMessage : MessageBase
    {
        public ProgressViewChangeProgressBarVisibilityMessage(string viewID, bool progressBarVisible, bool useIndeterministicProgressBar)
        {
            // ViewID selects which progress view applies the change. Both flags are stored as
            // given and neither depends on the other.
            ViewID = viewID;
            ProgressBarVisible = progressBarVisible;
            UseIndeterministicProgressBar = useIndeterministicProgressBar;
        }

        public string ViewID { get; private set; }
        public bool ProgressBarVisible { get; private set; }
        public bool UseIndeterministicProgressBar { get; private set; }
    }
}
