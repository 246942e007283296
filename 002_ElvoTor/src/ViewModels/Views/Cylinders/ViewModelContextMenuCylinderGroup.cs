/*
 * Context menu for a cylinder group list item. The element is kept only when it is a
 * CylinderListItemCylinderGroupAdapter, and both entries are enabled only then. Unlike the
 * cylinder menu, the adapter itself, not an underlying entity, is passed to the card and to the
 * delete action.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Context menu of the cylinder group of the ShowContextMenuParameter: its card, or its
    /// deletion. Each command closes the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuCylinderGroup : ViewModelBase
    {
        #region Fields
        private CylinderListItemCylinderGroupAdapter _element;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Any other element type gives null here, which disables both commands.
            _element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element as CylinderListItemCylinderGroupAdapter;
            ICylinderGroupActions actions = ServiceLocator.Current.GetService<ICylinderGroupActions>();

            ShowCardCommand = new RelayCommand(parameter =>
            {
                // The menu is closed first. The parameter is then added before ShowCard, the same
                // order the other menus use.
                ViewManager.CloseView(ViewID);
                ParameterManager.AddParameter(new ShowCardParameter(_element));
                actions.ShowCard();
            }, parameter => _element != null);
            DeleteCommand = new RelayCommand(parameter =>
            {
                ViewManager.CloseView(ViewID);
                actions.DeleteCylinderGroup(_element);
            }, parameter => _element != null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion
    }
}
