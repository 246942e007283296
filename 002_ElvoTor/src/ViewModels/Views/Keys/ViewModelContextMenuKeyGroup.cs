/*
 * Builds the single command of the key group context menu. It hands the group behind the menu's
 * element to the card through a ShowCardParameter, then asks the key group actions to show that
 * card.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the key group of the ShowContextMenuParameter: its card.
    /// </summary>
    public class ViewModelContextMenuKeyGroup : ViewModelContextMenu<KeyListItemKeyGroupAdapter>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            IKeyGroupActions actions = ServiceLocator.Current.GetService<IKeyGroupActions>();

            // The parameter is added before ShowCard is called because the card view models read
            // ShowCardParameter in their DeferredConstructor, and ShowCard takes no argument.
            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(Element.UnderlyingKeyGroup));
                actions.ShowCard();
            });
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }
        #endregion
    }
}
