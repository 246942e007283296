/*
 * Shows modal message dialogs and hands back the button the user chose. Every public method picks
 * a dialog type and a button set and funnels into Show. Show moves onto the UI thread when needed
 * and stores the dialog's input in the parameter manager under a fresh view ID. It then opens the
 * dialog view under that ID and reads the result parameter left under the same ID. The parameter,
 * view and language managers are fetched from the service locator on first use and cached after
 * that.
 */
namespace ElvoTor.Managers.MessageDialogs
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.MessageDialogs.DataModel;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Parameters;
    using ElvoTor.Managers.MessageDialogs.Types;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Types.Others;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Exceptions;
    using ElvoTor.Views.General;

    /// <summary>
    /// Shows the program's message dialogs and returns the button the user closed them with.
    /// </summary>
    public class MessageDialogManager : ManagerBase, IMessageDialogManager
    {
        #region Constants
        /// <summary>
        /// Prefix of each dialog's view ID. Show appends a new GUID, so two dialogs open at once
        /// never share the key their input and result parameters are stored under.
        /// </summary>
        private const string VIEW_ID = "MessageDialog_";

        /// <summary>
        /// Language key of the read-only notice. ShowReadOnlyMode looks it up on every call, so the
        /// current language is always used.
        /// </summary>
        private const string READONLY_MODE_TEXT = "MESSAGE_DIALOG_TEXT_READONLY_MODE";
        #endregion

        #region Private Fields
        private ILanguageManager languageManager;

        private IParameterManager parameterManager;

        private IViewManager viewManager;
        #endregion

        #region Protected Properties
        /// <summary>
        /// Resolved on first read and kept. If the locator returns null, the field stays null and
        /// the locator is asked again on the next read.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                return languageManager ?? (languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
            }
        }

        /// <summary>
        /// Cached in the same way as LanguageManager. Show uses it both before and after the
        /// dialog, so both steps reach the same instance.
        /// </summary>
        protected IParameterManager ParameterManager
        {
            get
            {
                return parameterManager ?? (parameterManager = ServiceLocator.Current.GetService<IParameterManager>());
            }
        }

        /// <summary>
        /// Cached in the same way as LanguageManager; only ShowDialog reads it.
        /// </summary>
        protected IViewManager ViewManager
        {
            get
            {
                return viewManager ?? (viewManager = ServiceLocator.Current.GetService<IViewManager>());
            }
        }
        #endregion

        #region Public Methods
        public MessageDialogButtonType ShowInformation(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        /// <summary>
        /// Returns Hidden when the user closes the dialog with the given hidden shortcut.
        /// </summary>
        public MessageDialogButtonType ShowInformation(string text, HiddenShortcut hiddenShortcut)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.OK), hiddenShortcut);
        }

        public MessageDialogButtonType ShowInformation_Cancel_OK(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK, MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowInformation_Cancel_Retry(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Retry, MessageDialogButtonType.Retry), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowInformation_No_Yes(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Yes, MessageDialogButtonType.Yes), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowInformation_Select(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.Select), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowInformation_Cancel_Select(string text)
        {
            return Show(MessageDialogType.Information, text, new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Select, MessageDialogButtonType.Select), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowQuestion_No_Yes(string text)
        {
            return Show(MessageDialogType.Question, text, new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Yes, MessageDialogButtonType.Yes), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowQuestion_Cancel_OK(string text)
        {
            return Show(MessageDialogType.Question, text, new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK, MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string text)
        {
            // The only set with three buttons. Callers must handle No, Cancel and Yes, plus Closed
            // when the dialog is shut without a button.
            return Show(MessageDialogType.Question, text, new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Cancel, MessageDialogButtonType.Yes, MessageDialogButtonType.Yes), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowWarning(string text)
        {
            return Show(MessageDialogType.Warning, text, new MessageDialogButtons(MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowError(string text)
        {
            return Show(MessageDialogType.Error, text, new MessageDialogButtons(MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        /// <summary>
        /// The program's own exceptions show their user text, any other its message.
        /// </summary>
        public MessageDialogButtonType ShowException(Exception exception)
        {
            // The as operator yields null rather than throwing for any other exception type, which
            // selects the Message branch below.
            CustomException customException = exception as CustomException;

            // The exception must not be null: a null argument fails when its Message is read.
            return ShowError(customException != null ? customException.ToUserText() : exception.Message);
        }

        public MessageDialogButtonType ShowDemo(string text)
        {
            return Show(MessageDialogType.Demo, text, new MessageDialogButtons(MessageDialogButtonType.OK), HiddenShortcut.None);
        }

        public MessageDialogButtonType ShowReadOnlyMode()
        {
            // The text is the translation of READONLY_MODE_TEXT, not something the caller
            // supplies.
            return Show(MessageDialogType.ReadOnlyMode, LanguageManager[READONLY_MODE_TEXT], new MessageDialogButtons(MessageDialogButtonType.OK), HiddenShortcut.None);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Opens the dialog view under the given view ID and returns once it is closed.
        /// </summary>
        protected virtual void ShowDialog(string viewID)
        {
            // Show reads the result immediately after this call, so an override must also return
            // only after the dialog has closed. An override changes only how the view is opened;
            // Show still stores the input and reads the result around it.
            ViewManager.ShowViewDialog<ViewMessageDialog>(viewID);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs on the UI thread; a dialog closed without a button gives Closed.
        /// </summary>
        private MessageDialogButtonType Show(MessageDialogType dialogType, string text, MessageDialogButtons buttons, HiddenShortcut hiddenShortcut)
        {
            // Without a running Application the dispatcher is null, and the dialog is shown on the
            // calling thread without any marshalling.
            Dispatcher dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;

            // From another thread, the call is re-entered synchronously on the UI thread through
            // Invoke, and the caller waits for the recursive call's button. On the UI thread
            // CheckAccess returns true, so the recursion stops after one level.
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() => Show(dialogType, text, buttons, hiddenShortcut));
            }

            // Gives "MessageDialog_" followed by a GUID in its default hyphenated form. The ID is
            // new on every call, which keeps the parameters of nested dialogs apart.
            string viewID = VIEW_ID + Guid.NewGuid().ToString();

            // Must be stored before ShowDialog, because that call does not return until the dialog
            // has closed.
            ParameterManager.AddParameter(new ShowMessageDialogParameter(viewID, dialogType, text, buttons, hiddenShortcut));

            ShowDialog(viewID);

            // Read under the same ID once the dialog has closed.
            MessageDialogResultParameter result = ParameterManager.GetParameter<MessageDialogResultParameter>(viewID);

            // A missing result parameter becomes Closed instead of a null dereference.
            return result == null ? MessageDialogButtonType.Closed : result.ResultButton;
        }
        #endregion
    }
}
