using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Audit trail of the cylinder of the CylinderAuditTrailCylinderParameter, of the sides chosen
    /// in the CylinderSideSelectedParameter when there is one; printable and exportable to CSV.
    /// </summary>
    public class ViewModelCylinderAuditTrailList : ViewModelBase
    {
        #region Fields
        private Cylinder _cylinder;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _cylinder = ParameterManager.GetParameter<CylinderAuditTrailCylinderParameter>().Cylinder;
            CylinderSideSelectedParameter sides = ParameterManager.ExistsParameter<CylinderSideSelectedParameter>() ? ParameterManager.GetParameter<CylinderSideSelectedParameter>() : null;

            Items = new ObservableCollection<ViewAuditTrailCylinderItem>();
            foreach (CylinderAuditTrailItem auditTrailItem in ServiceLocator.Current.GetService<IAuditTrailCylindersService>().GetAuditTrailByCylinder(_cylinder))
            {
                if (sides != null && !(sides.ASide && auditTrailItem.CylinderSide != (byte)LockchartAccessSide.B) && !(sides.BSide && auditTrailItem.CylinderSide == (byte)LockchartAccessSide.B))
                    continue;

                Items.Add(new ViewAuditTrailCylinderItem
                {
                    ElementName = auditTrailItem.ElectronicKey?.Name,
                    ElementMarking = auditTrailItem.ElectronicKey?.Marking,
                    ElementType = auditTrailItem.ElectronicKey == null ? "" : LanguageManager[nameof(ElectronicKey)],
                    KeyHolderName = auditTrailItem.KeyHolder == null ? "" : new PersonUtils().GetPersonCompleteName(auditTrailItem.KeyHolder),
                    Date = auditTrailItem.DateTime,
                    ClearCommand = auditTrailItem.Command.ToString(),
                    CommandResult = auditTrailItem.CommandResult.ToString()
                });
            }

            PrintCommand = new RelayCommand(parameter => ServiceLocator.Current.GetService<IReportManager>().GenerateCylinderAuditTrailListReport(Items, _cylinder, false), null);
            ExportCommand = new RelayCommand(parameter => ServiceLocator.Current.GetService<ICylinderActions>().ExportAuditTrailCSV(Items, _cylinder), parameter => Items.Count > 0);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<ViewAuditTrailCylinderItem> Items { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }
        #endregion
    }
}
