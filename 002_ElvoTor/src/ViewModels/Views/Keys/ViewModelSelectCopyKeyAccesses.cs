/*
 * Lets the user choose, before one key is copied onto another, whether the key's own accesses and
 * the cylinders' accesses are copied; both options start checked. The source and target keys come
 * from KeysToCopyParameter and are used only to show their names. Confirming stores both flags in
 * a CopyKeyAccessesSelectedParameter and closes the view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Asks, for the copy of a key given in KeysToCopyParameter, whether the accesses of the key
    /// and the accesses in the cylinders are copied; it leaves the choice in a
    /// CopyKeyAccessesSelectedParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelSelectCopyKeyAccesses : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Both stay null without a KeysToCopyParameter. The name properties then return null
        /// instead of throwing.
        /// </summary>
        private ElectronicKey _sourceKey;
        private ElectronicKey _targetKey;
        private bool _copyKey = true;
        private bool _copyCylinder = true;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<KeysToCopyParameter>())
            {
                var parameter = ParameterManager.GetParameter<KeysToCopyParameter>();
                _sourceKey = parameter.SourceKey;
                _targetKey = parameter.TargetKey;
            }

            // There is no can-execute check, so both flags false is a valid choice and is passed
            // on as it is.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public string SourceKeyName => _sourceKey?.Name;

        public string TargetKeyName => _targetKey?.Name;

        public bool CopyKey
        {
            get { return _copyKey; }
            set { _copyKey = value; Changed(nameof(CopyKey)); }
        }

        public bool CopyCylinder
        {
            get { return _copyCylinder; }
            set { _copyCylinder = value; Changed(nameof(CopyCylinder)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // Both flags are passed as they stand. For example, only CopyKey checked gives (true,
            // false).
            ParameterManager.AddParameter(new CopyKeyAccessesSelectedParameter(CopyKey, CopyCylinder));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
