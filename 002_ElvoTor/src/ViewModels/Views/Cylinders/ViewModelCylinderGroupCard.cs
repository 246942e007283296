using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Card of a cylinder group and the cylinders checked in it: the group given in
    /// ShowCardParameter (a group or its list item) is edited on a copy and updated on save;
    /// without it, a new group is created; both through the cylinder group actions.
    /// </summary>
    public class ViewModelCylinderGroupCard : ViewModelBase
    {
        #region Fields
        private CylinderGroup _original;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                object element = ParameterManager.GetParameter<ShowCardParameter>().Element;
                _original = element as CylinderGroup ?? (element as CylinderListItemCylinderGroupAdapter)?.UnderlyingCylinderGroup;
            }

            ICylinderGroupActions cylinderGroupActions = ServiceLocator.Current.GetService<ICylinderGroupActions>();

            if (_original != null)
            {
                CylinderGroup = _original.CloneEntity();
                Cylinders = cylinderGroupActions.GetGroupedAndUngroupedCylinders(_original);
            }
            else
            {
                CylinderGroup = new CylinderGroup() { IDSystem = ProgramContext.Current.System.CurrentSystem.ID };
                Cylinders = cylinderGroupActions.GetUngroupedCylinders(CylinderGroup.IDSystem);
            }

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(CylinderGroup.Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// The copy of the group, or the new group, that the card edits.
        /// </summary>
        public CylinderGroup CylinderGroup { get; private set; }

        public ObservableCollection<CylinderInCylinderGroupItem> Cylinders { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            ICylinderGroupActions cylinderGroupActions = ServiceLocator.Current.GetService<ICylinderGroupActions>();
            bool saved;

            if (_original == null)
            {
                saved = cylinderGroupActions.CreateCylinderGroup(CylinderGroup, Cylinders);
            }
            else
            {
                _original.AssignEntity(CylinderGroup);
                saved = cylinderGroupActions.UpdateCylinderGroup(_original, Cylinders);
            }

            if (saved)
            {
                ViewManager.CloseView(ViewID);
            }
        }
        #endregion
    }
}
