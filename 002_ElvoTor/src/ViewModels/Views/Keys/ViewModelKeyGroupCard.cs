/*
 * Shows a key group and the cylinder accesses it has. Both are loaded once when the view is set
 * up: the group from the ShowCardParameter and the accesses from the key group actions, which
 * return the collection the view binds to.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of the key group of the ShowCardParameter, with the cylinders it opens.
    /// </summary>
    public class ViewModelKeyGroupCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            KeyGroup = ParameterManager.GetParameter<ShowCardParameter>().Element as KeyGroup;
            // The collection is fetched only here, and nothing in this class reloads it while the
            // card is open.
            CylinderAccesses = ServiceLocator.Current.GetService<IKeyGroupActions>().GetCylinderAccesses(KeyGroup);

            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public KeyGroup KeyGroup { get; private set; }

        public ObservableCollection<CylinderAccessItem> CylinderAccesses { get; private set; }
        #endregion
    }
}
