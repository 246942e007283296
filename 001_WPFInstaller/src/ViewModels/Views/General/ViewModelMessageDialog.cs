/*
 * Backs a modal message dialog. On deferred construction it reads the type, text and buttons from
 * a ShowMessageDialogParameter registered under its ViewID and exposes them read-only for binding.
 * Pressing a dialog button or the close button stores a MessageDialogResultParameter under the
 * same ViewID and then closes the view, so the caller can read which button ended the dialog.
 */
namespace WPFInstaller.ViewModels.Views.General
{
    using System.Windows.Input;
    using WPFInstaller.Managers.MessageDialogs.DataModel;
    using WPFInstaller.Managers.MessageDialogs.Parameters;
    using WPFInstaller.Managers.MessageDialogs.Types;
    using WPFInstaller.Managers.Views;
    using WPFInstaller.Managers.Views.Commands;
    using WPFInstaller.Managers.Views.Commands.CommandsParameters;
    using WPFInstaller.Utils.Commands;
    using WPFInstaller.ViewModels.Bases;

    public class ViewModelMessageDialog : ViewModelBase
    {
        #region Private Fields
        private MessageDialogType dialogType;
        private string dialogText;
        private MessageDialogButtons dialogButtons;
        #endregion

        #region Constructors
        public ViewModelMessageDialog()
        {

        }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            ConstructParameters();
            ConstructProperties();
        }
        #endregion

        #region Public Properties
        public ICommand DialogResultCommand { get; set; }
        public MessageDialogType DialogType => dialogType;
        public string DialogText => dialogText;
        public MessageDialogButtons DialogButtons => dialogButtons;
        #endregion

        #region Private Methods
        /// <summary>
        /// The parameter is looked up by this view's ViewID; its values are stored in fields once
        /// and are not reassigned afterwards.
        /// </summary>
        private void ConstructParameters()
        {
            var param = ParameterManager.GetParameter<ShowMessageDialogParameter>(viewId: ViewID);
            this.dialogType = param.DialogType;
            this.dialogText = param.DialogText;
            this.dialogButtons = param.Buttons;
        }

        private void ConstructProperties()
        {
            this.CloseVisible = true;
        }

        private void InitializeCommands()
        {
            DialogResultCommand = new RelayCommand(DialogResult);
            CloseViewCommandParams = new CloseViewCommandParams(viewId: ViewID);
            CloseViewCommand = new RelayCommand(CloseView);
        }
        /// <summary>
        /// The command parameter is unboxed to MessageDialogButtonType, so each button must pass a
        /// value of that enum. The result is stored before the view closes.
        /// </summary>
        private void DialogResult(object obj)
        {
            ParameterManager.AddParameter(new MessageDialogResultParameter(viewId: ViewID, result: (MessageDialogButtonType)obj));
            ViewManager.CloseView(viewId: ViewID);
        }

        /// <summary>
        /// Closing through the window's close button records Closed, so the caller still receives a
        /// result.
        /// </summary>
        private void CloseView(object obj)
        {
            ParameterManager.AddParameter(new MessageDialogResultParameter(viewId: ViewID, result: MessageDialogButtonType.Closed));
            ViewManager.CloseView(viewId: ViewID);
        }
        #endregion
    }
}
