/*
 * Fills an audit trail list with the events of one cylinder, which the cylinder audit trail
 * service reads once when the view is built. Events whose side is not among the chosen sides are
 * skipped. Each kept event becomes an item through AddItem, with the key's name, marking, kind
 * label, holder name, time, command and result. The print and CSV export commands are then built
 * over the same Items and cylinder, so both act on the filtered list.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Audit trail of the cylinder of the CylinderAuditTrailCylinderParameter, of the sides chosen
    /// in the CylinderSideSelectedParameter when there is one; printable and exportable to CSV.
    /// </summary>
    public class ViewModelCylinderAuditTrailList : ViewModelAuditTrailList<ViewAuditTrailCylinderItem>
    {
        #region Fields
        private Cylinder _cylinder;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _cylinder = ParameterManager.GetParameter<CylinderAuditTrailCylinderParameter>().Cylinder;
            CylinderSideSelectedParameter sides = ParameterManager.ExistsParameter<CylinderSideSelectedParameter>() ? ParameterManager.GetParameter<CylinderSideSelectedParameter>() : null;

            foreach (CylinderAuditTrailItem auditTrailItem in ServiceLocator.Current.GetService<IAuditTrailCylindersService>().GetAuditTrailByCylinder(_cylinder))
            {
                // With no side parameter every event is kept. Otherwise an event is kept when A is
                // chosen and its side is anything but B, or when B is chosen and its side is B. So
                // a side B event with only A chosen is skipped, and with neither side chosen every
                // event is skipped.
                if (sides != null && !(sides.ASide && auditTrailItem.CylinderSide != (byte)LockchartAccessSide.B) && !(sides.BSide && auditTrailItem.CylinderSide == (byte)LockchartAccessSide.B))
                    continue;

                // An event without a key gets a null name and marking, an empty kind label and an
                // empty holder name.
                AddItem(auditTrailItem.ElectronicKey?.Name, auditTrailItem.ElectronicKey?.Marking, auditTrailItem.ElectronicKey == null ? "" : LanguageManager[nameof(ElectronicKey)],
                    auditTrailItem.KeyHolder == null ? "" : new PersonUtils().GetPersonCompleteName(auditTrailItem.KeyHolder), auditTrailItem.DateTime, auditTrailItem.Command, auditTrailItem.CommandResult);
            }

            CreateCommands(() => ServiceLocator.Current.GetService<IReportManager>().GenerateCylinderAuditTrailListReport(Items, _cylinder, false), () => ServiceLocator.Current.GetService<ICylinderActions>().ExportAuditTrailCSV(Items, _cylinder));
        }
        #endregion
    }
}
