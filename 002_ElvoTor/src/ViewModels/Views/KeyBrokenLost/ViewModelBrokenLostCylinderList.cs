/*
 * Builds the list of cylinder sides affected by a lost electronic key. It loads the key's accesses
 * once, walks every non-planned cylinder of the key's system, and asks LockchartAccessesUtils
 * which sides the key can lose on each one. Each answer becomes zero, one or two rows, all
 * preselected. The confirmation copies the rows still selected into the result parameter before
 * closing.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    /// <summary>
    /// Lists the electronic sides of the cylinders, planned ones left out, where the cylinder
    /// edit-mode click takes away the access of the lost key of the SetupBrokenLostKeyListParameter
    /// (LockchartAccessesUtils.CanElectronicKeyLoseCylinder), all chosen at first; the
    /// confirmation leaves the chosen ones in a SelectedKeyLostCylinderListParameter; a cancel
    /// leaves none.
    /// </summary>
    public class ViewModelBrokenLostCylinderList : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            ElectronicKey = ParameterManager.GetParameter<SetupBrokenLostKeyListParameter>().ElectronicKey;

            Items = new ObservableCollection<KeyLostAffectedCylinderItem>();
            // There is one Accesses record for the key; each cylinder's access is picked from it
            // by the cylinder's AccessesIndex.
            Accesses accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(ElectronicKey.IDSystem, AccessesKeyType.ElectronicKey, ElectronicKey.ID);
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();
            foreach (Cylinder cylinder in ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(ElectronicKey.IDSystem).Where(c => c.Status != CylinderStatus.Planned))
            {
                CanKeyOpenCylinderType sides = lockchartAccessesUtils.CanElectronicKeyLoseCylinder(cylinder, accesses.GetAccess(cylinder.AccessesIndex));
                // Both gives two rows, A and B; ASide or BSide gives one row for that side; Yes
                // gives one row marked Both; any other answer gives none. Example: three cylinders
                // answering Both, Yes and something else produce rows 1 (A) and 2 (B) for the
                // first and row 3 (Both) for the second.
                if (sides == CanKeyOpenCylinderType.Both || sides == CanKeyOpenCylinderType.ASide)
                    AddItem(cylinder, LockchartAccessSide.A);
                if (sides == CanKeyOpenCylinderType.Both || sides == CanKeyOpenCylinderType.BSide)
                    AddItem(cylinder, LockchartAccessSide.B);
                if (sides == CanKeyOpenCylinderType.Yes)
                    AddItem(cylinder, LockchartAccessSide.Both);
            }

            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ElectronicKey ElectronicKey { get; private set; }

        public ObservableCollection<KeyLostAffectedCylinderItem> Items { get; private set; }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void AddItem(Cylinder cylinder, LockchartAccessSide side)
        {
            // The ID is the row number, counted from 1 in the order rows are added, so it is
            // unique only within this list.
            Items.Add(new KeyLostAffectedCylinderItem { IDSystem = ElectronicKey.IDSystem, ID = Items.Count + 1, IDElement = cylinder.ID, CylinderSide = side, Selected = true });
        }

        private void OnConfirmationCommand(object parameter)
        {
            // The selected rows are copied into a new collection holding the same row objects. An
            // empty selection still leaves a parameter, with an empty list.
            ParameterManager.AddParameter(new SelectedKeyLostCylinderListParameter(new ObservableCollection<KeyLostAffectedCylinderItem>(Items.Where(item => item.Selected))));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
