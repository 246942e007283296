using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Lockchart of the C-Keys of the current system: for the C-Key chosen, the electronic
    /// cylinder sides it may program, that is all of them for a master C-Key and, for the others,
    /// those its accesses do not set to CKeyOFF. A C-Key's row opens its card and its context
    /// menu.
    /// </summary>
    public class ViewModelLockchartCKeys : ViewModelBase
    {
        #region Fields
        private CKey _selectedCKey;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            CKeys = ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            CylinderAccesses = new ObservableCollection<CylinderAccessItem>();
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<CKey> CKeys { get; private set; }

        public CKey SelectedCKey
        {
            get { return _selectedCKey; }
            set { _selectedCKey = value; Changed(nameof(SelectedCKey)); LoadCylinderAccesses(); }
        }

        public ObservableCollection<CylinderAccessItem> CylinderAccesses { get; private set; }

        /// <summary>
        /// The card and the context menu of a row, given the row's C-Key.
        /// </summary>
        public ICommand ShowCardCommand { get; } = new ShowCardCommand();

        public ICommand ShowContextMenuCommand { get; } = new ShowContextCardCommand();
        #endregion

        #region Private Methods
        private void LoadCylinderAccesses()
        {
            CylinderAccesses = new ObservableCollection<CylinderAccessItem>();
            if (SelectedCKey != null)
            {
                Accesses accesses = SelectedCKey.Type == CKeyType.Master ? null : ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(SelectedCKey.IDSystem, AccessesKeyType.CKey, SelectedCKey.ID);
                CylinderUtils cylinderUtils = new CylinderUtils();
                foreach (Cylinder cylinder in ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(SelectedCKey.IDSystem))
                {
                    bool aSide = cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A) && (accesses == null || accesses.GetAccessA(cylinder.AccessesIndex) != AccessType.CKeyOFF);
                    bool bSide = cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B) && (accesses == null || accesses.GetAccessB(cylinder.AccessesIndex) != AccessType.CKeyOFF);
                    if (aSide || bSide)
                        CylinderAccesses.Add(new CylinderAccessItem(cylinder, aSide && bSide ? CylinderSide.Both : aSide ? CylinderSide.ASide : CylinderSide.BSide));
                }
            }
            Changed(nameof(CylinderAccesses));
        }
        #endregion
    }
}
