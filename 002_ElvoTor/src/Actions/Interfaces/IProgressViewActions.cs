/*
 * Declares a progress view addressed by a string view ID: it is shown while an Action runs, then
 * updated, cancelled or closed through that same ID.
 */
namespace ElvoTor.Actions.Interfaces
{
    using System;

    /// <summary>
    /// Definition of the Progress view actions.
    /// </summary>
    public interface IProgressViewActions
    {
        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform);

        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress);

        /// <summary>
        /// The fullest overload also sets the bar: startProgress and endProgress bound it and
        /// currentProgress places it; the shorter overloads take none of these.
        /// </summary>
        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress);

        void CloseViewProgress(string viewID);

        bool IsCancelRequested(string viewID);

        void ForceCancel(string viewID);

        void CancelIfNeeded(string viewID);

        void ThrowProgressException(string viewID, Exception exception);

        /// <summary>
        /// newStepText defaults to an empty string, so a call that passes only newText sets an
        /// empty step text.
        /// </summary>
        void SetProgressViewText(string viewID, string newText, string newStepText = "");

        void SetProgressViewBarMode(string viewID, bool progressBarVisible, bool useIndeterministicProgressBar);

        void SetProgressViewTextAndProgressBarData(string viewID, string newText, int startProgress, int endProgress, int currentProgress);

        void SetProgressViewProgressBarData(string viewID, int startProgress, int endProgress, int currentProgress);
    }
}
