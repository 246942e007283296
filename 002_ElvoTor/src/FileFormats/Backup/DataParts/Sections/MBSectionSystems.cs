namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using Actions.Interfaces;
    using ElvoTor.DataModel;
    using Base;
    using ElvoTor.UIModel.ViewProgressTasks;
    using Managers.Languages.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;
    using Services.Interfaces;

    /// <summary>
    /// <see cref="MBSectionSystems">Systems</see> in MB-XML.
    /// </summary>
    [XmlRoot("Systems")]
    public class MBSectionSystems : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="iLanguageManager"/>.</summary>
        private ILanguageManager iLanguageManager;

        /// <summary>The <see cref="iProgressViewActions"/>.</summary>
        private IProgressViewActions iProgressViewActions;

        /// <summary>The <see cref="Systems"/>.</summary>
        private List<MBSectionSystem> systems;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionSystems"/> class.
        /// </summary>
        public MBSectionSystems()
        {
            Systems = new List<MBSectionSystem>();
        }
        #endregion Constructors

        #region Properties

        #region Systems

        [XmlElement("System")]
        public List<MBSectionSystem> Systems
        {
            get { return systems; }
            set { systems = value; }
        }
        #endregion Systems

        #region IProgressViewActions

        /// <summary>
        /// Gets the <see cref="IProgressViewActions"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="IProgressViewActions"/> instance.
        /// </value>
        private IProgressViewActions iActions
        {
            get
            {
                // The service is fetched once on first use and then cached, so it is never
                // resolved while the object is deserialized.
                if (iProgressViewActions == null)
                {
                    iProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return iProgressViewActions;
            }
        }
        #endregion IProgressViewActions

        #region ILanguageManager

        /// <summary>
        /// Gets the <see cref="ILanguageManager"/> instance.
        /// </summary>
        /// <value>
        /// The <see cref="ILanguageManager"/> instance.
        /// </value>
        private ILanguageManager iLanguage
        {
            get
            {
                if (iLanguageManager == null)
                {
                    iLanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return iLanguageManager;
            }
        }
        #endregion ILanguageManager
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the systems.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void GetData(MBContext context)
        {
            // Show the ProgressView
            iActions.SetProgressViewBarMode(ViewProgressTaskIDs.ExportBackup, true, false);
            // The text is looked up once through the language manager and then used as a format
            // string.
            iActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, iLanguage["ExportBackupTask_PreparingTask"], string.Empty);

            string txtExportSystem = iLanguage["ExportBackupTask_ExportingSystem"];

            // Get the systems and set the max of the progress bar
            var systems = SystemsTransceiver.GetSystems();
            int systemCount = systems.Count;
            // The bar runs from 0 to the number of systems, and after each system it moves up by
            // one, so it reads the count of finished systems.
            iActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ExportBackup, 0, systemCount, 0);
            for (int iSystem = 0; iSystem < systemCount; iSystem++)
            {
                // Cancel if the action is requested
                iActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

                // Set the next system ...
                iActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, string.Format(txtExportSystem, iSystem + 1, systemCount), string.Empty);

                var system = systems[iSystem];
                var mbSystem = new MBSectionSystem();
                mbSystem.GetData(context, system);
                Systems.Add(mbSystem);

                // and the progress bar
                iActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ExportBackup, 0, systemCount, iSystem + 1);
            }

            // Close the ProgressView
            iActions.SetProgressViewBarMode(ViewProgressTaskIDs.ExportBackup, false, false);
        }

        /// <summary>
        /// Gets the systems.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void GetData(MBContext context, int idSystem)
        {
            // Show the ProgressView
            iActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, iLanguage["ExportBackupTask_PreparingTask"], string.Empty);

            // Get the system
            iActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            // Exports a single system by id, adding exactly one entry; this is what a System
            // backup type relies on when it reads Systems[0].
            var system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(idSystem);
            var mbSystem = new MBSectionSystem();
            mbSystem.GetData(context, system);
            Systems.Add(mbSystem);
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the systems.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void SaveData(MBContext context, ObservableCollection<PersonPhoto> personPhotos)
        {
            // Show the progress view
            iActions.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, iLanguage["ImportBackupTask_PreparingTask"], string.Empty);

            // Save the system
            iActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // A System backup imports only the first entry and ignores any others; with an empty
            // list this throws an index error.
            if (context.BackupType == Types.ManagerBackupType.System)
            {
                Systems[0].SaveData(context, personPhotos);
            }

            // A Full backup imports every entry; any other backup type imports nothing here.
            if (context.BackupType == Types.ManagerBackupType.Full)
            {
                int systemCount = Systems.Count;
                for (int iSystem = 0; iSystem < systemCount; iSystem++)
                {
                    Systems[iSystem].SaveData(context, personPhotos);
                }
            }
        }
        #endregion SaveData()

        #region SaveDemoData()

        /// <summary>
        /// Saves the demo data of the systems.
        /// </summary>
        /// <param name="context">The data-context.</param>
        public void SaveDemoData(MBContext context)
        {
            // The demo load uses the same rule as SaveData: only the first system for a System
            // backup, every system for a Full backup.
            if (context.BackupType == Types.ManagerBackupType.System)
            {
                Systems[0].SaveDemoData(context);
            }

            if (context.BackupType == Types.ManagerBackupType.Full)
            {
                int systemCount = Systems.Count;
                for (int iSystem = 0; iSystem < systemCount; iSystem++)
                {
                    Systems[iSystem].SaveDemoData(context);
                }
            }
        }
        #endregion SaveDemoData()
        #endregion Methods
    }
}
