/*
 * Describes one run of the progress view: its texts, whether cancel is offered, the action to run,
 * the bar's range and the CancellationTokenSource. TaskException is the one writable property and
 * carries the result back to the caller. The three constructors chain, each adding values to the
 * one before. Values an overload leaves out keep their defaults: IndeterministicProgress is false,
 * and StartProgress, EndProgress and CurrentProgress are 0.
 */
using System;
using System.Threading;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Progress
{
    /// <summary>
    /// Sets up the progress view: its texts, the task it runs, its progress bar and the token that
    /// cancels it.
    /// </summary>
    public class ProgressViewSetupParameter : ParameterBase
    {
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, CancellationTokenSource tokenSource)
        {
            Title = title;
            AllowCancel = allowCancel;
            Text = text;
            TaskToPerform = taskToPerform;
            TokenSource = tokenSource;
        }

        /// <summary>
        /// Chains to the five-argument constructor first, so the title, texts, action and token are
        /// set before IndeterministicProgress.
        /// </summary>
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, CancellationTokenSource tokenSource)
            : this(title, allowCancel, text, taskToPerform, tokenSource)
        {
            IndeterministicProgress = indeterministicProgress;
        }

        /// <summary>
        /// Stores the range exactly as given, with no check that CurrentProgress lies between
        /// StartProgress and EndProgress. For example, 0, 100 and 0 describe a bar running from 0
        /// to 100 that is currently at 0.
        /// </summary>
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress, CancellationTokenSource tokenSource)
            : this(title, allowCancel, text, taskToPerform, indeterministicProgress, tokenSource)
        {
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
        }

        public string Title { get; private set; }
        public bool AllowCancel { get; private set; }
        public string Text { get; private set; }
        public Action TaskToPerform { get; private set; }
        public bool IndeterministicProgress { get; private set; }
        public int StartProgress { get; private set; }
        public int EndProgress { get; private set; }
        public int CurrentProgress { get; private set; }
        /// <summary>
        /// This is the same source object the caller holds, so a cancel through either one reaches
        /// the same token.
        /// </summary>
        public CancellationTokenSource TokenSource { get; private set; }

        /// <summary>
        /// The exception that ended the task, set by the progress view before it closes.
        /// </summary>
        public Exception TaskException { get; set; }
    }
}
