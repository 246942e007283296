/*
 * Drives a progress dialog that runs one background action and lets that action update the dialog
 * through messages. Title, text and the action come from a ProgressViewSetupParameter, which must
 * exist when DeferredConstructor runs. The action starts when the view raises LoadedCommand.
 * Messages are matched on ViewID so several progress dialogs can share the message manager, and
 * Dispose removes the subscriptions made at setup.
 */
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Progress;
using ElvoTor.Parameters.Progress;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    public class ViewModelProgressCopyPaste : ViewModelBase
    {
        #region Fields

        private string _Title = "";
        private string _text = "";
        private string _progressText = "";
        /// <summary>
        /// Work supplied by the setup parameter; if it is null, LoadedCommand starts nothing.
        /// </summary>
        private Action _taskToPerform;
        private ICommand _loadedCommand;
        #endregion

        #region Constructors

        public ViewModelProgressCopyPaste()
        {

        }

        #endregion

        #region Splash Methods

        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
            InitializeMessageSubscriptions();
        }

        public override void Dispose()
        {
            DisposeMessageSubscriptions();
        }
        #endregion

        #region UI Binding Methods

        #region Title

        public string Title
        {
            get { return _Title; }
            set { _Title = value; Changed("Title"); }
        }

        #endregion

        #region Text

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed("Text"); }
        }

        #endregion

        #region ProgressText

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                // Equal values return early, so bindings are not notified when the same text is
                // set again.
                if (_progressText == value) return;
                _progressText = value;
                Changed("ProgressText");
            }
        }

        #endregion
        #region LoadedCommand
        public ICommand LoadedCommand { get => _loadedCommand; private set => _loadedCommand = value; }

        #endregion

        #endregion

        #region Private Methods

        #region Initializers

        private void InitializeText()
        {
            // Without the setup parameter the view has no work to run, so setup stops with a
            // PARAMETER_NOT_PRESENT exception.
            if (ParameterManager.ExistsParameter<ProgressViewSetupParameter>())
            {
                var prog = ParameterManager.GetParameter<ProgressViewSetupParameter>();
                Title = prog.Title;
                Text = prog.Text;
                _taskToPerform = prog.TaskToPerform;
            }
            else
            {
                throw new Exception("PARAMETER_NOT_PRESENT");
            }
        }

        private void InitializeCommands()
        {
            LoadedCommand = new RelayCommand(OnLoadedCommand);
        }

        private void InitializeSplashAttributes()
        {
            // The close parameters hold this view's ID so a close request targets this dialog.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }
        #endregion

        #region Execute Methods
        private void OnLoadedCommand(object parameter)
        {
            if (_taskToPerform != null)
            {
                // Task.Run runs the action on the thread pool and the task is not awaited, so the
                // handler returns at once. An exception inside the action is not observed here; it
                // reaches the dialog only if the action posts a
                // ProgressViewExceptionThrownMessage.
                Task aTask = Task.Run(_taskToPerform);
            }
        }

        #endregion

        #region Message Subscriptions

        private void InitializeMessageSubscriptions()
        {
            MessageManager.Subscribe<ProgressViewChangeTextMessage>(OnProgressViewChangeTextMessage);
            MessageManager.Subscribe<ProgressViewChangeTextAndProgressMessage>(OnProgressViewChangeTextAndProgressMessage);
            MessageManager.Subscribe<ProgressViewExceptionThrownMessage>(OnProgressViewExceptionThrownMessage, true);
        }

        private void DisposeMessageSubscriptions()
        {
            // Removes the same handler methods registered in InitializeMessageSubscriptions, one
            // for each message type.
            MessageManager.Unsubscribe<ProgressViewChangeTextMessage>(OnProgressViewChangeTextMessage);
            MessageManager.Unsubscribe<ProgressViewChangeTextAndProgressMessage>(OnProgressViewChangeTextAndProgressMessage);
            MessageManager.Unsubscribe<ProgressViewExceptionThrownMessage>(OnProgressViewExceptionThrownMessage);
        }

        private void OnProgressViewExceptionThrownMessage(ProgressViewExceptionThrownMessage message)
        {
            // Messages meant for another progress view are ignored.
            if (message.ViewID != ViewID) return;
            // The view is closed first, then the worker's exception is thrown again from this
            // handler, so it leaves through the message dispatch.
            ViewManager.CloseView(message.ViewID);
            throw message.Exception;
        }

        private void OnProgressViewChangeTextMessage(ProgressViewChangeTextMessage message)
        {
            // Same ViewID filter as the other handlers.
            if (message.ViewID != ViewID) return;
            Text = message.NewText;
        }

        private void OnProgressViewChangeTextAndProgressMessage(ProgressViewChangeTextAndProgressMessage message)
        {
            if (message.ViewID != ViewID) return;
            // Applies the new text in the same way as OnProgressViewChangeTextMessage.
            Text = message.NewText;

        }

        #endregion

        #endregion
    }
}
