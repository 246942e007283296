using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the key line of the ShowContextMenuParameter: its card, or its deletion.
    /// Each command closes the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuKeyLine : ViewModelContextMenu<KeyListItemKeyLineAdapter>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            IKeyLineActions actions = ServiceLocator.Current.GetService<IKeyLineActions>();

            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(Element.UnderlyingKeyLine));
                actions.ShowCard();
            });
            DeleteCommand = Command(() => actions.DeleteKeyLine(Element));
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion
    }
}
