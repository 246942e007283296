/*
 * Drives a modal progress dialog. DeferredConstructor reads the ProgressViewSetupParameter, builds
 * the commands and subscribes to the progress messages. The view's Loaded command then starts the
 * action with Task.Run. Messages carrying another ViewID are ignored, so updates meant for a
 * different progress view leave this one unchanged. When the task ends, a continuation records the
 * exception on the setup parameter and asks IProgressViewActions to close the dialog. Dispose
 * removes the subscriptions. Cancelling only signals the shared CancellationTokenSource, so the
 * action has to watch its token to stop early.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Progress;
using ElvoTor.Parameters.Progress;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Modal progress dialog that runs the action given in ProgressViewSetupParameter on a worker
    /// thread, shows its text and progress from messages tagged with its ViewID and lets the user
    /// cancel it when allowed. The exception that ends the task, thrown or handed over through
    /// ThrowProgressException, is kept on that parameter for the caller of ShowProgressView.
    /// </summary>
    public class ViewModelProgress : ViewModelBase
    {
        #region Fields
        private string _title = "";
        private string _text = "";
        private string _stepText = "";
        private bool _allowCancel;
        private bool _progressBarVisible = true;
        private bool _indeterministicProgress;
        private int _startProgress;
        /// <summary>
        /// The defaults span 0 to 100 and stay in place when the setup parameter gives an empty or
        /// reversed range.
        /// </summary>
        private int _endProgress = 100;
        private int _currentProgress;
        private Action _taskToPerform;
        /// <summary>
        /// This is the token source held by the setup parameter, so Cancel here reaches every
        /// holder of its token.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// The parameter is kept so that the exception that ended the task can be written back onto
        /// the object the caller still holds.
        /// </summary>
        private ProgressViewSetupParameter _setupParameter;
        #endregion

        #region Splash Methods
        /// <summary>
        /// InitializeText throws when the setup parameter is missing, and it does so before any
        /// message subscription is made. A failed construction therefore leaves no subscriptions
        /// behind.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
            InitializeMessageSubscriptions();
        }

        /// <summary>
        /// Only the message subscriptions are released; a still-running action is neither cancelled
        /// nor awaited here.
        /// </summary>
        public override void Dispose()
        {
            DisposeMessageSubscriptions();
        }
        #endregion

        #region UI Binding Methods
        public string Title
        {
            get { return _title; }
            set { _title = value; Changed(nameof(Title)); }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed(nameof(Text)); }
        }

        public string StepText
        {
            get { return _stepText; }
            set { _stepText = value; Changed(nameof(StepText)); }
        }

        public bool AllowCancel
        {
            get { return _allowCancel; }
            set { _allowCancel = value; Changed(nameof(AllowCancel)); }
        }

        public bool ProgressBarVisible
        {
            get { return _progressBarVisible; }
            set { _progressBarVisible = value; Changed(nameof(ProgressBarVisible)); }
        }

        public bool IndeterministicProgress
        {
            get { return _indeterministicProgress; }
            set { _indeterministicProgress = value; Changed(nameof(IndeterministicProgress)); }
        }

        public int StartProgress
        {
            get { return _startProgress; }
            set { _startProgress = value; Changed(nameof(StartProgress)); }
        }

        public int EndProgress
        {
            get { return _endProgress; }
            set { _endProgress = value; Changed(nameof(EndProgress)); }
        }

        public int CurrentProgress
        {
            get { return _currentProgress; }
            set { _currentProgress = value; Changed(nameof(CurrentProgress)); }
        }

        public ICommand LoadedCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Private Methods

        #region Initializers
        private void InitializeText()
        {
            if (!ParameterManager.ExistsParameter<ProgressViewSetupParameter>())
            {
                // A progress view without its setup parameter has nothing to run, so construction
                // stops here.
                throw new Exception("PARAMETER_NOT_PRESENT");
            }

            var prog = ParameterManager.GetParameter<ProgressViewSetupParameter>();
            Title = prog.Title;
            Text = prog.Text;
            AllowCancel = prog.AllowCancel;
            IndeterministicProgress = prog.IndeterministicProgress;
            // The range is taken only when it is non-empty. For example, Start 0 and End 0 keep
            // the defaults 0 and 100 with Current 0, while Start 10, End 50 and Current 20 set all
            // three.
            if (prog.EndProgress > prog.StartProgress)
            {
                StartProgress = prog.StartProgress;
                EndProgress = prog.EndProgress;
                CurrentProgress = prog.CurrentProgress;
            }
            _taskToPerform = prog.TaskToPerform;
            _tokenSource = prog.TokenSource;
            _setupParameter = prog;
        }

        private void InitializeCommands()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
            // Cancel stays enabled only while AllowCancel is true. OnCancelCommand clears the
            // flag, so the user can cancel only once.
            CancelCommand = new RelayCommand(OnCancelCommand, parameter => AllowCancel);
        }

        private void InitializeSplashAttributes()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }
        #endregion

        #region Execute Methods
        private void OnLoadedCommand(object parameter)
        {
            // With no action, nothing is started and nothing here closes the dialog on its own.
            if (_taskToPerform != null)
            {
                // ContinueWith without options runs after success, fault or cancellation alike, on
                // a pool thread.
                Task.Run(_taskToPerform).ContinueWith(task =>
                {
                    // An exception already handed over through the exception message takes
                    // priority over the task's own. From the AggregateException only its first
                    // inner exception is kept, and a task that completed normally or was cancelled
                    // leaves null. Example: if the action posts an exception message and then
                    // throws, the posted exception is the one that stays.
                    _setupParameter.TaskException = _setupParameter.TaskException ?? task.Exception?.InnerException;
                    ServiceLocator.Current.GetService<IProgressViewActions>().CloseViewProgress(ViewID);
                });
            }
        }

        private void OnCancelCommand(object parameter)
        {
            // This only signals the token. The action keeps running until it observes the
            // cancellation, and the dialog then closes through the task continuation. With no
            // token source, the only effect is that the button is disabled.
            _tokenSource?.Cancel();
            AllowCancel = false;
        }
        #endregion

        #region Message Subscriptions
        private void InitializeMessageSubscriptions()
        {
            MessageManager.Subscribe<ProgressViewChangeTextMessage>(OnProgressViewChangeTextMessage);
            MessageManager.Subscribe<ProgressViewChangeTextAndProgressMessage>(OnProgressViewChangeTextAndProgressMessage);
            MessageManager.Subscribe<ProgressViewChangeProgressMessage>(OnProgressViewChangeProgressMessage);
            MessageManager.Subscribe<ProgressViewChangeProgressBarVisibilityMessage>(OnProgressViewChangeProgressBarVisibilityMessage);
            MessageManager.Subscribe<ProgressViewExceptionThrownMessage>(OnProgressViewExceptionThrownMessage, true);
        }

        private void DisposeMessageSubscriptions()
        {
            MessageManager.Unsubscribe<ProgressViewChangeTextMessage>(OnProgressViewChangeTextMessage);
            MessageManager.Unsubscribe<ProgressViewChangeTextAndProgressMessage>(OnProgressViewChangeTextAndProgressMessage);
            MessageManager.Unsubscribe<ProgressViewChangeProgressMessage>(OnProgressViewChangeProgressMessage);
            MessageManager.Unsubscribe<ProgressViewChangeProgressBarVisibilityMessage>(OnProgressViewChangeProgressBarVisibilityMessage);
            MessageManager.Unsubscribe<ProgressViewExceptionThrownMessage>(OnProgressViewExceptionThrownMessage);
        }

        private void OnProgressViewExceptionThrownMessage(ProgressViewExceptionThrownMessage message)
        {
            // The handed-over exception is recorded and the view closes at once, possibly before
            // the action has ended. The continuation later keeps this exception because of the ??
            // there.
            if (message.ViewID != ViewID) return;
            _setupParameter.TaskException = message.Exception;
            ViewManager.CloseView(message.ViewID);
        }

        private void OnProgressViewChangeTextMessage(ProgressViewChangeTextMessage message)
        {
            if (message.ViewID != ViewID) return;
            Text = message.NewText;
            // Step text is only ever set by this message; the combined text-and-progress message
            // leaves it unchanged.
            StepText = message.NewStepText;
        }

        private void OnProgressViewChangeTextAndProgressMessage(ProgressViewChangeTextAndProgressMessage message)
        {
            if (message.ViewID != ViewID) return;
            Text = message.NewText;
            SetProgress(message.StartProgress, message.EndProgress, message.CurrentProgress);
        }

        private void OnProgressViewChangeProgressMessage(ProgressViewChangeProgressMessage message)
        {
            if (message.ViewID != ViewID) return;
            SetProgress(message.StartProgress, message.EndProgress, message.CurrentProgress);
        }

        private void OnProgressViewChangeProgressBarVisibilityMessage(ProgressViewChangeProgressBarVisibilityMessage message)
        {
            if (message.ViewID != ViewID) return;
            ProgressBarVisible = message.ProgressBarVisible;
            IndeterministicProgress = message.UseIndeterministicProgressBar;
        }

        /// <summary>
        /// Values from messages are taken as given, without the start-below-end check that
        /// InitializeText applies.
        /// </summary>
        private void SetProgress(int startProgress, int endProgress, int currentProgress)
        {
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
        }
        #endregion

        #endregion
    }
}
