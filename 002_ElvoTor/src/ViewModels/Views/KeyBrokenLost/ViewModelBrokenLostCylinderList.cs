using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    /// <summary>
    /// Lists the electronic cylinder sides that the lost key of the SetupBrokenLostKeyListParameter
    /// opens, all chosen at first; the confirmation leaves the chosen ones in a
    /// SelectedKeyLostCylinderListParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelBrokenLostCylinderList : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            ElectronicKey = ParameterManager.GetParameter<SetupBrokenLostKeyListParameter>().ElectronicKey;

            Items = new ObservableCollection<KeyLostAffectedCylinderItem>();
            foreach (CylinderAccessItem access in ServiceLocator.Current.GetService<IElectronicKeyActions>().GetCylinderAccessesForReports(ElectronicKey, true, false, true, false))
            {
                if (access.Side == CylinderSide.Both || access.Side == CylinderSide.ASide)
                    AddItem(access, LockchartAccessSide.A);
                if (access.Side == CylinderSide.Both || access.Side == CylinderSide.BSide)
                    AddItem(access, LockchartAccessSide.B);
                if (access.Side == CylinderSide.None)
                    AddItem(access, LockchartAccessSide.Both);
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
        private void AddItem(CylinderAccessItem access, LockchartAccessSide side)
        {
            Items.Add(new KeyLostAffectedCylinderItem { IDSystem = ElectronicKey.IDSystem, ID = Items.Count + 1, IDElement = access.IDCylinder, CylinderSide = side, Selected = true });
        }

        private void OnConfirmationCommand(object parameter)
        {
            ParameterManager.AddParameter(new SelectedKeyLostCylinderListParameter(new ObservableCollection<KeyLostAffectedCylinderItem>(Items.Where(item => item.Selected))));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
