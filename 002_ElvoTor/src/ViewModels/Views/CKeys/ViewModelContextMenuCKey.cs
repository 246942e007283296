/*
 * Builds the C-Key context menu's commands on top of ViewModelContextMenu, using its Element and
 * its Command helper. Each command calls the C-Key actions service, which is fetched once here and
 * captured by the lambdas.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Keys;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// Context menu of the C-Key of the ShowContextMenuParameter: its card, the C-Keys' lockchart,
    /// marking it broken or lost, or its return to the system.
    /// </summary>
    public class ViewModelContextMenuCKey : ViewModelContextMenu<CKey>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The lambdas below read Element only when a command runs, not when it is built.
            base.DeferredConstructor();
            ICKeyActions actions = ServiceLocator.Current.GetService<ICKeyActions>();

            ShowCardCommand = Command(() =>
            {
                // The C-Key card reads its element from a ShowCardParameter, so the parameter is
                // added before ShowCard is called.
                ParameterManager.AddParameter(new ShowCardParameter(Element));
                actions.ShowCard();
            });
            // The lockchart entry takes no element; the action's method is passed as it is.
            ShowLockchartCommand = Command(actions.ShowLockchart);
            MarkAsBrokenCommand = Command(() => actions.MarkCKeyAsBroken(Element));
            MarkAsLostCommand = Command(() => actions.MarkCKeyAsLost(Element));
            ReturnToSystemCommand = Command(() => actions.ReturnCKeyToSystem(Element));
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowLockchartCommand { get; private set; }

        public ICommand MarkAsBrokenCommand { get; private set; }

        public ICommand MarkAsLostCommand { get; private set; }

        public ICommand ReturnToSystemCommand { get; private set; }
        #endregion
    }
}
