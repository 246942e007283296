/*
 * Runs work under a progress view shown through the WPF dispatcher, and lets that work be updated,
 * cancelled and closed by view ID. Each show call creates a new CancellationTokenSource, stores it
 * in _tokenDictionary under the view ID, and passes it with the task in a
 * ProgressViewSetupParameter added to the parameter store. Cancelling takes two steps: ForceCancel
 * signals the source, and code then calls CancelIfNeeded or Cancel to turn that signal into an
 * OperationCanceledException. Text changes, progress-bar changes and errors are sent as messages
 * through MessageManager, each carrying the view ID.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Messages.Progress;
using ElvoTor.Parameters.Progress;
using ElvoTor.Views.General;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace ElvoTor.Actions
{
    public class ProgressViewActions : ActionsBase, IProgressViewActions
    {
        /// <summary>
        /// Holds one token source per view ID. A source is replaced when the same ID is shown again
        /// and removed in CloseViewProgress, and it is disposed in both cases.
        /// </summary>
        private Dictionary<string, CancellationTokenSource> _tokenDictionary = new Dictionary<string, CancellationTokenSource>();

        public ProgressViewActions() : 
            base()
        {
        }

        /// <summary>
        /// Dispatcher.Invoke runs the lambda on the UI thread and returns only after it finishes,
        /// including the ShowViewDialog call. This is why progressViewSetupParameter is already set
        /// when ThrowTaskException reads its TaskException.
        /// </summary>
        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform)
        {
            LogManager.LogTechnical("Show Progress View: " + viewID);

            ProgressViewSetupParameter progressViewSetupParameter = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var tokenSource = new CancellationTokenSource();
                AddOrUpdateCancellationToken(viewID, tokenSource);
                
                progressViewSetupParameter = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, tokenSource);
                ParameterManager.AddParameter(progressViewSetupParameter);
                var res = ViewManager.ShowViewDialog<ViewProgress>(viewID);
            });
            ThrowTaskException(progressViewSetupParameter);
        }
        
        /// <summary>
        /// Works like the first overload, but also passes indeterministicProgress to the setup
        /// parameter.
        /// </summary>
        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress)
        {
            LogManager.LogTechnical("Show Progress View: " + viewID);

            ProgressViewSetupParameter progressViewSetupParameter = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var tokenSource = new CancellationTokenSource();
                AddOrUpdateCancellationToken(viewID, tokenSource);

                progressViewSetupParameter = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, indeterministicProgress, tokenSource);
                ParameterManager.AddParameter(progressViewSetupParameter);
                var res = ViewManager.ShowViewDialog<ViewProgress>(viewID);
            });
            ThrowTaskException(progressViewSetupParameter);
        }

        /// <summary>
        /// Also passes startProgress, endProgress and currentProgress to the setup parameter; the
        /// show, wait and rethrow steps match the other overloads.
        /// </summary>
        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress)
        {
            LogManager.LogTechnical("Show Progress View: " + viewID);

            ProgressViewSetupParameter progressViewSetupParameter = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var tokenSource = new CancellationTokenSource();
                AddOrUpdateCancellationToken(viewID, tokenSource);

                progressViewSetupParameter = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, indeterministicProgress, startProgress, endProgress, currentProgress, tokenSource);
                ParameterManager.AddParameter(progressViewSetupParameter);
                var res = ViewManager.ShowViewDialog<ViewProgress>(viewID);
            });
            ThrowTaskException(progressViewSetupParameter);
        }

        /// <summary>
        /// In this variant cancel and indeterminate progress are both fixed to false. It opens
        /// ViewProgressCopyPaste with ShowView rather than ShowViewDialog, and no TaskException
        /// check follows, so task errors are not rethrown here.
        /// </summary>
        public void ShowProgressViewSimple(string viewID, string title, string text, Action taskToPerform)
        {
            LogManager.LogTechnical("Show Progress View: " + viewID);

            Application.Current.Dispatcher.Invoke(() =>
            {
                var tokenSource = new CancellationTokenSource();
                AddOrUpdateCancellationToken(viewID, tokenSource);

                ProgressViewSetupParameter progressViewSetupParameter = new ProgressViewSetupParameter(title, false, text, taskToPerform, false, tokenSource);
                ParameterManager.AddParameter(progressViewSetupParameter);

                // Any open view under the same ID is closed first, so the new view is shown only
                // after the old one is gone.
                if (ViewManager.ExistsView(viewID))
                {
                    ViewManager.CloseView(viewID);
                }

                var res = ViewManager.ShowView<ViewProgressCopyPaste>(viewID);
            });
        }

        public void CloseViewProgress(string viewID)
        {
            LogManager.LogTechnical("Close Progress View: " + viewID);

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The token source is removed and disposed only while the view still exists.
                // Closing an ID whose view is already gone leaves its source in _tokenDictionary
                // until the next show with that ID replaces it.
                if (ViewManager.ExistsView(viewID))
                {
                    ViewManager.CloseView(viewID);

                    if(_tokenDictionary.TryGetValue(viewID, out CancellationTokenSource oldToken))
                    {
                        var removed = _tokenDictionary.Remove(viewID);
                        oldToken?.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// An unknown view ID, including one that has already been closed, counts as not cancelled.
        /// </summary>
        public bool IsCancelRequested(string viewID)
        {
            if (_tokenDictionary.TryGetValue(viewID, out CancellationTokenSource tokenSource))
            {
                return tokenSource.IsCancellationRequested;
            }
            return false;
        }

        /// <summary>
        /// Does not signal cancellation itself. ThrowIfCancellationRequested throws
        /// OperationCanceledException only when ForceCancel has already been called for this view
        /// ID; otherwise the call has no effect.
        /// </summary>
        public void Cancel(string viewID)
        {
            LogManager.LogTechnical($"Cancelling CancellationTokenSource for: {viewID}");

            if (_tokenDictionary.TryGetValue(viewID, out CancellationTokenSource tokenSource))
            {
                tokenSource.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Only signals the source; nothing throws until code for this view ID calls Cancel or
        /// CancelIfNeeded, or checks IsCancelRequested.
        /// </summary>
        public void ForceCancel(string viewID)
        {
            LogManager.LogTechnical($"Request Force Cancel for: {viewID}");

            if (_tokenDictionary.TryGetValue(viewID, out CancellationTokenSource tokenSource))
            {
                tokenSource.Cancel();
            }
        }

        /// <summary>
        /// Throws through Cancel once cancellation has been requested, and returns quietly for an
        /// unknown ID or while no cancellation is requested.
        /// </summary>
        public void CancelIfNeeded(string viewID)
        {
            if (IsCancelRequested(viewID))
            {
                Cancel(viewID);
            }
        }

        /// <summary>
        /// Only logs and posts a ProgressViewExceptionThrownMessage; it does not throw on the
        /// calling thread.
        /// </summary>
        public void ThrowProgressException(string viewID, Exception exception)
        {
            LogManager.LogTechnical("Throw Progress Exception for: " + viewID);

            MessageManager.Process(new ProgressViewExceptionThrownMessage(viewID, exception));
        }

        public void SetProgressViewText(string viewID, string newText, string newStepText = "")
        {
            MessageManager.Process(new ProgressViewChangeTextMessage(viewID, newText, newStepText));
        }

        public void SetProgressViewBarMode(string viewID, bool progressBarVisible, bool useIndeterministicProgressBar)
        {
            MessageManager.Process(new ProgressViewChangeProgressBarVisibilityMessage(viewID, progressBarVisible, useIndeterministicProgressBar));

        }

        /// <summary>
        /// Sends the text and the progress values together in one message rather than as two
        /// separate updates.
        /// </summary>
        public void SetProgressViewTextAndProgressBarData(string viewID, string newText, int startProgress, int endProgress, int currentProgress)
        {
            MessageManager.Process(new ProgressViewChangeTextAndProgressMessage(viewID, newText, startProgress, endProgress, currentProgress));
        }
        public void SetProgressViewProgressBarData(string viewID, int startProgress, int endProgress, int currentProgress)
        {
            MessageManager.Process(new ProgressViewChangeProgressMessage(viewID, startProgress, endProgress, currentProgress));
        }

        /// <summary>
        /// Hands the exception that ended the dialog's task on to the caller, wrapped as the
        /// callers catch it; a task that ended normally leaves nothing to throw.
        /// </summary>
        private static void ThrowTaskException(ProgressViewSetupParameter progressViewSetupParameter)
        {
            if (progressViewSetupParameter.TaskException != null)
            {
                // TargetInvocationException keeps the task's exception as InnerException, so
                // callers find the original error there.
                throw new TargetInvocationException(progressViewSetupParameter.TaskException);
            }
        }

        /// <summary>
        /// Any source already held for viewId is removed and disposed before Add. This keeps Add
        /// from throwing on a duplicate key and leaves no earlier source undisposed.
        /// </summary>
        private void AddOrUpdateCancellationToken(string viewId, CancellationTokenSource tokenSource)
        {
            if (_tokenDictionary.TryGetValue(viewId, out CancellationTokenSource oldToken))
            {
                _tokenDictionary.Remove(viewId);
                oldToken?.Dispose();
            }
            _tokenDictionary.Add(viewId, tokenSource);
        }
    }
}
