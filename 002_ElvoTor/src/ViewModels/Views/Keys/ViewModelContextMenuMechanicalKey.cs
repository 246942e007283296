using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the mechanical key of the ShowContextMenuParameter: its card, event logs and
    /// report, marking it broken or lost, its return to the system, or its deletion. Each command
    /// closes the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuMechanicalKey : ViewModelBase
    {
        #region Fields
        private KeyListItemMechanicalKeyAdapter _element;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element as KeyListItemMechanicalKeyAdapter;
            IMechanicalKeyActions actions = ServiceLocator.Current.GetService<IMechanicalKeyActions>();

            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(_element.UnderlyingMechanicalKey));
                actions.ShowCard();
            });
            ShowEventLogsCommand = Command(() => actions.ShowEventLogsCard(_element.UnderlyingMechanicalKey));
            ShowReportCommand = Command(() => actions.ShowMechanicalKeyAccessCylinderListReport(_element.UnderlyingMechanicalKey));
            MarkAsBrokenCommand = Command(() => actions.MarkKeyAsBroken(_element.UnderlyingMechanicalKey));
            MarkAsLostCommand = Command(() => actions.MarkKeyAsLost(_element.UnderlyingMechanicalKey));
            ReturnToSystemCommand = Command(() => actions.ReturnToSystem(_element.UnderlyingMechanicalKey));
            DeleteCommand = Command(() => actions.DeleteMechanicalKey(_element));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowReportCommand { get; private set; }

        public ICommand MarkAsBrokenCommand { get; private set; }

        public ICommand MarkAsLostCommand { get; private set; }

        public ICommand ReturnToSystemCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion

        #region Private Methods
        private ICommand Command(Action action)
        {
            return new RelayCommand(parameter =>
            {
                ViewManager.CloseView(ViewID);
                action();
            }, parameter => _element != null);
        }
        #endregion
    }
}
