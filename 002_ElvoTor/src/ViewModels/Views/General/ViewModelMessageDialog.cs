/*
 * Reads the text, type, buttons and hidden shortcut from the ShowMessageDialogParameter stored
 * under this view's ID, and exposes the first three for binding. Every way out of the dialog,
 * whether a button, the hidden shortcut or the window's close, goes through DialogResult. Because
 * of this, closing through these commands always leaves a MessageDialogResultParameter under the
 * view's ID.
 */
namespace ElvoTor.ViewModels.Views.General
{
    using System.Windows.Input;
    using ElvoTor.Managers.MessageDialogs.DataModel;
    using ElvoTor.Managers.MessageDialogs.Parameters;
    using ElvoTor.Managers.MessageDialogs.Types;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Types.Others;
    using ElvoTor.Utils.Commands;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// Message dialog. The chosen button is returned to the caller as a
    /// MessageDialogResultParameter stored under this view's ID.
    /// </summary>
    public class ViewModelMessageDialog : ViewModelBase
    {
        #region Private Fields
        private MessageDialogType dialogType;
        private string dialogText;
        private MessageDialogButtons dialogButtons;
        private HiddenShortcut hiddenShortcut;
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            // The commands are created before the parameter is read. The parameter has to exist
            // under this ViewID, because it is fetched without a check.
            InitializeCommands();
            ConstructParameters();
            CloseVisible = true;
        }
        #endregion

        #region Public Properties
        public ICommand DialogResultCommand { get; set; }
        public ICommand HiddenShortcutCommand { get; set; }
        public MessageDialogType DialogType => dialogType;
        public string DialogText => dialogText;
        public MessageDialogButtons DialogButtons => dialogButtons;
        #endregion

        #region Private Methods
        private void ConstructParameters()
        {
            var param = ParameterManager.GetParameter<ShowMessageDialogParameter>(ViewID);
            dialogType = param.DialogType;
            dialogText = param.DialogText;
            dialogButtons = param.Buttons;
            // The hidden shortcut is kept privately and is used only to enable
            // HiddenShortcutCommand.
            hiddenShortcut = param.HiddenShortcut;
        }

        private void InitializeCommands()
        {
            DialogResultCommand = new RelayCommand(DialogResult);
            // The hidden shortcut answers Hidden, and it is enabled only when the parameter sets a
            // shortcut other than None.
            HiddenShortcutCommand = new RelayCommand(obj => DialogResult(MessageDialogButtonType.Hidden), obj => hiddenShortcut != HiddenShortcut.None);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // Replaces CloseViewCommand so that closing the window records Closed as the result
            // instead of leaving none.
            CloseViewCommand = new RelayCommand(obj => DialogResult(MessageDialogButtonType.Closed));
        }

        /// <summary>
        /// obj must be a boxed MessageDialogButtonType. The result is stored before the view
        /// closes, so the caller reads it once the dialog is gone.
        /// </summary>
        private void DialogResult(object obj)
        {
            // Unboxing throws an InvalidCastException if obj is anything other than a boxed
            // MessageDialogButtonType. For example, a button bound with
            // MessageDialogButtonType.Hidden stores Hidden here.
            ParameterManager.AddParameter(new MessageDialogResultParameter(ViewID, (MessageDialogButtonType)obj));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
