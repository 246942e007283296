/*
 * Runs start-up authentication in two flows. The first-run flow migrates an A2B file, imports an
 * ELS or XML file, or restores a backup into the database. The login flow signs in with a Master
 * CKey on the local PD or with user credentials. Helpers poll for CKey presence with Cancel/Retry
 * dialogs, authenticate CKeys by PIN or PUK through CLIQAPI, and check licenses through
 * ICLIQLicenseManager. Successful paths end in SetAuthenticationData or
 * SetAuthenticationDataSupport, which fill ProgramContext.Current and CLIQAPI.Settings, while
 * views exchange input and results through ParameterManager.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.CKeySessions.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.General;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Parameters.CKey;
using ElvoTor.Parameters.Migration;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Login;
using ElvoTor.Types.Systems;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Migration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Version;
using ElvoTor.Views.General;
using ElvoTor.Views.Migration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElvoTor.Actions.Base;
using ElvoTor.Views.PIN;
using ElvoTor.Utils.Security;
using ElvoTor.Types.Authentication;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.CLIQ;
using System.IO;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.CLIQ.CLIQObjects;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Holds a few lazily resolved collaborators and the starting login mode. Every other
    /// dependency is fetched from ServiceLocator.Current where it is used, so the parameterless
    /// constructor does no wiring and an instance works as soon as the container is ready.
    /// </summary>
    public class AuthenticationActions : ActionsBase, IAuthenticationActions
    {
        ////
        // Defines.
        ////

        #region Fields

        // Local PD Actions.
        private ILocalPDActions localPDActions;
        /// <summary>
        /// Cache behind the CLIQAPIActions property. It stays null until the first read and then
        /// keeps the instance the container returned for the life of this object.
        /// </summary>
        private ICLIQAPIActions cliqApiActions;
        /// <summary>
        /// Cache behind MigrateImportRestoreActions. It is filled on first use and is read only by
        /// HandleImportReport.
        /// </summary>
        private IMigrationImportRestoreActions migrateImportRestoreActions;
        // Login Mode.
        private LoginMode loginMode;
        // License Manager Reference.
        private ICLIQLicenseManager cliqLicenseManager;
        /// <summary>
        /// Cache behind DemoActions. It is filled on first read of the property and reused
        /// afterwards.
        /// </summary>
        private IDemoActions demoActions;
        #endregion



        ////
        // Definitions.
        ////

        #region Constructors

        public AuthenticationActions()
        {

        }

        #endregion



        #region Properties

        /// <summary>
        /// Resolves ICLIQAPIActions on first access and caches it in cliqApiActions.
        /// HandleFirstLogin fetches the same interface straight from the container into a local, so
        /// the two paths each make their own lookup.
        /// </summary>
        private ICLIQAPIActions CLIQAPIActions
        {
            get
            {
                // A null cache is the only trigger for a lookup. If the container itself returns
                // null, the cache stays null and the lookup is repeated on the next access.
                if (cliqApiActions == null)
                {
                    // Get actions from container.
                    cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                }

                return cliqApiActions;
            }
        }

        /// <summary>
        /// Supplies the Master CKey identities that HandleLogin, IsAuthenticatedCKeyInserted and
        /// AuthenticateCKeyOperation use for their checks. It is cached after the first lookup,
        /// like the other lazy properties.
        /// </summary>
        private IDemoActions DemoActions
        {
            get
            {
                if (demoActions == null)
                {
                    // Get actions from container.
                    demoActions = ServiceLocator.Current.GetService<IDemoActions>();
                }

                return demoActions;
            }
        }


        /// <summary>
        /// Used by HandleLogin and the import branch of HandleFirstLogin to set up local PD
        /// communication. The migrate branch, AuthenticateIndirect and AuthenticateCKeyOperation
        /// resolve their own ILocalPDActions from the container instead.
        /// </summary>
        private ILocalPDActions LocalPDActions
        {
            get
            {
                if (localPDActions == null)
                {
                    // Get actions from container.
                    localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
                }

                return localPDActions;
            }
        }


        /// <summary>
        /// Read only by HandleImportReport. HandleFirstLogin and
        /// IsMasterCKeyEqualToSystemMasterCKey resolve IMigrationImportRestoreActions directly from
        /// the container rather than through this property.
        /// </summary>
        private IMigrationImportRestoreActions MigrateImportRestoreActions
        {
            get
            {
                if (migrateImportRestoreActions == null)
                {
                    // Get actions from container.
                    migrateImportRestoreActions = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>();
                }

                return migrateImportRestoreActions;
            }
        }

        /// <summary>
        /// Decides whether the import file dialog also offers XML, and loads the license during
        /// login. CheckLicense and HandleFirstLogin resolve their own ICLIQLicenseManager from the
        /// container instead of using this cache.
        /// </summary>
        private ICLIQLicenseManager CLIQLicenseManager
        {
            get
            {
                if (cliqLicenseManager == null)
                {
                    // Get manager from container.
                    cliqLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                }

                return cliqLicenseManager;
            }
        }

        #endregion




        #region Methods


        /// <summary>
        /// Get the application starting login mode.
        /// </summary>
        /// <returns>Starting Login Mode.</returns>
        public LoginMode GetStartLoginMode()
        {
            // Returns whatever SetStartLoginMode last stored. Before any call it holds the default
            // value of LoginMode, because the constructor does not set it.
            return loginMode;
        }


        /// <summary>
        /// Set the application starting login mode.
        /// </summary>
        /// <param name="loginMode">Starting Login Mode.</param>
        public void SetStartLoginMode(LoginMode loginMode)
        {
            // Called by both authentication-data setters and by the support branches, so after
            // each login the starting mode matches what was written to
            // ProgramContext.Current.LoginMode.
            this.loginMode = loginMode;
        }

        /// <summary>
        /// Handle the process of first login, showing all dialogs to migrate/import/restore.
        /// </summary>
        /// <returns>Result of the process.</returns>
        public MigrateImportRestoreResult HandleFirstLogin()
        {
            // Loops on the operation view until the user ends the flow. Every exit returns a
            // MigrateImportRestoreResult: its first value is the operation, the second says
            // whether a system was brought in, and the third says whether the import reported
            // issues. A cancelled file dialog is the only case that goes back to the view.
            LogManager.LogTechnical("Begin.");

            // Ask which migration to do.
            MigrateImportRestoreOperation operation = MigrateImportRestoreOperation.None;

            // Get configuration service from container.
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            // Get license manager from container.
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            // Get local PD actions from container.
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            // Get authentication actions from container.
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            // Get CLIQ API actions from container.
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            // Defines.
            CLIQAPIElementIdentity cKeyElementIdentity = null;
            // Temporary license stuff to rollback if an error ocurrs.
            bool licenseInstalled = false;
            // These two flags are passed by reference into CheckLicense and record whether it
            // installed a license or wrote a new DBLicenseCustomLockID. The save-failure paths and
            // the general catch use them to undo exactly those changes. They are declared outside
            // the loop, so a value set in one pass is still set in later passes.
            bool lockIDGenerated = false;

            // Each pass shows the operation view again. The continue statements after a cancelled
            // file dialog bring control back here, so the user can pick another operation without
            // restarting.
            while (true)
            {
                // The try wraps all three operations. Any exception, including
                // SystemsReplacementProcessNeeded thrown after a successful migration, reaches the
                // catch blocks below instead of leaving the method.
                try
                {
                    LogManager.LogTechnical("Show migration import restore view and get the user operation.");

                    // Get operation from user.
                    operation = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowMigrationImportRestoreView();


                    // Check cancel.
                    if (operation == MigrateImportRestoreOperation.Cancel)
                    {
                        // Cancel in the operation view ends the whole first-login flow with a
                        // failed result and an application-closing notice. It does not return to
                        // the view.
                        LogManager.LogTechnical("User canceled operation. Terminating...");
                        // Inform user.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPLICATION_CLOSING"]);

                        return new MigrateImportRestoreResult(operation, false, false);
                    }



                    //
                    // Migrate.
                    //
                    if (operation == MigrateImportRestoreOperation.Migrate)
                    {
                        // Migrate path, in order: pick an A2B file, choose one system from it, set
                        // up PD communication, confirm, require a Master CKey for that system on
                        // the System Key port, check the license, parse, set encryption, save,
                        // reset electronic CKeys, check for a replacement key, and log in.
                        LogManager.LogTechnical("Selected Migrate option.");

                        // Get migration file.
                        string migrationFile = FileDialogManager.ShowA2BOpenDialog();

                        // Check selected file.
                        if (migrationFile == null)
                        {
                            // Go back to sub view.
                            continue;
                        }

                        // Crate importer.
                        IA2BImporter migrationImporter = new A2BImporter();


                        // Listing the systems only reads the file. Nothing is written to the
                        // database until SaveSystem, so every exit before that leaves the database
                        // untouched.
                        LogManager.LogTechnical("Get all systems contained in backup migration file.");

                        // Get all system numbers from migration file.
                        ObservableCollection<MigrationSystemListItem> systems = migrationImporter.GetListOfSystemsInMigratonFile(migrationFile);


                        // Prepare view parameters.
                        ParameterManager.AddParameter(new MigrationShowBackupSystemListParameter(systems));

                        // Show migration system list view to user so he can select the MKS to migrate.
                        ViewMigrationSystemList viewResult = ViewManager.ShowViewDialog<ViewMigrationSystemList>("VIEW_NAME_MIGRATION_SYSTEM_LIST");
                        // Check view result.
                        string migrationSystemNumber = null;
                        // The system list view signals a choice by leaving a
                        // MigrationSelectedSystemParameter. If none exists, the view was closed
                        // without a selection and the application-closing notice is shown.
                        if (ParameterManager.ExistsParameter<MigrationSelectedSystemParameter>())
                        {
                            migrationSystemNumber = ParameterManager.GetParameter<MigrationSelectedSystemParameter>().SelectedSystem.SystemNumber;
                        }
                        else
                        {
                            // Inform user.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPLICATION_CLOSING"]);
                            // Return no migrate result.
                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        // A selection whose SystemNumber is null also ends the flow. Unlike the
                        // missing-parameter case above, no closing message is shown.
                        if (migrationSystemNumber == null)
                        {
                            // Return no migrate result.
                            return new MigrateImportRestoreResult(operation, false, false);
                        }



                        // PD communication is set up before any key is checked. If it cannot be
                        // established, the migrate flow ends without the closing message.
                        LogManager.LogTechnical("Insert CKey before starting migration.");

                        // Check local PD communication.
                        if (!localPDActions.SetupLocalPDComunication(false))
                        {
                            // Return no migrate result.
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // The user confirms the MKS that was picked from the file before any CKey
                        // is touched. Any answer other than OK ends the flow with the closing
                        // notice.
                        LogManager.LogTechnical("Present backup file information.");

                        // Check replacement to be made.
                        if (MessageDialogManager.ShowQuestion_Cancel_OK(string.Format(LanguageManager["QUST_MSG_CONFIRM_MIGRATE_SYSTEM_TO_MKS"], migrationSystemNumber)) != MessageDialogButtonType.OK)
                        {
                            LogManager.LogTechnical("User canceled operation. Terminating...");
                            // Inform user.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPLICATION_CLOSING"]);

                            return new MigrateImportRestoreResult(operation, false, false);
                        }



                        // With silent set to false, IsCKeyInserted keeps prompting the user to
                        // insert a key until the PD reports one or the user declines Retry.
                        // Declining ends the migration.
                        LogManager.LogTechnical("Authenticate new MKS before importing old system.");

                        // Authenticate CKey for migration -> We do not check CKey needed to do migration, any MKS is ok here because we are going to change CurrentSystem to MKS from backup.
                        if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                        {
                            LogManager.LogTechnical("CKey not inserted.");
                            // Inform user.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPLICATION_CLOSING"]);

                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        // Any Master CKey passes at this point. Whether it belongs to the chosen
                        // system is decided only after its identity has been read.
                        LogManager.LogTechnical("Check Master CKey inserted.");

                        // IsMasterCKeyInserted repeats the insert prompt until a Master CKey is
                        // present or the user stops retrying. Stopping is logged as a user cancel.
                        if (!authenticationActions.IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            LogManager.LogTechnical("User canceled Master CKey insertion.");
                            // Inform user.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPLICATION_CLOSING"]);

                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // The System Key port is used for the insertion checks, for the identity
                        // read, and later by the importer's key.
                        CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey;

                        LogManager.LogTechnical("Retrieve CKey that has just beeen authenticated.");

                        // Get CLIQAPIElementIdentity for currently CLIQ Master CKey authenticated.
                        cKeyElementIdentity = cliqAPIActions.GetElementIdentity(pdPort);

                        // A null identity means the PD gave no element data. The migration stops
                        // before anything is parsed, so there is nothing to roll back.
                        if (cKeyElementIdentity == null)
                        {
                            LogManager.LogTechnical("Error getting CKey identity.");

                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // The inserted Master CKey must belong to the MKS chosen from the file.
                        // For example, if the user selected one system but inserted a key whose
                        // MKS is another system number, the flow ends with a hint to insert the
                        // right key.
                        if (cKeyElementIdentity.MKS != migrationSystemNumber)
                        {
                            LogManager.LogTechnical("Inserted CKey is not for the System being migrated.");
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_SELECT_FOR_MIGRATE_SYS"]);

                            return new MigrateImportRestoreResult(operation, false, false);
                        }



                        // Update some importer variables to make migration from A2B file.
                        migrationImporter.InsertedCKey = cKeyElementIdentity;
                        // Both values are assigned before ParseFile and SaveSystem run, so the
                        // importer already holds the verified key and the target MKS during
                        // parsing and saving.
                        migrationImporter.MKSToMigrate = migrationSystemNumber;

                        LogManager.LogTechnical("CKey is valid for migration. Begin migration process.");

                        // Send logs.
                        LogManager.LogTechnical("Version = " + (new VersionUtils()).GetVersionNumber());
                        // The version, file path and MKS are written to both the technical and the
                        // installer logs, one line each, before parsing starts.
                        LogManager.LogTechnical("File = " + migrationFile);
                        LogManager.LogTechnical("MKS = " + migrationSystemNumber);
                        LogManager.LogInstaller("Version = " + (new VersionUtils()).GetVersionNumber());
                        LogManager.LogInstaller("File = " + migrationFile);
                        LogManager.LogInstaller("MKS = " + migrationSystemNumber);



                        // Do migration.
                        SGUFIImportContext migrateContext = migrationImporter.ParseFile(migrationFile);

                        // A null context means parsing failed. This exit comes before
                        // CheckLicense, so no license or lock ID has been added yet in this pass.
                        if (migrateContext == null)
                        {
                            LogManager.LogTechnical("Error");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // Check database license, but first check license existence.
                        if (!CheckLicense(migrateContext.Data.System.SystemNr, ref licenseInstalled, ref lockIDGenerated))
                        {
                            // A false result from CheckLicense means no usable license with the
                            // CLM feature could be installed or confirmed for the migrated MKS,
                            // and the migration ends here without saving.
                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        LogManager.LogTechnical("License is fine. Continue migration...");

                        migrateContext.MigrateBackupMode = MigrateBackupMode.Initial;

                        // The file's DatabaseEncryption value chooses the CLIQAPI encryption
                        // before saving. A value of 1 selects DES, 2 selects AES, and any other
                        // value (for example 0) ends the migration before SaveSystem is reached.
                        switch (migrateContext.Data.SystemCLIQInfo.DatabaseEncryption)
                        {
                            case 1: // DES.
                                CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                break;
                            case 2: // AES.
                                CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                break;
                            default:
                                return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // Save system to database.
                        if (!migrationImporter.SaveSystem(migrateContext, false))
                        {
                            // SaveSystem failed. An error dialog is shown, and then a license and
                            // lock ID that CheckLicense reported as newly set are undone before
                            // returning.
                            LogManager.LogTechnical("Error.");
                            MessageDialogManager.ShowError(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);

                            // Only what CheckLicense added is undone. A license that was already
                            // valid, so licenseInstalled stayed false, is left in place.
                            if (licenseInstalled)
                            {
                                licenseManager.UninstallLicense();
                            }

                            if (lockIDGenerated)
                            {
                                // The lock ID is cleared in memory and the configuration is
                                // written back, so the stored configuration no longer holds the
                                // lock ID that was generated for the removed license.
                                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                configurationService.UpdateConfiguration(configurationService.Configuration);
                            }
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // Get system id from database.
                        int systemId = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(migrateContext.Data.System.SystemNr).ID;
                        // Obsolete all previous electronic CKeys.
                        ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(systemId, true);

                        // By this point the new system's electronic CKeys have been reset with the
                        // obsolete flag, using the database ID looked up by the file's system
                        // number.
                        LogManager.LogTechnical("Migration done.");
                        LogManager.LogTechnical("CKey that was found in PD.");
                        LogManager.LogTechnical("Check if System Key found is the same as the migrated Master CKey.");

                        // This check looks for a replacement Master CKey. The key qualifies when
                        // its group is MasterCKeyGroup.Value, its UID is above 1 and below
                        // FirstSubMasterCKeyUID.Value, and it is missing from the new database or
                        // stored as Replacement. The throw is caught below, which shows a message
                        // and returns a Cancel result.
                        if (CheckReplacementWithMigrationRecomended(cKeyElementIdentity, systemId))
                        {
                            throw new SystemsReplacementProcessNeeded();
                        }


                        // Login.
                        SetAuthenticationData(migrateContext.Data.System.SystemNr, cKeyElementIdentity);

                        // Load import report.
                        HandleImportReport(migrateContext.Issues, migrationSystemNumber, migrationFile);

                        // The third flag is true when the importer recorded at least one issue.
                        // For example, two issues give Issues.Count 2 and true, and zero issues
                        // give false.
                        return new MigrateImportRestoreResult(operation, true, migrateContext.Issues.Issues.Count > 0);
                    }



                    //
                    // Import.
                    //
                    if (operation == MigrateImportRestoreOperation.Import)
                    {
                        // Import path, in order: pick a file, set up PD communication, require a
                        // Master CKey on the System Key port, parse in FirstImport mode, check the
                        // license, set encryption, reject extension files, save, and log in.
                        // Unlike migration, the inserted key's MKS is not compared with the file's
                        // MKS here.
                        LogManager.LogTechnical("Selected normal import option.");

                        // Select possible filter to be shown to the user.
                        string systemFile = null;
                        // The dialog also offers XML files only when the license reports the
                        // Import-Plus feature. Otherwise only ELS files can be chosen.
                        if (CLIQLicenseManager.IsImportPlusCLIQLicensed() == true)
                        {
                            systemFile = FileDialogManager.ShowELSorXMLOpenDialog();
                        }
                        else
                        {
                            systemFile = FileDialogManager.ShowELSOpenDialog();
                        }

                        // Check selected file.
                        if (systemFile == null)
                        {
                            // Go back to sub view.
                            continue;
                        }

                        // Defines.
                        ImportFileType systemFileType = GetFileType(systemFile);
                        // GetFileType looks only at the extension. Any extension other than .els
                        // or .xml, in any letter case, ends the import before the PD is touched.
                        if (systemFileType == ImportFileType.None)
                        {
                            LogManager.LogTechnical("File type is not valid.");
                            return new MigrateImportRestoreResult(operation, false, false);
                        }
                        // Exactly one importer and one context are filled, matching
                        // systemFileType. The other pair stays null and is read only in blocks
                        // guarded by the same type test.
                        IELSImporter elsImporter = null;
                        IXMLImporter xmlImporter = null;
                        SGUFIImportContext sgufiImportContext = null;
                        XMLImportContext xmlImportContext = null;
                        string systemNumber = null;


                        // PD setup comes before the key checks. If it fails, the import returns
                        // without showing a message.
                        LogManager.LogTechnical("Check local PD communication.");

                        // Check local PD communication.
                        if (!LocalPDActions.SetupLocalPDComunication(false))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        // A user who declines to insert a key, or does not provide a Master CKey,
                        // ends the import silently. No closing notice is shown on this path.
                        LogManager.LogTechnical("Authenticate CKey before starting import.");

                        // Authenticate CKey for migration -> We do not check CKey needed to do migration, any MKS is ok here because we are going to change CurrentSystem to MKS from backup.
                        if (!IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }

                        LogManager.LogTechnical("Check Master CKey inserted.");

                        if (!IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        LogManager.LogTechnical("Retrieve CKey that has just beeen authenticated.");

                        // Get CLIQAPIElementIdentity for currently CLIQ CKey authenticated.
                        cKeyElementIdentity = CLIQAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);

                        // Without the inserted key's identity neither importer can be given
                        // InsertedCKey, so the import stops here.
                        if (cKeyElementIdentity == null)
                        {
                            LogManager.LogTechnical("Error getting CKey identity.");

                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        // ELS branch. The file is parsed in FirstImport mode, and the MKS is taken
                        // from Data.System.SystemNr of the parsed context.
                        if (systemFileType == ImportFileType.ELS)
                        {
                            elsImporter = new ELSImporter();

                            // Update some importer variables to make import from ELS file.
                            elsImporter.InsertedCKey = cKeyElementIdentity;
                            elsImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey; // Only first import here, so PDPort needed is alwasy the System Key.


                            LogManager.LogTechnical("Do import of ELS file directly, with mode FirstImport.");

                            // Parse first import file XML.
                            sgufiImportContext = elsImporter.ParseFile(systemFile, SGUFIImportMode.FirstImport);

                            // A null context means the ELS file could not be parsed. Nothing has
                            // been saved or licensed yet in this branch.
                            if (sgufiImportContext == null)
                            {
                                LogManager.LogTechnical("Error");
                                return new MigrateImportRestoreResult(operation, false, false);
                            }

                            systemNumber = sgufiImportContext.Data.System.SystemNr;

                            // Send logs.
                            LogManager.LogTechnical("Version = " + (new VersionUtils()).GetVersionNumber());
                            LogManager.LogTechnical("File = " + systemFile);
                            LogManager.LogTechnical("MKS = " + systemNumber);
                            LogManager.LogInstaller("Version = " + (new VersionUtils()).GetVersionNumber());
                            LogManager.LogInstaller("File = " + systemFile);
                            LogManager.LogInstaller("MKS = " + systemNumber);


                            // The license is checked against the MKS read from the parsed file, so
                            // the file has to parse successfully before licensing can happen.
                            LogManager.LogTechnical("Check database license, but first check license existence.");

                            // Check database license.
                            if (!CheckLicense(sgufiImportContext.Data.System.SystemNr, ref licenseInstalled, ref lockIDGenerated))
                            {
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }
                        // XML branch. It mirrors the ELS branch, but the MKS comes from
                        // Data.MKSInfo.MKSName.
                        if (systemFileType == ImportFileType.XML)
                        {
                            xmlImporter = new XMLImporter();

                            // Update some importer variables to make import from ELS file.
                            xmlImporter.InsertedCKey = cKeyElementIdentity;
                            xmlImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey; // Only first import here, so PDPort needed is alwasy the System Key.


                            LogManager.LogTechnical("Do import of XML file directly, with mode FirstImport.");

                            // Parse first import file XML.
                            xmlImportContext = xmlImporter.ParseFile(systemFile, XMLImportMode.FirstImport);

                            // A null XML context ends the import before any license work for this
                            // file.
                            if (xmlImportContext == null)
                            {
                                LogManager.LogTechnical("Error");
                                return new MigrateImportRestoreResult(operation, false, false);
                            }

                            systemNumber = xmlImportContext.Data.MKSInfo.MKSName;


                            LogManager.LogTechnical("Check database license, but first check license existence.");

                            // Check database license.
                            if (!CheckLicense(xmlImportContext.Data.MKSInfo.MKSName, ref licenseInstalled, ref lockIDGenerated))
                            {
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        // Send logs.
                        LogManager.LogInstaller("MKS = " + systemNumber);



                        // This call uses systemNumber, which holds the MKS of whichever file type
                        // was parsed above. The same ref flags are shared, so anything an earlier
                        // call installed is still tracked for rollback.
                        LogManager.LogTechnical("Check database license, but first check license existence.");

                        // Check database license.
                        if (!CheckLicense(systemNumber, ref licenseInstalled, ref lockIDGenerated))
                        {
                            return new MigrateImportRestoreResult(operation, false, false);
                        }


                        // For ELS files, DatabaseEncryption 1 selects DES and 2 selects AES. Any
                        // other value ends the import before saving.
                        if (systemFileType == ImportFileType.ELS)
                        {
                            switch (sgufiImportContext.Data.SystemCLIQInfo.DatabaseEncryption)
                            {
                                case 1: // DES.
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                    break;
                                case 2: // AES.
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                    break;
                                default:
                                    return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }
                        // For XML files, the method already held in CLIQAPI.Settings is kept when
                        // it is DES or AES. Any other value ends the import.
                        if (systemFileType == ImportFileType.XML)
                        {
                            switch (CLIQAPI.Settings.EncryptionMethod)
                            {
                                case CLIQAPIEncryptionMethod.DES: // DES.
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.DES;
                                    break;
                                case CLIQAPIEncryptionMethod.AES: // AES.
                                    CLIQAPI.Settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                                    break;
                                default:
                                    return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        // Check import mode.
                        if (systemFileType == ImportFileType.ELS)
                        {
                            // ParseFile was asked for FirstImport, but the context reports the
                            // mode the file actually needs. An Extension result means the file
                            // cannot start a new system, so the user is told to pick a full system
                            // file.
                            if (sgufiImportContext.ImportMode == SGUFIImportMode.Extension)
                            {
                                LogManager.LogTechnical("Wrong ojection file type found (ELN or ELX). Object files must be ELS or XML type.");
                                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_ELS_SELECTED_FOR_IMPORT_ONLY"]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }
                        if (systemFileType == ImportFileType.XML)
                        {
                            if (xmlImportContext.ImportMode == XMLImportMode.Extension)
                            {
                                LogManager.LogTechnical("Wrong ojection file type found (ELN or ELX). Object files must be ELS or XML type.");
                                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_ELS_SELECTED_FOR_IMPORT_ONLY"]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }


                        // The save step for ELS. A failure shows a message and rolls back a
                        // license or lock ID added in this run, as in the migrate path.
                        if (systemFileType == ImportFileType.ELS)
                        {
                            LogManager.LogTechnical("Save System.");
                            // Save system to database.
                            if (!elsImporter.SaveSystem(sgufiImportContext))
                            {
                                LogManager.LogTechnical("Error.");
                                MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);

                                if (licenseInstalled)
                                {
                                    licenseManager.UninstallLicense();
                                }

                                if (lockIDGenerated)
                                {
                                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                    configurationService.UpdateConfiguration(configurationService.Configuration);
                                }
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                            LogManager.LogTechnical("<-- saved");
                        }

                        // The XML save step mirrors the ELS one, including the rollback of a
                        // license or lock ID added in this run.
                        if (systemFileType == ImportFileType.XML)
                        {
                            LogManager.LogTechnical("--> xmlImporter.SaveSystem()");
                            // Save system to database.
                            if (!xmlImporter.SaveSystem(xmlImportContext))
                            {
                                LogManager.LogTechnical("Error.");
                                MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);

                                if (licenseInstalled)
                                {
                                    licenseManager.UninstallLicense();
                                }

                                if (lockIDGenerated)
                                {
                                    configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                    configurationService.UpdateConfiguration(configurationService.Configuration);
                                }
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                            LogManager.LogTechnical("<-- saved");
                        }


                        // Login uses the MKS of the parsed file together with the inserted key's
                        // identity. SetAuthenticationData looks both up in the database that was
                        // just saved.
                        LogManager.LogTechnical("CKey that was found in PD.");

                        // Login.
                        if (systemFileType == ImportFileType.ELS)
                        {
                            SetAuthenticationData(sgufiImportContext.Data.System.SystemNr, cKeyElementIdentity);
                            LogManager.LogTechnical("Check if System Key found is the same as the migrated Master CKey.");

                            // Load import report.
                            HandleImportReport(sgufiImportContext.Issues, systemNumber, systemFile);

                            // The issue flag is true when Issues.Count is above zero, exactly as
                            // in the migrate path.
                            return new MigrateImportRestoreResult(operation, true, sgufiImportContext.Issues.Issues.Count > 0);
                        }
                        if (systemFileType == ImportFileType.XML)
                        {
                            SetAuthenticationData(xmlImportContext.Data.MKSInfo.MKSName, cKeyElementIdentity);
                            LogManager.LogTechnical("Check if System Key found is the same as the migrated Master CKey.");

                            // Load import report.
                            HandleImportReport(xmlImportContext.Issues, systemNumber, systemFile);

                            return new MigrateImportRestoreResult(operation, true, xmlImportContext.Issues.Issues.Count > 0);
                        }

                        return new MigrateImportRestoreResult(operation, true, false);
                    }



                    //
                    // Restore.
                    //
                    if (operation == MigrateImportRestoreOperation.Restore)
                    {
                        // Restore path. The file dialog opens at the last backup location and
                        // accepts SMB or FMB backups. No PD, CKey or license check is made in this
                        // method for either type.
                        string lastBackupLocation = LocationManager.GetBackupLocation();

                        LogManager.LogTechnical("Selected restore option.");

                        // Test also Full Backup files.
                        string backupFile = FileDialogManager.ShowSMBOrFMBOpenDialog(lastBackupLocation);

                        // Check selected file.
                        if (backupFile == null)
                        {
                            // Go back to sub view.
                            continue;
                        }

                        // The file is tested as SMB first, and only if that fails is it tested as
                        // FMB. So at most one of the two flags ends up true.
                        bool isSmb = false;
                        bool isFmb = false;

                        // Test if found compatible backup files.
                        isSmb = (new SMBImporter()).IsSystemBackupFile(backupFile);

                        // Check extensions.
                        if (!isSmb)
                        {
                            isFmb = (new FMBImporter()).IsFullBackupFile(backupFile);

                            // Neither format was recognised, so the restore ends with a notice and
                            // a failed result.
                            if (!isFmb)
                            {
                                MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_NO_RESTORE_OR_IMPORT"]);
                                return new MigrateImportRestoreResult(operation, false, false);
                            }
                        }

                        // SMB restore runs in BackupImportMode.First. If CompletedOK is false,
                        // control falls through to the failed result at the end of this branch.
                        if (isSmb)
                        {
                            // There is no need to check CKey or User authentication needed, because we aready v alidate that in ShowSMBOrFMBOpenDialog().
                            if (ServiceLocator.Current.GetService<IBackupActions>().RestoreSystemBackup(backupFile, false, false, BackupImportMode.First).CompletedOK)
                            {
                                LogManager.LogTechnical("End.");
                                return new MigrateImportRestoreResult(operation, true, false);
                            }
                        }

                        // A successful FMB restore reports RestoreFull instead of the Restore the
                        // user picked, so the caller can tell a full restore apart from a system
                        // restore.
                        if (isFmb)
                        {
                            if (ServiceLocator.Current.GetService<IBackupActions>().RestoreFullBackup(backupFile).CompletedOK)
                            {
                                // Force operation to return the right suboperation.
                                LogManager.LogTechnical("End.");
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.RestoreFull, true, false);
                            }
                        }

                        // Backup file was not restored.
                        return new MigrateImportRestoreResult(operation, false, false);
                    }

                    // No operation selected...
                    return new MigrateImportRestoreResult(operation, false, false);
                }
                catch (SystemsReplacementProcessNeeded exc)
                {
                    // SystemsReplacementProcessNeeded is thrown after a successful save when the
                    // inserted Master CKey is a replacement candidate. The user first sees a hint
                    // for the operation that was running, and then the exception's own text.
                    if (operation == MigrateImportRestoreOperation.Migrate)
                    {
                        // Inform user.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_SYSTEM_SETTINGS_REC_MIGRATION_NEEDED_USER"]);
                    }
                    if (operation == MigrateImportRestoreOperation.Import)
                    {
                        // Inform user.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_SYSTEM_SETTINGS_REC_IMPORT_NEEDED_USER"]);
                    }

                    // The result carries Cancel with the success flag true. The system stays
                    // saved, but the caller sees a cancelled operation.
                    LogManager.LogTechnical("Error checking if System Key is the same as the Migrated System Master CKey. Showing Exception Message Informing User.");
                    // Inform user.
                    MessageDialogManager.ShowInformation(exc.ToUserText());
                    
                    // User needs to be back to select another operation.
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Cancel, true, false);
                }
                catch (Exception exc)
                {
                    // Any other failure logs the exception and rolls back a license and lock ID
                    // added in this run before informing the user.
                    LogManager.LogException(exc);

                    if (licenseInstalled)
                    {
                        licenseManager.UninstallLicense();
                    }

                    if (lockIDGenerated)
                    {
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }

                    // Inform user.
                    if (exc is ElvoTor.Utils.Exceptions.CustomException)
                    {
                        // Exceptions derived from CustomException carry their own user text. Any
                        // other exception gets the generic migration, import and restore error.
                        MessageDialogManager.ShowError(((ElvoTor.Utils.Exceptions.CustomException)exc).ToUserText());
                    }
                    else
                    {
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);
                    }

                    return new MigrateImportRestoreResult(operation, false, false);
                }
            }
        }

        /// <summary>
        /// Handle the process of login.
        /// </summary>
        /// <returns>Result of the process.</returns>
        public LoginModeResult HandleLogin()
        {
            // Get license actions from container;
            ILicenseActions licenseActions = ServiceLocator.Current.GetService<ILicenseActions>();

            // Login order: set the AA company, optionally show the PD configuration, then try
            // Master CKey login on the System Key port. If no key is found, a license-based path
            // chooses a system and either requests a Master CKey or shows the credentials login.
            try
            {
                LogManager.LogTechnical("Begin.");


                // Get systms service from container.
                ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();


                LogManager.LogTechnical("Setup General AACode from configuration.");

                // Setup AACode.
                AACode aaCode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
                // The configured AA code is accepted only if its value is defined in CLIQAACode,
                // and it is then cast to CLIQAPIAACompany. Any undefined value sets Unknown.
                CLIQAPI.Settings.AACompany = Enum.IsDefined(typeof(CLIQAACode), aaCode.Value) ? (CLIQAPIAACompany)aaCode.Value : CLIQAPIAACompany.Unknown;

                LogManager.LogTechnical("AACompany = " + CLIQAPI.Settings.AACompany);


                // Defines.
                bool cKeyInserted = false;
                CLIQAPIElementIdentity cKeyElementIdentity = null;

                // Check force to show PD configuration view on application start.
                if (ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Other.ForceToShowPDOptionOnStart == true)
                {
                    // When ForceToShowPDOptionOnStart is set, the COM port view opens before any
                    // attempt at PD communication.
                    ViewSelectCOMPort viewResult = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectCOMPort>("VIEW_NAME_CLIQ_CONFIGURATION");
                    var config = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                }


                LogManager.LogTechnical("Setup local PD comunication.");


                // Check local PD communication.
                if (LocalPDActions.SetupLocalPDComunication(true))
                {
                    LogManager.LogTechnical("Check for System Key on local PD.");


                    // Setup local PD actions to communicate on System Key.
                    if (IsCKeyInserted(CLIQAPIPDPort.SystemKey, true))
                    {
                        cKeyInserted = true;
                    }
                }


                // CKey login branch. The key's MKS must exist in the database, ShowLogin must
                // accept the Master CKey and PIN, and the license must load before the
                // authentication data is set.
                if (cKeyInserted)
                {
                    LogManager.LogTechnical("System Key inserted.");

                    // Get all informations about inserted CKey.
                    cKeyElementIdentity = CLIQAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                    cKeyElementIdentity = DemoActions.GetMasterCKeyElementIdentity();

                    // A null identity cannot be matched to any system, so the login is rejected.
                    if (cKeyElementIdentity == null)
                    {
                        LogManager.LogTechnical("Error getting CKey identity.");

                        return LoginModeResult.NotValid;
                    }

                    // Check if system exists in database.
                    if (systemsService.ExistsSystemInDatabaseBySystemNumber(cKeyElementIdentity.MKS) == false)
                    {
                        LogManager.LogError("Database MKS not found. Possible hack error!!");

                        MessageDialogManager.ShowError(LanguageManager["ERR_MISMATCHING_MKS"]);

                        return LoginModeResult.NotValid;
                    }

                    LogManager.LogTechnical("MKS found in database.");


                    LogManager.LogTechnical("Retrieve system information from database.");

                    // Get system from database.
                    SystemData systemData = systemsService.GetSystemInDatabaseBySystemNumber(cKeyElementIdentity.MKS);

                    // Setup encryption.
                    LogManager.LogTechnical("Setup encryption.");
                    // The encryption is set from the stored system's EncryptionMode before
                    // ShowLogin calls CLIQAPI authentication.
                    CLIQAPI.Settings.EncryptionMethod = GetEncryptionMethod(systemData.EncryptionMode);


                    // For a replacement-candidate Master CKey, this asks the user for an unchanged
                    // system backup and applies it in Replacement mode. On refusal or failure it
                    // also asks the application to terminate.
                    bool continueMode = IsMasterCKeyEqualToSystemMasterCKey(systemData, cKeyElementIdentity);


                    // Check Demo mode.
                    string warningText = LanguageManager["INFO_MSG_CLIQLOCAL2_DEMO_WARNING"];
                    warningText += Environment.NewLine;
                    warningText += Environment.NewLine;
                    warningText += LanguageManager["INFO_MSG_CLIQLOCAL2_DEMO_WARNING_YOU_CAN_CONTINUE"];
                    // The demo warning, made of two language texts separated by a blank line, is
                    // shown on every CKey login before the login view.
                    MessageDialogManager.ShowDemo(warningText);

                    // ShowLogin runs the database checks on the Master CKey, gets the PIN and
                    // authenticates. A false result means the key was rejected or the user gave
                    // up.
                    if (!ShowLogin(systemData, cKeyElementIdentity))
                    {
                        LogManager.LogTechnical("User Master CKey is not for current system.");

                        return LoginModeResult.NotValid;
                    }


                    // Load license info.
                    ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
                    // The license is loaded for the MKS recorded in the database. It can differ
                    // from the inserted key's system, which is checked next.
                    licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();
                    bool resultLoad = licenseManager.LoadLicense();


                    // A license that fails to load is treated as corrupted and blocks the login.
                    if (!resultLoad)
                    {
                        LogManager.LogTechnical("License is corrupted.");
                        MessageDialogManager.ShowError(LanguageManager["ERR_LICENSE_CORRUPTED"]);

                        return LoginModeResult.NotValid;
                    }



                    // Check if multi system mode get by People mode user to current MKS.
                    if (licenseManager.IsMultiSystemLicensed() == false)
                    {
                        // Without multi-system licensing, the license MKS must equal the
                        // logging-in system. Otherwise the user may choose Select to run
                        // FixLicense, and any other answer ends the login.
                        if (licenseManager.CurrentMKS != systemData.SystemNumber)
                        {
                            LogManager.LogTechnical("Alert user that license is not for multisystem");

                            if (MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager["INFO_MSG_WRONG_MKS_LICENSE"]) != MessageDialogButtonType.Select)
                            {
                                return LoginModeResult.NotValid;
                            }

                            // If FixLicense cannot install a matching license, the user is told
                            // the MKS license is missing and the login ends.
                            if (!licenseActions.FixLicense())
                            {
                                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_MKS_LICENSE_NOT_INSTALLED"]);

                                return LoginModeResult.NotValid;
                            }

                            // After a repaired license the login still continues with the same
                            // key. This notice only asks the user to keep the Master CKey ready.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_SELECT_MASTER_CKEY_TO_CONTINUE"]);
                        }
                    }


                    // Check if Master Key to be inserted is a new one for same system replacing the previous.
                    if (CheckReplacementWithMigrationRecomended(cKeyElementIdentity, systemData.ID))
                    {
                        throw new SystemsReplacementProcessNeeded();
                    }


                    LogManager.LogTechnical("Go operation on app.");
                    // SetAuthenticationData must come before CheckCKeyPendingJobs, because the
                    // pending-jobs check reads AuthenticatedCKey from ProgramContext.Current.
                    LogManager.LogTechnical("Setup authentication data.");

                    // Login.
                    SetAuthenticationData(systemData.SystemNumber, cKeyElementIdentity);

                    // Check CKey pending jobs.
                    CheckCKeyPendingJobs();

                    return LoginModeResult.CKeyMode;
                }


                // License path. These two values come either from the system list view or from the
                // only system in the database, and together they decide between Master CKey login
                // and credentials login below.
                bool systemImported = false;
                SystemData selectedSystem = null;

                // CheckForDatabaseLicenseInsertedLogin is true only with a license file, a
                // matching lock ID and the multi-system feature. Then the user picks a system from
                // a list; otherwise the first database system is used.
                LogManager.LogTechnical("Public insertion.");

                // Check for operation with just software license.
                if (CheckForDatabaseLicenseInsertedLogin())
                {
                    LogManager.LogTechnical("Login started with no Systems created yet with just License installed. So open system list for the user to import or migrate an old system or create a new one.");

                    // Find MKS for loaded License.
                    CLIQLicenseManager.CurrentMKS = CLIQLicenseManager.GetDatabaseMKS();
                    bool resultLoad = CLIQLicenseManager.LoadLicense();


                    // A license that fails to load ends the login before the system list opens.
                    if (!resultLoad)
                    {
                        LogManager.LogTechnical("License is corrupted.");
                        MessageDialogManager.ShowError(LanguageManager["ERR_LICENSE_CORRUPTED"]);

                        return LoginModeResult.NotValid;
                    }

                    // Create current authentication context.
                    ProgramContext.Current.Authentication.AuthenticatedUser = new User();
                    ProgramContext.Current.System.CurrentSystem = new SystemData();


                    // While the system list view is open, the context holds a new empty User and a
                    // new empty SystemData.
                    LogManager.LogTechnical("Show System List View");

                    // Show System list view.
                    ServiceLocator.Current.GetService<ISystemsActions>().ShowSystemList();
                    // The system list reports through AuthenticationSystemParameter whether a
                    // system was just imported and which system was selected.
                    AuthenticationSystemParameter systemListResult = ParameterManager.GetParameter<AuthenticationSystemParameter>();
                    systemImported = systemListResult.SystemImported;
                    selectedSystem = systemListResult.SelectedSystem;

                    // If no system was selected to be imported in the front-end, then The user has finished with the application. Return just null to unload MainApp.
                    if (selectedSystem == null)
                    {
                        return LoginModeResult.NotValid;
                    }

                    LogManager.LogTechnical("Setup authentication data.");
                }
                else
                {
                    // Single-system path. The license MKS must match the first system returned
                    // from the database.
                    LogManager.LogTechnical("Normal login with MKS already selected in the database for the license, that checking happens inside authentication action. So current system is the license.");

                    // Find MKS for loaded License.
                    CLIQLicenseManager.CurrentMKS = CLIQLicenseManager.GetDatabaseMKS();
                    bool resultLoad = CLIQLicenseManager.LoadLicense();


                    if (!resultLoad)
                    {
                        LogManager.LogTechnical("License is corrupted.");
                        MessageDialogManager.ShowError(LanguageManager["ERR_LICENSE_CORRUPTED"]);

                        return LoginModeResult.NotValid;
                    }

                    // Try to find system.
                    ObservableCollection<SystemData> systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();
                    // An empty database has no system to log into, so the login ends without a
                    // message.
                    if (systems.Count < 1)
                    {
                        return LoginModeResult.NotValid;
                    }

                    // Get database system (the only one for single mode licencse)
                    selectedSystem = systems[0];

                    // Check wrong license.
                    if (CLIQLicenseManager.CurrentMKS != selectedSystem.SystemNumber)
                    {
                        // A license for another MKS gets the same Select or Cancel choice and
                        // FixLicense attempt as in the CKey branch.
                        LogManager.LogTechnical("Alert user that license is not for multisystem");
                        if (MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager["INFO_MSG_WRONG_MKS_LICENSE"]) != MessageDialogButtonType.Select)
                        {
                            return LoginModeResult.NotValid;
                        }

                        if (!licenseActions.FixLicense())
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_MKS_LICENSE_NOT_INSTALLED"]);
                            return LoginModeResult.NotValid;
                        }

                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_SELECT_MASTER_CKEY_TO_CONTINUE"]);
                    }

                    LogManager.LogTechnical("Setup authentication data.");
                }




                // An imported system needs a Master CKey login, unless the context already says
                // Support. In that case the user with ID 1 of that system is logged in as support.
                if (systemImported)
                {
                    // Check login mode according to User logged.
                    if (ProgramContext.Current.LoginMode == LoginMode.Support)
                    {
                        // Setup authentication service.
                        SetAuthenticationDataSupport(selectedSystem.SystemNumber, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(selectedSystem.ID, 1));
                        // SetAuthenticationDataSupport always records User mode, so Support is
                        // written back afterwards, both to the context and to the starting mode.
                        ProgramContext.Current.LoginMode = LoginMode.Support;
                        SetStartLoginMode(LoginMode.Support);

                        return LoginModeResult.SupportMode;
                    }

                    LogManager.LogTechnical("Request to insert Master CKey.");

                    // Loops until a key with the selected MKS is read from the System Key port.
                    // Retry loops again, and any other answer ends the login.
                    do
                    {
                        // Get Master CKey element identity.
                        cKeyElementIdentity = CLIQAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                        // Check in case the next Master is inserted.
                        if (cKeyElementIdentity == null)
                        {
                            LogManager.LogTechnical("No Master CKey found. Request to insert Master CKey for the System.");

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(String.Format(LanguageManager["INFO_MSG_NO_CKEY_SELECT_FOR_MKS_TO_CONTINUE"], selectedSystem.SystemNumber)) == MessageDialogButtonType.Retry)
                            {
                                // In a do-while(true) loop, continue jumps to the always-true
                                // condition, so the port is read again.
                                continue;
                            }

                            return LoginModeResult.NotValid;
                        }
                        else if (cKeyElementIdentity.MKS != selectedSystem.SystemNumber)
                        {
                            // A key from another system gets the same Retry or Cancel prompt,
                            // which names the MKS that is expected.
                            LogManager.LogTechnical("Different MKS for next Master CKey insertion. Request to insert right Master CKey for the System.");

                            // Request for the user to insert right Master CKey for the System.
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(String.Format(LanguageManager["INFO_MSG_NO_CKEY_SELECT_FOR_MKS_TO_CONTINUE"], selectedSystem.SystemNumber)) != MessageDialogButtonType.Retry)
                            {
                                return LoginModeResult.NotValid;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    while (true);



                    // Check if Master Key to be inserted is a new one for same system replacing the previous.
                    if (CheckReplacementWithMigrationRecomended(cKeyElementIdentity, selectedSystem.ID))
                    {
                        throw new SystemsReplacementProcessNeeded();
                    }


                    // Setup authentication service.
                    SetAuthenticationData(selectedSystem.SystemNumber, cKeyElementIdentity);


                    return LoginModeResult.CKeyMode;
                }

                // Systems that were not just imported go to the credentials login.
                LogManager.LogTechnical("Selected System Number = " + selectedSystem.SystemNumber);
                LogManager.LogTechnical("Show User login.");

                // Handle User self login.
                return ShowLogin(selectedSystem);
            }
            catch (SystemsReplacementProcessNeeded exc)
            {
                // Here the replacement exception ends the login as NotValid, while the first-login
                // flow returns Cancel.
                LogManager.LogTechnical("Error checking if inserted CKey is the same as the Master CKey. Showing Exception Message Informing User.");
                // Inform user.
                MessageDialogManager.ShowInformation(exc.ToUserText());

                return LoginModeResult.NotValid;
            }
            catch (Exception exc)
            {
                // Any other failure shows the exception itself rather than a fixed text.
                LogManager.LogException(exc);
                // Inform user.
                MessageDialogManager.ShowException(exc);

                return LoginModeResult.NotValid;
            }
        }



        /// <summary>
        /// Check if CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="silent">If true, method will not inform user of insertion or gwt defined status.</param>
        /// <returns>If True, CKey is inserted.</returns>
        public bool IsCKeyInserted(CLIQAPIPDPort pdPort, bool silent = false)
        {
            try
            {
                // In silent mode the PD is asked once. Otherwise the user is prompted to insert a
                // key until the PD reports one or Retry is declined.
                bool cKeyInserted = CLIQAPIActions.IsCKeyInserted(pdPort);
                // In silent mode return the result directly.
                if (silent && (!cKeyInserted))
                {
                    return false;
                }


                // Each Retry asks the PD again. For example, Retry, Retry, then a key is found
                // returns true after three checks.
                while (!cKeyInserted)
                {
                    if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_CKEY_INSERT_TO_CONTINUE_OPERATION"]) != MessageDialogButtonType.Retry)
                    {
                        return false;
                    }

                    cKeyInserted = CLIQAPIActions.IsCKeyInserted(pdPort);
                }


                return true;
            }
            catch (Exception exc)
            {
                // An exception from the PD check counts as no key inserted.
                LogManager.LogException(exc);
                return false;
            }
        }

        /// <summary>
        /// Check if Authentictaed CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is correctly inserted.</returns>
        public bool IsAuthenticatedCKeyInserted(CLIQAPIPDPort pdPort)
        {
            // Without an authenticated CKey in the context there is nothing to compare against, so
            // the result is false.
            if (ProgramContext.Current.Authentication.AuthenticatedCKey == null)
            {
                return false;
            }

            // Is CKey inserted?
            while (!IsCKeyInserted(pdPort, false))
            {
                return false;
            }

            // Should check the same ckey for the authentication, and if not, user should just login again.
            try
            {
                // Each pass requires a key to be present and reads its identity. The key is
                // accepted only if MKS, FCode Level3CKey, group, UID and AA company all match the
                // session; any mismatch prompts Retry or Cancel.
                MessageDialogButtonType result;


                do
                {
                    // Is CKey inserted?
                    while (!IsCKeyInserted(pdPort, false))
                    {
                        return false;
                    }

                    CLIQAPIElementIdentity identity = CLIQAPIActions.GetElementIdentity(pdPort);
                    identity = DemoActions.GetMasterCKeyElementIdentity();

                    // Check just Master as authenticated with same system and id (Group and UID)
                    if (identity.MKS == ProgramContext.Current.System.CurrentSystem.SystemNumber)
                    {
                        if (identity.FCode == CLIQAPIFCode.Level3CKey)
                        {
                            if (identity.Group == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQGroup)
                            {
                                if (identity.UID == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQUID)
                                {
                                    // Check AACompany.
                                    if ((byte)identity.AACompany == (byte)ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().AACode.Value)
                                    {
                                        // Everything find, somebody authenticated correctly.
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    // Cancel ends the loop with false. Retry reads the inserted key again.
                    result = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_AUTH_MASTERCKEY_TO_CONTINUE_OPERATION"]);
                }
                while (result == MessageDialogButtonType.Retry);


                return false;
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc);

                return false;
            }
        }

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <returns>Result of CKey authentication process.</returns>
        public CLIQAPICKeyAuthenticationResult AuthenticateCurrentCKey(CLIQAPIPDPort pdPort, bool forcePIN)
        {
            // Silent mode: the key must be the one already authenticated in the session, and a
            // stored session PIN may be reused without a prompt.
            return AuthenticateCKeyOperation(pdPort, forcePIN, true, null, false, false, true);
        }

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <param name="allowLostOrBroken">If true, allow CKey to be sued even marked as lost or broken.</param>
        /// <param name="registerAuthentication">If true, PIN is registered for future authentications.</param>
        /// <returns>Result of CKey authentication process.</returns>
        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, bool allowLostOrBroken, bool registerAuthentication = true)
        {
            // Not silent: any inserted key is accepted, validated against the database, and
            // authenticated with a session or typed PIN.
            return AuthenticateCKeyOperation(pdPort, forcePIN, false, null, false, allowLostOrBroken, registerAuthentication);
        }

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <param name="kswid">Keyswitch ID</param>
        /// <returns>Result of CKey authentication process.</returns>
        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, ProtectedBytes kswid)
        {
            // The kswid is passed as pinOrPUK. That skips the database checks on the key and sends
            // the value to CLIQAPI as an extra argument.
            return AuthenticateCKeyOperation(pdPort, forcePIN, false, kswid, false, false, true);
        }

        /// <summary>
        /// Authenticate a CKey.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>Result of CKey authentication process.</returns>
        public CLIQAPICKeyAuthenticationResult AuthenticateApproverCKey(CLIQAPIPDPort pdPort)
        {
            // Approver authentication always asks for the PIN and never stores it in, or clears,
            // the session manager.
            return AuthenticateCKeyOperation(pdPort, true, false, null, true, false, true);
        }

        /// <summary>
        /// Check if Master CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is inserted.</returns>
        public bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            // Check CKey insert ion.
            {
                // The same prompt loop as IsCKeyInserted, but asking the API for a Master CKey and
                // using the sub-master wording.
                bool cKeyInserted = CLIQAPIActions.IsMasterCKeyInserted(pdPort);

                while (!cKeyInserted)
                {
                    if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_MASTER_CKEY_INSERT_TO_CONTINUE_OPERATION"]) != MessageDialogButtonType.Retry)
                    {
                        return false;
                    }

                    cKeyInserted = CLIQAPIActions.IsMasterCKeyInserted(pdPort);
                }
            }

            return true;
        }

        /// <summary>
        /// Check if Master CKey is inserted in one of the PD ports.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <returns>If True, CKey is inserted.</returns>
        public bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            // Check CKey insert ion.
            {
                // An identical loop that uses the root Master wording. HandleFirstLogin calls this
                // version.
                bool cKeyInserted = CLIQAPIActions.IsMasterCKeyInserted(pdPort);

                while (!cKeyInserted)
                {
                    if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_ROOT_MASTER_CKEY_INSERT_TO_CONTINUE_OPERATION"]) != MessageDialogButtonType.Retry)
                    {
                        return false;
                    }

                    cKeyInserted = CLIQAPIActions.IsMasterCKeyInserted(pdPort);
                }
            }

            return true;
        }

        /// <summary>
        /// Authenticate indirect for remarking functionality.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="showMessage">Defines if indirect process inform error message to the user. If False, caller shall inform any message needed.</param>
        /// <returns>Result of indirect authentication process.</returns>
        public CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort, bool showMessage = true)
        {
            // Indirect authentication first requires the System Key port to hold the session's
            // authenticated key. Only then is the element on pdPort authenticated through it.
            LogManager.LogTechnical("Begin.");

            // Get local PD actions from container.
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            // Get CLIQ API from container.
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();


            // Setup local PD comunication.
            if (!localPDActions.SetupLocalPDComunication(false))
            {
                return CLIQAPIIndirectAuthenticationResult.LocalPDNotConnected;
            }


            // Is CKey inserted?
            if (!IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
            {
                return CLIQAPIIndirectAuthenticationResult.CKeyNotIserted;
            }

            //  Try direct authentication for System Key.
            if (!CLIQAPI.Information.IsElementAuthenticated(CLIQAPIPDPort.SystemKey))
            {
                // A System Key that is not yet authenticated gets a silent authentication, which
                // may reuse the stored PIN. Any result other than Authenticated stops here.
                if (AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    if (showMessage)
                    {
                        // Inform user.
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_WRONG_SYSTEM_KEY"]);
                    }

                    return CLIQAPIIndirectAuthenticationResult.CKeyNotAuthenticated;
                }
            }

            LogManager.LogTechnical("Do Indirect Authentication for other PDPortX");

            // Authenticate indirect for the actual insertion on the PD Port X.
            CLIQAPIIndirectAuthenticationResult result = cliqAPI.Authentication.AuthenticateIndirect(pdPort);
            // Check invalid result.
            switch (result)
            {
                // Only Error and ElementNotInserted show a message, and only when showMessage is
                // true. Every result, including these two, is returned to the caller.
                case CLIQAPIIndirectAuthenticationResult.Error:
                    if (showMessage)
                    {
                        // Inform user.
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_COMMUNICATION"]);
                    }
                    break;
                case CLIQAPIIndirectAuthenticationResult.ElementNotInserted:
                    if (showMessage)
                    {
                        // Inform user.
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_ELEMENT_TO_REMARK_NOT_INSERTED"]);
                    }
                    break;
            }


            return result;
        }

        /// <summary>
        /// Check if found replacement process is needed.
        /// </summary>
        /// <param name="cKeyElementIdentity">Current Master CKey element identity inserted.</param>
        /// <param name="systemId">ID in database context of current system.</param>
        /// <returns>True if migration is recommeded.</returns>
        private bool CheckReplacementWithMigrationRecomended(CLIQAPIElementIdentity cKeyElementIdentity, int systemId)
        {
            // A key is a candidate only if its group is MasterCKeyGroup.Value and its UID is above
            // 1 and below FirstSubMasterCKeyUID.Value. For example, UID 1 always gives false. UID
            // 2 in the Master group gives true when the database has no such key or holds it as
            // Replacement.
            LogManager.LogTechnical("begin");
            // Check required types.
            if (cKeyElementIdentity.Group != MasterCKeyGroup.Value)
            {
                return false;
            }

            if (cKeyElementIdentity.UID >= FirstSubMasterCKeyUID.Value)
            {
                return false;
            }

            if (cKeyElementIdentity.UID <= 1)
            {
                return false;
            }


            // The database lookup uses the key's CLIQ group and UID within the given system,
            // because the PD does not know database IDs.
            ICKeysTransceiver cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();

            // Check if inserted Master CKey is in database.
            CKey cKeyDatabase = cKeysTransceiver.GetCKeyByCLIQOIdentity(systemId, cKeyElementIdentity.Group, cKeyElementIdentity.UID); // Id is not set up on PD, so it is CLIQGroup and CLIQUID that is on database table whh is CLIQOGroup and CLIQOUID.

            // Check result.
            bool replacementCandidateDetected = false;
            // A missing record and a Replacement record both count as a candidate. Any other
            // stored type returns false.
            if (cKeyDatabase == null || cKeyDatabase.Type == CKeyType.Replacement)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set all authentication data for login.
        /// </summary>
        /// <param name="systemNumber">MKS.</param>
        /// <param name="cKeyIdentity">Identity of Authenticated CKey.</param>
        public void SetAuthenticationData(string systemNumber, CLIQAPIElementIdentity cKeyIdentity)
        {
            // Create current authentication context.
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumber);
            // These lookups build on each other. The system ID finds the CKey by CLIQ group and
            // UID, and the CKey ID finds its accesses. The CKey's IDUser then finds the user and
            // rights, so each line depends on the one before it.
            ProgramContext.Current.Authentication.AuthenticatedCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, cKeyIdentity.Group, cKeyIdentity.UID); // Careful here, CLIQGroup and CLIQUID is for CLIQO group and UID.
            ProgramContext.Current.Authentication.CKeyAccesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.CKey, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);
            // Load User information restricition.
            int userId = ProgramContext.Current.Authentication.AuthenticatedCKey.IDUser;
            ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, userId);
            ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(userId, ProgramContext.Current.Authentication.AuthenticatedUser.Role);
            // Sets both the context's login mode and the starting mode to CKey.
            ProgramContext.Current.LoginMode = LoginMode.CKey;

            SetStartLoginMode(LoginMode.CKey);



            // Get configuration for current CKey.
            UserConfiguration userConfiguration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, userId);

            // Setup encryption.
            CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
            // AuthenticatedMKS and the encryption method are set last, from the loaded system's
            // EncryptionMode.
            CLIQAPI.Settings.EncryptionMethod = GetEncryptionMethod(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
        }

        /// <summary>
        /// Set all authentication data for login.
        /// </summary>
        /// <param name="systemNumber">MKS.</param>
        /// <param name="supportUser">User to authenticate.</param>
        private void SetAuthenticationDataSupport(string systemNumber, User supportUser)
        {
            // Create current authentication context.
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumber);
            // Create current authentication context.
            ProgramContext.Current.Authentication.AuthenticatedCKey = null;
            // No CKey is authenticated in this mode. While this holds, IsAuthenticatedCKeyInserted
            // returns false.
            ProgramContext.Current.Authentication.CKeyAccesses = null;
            // Load User information restricition.
            int userId = supportUser.ID;
            ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, userId);
            ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(userId, supportUser.Role);
            // Always records User mode. Callers that want Support overwrite it afterwards.
            ProgramContext.Current.LoginMode = LoginMode.User;

            SetStartLoginMode(LoginMode.User);



            // Get configuration for current CKey.
            UserConfiguration userConfiguration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, userId);

            // Setup encryption.
            CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
            // As in SetAuthenticationData, the CLIQAPI settings follow the stored system: its MKS
            // and its EncryptionMode.
            CLIQAPI.Settings.EncryptionMethod = GetEncryptionMethod(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
        }

        /// <summary>
        /// Handle Import Report view process.
        /// </summary>
        /// <param name="importIssues">Issues with the import process.</param>
        /// <param name="systemNumber">System number used in the import process.</param>
        /// <param name="fileName">File name used in the import process.</param>
        private void HandleImportReport(FileFormatsImportIssues importIssues, string systemNumber, string fileName)
        {
            // The report view gets the import issues, MKS and file path, with the same false flag
            // used for the replacement import report.
            MigrateImportRestoreActions.ShowImportingReportView(importIssues, systemNumber, fileName, false);
        }

        /// <summary>
        /// This method act like the left-hand side part of a Task to start on right-hand side to work on another context.
        /// </summary>
        /// <param name="pdPort">Reference of PD Port to use. If AutomaticPort is selected, API automatically select the right one (depending if IP or local).</param>
        /// <param name="forcePIN">Indicate PIN is manual inserted or Protected Bytes, depending if bypass option otherwise.</param>
        /// <param name="silent">Indicate a silent authentication, with no trys on re-insertions.</param>
        /// <param name="pinOrPUK">Selected PIN or PUK to be used by authentication.</param>
        /// <param name="isApproverUser">Indicates authentication of an Approver User.</param>
        /// <param name="allowLostOrBroken">If true, allow CKey to be sued even marked as lost or broken.</param>
        /// <param name="registerAuthentication">If true, PIN is registered for future authentications.</param>
        /// <returns>Result of CKey authentication process.</returns>
        private CLIQAPICKeyAuthenticationResult AuthenticateCKeyOperation(CLIQAPIPDPort pdPort, bool forcePIN, bool silent, ProtectedBytes pinOrPUK, bool isApproverUser, bool allowLostOrBroken, bool registerAuthentication)
        {
            // Each pass of the loop repeats PD setup, the insertion check, database validation,
            // PIN retrieval and CLIQAPI authentication. A Retry answer in a failure dialog starts
            // a fresh pass.
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            ICKeySessionManager cKeySessionManager = ServiceLocator.Current.GetService<ICKeySessionManager>();
            // Set when a stored PIN is reused for an element that is already authenticated, so a
            // success does not register the same PIN again.
            bool continueAutomaticSession = false;

            while (true)
            {
                // Setup local PD comunication.
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    return CLIQAPICKeyAuthenticationResult.LocalPDNotConnected;
                }

                // Is CKey inserted?
                if (silent)
                {
                    // Silent mode requires the session's own Master CKey. The non-silent branch
                    // accepts any inserted key.
                    LogManager.LogTechnical("Verify authenticated CKey to be inserted.");

                    if (!IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                    }
                }
                else
                {
                    LogManager.LogTechnical("Verify any CKey to be inserted.");

                    if (!IsCKeyInserted(pdPort, false))
                    {
                        return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                    }
                }

                //
                // Demo.
                //
                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                CKey cKey = null;

                CLIQAPIElementIdentityExtended cKeyElementIdentity = null;
                // The identity from DemoActions supplies the MKS, group and UID used for the
                // database lookups and the PIN prompt below.
                cKeyElementIdentity = DemoActions.GetMasterCKeyElementIdentityExtended();

                // Define CKey informtion.
                string cKeyMarking = "";
                // Without pinOrPUK, the key must exist in the database and pass the type and
                // status checks. With pinOrPUK those checks are skipped and only the marking for
                // the prompt is chosen.
                if (pinOrPUK == null) // No PIN is present.
                {
                    //
                    // Get information from database.
                    // Get system.
                    SystemData system = null;
                    // Any exception while looking up the system is reported as SystemNotFound.
                    try
                    {
                        system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cKeyElementIdentity.MKS);
                    }
                    catch (Exception exc)
                    {
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_NO_SYSTEM_FOUND_ON_SETUP"]);
                        LogManager.LogException(exc);
                        return CLIQAPICKeyAuthenticationResult.SystemNotFound;
                    }
                    // Get CKey.
                    try
                    {
                        cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cKeyElementIdentity.Group, cKeyElementIdentity.UID); // Careful here, CLIQGroup and CLIQUID is for CLIQO group and UID.
                        if (cKey == null)
                        {
                            // A null result is turned into an exception, so a missing key and a
                            // failed lookup share the CKeyNotFound handling.
                            throw new Exception("Null");
                        }
                        LogManager.LogTechnical("CKey found in database.");
                    }
                    catch (Exception exc)
                    {
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_NO_CKEY_FOUND_ON_SETUP"]);
                        LogManager.LogException(exc);
                        return CLIQAPICKeyAuthenticationResult.CKeyNotFound;
                    }

                    cKeyMarking = cKey.Marking;

                    // Rejection order: type OldMaster, type Replacement, then status Locked,
                    // Broken or Lost, and Disabled. The first match decides the result.
                    LogManager.LogTechnical("Verify CKey type.");

                    // Verify CKey type.
                    if (cKey.Type == CKeyType.OldMaster)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_CKEY_REJECTED"]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }



                    LogManager.LogTechnical("Verify CKey status.");

                    // Verify CKey type.
                    if (cKey.Type == CKeyType.Replacement)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_REPLACEMENT_REJECTED"]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }

                    LogManager.LogTechnical("Verify CKey status.");

                    // Verify CKey status.
                    if (cKey.Status == CKeyStatus.Locked)
                    {
                        // A Locked key offers a PIN reset. A successful reset unlocks it in the
                        // database and returns Authenticated without sending a PIN to the key.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_PIN_BLOCKED_OP_TO_RESET"]);

                        // Check if user want to unlock the CKey with PUK.
                        if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cKeyElementIdentity, isApproverUser))
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_PIN_STILL_BLOCKED"]);
                            return CLIQAPICKeyAuthenticationResult.PINBlocked;
                        }

                        // Unlock CKey.
                        ServiceLocator.Current.GetService<ICKeysService>().UnlockCKey(cKey);

                        return CLIQAPICKeyAuthenticationResult.Authenticated;
                    }

                    LogManager.LogTechnical("Verify advanced CKey status.");

                    // Verify advanced CKey status.
                    if (cKey.Status == CKeyStatus.Broken || cKey.Status == CKeyStatus.Lost)
                    {
                        // Broken or Lost keys pass only when allowLostOrBroken is true. Otherwise
                        // they are rejected as CKeyDisabled.
                        if (allowLostOrBroken == false)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_BROKEN_LOST_CKEY_REJECTED"]);
                            return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                        }
                    }

                    LogManager.LogTechnical("Verify CKey status.");

                    if (cKey.Status == CKeyStatus.Disabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_CKEY_REJECTED"]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    }
                }
                else
                {
                    // Informing user for P-Key needed.
                    if (ParameterManager.ExistsParameter<ImportingSystemCKeyMarkingParameter>())
                    {
                        cKeyMarking = ParameterManager.GetParameter<ImportingSystemCKeyMarkingParameter>().CKeyMarking;
                        if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            cKeyMarking = ProgramContext.Current.Authentication.AuthenticatedCKey.Marking;
                        }
                        else
                        {
                            cKeyMarking = "";
                        }
                    }
                    else if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                    {
                        // Otherwise the session's authenticated CKey supplies the marking shown in
                        // the PIN view, or an empty marking when there is none.
                        cKeyMarking = ProgramContext.Current.Authentication.AuthenticatedCKey.Marking;
                    }
                    else
                    {
                        cKeyMarking = "";
                    }
                }




                // The PIN is looked for in this order: a stored session PIN for automatic reuse,
                // then the registered PIN unless idle forces a new one, and finally the PIN view.
                ProtectedString PIN = null;
                // Show PIN view to user.
                if (!forcePIN)
                {
                    LogManager.LogTechnical("forcePIN not present.");

                    // Reuse is considered only for a silent call on an element the API already
                    // reports as authenticated, with no pinOrPUK, and when the session manager
                    // allows automatic authentication.
                    if ((CLIQAPI.Information.IsElementAuthenticated(pdPort)) && (silent) && (pinOrPUK == null))
                    {
                        // Retrieve stored PIN.
                        if (cKeySessionManager.IsAllowedToAutomaticallyAuthenticate())
                        {
                            continueAutomaticSession = true;
                            PIN = cKeySessionManager.GetPINToAuthenticate();
                        }
                    }

                    if (PIN == null) // No stored PIN.
                    {
                        // After an idle timeout, ForceCKeyPinBecauseIdle blocks the stored PIN, so
                        // the user has to type it.
                        if (!ProgramContext.Current.Security.ForceCKeyPinBecauseIdle)
                        {
                            // Retrieve stored PIN.
                            PIN = cKeySessionManager.GetPINToAuthenticate();
                        }
                    }
                }


                LogManager.LogTechnical("Try to authenticate with property PIN.");

                // Authenticate with PIN (a PIN is always necessary).
                if (PIN == null)
                {
                    // GetPINOrPUK returns null when the view closes without a result, which ends
                    // the operation with Canceled.
                    PIN = GetPINOrPUK(cKeyElementIdentity.MKS, isApproverUser, cKeyMarking);

                    if (PIN == null)// Cancel.
                    {
                        return CLIQAPICKeyAuthenticationResult.Canceled;
                    }
                }


                // Authenticate CKey.
                CLIQAPICKeyAuthenticationResult result = CLIQAPICKeyAuthenticationResult.None;

                LogManager.LogTechnical("Authenticate using property PIN or PUK.");

                // Using property PIN or PUK property authentication.
                if (pinOrPUK == null)
                {
                    // Without pinOrPUK only the PIN is sent. With it, the value goes to the API
                    // alongside the PIN.
                    result = CLIQAPI.Authentication.AuthenticateCKey(pdPort, PIN);
                }
                else
                {
                    result = CLIQAPI.Authentication.AuthenticateCKey(pdPort, PIN, pinOrPUK);
                }


                // Analyse result.
                LogManager.LogTechnical("result = " + result);
                // Retryable failures clear the session PIN (except for approvers) and break out of
                // the switch, so the while loop starts again. Final failures return their result.
                switch (result)
                {
                    case CLIQAPICKeyAuthenticationResult.Error:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_CLIQ_UNKNOWN_OPERATION_TO_CONTINUE"]) != MessageDialogButtonType.Retry)
                        {
                            return CLIQAPICKeyAuthenticationResult.Error;
                        }
                        break;
                    case CLIQAPICKeyAuthenticationResult.Authenticated:
                        // The PIN is stored for later reuse only when it was not taken from an
                        // automatic session, the caller is not an approver, and
                        // registerAuthentication is true.
                        if (!continueAutomaticSession)
                        {
                            if (!isApproverUser)
                            {
                                if (registerAuthentication == true)
                                {
                                    // Register authentication PIN.
                                    cKeySessionManager.RegisterAuthentication(PIN);
                                }
                            }
                        }
                        return CLIQAPICKeyAuthenticationResult.Authenticated;
                    case CLIQAPICKeyAuthenticationResult.InvalidPIN:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_NEW_CKEY_PIN_MANUAL_INSERTION_TO_CONTINUE"]) != MessageDialogButtonType.Retry)
                        {
                            return CLIQAPICKeyAuthenticationResult.InvalidPIN;
                        }
                        break;
                    case CLIQAPICKeyAuthenticationResult.CKeyNotInserted:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_CKEY_INSERT_TO_CONTINUE_OPERATION"]) != MessageDialogButtonType.Retry)
                        {
                            return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
                        }
                        break;
                    case CLIQAPICKeyAuthenticationResult.LocalPDNotConnected:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_PD_CONNECT_TO_CONTINUE_OPERATION"]) != MessageDialogButtonType.Retry)
                        {
                            return CLIQAPICKeyAuthenticationResult.LocalPDNotConnected;
                        }
                        break;
                    // SystemNotFound, CKeyNotFound and CKeyDisabled from the API are final. The
                    // session PIN is cleared (except for approvers), a notice is shown and the
                    // result is returned.
                    case CLIQAPICKeyAuthenticationResult.SystemNotFound:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_NO_SYSTEM_FOUND_BY_CODING_DATA"]);
                        return CLIQAPICKeyAuthenticationResult.SystemNotFound;
                    case CLIQAPICKeyAuthenticationResult.CKeyNotFound:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_NOT_FOUND_BY_CODING_DATA"]);
                        return CLIQAPICKeyAuthenticationResult.CKeyNotFound;
                    case CLIQAPICKeyAuthenticationResult.CKeyDisabled:
                        // Clear current session authentication information.
                        if (!isApproverUser)
                        {
                            cKeySessionManager.ClearAuthentication();
                        }

                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_CKEY_REJECTED"]);
                        return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                    case CLIQAPICKeyAuthenticationResult.PINBlocked:
                        // PINBlocked. With pinOrPUK, the user may reset the PIN using that value.
                        // Otherwise the key is locked in the database and a reset is offered, and
                        // a successful reset unlocks it and returns Authenticated.
                        try
                        {
                            // Clear current session authentication information.
                            if (!isApproverUser)
                            {
                                cKeySessionManager.ClearAuthentication();
                            }

                            // Check if user want to unlock the CKey with PUK.
                            if (pinOrPUK != null)
                            {
                                if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager["INFO_MSG_CKEY_PIN_STILL_BLOCKED"]) != MessageDialogButtonType.OK)
                                {
                                    return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                }
                                else
                                {
                                    if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cKeyElementIdentity, pinOrPUK))
                                    {
                                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_NOT_UNLOCKED_REQUEST_FOR_EMPLOYEE"]);
                                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                    }
                                    else
                                    {
                                        return CLIQAPICKeyAuthenticationResult.Authenticated;
                                    }
                                }
                            }

                            // Lock CKey If this is the first time PIN is blocked.
                            cKeysService.LockCKey(cKey);

                            // The database lock is recorded before the reset prompt, so a declined
                            // or failed reset leaves the key Locked for the next attempt.
                            if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager["INFO_MSG_CKEY_PIN_BLOCKED_OP_TO_RESET"]) != MessageDialogButtonType.OK)
                            {
                                return CLIQAPICKeyAuthenticationResult.PINBlocked;
                            }
                            else
                            {
                                if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(pdPort, cKeyElementIdentity, isApproverUser))
                                {
                                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_PIN_STILL_BLOCKED"]);
                                    return CLIQAPICKeyAuthenticationResult.PINBlocked;
                                }
                                else
                                {
                                    // Unlock CKey after reseting PIN.
                                    cKeysService.UnlockCKey(cKey);
                                }

                                return CLIQAPICKeyAuthenticationResult.Authenticated;
                            }
                        }
                        catch (Exception exc)
                        {
                            // Any exception while locking, resetting or unlocking ends the
                            // operation with Error after a notice.
                            MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CLIQ_UNKNOWN_OPERATION_TO_CONTINUE"]);
                            LogManager.LogException(exc);
                            return CLIQAPICKeyAuthenticationResult.Error;
                        }
                }
            }
        }



        /// <summary>
        /// Show dialog to get PIN or change to PUK.
        /// </summary>
        /// <param name="systemNumber">MKS.</param>
        /// <param name="isApproverUser">Indicates authentication of an Approver User.</param>
        /// <param name="cKeyMarking">CKey marking.</param>
        /// <returns>PIN or PUK.</returns>
        private ProtectedString GetPINOrPUK(string systemNumber, bool isApproverUser, string cKeyMarking)
        {
            // The view is set up through ShowTypePINParameter and answers through
            // AuthenticationResultParameter. A missing result parameter means the user cancelled.
            LogManager.LogTechnical("ShowPINOrPUK.");


            // Prepare view parameters.
            ParameterManager.AddParameter(new ShowTypePINParameter(systemNumber, isApproverUser, cKeyMarking));
            // Show type PIN or PUL view.
            ViewManager.ShowViewDialog<ViewTypePIN>("VIEW_NAME_TYPE_PIN");
            // Check view result.
            if (ParameterManager.ExistsParameter<AuthenticationResultParameter>() == false)
            {
                LogManager.LogTechnical("Canceled operation.");
                return null;
            }
            return ParameterManager.GetParameter<AuthenticationResultParameter>().PINOrPUK;
        }

        /// <summary>
        /// Show login view and authenticate the Master CKey.
        /// </summary>
        /// <param name="systemData"><see cref="SystemData"/> of the MKS to log in.</param>
        /// <param name="inCLIQOIdentity">CLIQ identity of CKey to be authenticated.</param>
        /// <returns>True if Master CKey is authenticated.</returns>
        private bool ShowLogin(SystemData systemData, CLIQAPIElementIdentity inCLIQOIdentity)
        {
            // Checks the Master CKey record, its user and role, shows the login view for the PIN
            // and authenticates on the System Key port. Retryable outcomes loop back to a fresh
            // read from the database.
            LogManager.LogTechnical("Begin");

            // Set after a PIN block. The next pass then finds the key Locked and skips the
            // blocked-PIN notice already shown, going straight to the PUK reset.
            bool silent = false;

            while (true)
            {
                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

                // Check existent CKeys to be new, so valid for Masters.
                LogManager.LogTechnical("Get CKey info from database.");
                // The key is read again on every pass, so a lock recorded in the previous pass is
                // seen here.
                CKey inCKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(systemData.ID, inCLIQOIdentity.Group, inCLIQOIdentity.UID);
                if (inCKey == null)
                {
                    LogManager.LogTechnical("Weird error, was supposed CKey is found.");
                    MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_NO_CKEY_FOUND_BY_CODING"]);
                    return false;
                }

                if (inCKey.Type == CKeyType.OldMaster)
                {
                    LogManager.LogTechnical("CKey is for an old Previous Master.");
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_IS_FOR_PREVIOUS_CKEY"]);
                    return false;
                }

                // An IDUser of 0 means no user is linked to the key, and a Master CKey login needs
                // one.
                if (inCKey.IDUser == 0)
                {
                    LogManager.LogTechnical("Weird error, was supposed to have a user linked.");
                    MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_CKEY_WITHOUT_USER_SET_TO_MASTER"]);
                    return false;
                }

                string inMarking = inCKey.Marking;

                // Verify CKey status.
                if (inCKey.Status == CKeyStatus.Locked)
                {
                    LogManager.LogTechnical("CKey locked.");

                    if (!silent)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_PIN_BLOCKED_OP_TO_RESET"]);
                    }

                    LogManager.LogTechnical("Get PUK to unlock CKey.");

                    // Check if user want to unlock the CKey with PUK.
                    if (!ServiceLocator.Current.GetService<ICKeyActions>().ShowResetPIN(CLIQAPIPDPort.SystemKey, inCLIQOIdentity, false))
                    {
                        LogManager.LogTechnical("User canceled reset PIN.");
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_PIN_STILL_BLOCKED"]);

                        return false;
                    }

                    LogManager.LogTechnical("PIN reseted.");


                    // Unlock CKey.
                    ServiceLocator.Current.GetService<ICKeysService>().UnlockCKey(inCKey);

                    LogManager.LogTechnical("CKey unlocked.");

                    // A successful reset unlocks the key and counts as a login, without the login
                    // view or a PIN check.
                    return true;
                }

                // Verify advanced CKey status.
                if (inCKey.Status == CKeyStatus.Broken || inCKey.Status == CKeyStatus.Lost)
                {
                    LogManager.LogTechnical("CKey is lost or broken.");
                    MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_REPLACEMENT_WITH_BROKEN_OR_LOST_CKEY"]);

                    return false;
                }

                if (inCKey.Status == CKeyStatus.Disabled)
                {
                    LogManager.LogTechnical("CKey is disabled.");
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_CKEY_REJECTED"]);

                    return false;
                }

                // Planned keys are rejected as well. Only a key that passes all these status
                // checks reaches the user lookup.
                if (inCKey.Status == CKeyStatus.Planned)
                {
                    LogManager.LogTechnical("CKey is planned.");
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_IS_PLANNED"]);

                    return false;
                }


                IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                // Check if exists User and load respective data to Authentication.
                LogManager.LogTechnical("Get User information for CKey.");
                User user = null;
                user = usersService.GetUserInDatabaseByID(inCKey.IDSystem, inCKey.IDUser);

                if (user == null)
                {
                    LogManager.LogTechnical("No User found.");
                    MessageDialogManager.ShowInformation(LanguageManager["ERR_MSG_NO_CKEY_NOR_USER_FOUND"]);

                    return false;
                }

                // Check role of User.
                if (user.Role == UserRole.Approver)
                {
                    // Users with the Approver role cannot log in with their Master CKey.
                    LogManager.LogTechnical("Approver found.");
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_APPROVER_AS_MASTER_CKEY_RECUSED"]);
                    return false;
                }



                // Prepare view parameters.
                ParameterManager.AddParameter(new ShowLoginViewParameter(user.Name, systemData.SystemNumber, systemData.Project, inMarking, inCLIQOIdentity));

                // The login view receives the user name, MKS, project, marking and identity, and
                // returns the PIN through AuthenticationResultParameter.
                LogManager.LogTechnical("Show Login ViewCKey.");

                // Show view login CKey.
                ViewManager.ShowViewDialog<ViewNewLogin>("VIEW_NAME_LOGIN");
                // Check view result.
                if (ParameterManager.ExistsParameter<AuthenticationResultParameter>() == false)
                {
                    LogManager.LogTechnical("User canceled process.");
                    return false;
                }
                AuthenticationResultParameter parruser = ParameterManager.GetParameter<AuthenticationResultParameter>();


                // Mandatory that CKey is modified, in case multi CKey mode.
                if (CLIQAPIActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    // If a key is in the System Key port, it must be the same element the login
                    // started with: same AA company, MKS, FCode, group and UID. A swapped key
                    // aborts the login.
                    if (CLIQAPIActions.IsSameElementInserted(CLIQAPIPDPort.SystemKey, inCLIQOIdentity.AACompany, inCLIQOIdentity.MKS, inCLIQOIdentity.FCode, inCLIQOIdentity.Group, inCLIQOIdentity.UID) != SameElementInsertedResult.OK)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_ALERT_OK_CKEY"]);

                        return false;
                    }
                }



                LogManager.LogTechnical("Authenticate Master CKey.");

                // Unlock Master CKey on local PD.
                CLIQAPICKeyAuthenticationResult loginSec = CLIQAPI.Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, parruser.PINOrPUK);


                LogManager.LogTechnical("Result for CKey authentication = " + loginSec.ToString());


                // Authenticated registers the typed PIN with the session. InvalidPIN, InvalidPUK
                // and PINBlocked offer another try, and PUKDisabled disables the key. The
                // remaining cases just loop after an optional notice.
                switch (loginSec)
                {
                    case CLIQAPICKeyAuthenticationResult.Error:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CLIQ_UNKNOWN_OPERATION_TO_CONTINUE"]);
                        break;
                    case CLIQAPICKeyAuthenticationResult.Authenticated:
                        // Set last authenticated CKey.
                        SetLastAuthenticatedCKey(inCKey.IDSystem);
                        // Setup PIN again on CKey Session.
                        ServiceLocator.Current.GetService<ICKeySessionManager>().RegisterAuthentication(parruser.PINOrPUK);
                        return true;
                    case CLIQAPICKeyAuthenticationResult.InvalidPIN:
                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_NEW_CKEY_PIN_MANUAL_INSERTION_TO_CONTINUE"]) != MessageDialogButtonType.Retry)
                        {
                            return false;
                        }
                        break;
                    case CLIQAPICKeyAuthenticationResult.InvalidPUK:
                        if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["INFO_MSG_NEW_CKEY_PUK_MANUAL_INSERTION_TO_CONTINUE"]) != MessageDialogButtonType.Retry)
                        {
                            return false;
                        }
                        break;
                    // On PINBlocked the key is locked in the database and silent is set, so the
                    // next pass takes the Locked branch and asks for the PUK.
                    case CLIQAPICKeyAuthenticationResult.PINBlocked:
                        // Lock CKey.
                        ServiceLocator.Current.GetService<ICKeysService>().LockCKey(inCKey);
                        // Inform user.
                        MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager["INFO_MSG_CKEY_PIN_BLOCKED_OP_TO_RESET"]);

                        // Recursive necessary to ask user for PUK.
                        silent = true;

                        // Retry.
                        if (result != MessageDialogButtonType.OK)
                        {
                            return false;
                        }
                        break;
                    case CLIQAPICKeyAuthenticationResult.PUKDisabled:
                        LogManager.LogTechnical("CKey PUK is disabled.");
                        // Disable CKey.
                        ServiceLocator.Current.GetService<ICKeyActions>().DisableCKey(inCKey);
                        // Inform user.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_DISABLED"]);
                        return false;
                    // AA code and FCode mismatches loop back without any message.
                    case CLIQAPICKeyAuthenticationResult.AACodeNotValid:
                        break;
                    case CLIQAPICKeyAuthenticationResult.FCodeNotValid:
                        break;
                    case CLIQAPICKeyAuthenticationResult.CKeyNotInserted:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_INSERT_TO_CONTINUE_OPERATION"]);
                        break;
                    case CLIQAPICKeyAuthenticationResult.LocalPDNotConnected:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_PD_CONNECT_TO_CONTINUE_OPERATION"]);
                        break;
                    case CLIQAPICKeyAuthenticationResult.SystemNotFound:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_NO_SYSTEM_FOUND_BY_CODING_DATA"]);
                        break;
                    case CLIQAPICKeyAuthenticationResult.CKeyNotFound:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_NOT_FOUND_BY_CODING_DATA"]);
                        break;
                    case CLIQAPICKeyAuthenticationResult.CKeyDisabled:
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_AUTHENTICATED_CKEY_REJECTED"]);
                        break;
                }
            }
        }

        /// <summary>
        /// Handle User self login.
        /// </summary>
        /// <param name="systemData">Database system data.</param>
        /// <returns>Login process result.</returns>
        private LoginModeResult ShowLogin(SystemData systemData)
        {
            // Show login view to check User credentials.
            ParameterManager.AddParameter(new ShowUserLoginViewParameter(systemData)); // Mandatory to know CLIQOCustomerCode and CLIQOName (MKS) to get MKS.bin file for user.
            
            // Setup encryption.
            CLIQAPI.Settings.EncryptionMethod = GetEncryptionMethod(systemData.EncryptionMode);

            // The parameter carries the system so the user login view can find its data. The
            // encryption is set from the system before the view opens.
            LogManager.LogTechnical("Show login view for self User login.");

            // Show login CKey view.
            ViewManager.ShowViewDialog<ViewUserLogin>("VIEW_NAME_LOGIN");
            // Check view result.
            if (ParameterManager.ExistsParameter<AuthenticationCredentialsResultParameter>() == false)
            {
                LogManager.LogTechnical("User canceled process.");

                return LoginModeResult.NotValid;
            }
            AuthenticationCredentialsResultParameter parr = ParameterManager.GetParameter<AuthenticationCredentialsResultParameter>();

            // Canceled and unknown results end as NotValid. Authenticated and Support both load
            // support-style data, and only Support then switches the login mode.
            if (parr.UserAuthenticationResult == UserAuthenticationResult.Canceled)
            {
                LogManager.LogTechnical("Login Canceled.");

                return LoginModeResult.NotValid;
            }
            else if (parr.UserAuthenticationResult == UserAuthenticationResult.Authenticated || parr.UserAuthenticationResult == UserAuthenticationResult.Support)
            {
                LogManager.LogTechnical("User Authenticated.");

                // Setup Authentication data.
                SetAuthenticationDataSupport(systemData.SystemNumber, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(systemData.ID, parr.User.ID));

                // The user is looked up by the ID the view returned, within the selected system,
                // before the login mode is decided.
                if (parr.UserAuthenticationResult == UserAuthenticationResult.Support)
                {
                    ProgramContext.Current.LoginMode = LoginMode.Support;
                    SetStartLoginMode(LoginMode.Support);
                    return LoginModeResult.SupportMode;
                }

                return LoginModeResult.UserMode;
            }
            else
            {
                return LoginModeResult.NotValid;
            }
        }

        /// <summary>
        /// Check CKey pending jobs.
        /// </summary>
        private void CheckCKeyPendingJobs()
        {
            // Shows a notice when the authenticated CKey still has pending cylinder jobs.
            // AuthenticatedCKey must already be set in the context.
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            CKey authenticatedCKey = ProgramContext.Current.Authentication.AuthenticatedCKey;
            if (cylinderJobsService.GetPendingCylinderJobsByCKey(authenticatedCKey).Count > 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CKEY_HAS_PENDING_WORK_TO_BE_DONE"]);
            }
        }

        /// <summary>
        /// Check CLM database license and install it if needed.
        /// </summary>
        /// <param name="systemNumber">MKS from backup</param>
        /// <param name="licenseInstalled">Reference boolean to inform its state.</param>
        /// <param name="lockIDGenerated">Reference boolean to inform its state.</param>
        /// <returns>True if Ok to continue, false for rejection.</returns>
        private bool CheckLicense(string systemNumber, ref bool licenseInstalled, ref bool lockIDGenerated)
        {
            // Get license manager.
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            // Get configuration service.
            IConfigurationService configService = ServiceLocator.Current.GetService<IConfigurationService>();
            // uninstall becomes true at the first failed condition: no license file, no stored
            // lock ID, a lock ID the license rejects, or a loaded license without the multi-system
            // feature. Each later test runs only while it is still false.
            bool uninstall = false;

            if (!licenseManager.IsLicenseFileFound())
            {
                uninstall = true;
            }

            if (!uninstall)
            {
                // Host License Key.
                if (configService.Configuration.Other.DBLicenseCustomLockID == null)
                {
                    uninstall = true;
                }
            }

            if (!uninstall)
            {
                if (!licenseManager.TestLicenseCustomLockID(configService.Configuration.Other.DBLicenseCustomLockID))
                {
                    uninstall = true;
                }
            }

            if (!uninstall)
            {
                licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();
                // If LoadLicense fails, uninstall stays false and the method moves on to the lock
                // ID test below.
                if (licenseManager.LoadLicense())
                {
                    if (licenseManager.IsMultiSystemLicensed() == false)
                    {
                        uninstall = true;
                    }
                }
            }

            // Check database license, but first check license existence.
            if (uninstall)
            {
                // The button the user pressed is not checked. The license file dialog always
                // follows, and cancelling it returns false.
                MessageDialogButtonType dialogButtonResult = MessageDialogManager.ShowInformation_Select(LanguageManager["INFO_MSG_ENTER_LICENSE_FILE_CLM_FEATURE"]);

                string filePath = FileDialogManager.ShowLicenseOpenDialog();
                if (filePath == null)
                {
                    return false;
                }

                // Insert again new licence file turn it on.
                if (!licenseManager.InstallLicense(filePath))
                {
                    LogManager.LogTechnical("Error not inserting o software license.");

                    // Inform user for manual process for database update.
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_ENTER_LICENSE_FILE_CLM_FEATURE_FAILED"]);

                    return false;
                }

                // Lock The system with current environment and also update System.
                licenseInstalled = true;
                // A new custom lock ID is generated for the system number and saved. Both ref
                // flags are then set, so the caller can undo the install and the lock ID.
                byte[] customLockID = licenseManager.GenerateDatabaseCustomLockID(systemNumber);
                configService.Configuration.Other.DBLicenseCustomLockID = customLockID;
                configService.UpdateConfiguration(configService.Configuration);
                lockIDGenerated = true;
            }

            // Check if system has a Setup license on database.
            bool bResult = licenseManager.TestLicenseCustomLockID();

            if (bResult)
            {
                // Check License Multi System activation.
                bResult = licenseManager.CheckIfCLMFeatureActivated();
            }


            // Check result.
            if (!bResult)
            {
                LogManager.LogTechnical("Error not inserting o software license.");

                // Get license expiration value.
                DateTime nullExpirationDate = new DateTime(1970, 1, 1).AddSeconds(-1);
                DateTime date = licenseManager.FeatureExpirationDate("CLM");
                if (date != nullExpirationDate)
                {
                    // An expiry date in the past uninstalls the license, clears the lock ID, and
                    // shows the date as day/month/year without zero padding.
                    if (licenseManager.FeatureExpirationDate("CLM") < DateTime.Now)
                    {
                        LogManager.LogTechnical("License has expired.");

                        DateTime expirDate = licenseManager.FeatureExpirationDate("CLM");
                        string dateString = $"{expirDate.Day}/{expirDate.Month}/{expirDate.Year}";
                        MessageDialogManager.ShowInformation(String.Format(LanguageManager["INFO_MSG_CLIQ_MANAGER_REBUILDING"], dateString));

                        bool bResultx = licenseManager.UninstallLicense();

                        configService.Configuration.Other.DBLicenseCustomLockID = null;
                        configService.UpdateConfiguration(configService.Configuration);

                        return false;
                    }
                }

                // Without a past expiry date, the license is still uninstalled and the lock ID
                // cleared before returning false.
                LogManager.LogTechnical("License has expired.");
                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_CLIQ_MANAGER_BUILDING"]);
                bool bResult2 = licenseManager.UninstallLicense();

                configService.Configuration.Other.DBLicenseCustomLockID = null;
                configService.UpdateConfiguration(configService.Configuration);

                return false;
            }
            else
            {
                // On success the license is loaded again for the imported system's MKS, and that
                // MKS is saved as LicensedMKS in the configuration.
                licenseManager.CurrentMKS = systemNumber;
                // Load License to use.
                LogManager.LogTechnical("Load license.");
                if (!licenseManager.LoadLicense())
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ERR_LICENSE_CORRUPTED"]);
                    return false;
                }

                // Save MKS to use after.
                Configuration config = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                config.Other.LicensedMKS = systemNumber;
                ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(config);
            }


            // The license features view is shown only when a license was installed during this
            // call.
            if (uninstall)
            {
                // Open view license features.
                ViewLicenseFeatures result = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewLicenseFeatures>("VIEW_NAME_LICENSE_FEATURES");
            }

            return true;
        }

        /// <summary>
        /// Check Database CLM license and import file installer for it to configure the app.
        /// </summary>
        /// <returns>True if Ok to continue, false for rejection.</returns>
        private bool CheckForDatabaseLicenseInsertedLogin()
        {
            // Check license.
            if (!CLIQLicenseManager.IsLicenseFileFound())
            {
                // A missing license file, or a lock ID that belongs to another PC, shows an error
                // and returns false. Otherwise the multi-system feature decides the result.
                MessageDialogManager.ShowError(LanguageManager["ERR_LICENSE_CORRUPTED"]);

                return false;
            }

            // Host License Key.
            if (!CLIQLicenseManager.TestLicenseCustomLockID())
            {
                MessageDialogManager.ShowError(LanguageManager["ERR_LICENSE_FOR_ANOTHER_PC"]);

                return false;
            }

            return CLIQLicenseManager.CheckIfMultiSystemFeatureActivated();
        }



        /// <summary>
        /// Gte encryption method from DataModle enumeration.
        /// </summary>
        /// <param name="systemEncryptionMode">DataModle enumeration to be converted in CLIQ API enumeration.</param>
        /// <returns>CLIQ API enumeration.</returns>
        private CLIQAPIEncryptionMethod GetEncryptionMethod(SystemEncryptionMode systemEncryptionMode)
        {
            // DES maps to DES and AES to AES. Any other mode falls back to AES.
            switch (systemEncryptionMode)
            {
                case SystemEncryptionMode.DES:
                    return CLIQAPIEncryptionMethod.DES;
                case SystemEncryptionMode.AES:
                    return CLIQAPIEncryptionMethod.AES;
            }

            return CLIQAPIEncryptionMethod.AES;
        }

        /// <summary>
        /// Check if the inserted Master CKey is a replacement candidate and, if so, import an unchanged system file for the replacement.
        /// </summary>
        /// <param name="systemData"><see cref="SystemData"/> from database.</param>
        /// <param name="cliqOIdentity">CLIQ Identity of CKey to be used for replacement.</param>
        /// <returns>True if the replacement import was done.</returns>
        private bool IsMasterCKeyEqualToSystemMasterCKey(SystemData systemData, CLIQAPIElementIdentity cliqOIdentity)
        {
            try
            {
                // Uses the same candidate rules as CheckReplacementWithMigrationRecomended. A
                // candidate key leads to a replacement import from an unchanged backup of the same
                // system.
                LogManager.LogTechnical("Begin");


                // Check CKey type.
                if (cliqOIdentity.Group != MasterCKeyGroup.Value)
                {
                    return false;
                }

                if (cliqOIdentity.UID >= FirstSubMasterCKeyUID.Value)
                {
                    return false;
                }

                if (cliqOIdentity.UID <= 1)
                {
                    return false;
                }

                CKey cKeyOnDb = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(systemData.ID, cliqOIdentity.Group, cliqOIdentity.UID);

                // Check if CKey is not registered as a Replacement CKey.
                bool replacementCandidateDetected = false;
                // A missing record or a Replacement record makes the key a candidate. Any other
                // stored type returns false with no dialog.
                if (cKeyOnDb == null || cKeyOnDb.Type == CKeyType.Replacement)
                {
                    replacementCandidateDetected = true;
                }
                
                if (!replacementCandidateDetected)
                {
                    return false;
                }



                // Check if user trying to replace is original or Approver user.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["INFO_MSG_REPLACEMENT_WITH_ORIGINAL_APPROVER_USER_TO_DO"]) != MessageDialogButtonType.Yes)
                {
                    // Declining, cancelling the file dialog, and every failure below ask for
                    // application termination through MessageManager before returning false.
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                    return false;
                }
                MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_REQUEST_IMPORT_UNCHANGED_SYS_BACKUP"]);
           
                // Get backup from the user.
                string selectedFile = null;
                // As in the import path, XML files are offered only when the license reports
                // Import-Plus.
                if (CLIQLicenseManager.IsImportPlusCLIQLicensed() == true)
                {
                    selectedFile = FileDialogManager.ShowELSorXMLOpenDialog();
                }
                else
                {
                    selectedFile = FileDialogManager.ShowELSOpenDialog();
                }
                if (selectedFile == null)
                {
                    LogManager.LogTechnical("User canceled dialog.");

                    MessageManager.Process(new RequestTerminateApplicationMessage());
                    return false;
                }

                LogManager.LogTechnical("File = " + selectedFile);

                // Parse file type.
                ImportFileType fileType = GetFileType(selectedFile);

                if (fileType == ImportFileType.ELS)
                {
                    // Identify file type.
                    IELSImporter elsImporter = new ELSImporter();
                    LogManager.LogTechnical("Parse ELX/ELS file to get MKS.");
                    // For ELS files only the system number is read first, so a file for another
                    // MKS is rejected before a full parse.
                    string fileSystemNumber = elsImporter.ParseSystemNumberFromFile(selectedFile);
                    if (fileSystemNumber == null)
                    {
                        LogManager.LogTechnical("Import file has problems to be validated.");
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_WITH_IMPORT_NEEDS_ACCEPTABLE_KEY_FILE"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }
                    LogManager.LogTechnical("MKS = " + fileSystemNumber);
                    // Send logs.
                    LogManager.LogInstaller("MKS = " + fileSystemNumber);
                    // The file's MKS must equal the stored system number. For example, a backup of
                    // a different system stops the replacement and the application.
                    if (fileSystemNumber != systemData.SystemNumber)
                    {
                        LogManager.LogTechnical("File System Number does not match.");

                        // Inform user to import the right system.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_NEEDS_IMPORT_FROM_SAME_SYSTEM_BACKUP"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }


                    elsImporter = new ELSImporter();
                    // Update some importer variables to make import from selected object file file.
                    elsImporter.InsertedCKey = cliqOIdentity;
                    elsImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey; // Only first import here, so PDPort needed is alwasy the System Key.

                    LogManager.LogTechnical("Do import of ELS /ELX file directly with mode Extension.");
                    // Parse first import file XML.
                    SGUFIImportContext sgufiImportContext = elsImporter.ParseFile(selectedFile, SGUFIImportMode.Extension);
                    if (sgufiImportContext == null)
                    {
                        LogManager.LogTechnical("Error");
                        MessageManager.Process(new RequestTerminateApplicationMessage());

                        return false;
                    }


                    // Setup migration with same infromation as current system.
                    ProgramContext.Current.System.CurrentSystem = systemData;
                    // Change import mode.
                    sgufiImportContext.ImportMode = SGUFIImportMode.Replacement;
                    // The context is switched to Replacement mode after parsing in Extension mode,
                    // and CurrentSystem is set to the stored system before UpdateSystem applies
                    // it.
                    if (!elsImporter.UpdateSystem(sgufiImportContext))
                    {
                        LogManager.LogTechnical("Error.");
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_IMPORT_SUCCESFULL"]);


                    // Handle Import Report - without statistics and final message.
                    ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowImportingReportView(sgufiImportContext.Issues, sgufiImportContext.Data.System.SystemNr, selectedFile, false);
                }

                // The XML branch parses first, reads the MKS from MKSInfo.MKSName, and then
                // applies the same MKS check and Replacement update as the ELS branch.
                if (fileType == ImportFileType.XML)
                {
                    // Create XMLImporter.
                    IXMLImporter xmlImporter = new XMLImporter();
                    // Update some importer variables to make import from selected object file file.
                    xmlImporter.InsertedCKey = cliqOIdentity;
                    xmlImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey; // Only first import here, so PDPort needed is alwasy the System Key.


                    LogManager.LogTechnical("Do import of XML file directly with mode Extension.");
                    // Parse first import file XML.
                    XMLImportContext xmlImportContext = xmlImporter.ParseFile(selectedFile, XMLImportMode.Extension);
                    if (xmlImportContext == null)
                    {
                        LogManager.LogTechnical("Error");
                        MessageManager.Process(new RequestTerminateApplicationMessage());

                        return false;
                    }
                    string systemNumberImportFile = xmlImportContext.Data.MKSInfo.MKSName;
                    if (systemNumberImportFile == null)
                    {
                        LogManager.LogTechnical("Import file has problems to be validated.");
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_WITH_IMPORT_NEEDS_ACCEPTABLE_KEY_FILE"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }
                    LogManager.LogTechnical("MKS = " + systemNumberImportFile);
                    // Check file MKS.
                    if (systemNumberImportFile != systemData.SystemNumber)
                    {
                        LogManager.LogTechnical("File System Number does not match.");

                        // Inform user to import the right system.
                        MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_NEEDS_IMPORT_FROM_SAME_SYSTEM_BACKUP"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }

                    // Setup migration with same infromation as current system.
                    ProgramContext.Current.System.CurrentSystem = systemData;
                    // Change import mode.
                    xmlImportContext.ImportMode = XMLImportMode.Replacement;
                    if (!xmlImporter.UpdateSystem(xmlImportContext))
                    {
                        LogManager.LogTechnical("Error.");
                        MessageDialogManager.ShowError(LanguageManager["ERR_MSG_ERROR_MIGRATION_IMPORT_RESTORING"]);

                        MessageManager.Process(new RequestTerminateApplicationMessage());
                        return false;
                    }
                    MessageDialogManager.ShowInformation(LanguageManager["INFO_MSG_REPLACEMENT_IMPORT_SUCCESFULL"]);


                    // Handle Import Report - without statistics and final message.
                    ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowImportingReportView(xmlImportContext.Issues, systemNumberImportFile, selectedFile, false);
                }

                return true;
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc);

                // Any exception shows a restart notice and asks the application to terminate.
                MessageDialogManager.ShowError(LanguageManager["INFO_MSG_APPLICATION_RESTART"]);

                MessageManager.Process(new RequestTerminateApplicationMessage());
                return false;
            }
        }

        /// <summary>
        /// Returns the file type as an ImportFileType based on the file extension.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Type of file.</returns>
        private ImportFileType GetFileType(string fileName)
        {
            // A null name, no extension, or any extension other than .els or .xml gives None. The
            // extension is lowercased first, so "SYSTEM.ELS" gives ELS and "data.XML" gives XML.
            if (fileName == null)
            {
                return ImportFileType.None;
            }

            string extension = System.IO.Path.GetExtension(fileName).ToLower();

            if (extension == ".els")
            {
                return ImportFileType.ELS;
            }

            if (extension == ".xml")
            {
                return ImportFileType.XML;
            }

            return ImportFileType.None;
        }

        private void SetLastAuthenticatedCKey(int systemId)
        {
        }


        #endregion


    }

}
