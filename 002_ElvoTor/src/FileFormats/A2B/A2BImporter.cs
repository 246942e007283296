using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.A2B.Adapters;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel.Migration;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.A2B
{
    /// <summary>
    /// Reads an A2B migration file and saves one of its systems through the A2B adapters.
    /// </summary>
    public class A2BImporter : IA2BImporter
    {
        #region Properties

        private ILogManager LogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILogManager>();
            }
        }

        private IProgressViewActions ProgressViewActions
        {
            get
            {
                return ServiceLocator.Current.GetService<IProgressViewActions>();
            }
        }

        /// <summary>
        /// The C-Key inserted to authorize the migration.
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey { get; set; }

        /// <summary>
        /// System number of the file's system to migrate.
        /// </summary>
        public string MKSToMigrate { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The systems the file holds; empty when the file can't be read.
        /// </summary>
        public ObservableCollection<MigrationSystemListItem> GetListOfSystemsInMigratonFile(string fileName)
        {
            ObservableCollection<MigrationSystemListItem> systems = new ObservableCollection<MigrationSystemListItem>();

            SGUFIImportedData data = Read(fileName);
            if (data != null)
            {
                foreach (SGUFISectionSystem_1_0 system in data.Systems)
                {
                    systems.Add(new MigrationSystemListItem() { SystemNumber = system.SystemNr });
                }
            }

            return systems;
        }

        /// <summary>
        /// Reads the file for the system to migrate; null when it is not an SGUFI file or does not hold that system.
        /// </summary>
        public SGUFIImportContext ParseFile(string fileName)
        {
            SGUFIImportedData data = Read(fileName);
            if (data == null)
            {
                return null;
            }

            data.System = data.Systems.FirstOrDefault(s => s.SystemNr == MKSToMigrate);
            if (data.System == null)
            {
                return null;
            }

            return new SGUFIImportContext(data, SGUFIImportMode.FirstImport);
        }

        /// <summary>
        /// Saves the system read, as a new system or into the system of that number; a new system
        /// is deleted again when its elements fail or are cancelled.
        /// </summary>
        public bool SaveSystem(SGUFIImportContext importContext, bool existingSystem)
        {
            bool saved = false;

            ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SaveA2B, "", true, "", () =>
            {
                try
                {
                    ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();
                    SystemData system;
                    if (existingSystem)
                    {
                        system = systemsService.GetSystemInDatabaseBySystemNumber(importContext.Data.System.SystemNr);
                    }
                    else
                    {
                        system = new SystemData();
                        system.SystemNumber = importContext.Data.System.SystemNr;
                        system.Type = SystemType.Electronic;
                        system.EncryptionMode = importContext.Data.SystemCLIQInfo != null && importContext.Data.SystemCLIQInfo.DatabaseEncryption == 2 ? SystemEncryptionMode.AES : SystemEncryptionMode.DES;
                        system = systemsService.CreateSystem(system);
                    }

                    try
                    {
                        CKey masterCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(system.ID, InsertedCKey.Group, InsertedCKey.UID);
                        SGUFIAdapterContext adapterContext = new SGUFIAdapterContext(importContext, system.ID, InsertedCKey.AACompany, masterCKey);
                        new SGUFIA2BPersonsAdapter(adapterContext).Save();
                        new SGUFIA2BScheduleTemplatesAdapter(adapterContext).Save();
                        new SGUFIA2BRemotePDsAdapter(adapterContext).Save();
                        new SGUFIA2BHandOutsAdapter(adapterContext).Save();
                        new SGUFIA2BHistoricHandOutsAdapter(adapterContext).Save();
                        new SGUFIA2BCylinderJobsAdapter(adapterContext).Save();
                    }
                    catch when (!existingSystem)
                    {
                        ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(system.ID);
                        throw;
                    }
                    saved = true;
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            });

            return saved;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The file's sections; null when the file can't be read.
        /// </summary>
        private SGUFIImportedData Read(string fileName)
        {
            try
            {
                return new SGUFIFileReader().Read(fileName);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return null;
            }
        }

        #endregion
    }
}
