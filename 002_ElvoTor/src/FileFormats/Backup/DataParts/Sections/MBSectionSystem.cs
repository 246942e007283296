/*
 * Holds one instance of each backup section for a single system and runs them in a fixed order to
 * export, import or seed demo data. GetData fills each section using the source system's ID,
 * logging a step name and checking the export progress task between sections. SaveData saves
 * SystemData first, puts its resulting ID on the shared context, then passes that ID to each later
 * section, checking the import task between steps. SaveDemoData follows the same ID pattern
 * without progress checks. The progress and logging services are looked up through the service
 * locator on first use and kept in fields.
 */
using System.Collections.ObjectModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using MBContext = ElvoTor.FileFormats.Backup.DataParts.MBContext;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionSystem : MBDataPart
    {
        /// <summary>
        /// Backing fields for the lazy properties below; they stay null until the first access. If
        /// the locator returns null, the lookup is repeated on every access, because the ?? test
        /// fails again.
        /// </summary>
        private IProgressViewActions _progressViewActions;
        private ILogManager _logManager;

        /// <summary>
        ///     Dynamically injects the needed progress view actions.
        /// </summary>
        private IProgressViewActions ProgressViewActions => _progressViewActions ?? (_progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>());

        /// <summary>
        ///     Dynamically injects the needed logmanager.
        /// </summary>
        private ILogManager LogManager => _logManager ?? (_logManager = ServiceLocator.Current.GetService<ILogManager>());

        /// <summary>
        /// Creates every section up front, so the export, import and demo methods can call each
        /// section without a null check.
        /// </summary>
        public MBSectionSystem()
        {
            // These defaults stay in place until GetData copies the values from the exported
            // system; SaveData and SaveDemoData do not read them.
            ID = 0;
            SystemNumber = "";

            SystemData = new MBSectionSystemData();
            SystemCounters = new MBSectionSystemCounters();
            Users = new MBSectionUsers();
            Persons = new MBSectionPersons();
            CKeys = new MBSectionCKeys();
            KeyLines = new MBSectionKeyLines();
            MechanicalKeys = new MBSectionMechanicalKeys();
            KeyGroups = new MBSectionKeyGroups();
            ElectronicKeys = new MBSectionElectronicKeys();
            HandOuts = new MBSectionHandOuts();
            HandIns = new MBSectionHandIns();
            OverdueKeyNotifications = new MBSectionOverdueKeyNotifications();
            OverdueEmployeeNotifications = new MBSectionOverdueEmployeeNotifications();
            OverdueVisitorNotifications = new MBSectionOverdueVisitorNotifications();
            BackupReminderNotifications = new MBSectionBackupReminderNotifications();
            Cylinders = new MBSectionCylinders();
            CylinderGroups = new MBSectionCylinderGroups();
            Jobs = new MBSectionJobs();
            Accesses = new MBSectionAccesses();
            AuditTrailCylinders = new MBSectionAuditTrailCylinders();
            AuditTrailKeys = new MBSectionAuditTrailKeys();
            Security = new MBSectionSecurity();
            CLIQSecureInfo = new MBSectionCLIQSecureInfo();
            BackwardsInfo = new MBSectionBackwardsCompatibilityInformation();
            ScheduleTemplates = new MBSectionScheduleTemplates();
            EventsImportCreation = new MBSectionEventsImportCreation();
            EventsStatusChange = new MBSectionEventsStatusChange();
            EventsAccessChange = new MBSectionEventsAccessChange();
            RemotePDs = new MBSectionRemotePDs();
            EncryptedFirmwares = new MBSectionEncryptedFirmwares();
            CylinderFirmwareUpgradeSessions = new MBSectionCylinderFirmwareUpgradeSessions();
            Controller = new MBSectionController();
        }

        #region Instance Variables

        /// <summary>
        /// Set only by GetData; the import path identifies the system through SystemData.ID and
        /// SystemData.SystemNumber instead.
        /// </summary>
        public int ID { get; set; }
        public string SystemNumber { get; set; }

        /// <summary>
        /// Each section has a public setter, but GetData, SaveData and SaveDemoData dereference the
        /// sections directly. Any replacement must therefore be non-null before those methods run.
        /// </summary>
        public MBSectionSystemData SystemData { get; set; }
        public MBSectionSystemCounters SystemCounters { get; set; }
        public MBSectionUsers Users { get; set; }
        public MBSectionPersons Persons { get; set; }
        public MBSectionCKeys CKeys { get; set; }
        public MBSectionKeyLines KeyLines { get; set; }
        public MBSectionMechanicalKeys MechanicalKeys { get; set; }
        public MBSectionKeyGroups KeyGroups { get; set; }
        public MBSectionElectronicKeys ElectronicKeys { get; set; }
        public MBSectionHandOuts HandOuts { get; set; }
        public MBSectionHandIns HandIns { get; set; }
        public MBSectionOverdueKeyNotifications OverdueKeyNotifications { get; set; }
        public MBSectionOverdueEmployeeNotifications OverdueEmployeeNotifications { get; set; }
        public MBSectionOverdueVisitorNotifications OverdueVisitorNotifications { get; set; }
        public MBSectionBackupReminderNotifications BackupReminderNotifications { get; set; }
        public MBSectionCylinders Cylinders { get; set; }
        public MBSectionCylinderGroups CylinderGroups { get; set; }
        public MBSectionJobs Jobs { get; set; }
        public MBSectionAccesses Accesses { get; set; }
        public MBSectionAuditTrailCylinders AuditTrailCylinders { get; set; }
        public MBSectionAuditTrailKeys AuditTrailKeys { get; set; }
        public MBSectionSecurity Security { get; set; }
        public MBSectionCLIQSecureInfo CLIQSecureInfo { get; set; }
        public MBSectionBackwardsCompatibilityInformation BackwardsInfo { get; set; }
        public MBSectionScheduleTemplates ScheduleTemplates { get; set; }
        public MBSectionEventsImportCreation EventsImportCreation { get; set; }
        public MBSectionEventsStatusChange EventsStatusChange { get; set; }
        public MBSectionEventsAccessChange EventsAccessChange { get; set; }
        public MBSectionRemotePDs RemotePDs { get; set; }
        public MBSectionEncryptedFirmwares EncryptedFirmwares { get; set; }
        public MBSectionCylinderFirmwareUpgradeSessions CylinderFirmwareUpgradeSessions { get; set; }
        public MBSectionController Controller { get; set; }

        #endregion

        #region Exporting

        /// <summary>
        /// Exports one system by asking each section to load its data for system.ID, in the same
        /// order that SaveData later writes them. Between sections it asks the export progress task
        /// whether to cancel, so a cancel takes effect at a section boundary and not partway
        /// through a section. How cancellation is signalled depends on CancelIfNeeded.
        /// </summary>
        public void GetData(MBContext context, SystemData system)
        {
            // Copied before any section runs. The sections receive system.ID directly and not
            // this.ID, so they always read the source system's rows.
            ID = system.ID;
            SystemNumber = system.SystemNumber;

            // Checked once before the first section, so a cancel that is already pending stops the
            // export before any section is filled.
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            // Each message is logged before its section runs. If a section throws, the last
            // message in the technical log names the section that was in progress.
            LogManager.LogTechnical("Getting System Data");
            SystemData.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting System Counters");
            SystemCounters.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Users Data");
            Users.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Persons Data");
            Persons.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Keys Data");
            CKeys.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Key Lines Data");
            KeyLines.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Mechanical Key Data");
            MechanicalKeys.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Key Groups Data");
            KeyGroups.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Electronic Keys Data");
            ElectronicKeys.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Hand Outs Data");
            HandOuts.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Hand Ins Data");
            HandIns.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Overdue Key Notification Data");
            OverdueKeyNotifications.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Overdue Employee Notification Data");
            OverdueEmployeeNotifications.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Overdue Visitor Notification Data");
            OverdueVisitorNotifications.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Database Backup Reminder Notification Data");
            BackupReminderNotifications.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Cylinders Data");
            Cylinders.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Cylinder Groups Data");
            CylinderGroups.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Jobs Data");
            Jobs.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Accesses Data");
            Accesses.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Audit Trail Cylinders Data");
            AuditTrailCylinders.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Audit Trail Keys Data");
            AuditTrailKeys.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            // The three event sections come before Security, CLIQSecureInfo, BackwardsInfo and
            // ScheduleTemplates here, unlike the property order. SaveData uses the same sequence,
            // so the export and import paths visit the sections identically.
            LogManager.LogTechnical("Getting Events Of Import Creation Data");
            EventsImportCreation.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Events Of Status Change Data");
            EventsStatusChange.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Events Of Access Change Data");
            EventsAccessChange.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Security Data");
            Security.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting CLIQ SecureInfo Data");
            CLIQSecureInfo.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Backwards Compatibility Info Data");
            BackwardsInfo.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Schedule Templates Data");
            ScheduleTemplates.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Remote PDs Data");
            RemotePDs.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            LogManager.LogTechnical("Getting Encrypted Firmwares Data");
            EncryptedFirmwares.GetData(context, system.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

            // This is the final section, so no cancellation check follows; the method simply
            // returns once it completes.
            LogManager.LogTechnical("Getting Cylinder Firmware Upgrade Sessions Data");
            CylinderFirmwareUpgradeSessions.GetData(context, system.ID);
        }

        #endregion Exporting

        #region Importing

        /// <summary>
        /// Imports the sections held in this object into a new system. Unlike GetData, it writes no
        /// log messages. personPhotos is passed through only to the Persons section. The import
        /// progress task is checked before the first step and after every step except the last.
        /// </summary>
        public void SaveData(MBContext context, ObservableCollection<PersonPhoto> personPhotos)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // SystemData must be saved first. Its ID is read only after this save and is then
            // passed to every later section, so moving any section above this line would give it
            // the ID from before the save.
            SystemData.SaveData(context);
            // Stores the same ID on the shared context, so any later code that reads the context
            // sees the new system and not the one that was exported.
            context.NewSystemID = SystemData.ID;
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // From here on, each section receives SystemData.ID as an explicit argument, in the
            // same order that GetData filled them.
            SystemCounters.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            Users.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // Persons is the only section that also receives the photo collection and a system
            // number. The number comes from SystemData.SystemNumber, not from this class's
            // SystemNumber property, which the import never reads.
            Persons.SaveData(context, SystemData.ID, personPhotos, SystemData.SystemNumber);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            CKeys.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            KeyLines.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            MechanicalKeys.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            KeyGroups.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            ElectronicKeys.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            HandOuts.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            HandIns.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            OverdueKeyNotifications.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            OverdueEmployeeNotifications.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            OverdueVisitorNotifications.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            BackupReminderNotifications.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            Cylinders.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            CylinderGroups.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // Jobs, Accesses and the audit trails are saved after Cylinders, CylinderGroups and
            // the key sections. This keeps the export order; any reordering should be applied to
            // GetData as well, so the two paths stay in step.
            Jobs.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            Accesses.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            AuditTrailCylinders.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            AuditTrailKeys.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            EventsImportCreation.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            EventsStatusChange.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            EventsAccessChange.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // Security, CLIQSecureInfo and BackwardsInfo follow the event sections here, matching
            // the export sequence above.
            Security.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            CLIQSecureInfo.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            BackwardsInfo.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            ScheduleTemplates.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            RemotePDs.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            EncryptedFirmwares.SaveData(context, SystemData.ID);
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);

            // This is the last section, so no cancellation check follows and the method returns
            // once it finishes.
            CylinderFirmwareUpgradeSessions.SaveData(context, SystemData.ID);
        }

        /// <summary>
        /// Seeds a new system with demo data. Like SaveData, it saves SystemData first and reuses
        /// its ID for every later section. Unlike SaveData, it has no cancellation checks, so it
        /// runs to the end once started. CLIQSecureInfo, BackwardsInfo, EncryptedFirmwares and
        /// CylinderFirmwareUpgradeSessions are not seeded. Controller is
        /// seeded here, although neither GetData nor SaveData touches it.
        /// </summary>
        public void SaveDemoData(MBContext context)
        {
            // Seeds SystemData first, so that SystemData.ID refers to the newly created demo
            // system before any other section is seeded with it.
            SystemData.SaveDemoData(context);
            // Puts the demo system's ID on the context, just as SaveData does after its first
            // step.
            context.NewSystemID = SystemData.ID;
            SystemCounters.SaveDemoData(context, SystemData.ID);
            Users.SaveDemoData(context, SystemData.ID);
            // Unlike SaveData, Persons receives neither a photo collection nor a system number
            // here, only the context and the system ID.
            Persons.SaveDemoData(context, SystemData.ID);
            CKeys.SaveDemoData(context, SystemData.ID);
            KeyLines.SaveDemoData(context, SystemData.ID);
            MechanicalKeys.SaveDemoData(context, SystemData.ID);
            KeyGroups.SaveDemoData(context, SystemData.ID);
            ElectronicKeys.SaveDemoData(context, SystemData.ID);
            HandOuts.SaveDemoData(context, SystemData.ID);
            HandIns.SaveDemoData(context, SystemData.ID);
            OverdueKeyNotifications.SaveDemoData(context, SystemData.ID);
            OverdueEmployeeNotifications.SaveDemoData(context, SystemData.ID);
            OverdueVisitorNotifications.SaveDemoData(context, SystemData.ID);
            BackupReminderNotifications.SaveDemoData(context, SystemData.ID);
            Cylinders.SaveDemoData(context, SystemData.ID);
            CylinderGroups.SaveDemoData(context, SystemData.ID);
            Jobs.SaveDemoData(context, SystemData.ID);
            Accesses.SaveDemoData(context, SystemData.ID);
            AuditTrailCylinders.SaveDemoData(context, SystemData.ID);
            AuditTrailKeys.SaveDemoData(context, SystemData.ID);
            EventsImportCreation.SaveDemoData(context, SystemData.ID);
            EventsStatusChange.SaveDemoData(context, SystemData.ID);
            EventsAccessChange.SaveDemoData(context, SystemData.ID);
            // Security is given the same SaveData call as on import, with the demo system's ID.
            Security.SaveData(context, SystemData.ID);
            ScheduleTemplates.SaveDemoData(context, SystemData.ID);
            RemotePDs.SaveDemoData(context, SystemData.ID);
            // Controller is seeded last, after all the other demo sections have received the
            // system ID.
            Controller.SaveDemoData(context, SystemData.ID);
        }

        #endregion Importing
    }
}
