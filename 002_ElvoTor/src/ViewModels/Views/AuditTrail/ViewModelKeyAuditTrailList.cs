using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ViewModels.Bases;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Audit trail of the key of the KeyAuditTrailKeyParameter, newest first: all of it, its last
    /// events or the events between the dates of the AuditTrailOptionsParameter; printable and
    /// exportable to CSV.
    /// </summary>
    public class ViewModelKeyAuditTrailList : ViewModelBase
    {
        #region Fields
        private ElectronicKey _electronicKey;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _electronicKey = ParameterManager.GetParameter<KeyAuditTrailKeyParameter>().ElectronicKey;
            AuditTrailOptionsParameter options = ParameterManager.GetParameter<AuditTrailOptionsParameter>() ?? new AuditTrailOptionsParameter { Complete = true };

            IEnumerable<KeyAuditTrailItem> auditTrail = ServiceLocator.Current.GetService<IAuditTrailKeysService>().GetAuditTrailByKey(_electronicKey).OrderByDescending(item => item.DateTime);
            if (!options.Complete && options.SpecificLines)
                auditTrail = auditTrail.Take(options.AuditEventNumber);
            else if (!options.Complete && options.SpecificDates)
                auditTrail = auditTrail.Where(item => item.DateTime.Date >= options.StartDate.Date && item.DateTime.Date <= options.EndDate.Date);

            string keyHolderName = _electronicKey.KeyHolder == null ? "" : new PersonUtils().GetPersonCompleteName(_electronicKey.KeyHolder);
            Items = new ObservableCollection<ViewAuditTrailKeyItem>();
            foreach (KeyAuditTrailItem auditTrailItem in auditTrail)
            {
                Items.Add(new ViewAuditTrailKeyItem
                {
                    ElementName = auditTrailItem.Cylinder?.Name ?? auditTrailItem.RemotePD?.Name ?? auditTrailItem.CKey?.Name,
                    ElementMarking = auditTrailItem.Cylinder?.Marking ?? auditTrailItem.RemotePD?.Marking ?? auditTrailItem.CKey?.Marking,
                    ElementType = auditTrailItem.Cylinder != null ? LanguageManager[nameof(Cylinder)] : auditTrailItem.RemotePD != null ? LanguageManager[nameof(RemotePD)] : auditTrailItem.CKey != null ? LanguageManager[nameof(CKey)] : "",
                    KeyHolderName = keyHolderName,
                    Date = auditTrailItem.DateTime,
                    ClearCommand = auditTrailItem.Command.ToString(),
                    CommandResult = auditTrailItem.CommandResult.ToString()
                });
            }

            PrintCommand = new RelayCommand(parameter => ServiceLocator.Current.GetService<IReportManager>().GenerateKeyAuditTrailListReport(Items, _electronicKey, false), null);
            ExportCommand = new RelayCommand(parameter => ServiceLocator.Current.GetService<IElectronicKeyActions>().ExportAuditTrailCSV(Items, _electronicKey), parameter => Items.Count > 0);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<ViewAuditTrailKeyItem> Items { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }
        #endregion
    }
}
