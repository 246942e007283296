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
    /// Context menu of the key group of the ShowContextMenuParameter: its card. Each command closes
    /// the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuKeyGroup : ViewModelBase
    {
        #region Fields
        private KeyListItemKeyGroupAdapter _element;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element as KeyListItemKeyGroupAdapter;
            IKeyGroupActions actions = ServiceLocator.Current.GetService<IKeyGroupActions>();

            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(_element.UnderlyingKeyGroup));
                actions.ShowCard();
            });
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }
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
