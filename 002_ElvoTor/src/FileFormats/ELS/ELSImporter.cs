using System;
using System.IO;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS.Adapters;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.ELS
{
    /// <summary>
    /// Reads an ELS file, or an ELN/ELX extension of a system, and saves it through the ELS adapters.
    /// </summary>
    public class ELSImporter : IELSImporter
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
        /// The C-Key inserted to authorize the import.
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey { get; set; }

        /// <summary>
        /// Port of the programming device that holds the C-Key.
        /// </summary>
        public CLIQAPIPDPort CKeyPDPort { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// System number of the file; null when the file can't be read.
        /// </summary>
        public string ParseSystemNumberFromFile(string fileName)
        {
            SGUFIImportContext importContext = ParseFile(fileName, SGUFIImportMode.FirstImport);
            if (importContext == null || importContext.Data.System == null)
            {
                return null;
            }

            return importContext.Data.System.SystemNr;
        }

        /// <summary>
        /// Reads the file; null when it is not an SGUFI file. An ELN or ELX file is an extension,
        /// whatever mode is asked for.
        /// </summary>
        public SGUFIImportContext ParseFile(string fileName, SGUFIImportMode importMode)
        {
            try
            {
                SGUFIImportedData data = new SGUFIFileReader().Read(fileName);

                string extension = Path.GetExtension(fileName).ToUpperInvariant();
                if (extension == ".ELN" || extension == ".ELX")
                {
                    importMode = SGUFIImportMode.Extension;
                }

                return new SGUFIImportContext(data, importMode);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Creates the system of the file, then its elements; when they fail or are cancelled, the
        /// system created is deleted again.
        /// </summary>
        public bool SaveSystem(SGUFIImportContext importContext)
        {
            return RunInProgressView(ViewProgressTaskIDs.SaveELS, () =>
            {
                SystemData system = new SystemData();
                system.SystemNumber = importContext.Data.System.SystemNr;
                system.Type = SystemType.Electronic;
                system.EncryptionMode = importContext.Data.SystemCLIQInfo != null && importContext.Data.SystemCLIQInfo.DatabaseEncryption == 2 ? SystemEncryptionMode.AES : SystemEncryptionMode.DES;
                system = ServiceLocator.Current.GetService<ISystemsService>().CreateSystem(system);

                try
                {
                    SGUFIAdapterContext adapterContext = CreateAdapterContext(importContext, system.ID);
                    new SGUFIELSEncryptedFirmwaresAdapter(adapterContext).Save();
                    new SGUFIELSCylindersAdapter(adapterContext).Save();
                    new SGUFIELSRemotePDsAdapter(adapterContext).Save();
                }
                catch
                {
                    ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(system.ID);
                    throw;
                }
            });
        }

        /// <summary>
        /// Adds the elements of the file to its system and fills what they miss there.
        /// </summary>
        public bool UpdateSystem(SGUFIImportContext importContext)
        {
            return RunInProgressView(ViewProgressTaskIDs.UpdateELS, () =>
            {
                SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(importContext.Data.System.SystemNr);

                SGUFIAdapterContext adapterContext = CreateAdapterContext(importContext, system.ID);
                new SGUFIELSEncryptedFirmwaresAdapter(adapterContext).Update();
                new SGUFIELSCylindersAdapter(adapterContext).Update();
                new SGUFIELSRemotePDsAdapter(adapterContext).Update();
            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The adapters' context, with the system's C-Key that was inserted.
        /// </summary>
        private SGUFIAdapterContext CreateAdapterContext(SGUFIImportContext importContext, int idSystem)
        {
            CKey masterCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(idSystem, InsertedCKey.Group, InsertedCKey.UID);
            return new SGUFIAdapterContext(importContext, idSystem, InsertedCKey.AACompany, masterCKey);
        }

        /// <summary>
        /// Runs the save in the progress view; false when it failed or was cancelled.
        /// </summary>
        private bool RunInProgressView(string viewID, Action save)
        {
            bool saved = false;

            ProgressViewActions.ShowProgressView(viewID, "", true, "", () =>
            {
                try
                {
                    save();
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
    }
}
