/*
 * Builds the audit trail list of one electronic key from the key audit trail service. Events are
 * sorted newest first and may then be cut down to a count or a date range before each becomes a
 * list item. The key holder's name is worked out once and put on every row, since all rows belong
 * to the same key. The print and CSV export commands act on the resulting Items.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Audit trail of the key of the KeyAuditTrailKeyParameter, newest first: all of it, its last
    /// events or the events between the dates of the AuditTrailOptionsParameter; printable and
    /// exportable to CSV.
    /// </summary>
    public class ViewModelKeyAuditTrailList : ViewModelAuditTrailList<ViewAuditTrailKeyItem>
    {
        #region Fields
        private ElectronicKey _electronicKey;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _electronicKey = ParameterManager.GetParameter<KeyAuditTrailKeyParameter>().ElectronicKey;
            // If no options object comes back, the complete trail is used.
            AuditTrailOptionsParameter options = ParameterManager.GetParameter<AuditTrailOptionsParameter>() ?? new AuditTrailOptionsParameter { Complete = true };

            IEnumerable<KeyAuditTrailItem> auditTrail = ServiceLocator.Current.GetService<IAuditTrailKeysService>().GetAuditTrailByKey(_electronicKey).OrderByDescending(item => item.DateTime);
            // Complete overrides the other choices, and SpecificLines is tested before
            // SpecificDates. The sort runs first, so Take keeps the newest events: with
            // AuditEventNumber 100 and 250 events, the 100 latest remain. The date filter compares
            // dates only, so the whole of the start day and the whole of the end day are included.
            if (!options.Complete && options.SpecificLines)
                auditTrail = auditTrail.Take(options.AuditEventNumber);
            else if (!options.Complete && options.SpecificDates)
                auditTrail = auditTrail.Where(item => item.DateTime.Date >= options.StartDate.Date && item.DateTime.Date <= options.EndDate.Date);

            // The holder is read from the key itself, not from each event, so every row shows the
            // current holder.
            string keyHolderName = _electronicKey.KeyHolder == null ? "" : new PersonUtils().GetPersonCompleteName(_electronicKey.KeyHolder);
            foreach (KeyAuditTrailItem auditTrailItem in auditTrail)
            {
                // The counterpart is the cylinder, else the remote PD, else the C-Key, in that
                // order, for the name, the marking and the kind label alike. When all three are
                // null, the name and marking are null and the label is empty.
                AddItem(auditTrailItem.Cylinder?.Name ?? auditTrailItem.RemotePD?.Name ?? auditTrailItem.CKey?.Name, auditTrailItem.Cylinder?.Marking ?? auditTrailItem.RemotePD?.Marking ?? auditTrailItem.CKey?.Marking,
                    auditTrailItem.Cylinder != null ? LanguageManager[nameof(Cylinder)] : auditTrailItem.RemotePD != null ? LanguageManager[nameof(RemotePD)] : auditTrailItem.CKey != null ? LanguageManager[nameof(CKey)] : "",
                    keyHolderName, auditTrailItem.DateTime, auditTrailItem.Command, auditTrailItem.CommandResult);
            }

            CreateCommands(() => ServiceLocator.Current.GetService<IReportManager>().GenerateKeyAuditTrailListReport(Items, _electronicKey, false), () => ServiceLocator.Current.GetService<IElectronicKeyActions>().ExportAuditTrailCSV(Items, _electronicKey));
        }
        #endregion
    }
}
