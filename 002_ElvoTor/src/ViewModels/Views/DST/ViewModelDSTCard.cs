/*
 * Edits an optional summer date and an optional winter date and hands both to the electronic key
 * actions' UpdateDST. Once that call returns, the card looks for an UpdateDSTResultParameter and
 * closes only when it reports success. Any other outcome keeps the card open with the dates as
 * entered, so the user can try again.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.DST;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.DST
{
    /// <summary>
    /// Card of the daylight saving time dates that the electronic key actions write to the key;
    /// it closes once their UpdateDSTResultParameter tells of success.
    /// </summary>
    public class ViewModelDSTCard : ViewModelBase
    {
        #region Fields
        private DateTime? _dstSummer;
        private DateTime? _dstWinter;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Update is enabled when either date is empty, or when the summer date is strictly
            // earlier than the winter date. Equal dates, or a summer date after the winter date,
            // disable it.
            UpdateCommand = new RelayCommand(OnUpdateCommand, parameter => DSTSummer == null || DSTWinter == null || DSTSummer < DSTWinter);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public DateTime? DSTSummer
        {
            get { return _dstSummer; }
            set { _dstSummer = value; Changed(nameof(DSTSummer)); }
        }

        public DateTime? DSTWinter
        {
            get { return _dstWinter; }
            set { _dstWinter = value; Changed(nameof(DSTWinter)); }
        }

        public ICommand UpdateCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnUpdateCommand(object parameter)
        {
            // Either date may be null here, because CanExecute allows empty values.
            ServiceLocator.Current.GetService<IElectronicKeyActions>().UpdateDST(DSTSummer, DSTWinter);

            // The result is read only after UpdateDST returns. If no result parameter exists, or
            // it reports failure, the view stays open.
            if (ParameterManager.ExistsParameter<UpdateDSTResultParameter>() && ParameterManager.GetParameter<UpdateDSTResultParameter>().Success)
            {
                ViewManager.CloseView(ViewID);
            }
        }
        #endregion
    }
}
