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
    /// Context menu of the key line of the ShowContextMenuParameter: its card, or its deletion.
    /// Each command closes the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuKeyLine : ViewModelBase
    {
        #region Fields
        private KeyListItemKeyLineAdapter _element;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element as KeyListItemKeyLineAdapter;
            IKeyLineActions actions = ServiceLocator.Current.GetService<IKeyLineActions>();

            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(_element.UnderlyingKeyLine));
                actions.ShowCard();
            });
            DeleteCommand = Command(() => actions.DeleteKeyLine(_element));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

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
