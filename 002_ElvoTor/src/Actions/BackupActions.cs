/*
 * Runs the manual and automatic backup and restore flows for two archive kinds: a
 * password-protected full database backup, and a backup of one system identified by its system
 * number. Each public method takes a file name from its caller or from a dialog, then runs any
 * password or hardware-key checks. It then hands the file to an exporter or importer and turns the
 * result into a dialog, a business log entry and, on success, follow-up messages. System restore
 * may also install a license and store a database lock ID in the configuration, and undoes both if
 * the import is cancelled or fails. After a successful restore of a system that need not already
 * exist, the program context is switched to the imported system and its user.
 */
using System;
using System.IO;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.License;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Backups;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Translations;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.General;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Login;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.Others;
using ElvoTor.Types.Systems;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Views.General;
using ElvoTor.Views.MigrateImportRestore;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Types.CKeys;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Has no fields of its own. Every step reads and writes shared state through ServiceLocator,
    /// ProgramContext.Current and managers such as LogManager, so the order of calls inside each
    /// method is what keeps that shared state consistent.
    /// </summary>
    public class BackupActions : ActionsBase, IBackupActions
    {
        #region Construktor

        public BackupActions() 
        { }

        #endregion

        #region Public methods

        /// <summary>
        /// Full database backup
        /// </summary>
        public void DoFullDatabaseBackup(bool automatic = false)
        {            
            // Manual runs authenticate the system C key and ask for a target path. Automatic runs
            // skip both and write straight into the automatic backup folder. Both kinds of run
            // then need the full-backup password.
            LogManager.LogTechnical("DoBackup()");            
            string filename = "";
            //Authentication
            if (!automatic)
            {
                LogManager.LogTechnical("DoBackup -> Authentication");
                IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                // Any result other than Authenticated ends the backup without a dialog from this
                // method.
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated) return;                
            }                                    
            //Get filename
            if (!automatic)
            {
                string backupLocation = LocationManager.GetBackupLocation();
                LogManager.LogTechnical("DoBackup -> GetFilename");
                // The save dialog is seeded with the backup folder plus the timestamped default
                // name from GetFMBFilename. A null return means the user closed the dialog.
                filename = FileDialogManager.ShowSaveFMBDialog(Path.Combine(backupLocation, GetFMBFilename()));
                if (filename == null)
                {
                    LogManager.LogTechnical("DoBackup -> GetFilename -> Cancelled");
                    return;
                }
            }
            else
            {
                // Automatic backups use the same timestamped name with ".zip" appended and are
                // written without any dialog.
                filename = Path.Combine(LocationManager.GetAutomaticBackupLocation(), GetFMBFilename()) + ".zip";
            }            
            //Get password
            ProtectedString password = ServiceLocator.Current.GetService<IPasswordActions>().GetPasswordForFullBackups();
            // A null password means the prompt was cancelled, so nothing is exported.
            if (password == null)
            {
                LogManager.LogTechnical("DoBackup -> GetPassword -> Cancelled");
                return;
            }
            //Exporter
            MBExportResult exportResult = new FMBExporter().Export(filename, password);
            LogManager.LogTechnical("DoBackup -> ExportResult = " + exportResult.ToString());                        
            // Cancelled and any other non-OK result each show one dialog and return. Only OK
            // clears reminders and writes the business log.
            if (exportResult == MBExportResult.Cancelled)
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.PROCESSCANCELLED]);                
                return;
            }
            else if (exportResult == MBExportResult.OK)
            {
                // Delete backup reminder notification
                ServiceLocator.Current.GetService<IBackupReminderNotificationsService>().DeleteBackupReminderNotifications();
                // Removes the backup reminders of all systems, not only the current one. It then
                // broadcasts BackupReminderNotificationDeletedMessage through MessageManager.
                MessageManager.Process(new BackupReminderNotificationDeletedMessage());
                // Save log
                LogManager.LogBusiness(new LogBusinessDoFullBackupMessage(LogManager.GetCurrentUserInformation(), TranslationKey.KEY_FULLBACKUP));
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPEXPORTSUCCESS]);
            }
            else
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPEXPORTERROR]);                
                return;
            }
        }

        /// <summary>
        /// System backup
        /// </summary>
        public void DoSystemBackup(bool automatic = false)
        {
            // Unlike the full backup, no password is requested. The exporter receives the current
            // system's ID, so a current system must be loaded before this is called, both here and
            // in GetSMBFilename.
            LogManager.LogTechnical("DoBackup()");
            //Authentication
            LogManager.LogTechnical("DoBackup -> Authentication");
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            //Get filename
            string filename = "";
            if (!automatic)
            {                
                // Authentication happens only on manual runs; automatic runs never check the C
                // key.
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated) return;
                string backupLocation = LocationManager.GetBackupLocation();
                LogManager.LogTechnical("DoBackup -> GetFilename");
                // The default name contains the current system number and a timestamp, built by
                // GetSMBFilename.
                filename = FileDialogManager.ShowSaveSMBDialog(Path.Combine(backupLocation, GetSMBFilename()));
                if (filename == null)
                {
                    LogManager.LogTechnical("DoBackup -> GetFilename -> Cancelled");
                    return;
                }
            }
            else
            {                
                // The file name prefix comes from the language table. The language is therefore
                // switched to en-US while the name is built and switched back afterwards, so
                // automatic backups get the en-US prefix whatever language the user has chosen.
                // For example, a user on any other language still gets the en-US BACKUPFILENAME
                // text, then the system number and timestamp, then "_at_startup.zip".
                string automaticBackupLocation = LocationManager.GetAutomaticBackupLocation();
                string currentLanguage = LanguageManager.IDLanguage;
                LanguageManager.LoadLanguage("en-US");
                filename = Path.Combine(automaticBackupLocation, GetSMBFilename()) + "_at_startup.zip";
                LanguageManager.LoadLanguage(currentLanguage);
            }
            //Exporter
            MBExportResult exportResult = new SMBExporter().Export(filename, ProgramContext.Current.System.CurrentSystem.ID);
            // The result is written to the technical log before any branching, so automatic runs
            // still leave a record of the outcome.
            LogManager.LogTechnical("DoBackup -> ExportResult = " + exportResult.ToString());
            // Automatic runs stop here whatever the result: there is no dialog, no reminder
            // deletion and no business log entry. A failed automatic export is therefore visible
            // only in the technical log.
            if (automatic)
            {
                return;
            }
            if (exportResult == MBExportResult.Cancelled)
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.PROCESSCANCELLED]);
                return;
            }
            else if (exportResult == MBExportResult.OK)
            {
                // Delete backup reminder notification
                ServiceLocator.Current.GetService<IBackupReminderNotificationsService>().DeleteBackupReminderNotificationsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                // Only the current system's reminders were removed above, matching the
                // single-system scope of this backup, and the deletion is then broadcast.
                MessageManager.Process(new BackupReminderNotificationDeletedMessage());
                // Save log
                LogManager.LogBusiness(new LogBusinessDoSystemBackupMessage(LogManager.GetCurrentUserInformation(), 
                    new LogBusinessCustomEntityIDInformation(new SystemCustomIDGenerator().GenerateCustomIdentity(ProgramContext.Current.System.CurrentSystem)), TranslationKey.KEY_SYSTEMBACKUP));
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPEXPORTSUCCESS]);
            }
            else
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPEXPORTERROR]);
                return;
            }
        }

        /// <summary>
        /// Restore full database backup
        /// </summary>
        /// <param name="filenameToImport"></param>
        /// <returns></returns>
        public MigrateImportRestoreResult RestoreFullBackup(string filenameToImport)
        {
            // Takes the file name from the caller or, when it is null, from an open dialog. Only
            // in the dialog case does success also show a reboot notice and request application
            // termination.
            LogManager.LogTechnical("RestoreFullBackup()");                        
            // Captured before filenameToImport is overwritten by the dialog result, so it records
            // whether the caller left the path empty.
            bool exit = (filenameToImport == null);
            string backupLocation = LocationManager.GetBackupLocation();
            //Get filename
            if (filenameToImport == null) filenameToImport = FileDialogManager.ShowFMBOpenDialog(backupLocation);
            if (filenameToImport == null)
            {
                LogManager.LogTechnical("RestoreFullBackup -> FileDialogManager -> Cancelled");
                // Every failure or cancellation returns a Restore result whose second flag is
                // false; only OK sets it to true. The third flag is false in every result this
                // class builds.
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
            LogManager.LogTechnical("RestoreFullBackup -> filenameToImport: " + filenameToImport);
            //Get password
            ProtectedString password = ServiceLocator.Current.GetService<IPasswordActions>().GetPasswordForFullBackups();
            // Uses the same full-backup password prompt as the export; null means cancelled.
            if (password == null)
            {
                LogManager.LogTechnical("RestoreFullBackup -> GetPassword -> Cancelled");
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }            
            //Import
            MBImportResult importResult = new FMBImporter().Import(filenameToImport, password);
            LogManager.LogTechnical("RestoreFullBackup -> importResult = " + importResult.ToString());
            if (importResult == MBImportResult.Cancelled)
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.PROCESSCANCELLED]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
            else if (importResult == MBImportResult.OK)
            {
                // Save log
                LogManager.LogBusiness(new LogBusinessRestoreFullBackupMessage(LogManager.GetCurrentUserInformation(), TranslationKey.KEY_FULLBACKUP));
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTSUCCESS]);
                if (exit)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTSUCCESSREBOOT]);
                    // Termination is requested through a message after both dialogs, and the
                    // method still returns the success result to its caller.
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                }
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, true, false);
            }
            else
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTERROR]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
        }

        /// <summary>
        /// Restore system backup
        /// </summary>
        public MigrateImportRestoreResult RestoreSystemBackup(string filenameToImport, bool terminateApplicationWhenDone, 
                                                              bool systemMustExist, BackupImportMode mode)
        {
            // Picks or accepts a file and reads the system number from it. It then takes one of
            // three paths before importing: support-code entry, hardware-key checks with an
            // optional license install, or a check that the number matches the loaded system. On
            // success the imported system can become the logged-in system.
            LogManager.LogTechnical("RestoreSystemBackup()");
            // These two flags record what the First-mode license branch changed, so the cancel,
            // error and log-failure paths can undo exactly that.
            bool licenseChanged = false;
            bool databaseLicenseChanged = false;
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            string backupLocation = LocationManager.GetBackupLocation();
            //Get filename
            if (filenameToImport == null) filenameToImport = FileDialogManager.ShowSMBOpenDialog(backupLocation);
            if (filenameToImport == null)
            {
                LogManager.LogTechnical("RestoreSystemBackup -> FileDialogManager -> Cancelled");
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
            LogManager.LogTechnical("RestoreSystemBackup -> filenameToImport: " + filenameToImport);
            // A single instance is kept because the same importer first parses the system number
            // and later performs the import.
            ISMBImporter importer = new SMBImporter();
            //Get system to import
            CLIQAPIElementIdentity systemToImport = null;
            string systemNumber = importer.ParseSystemNumberFromFile(filenameToImport);
            // A file whose system number cannot be parsed is reported as an import error before
            // anything else is asked.
            if (systemNumber == null)
            {
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTERROR]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
            // When the system may be new, the information dialog carries a hidden support
            // shortcut. Only the Hidden button result enters the support path; any other way of
            // closing the dialog leads to the hardware-key checks.
            if (!systemMustExist)
            {
                // Check if there is a support code
                if(MessageDialogManager.ShowInformation(String.Format(LanguageManager[TDefaultValues.SHOWSUPPORT], systemNumber), HiddenShortcut.Support) == MessageDialogButtonType.Hidden)
                {
                    // The support code view is expected to store a SupportCodeParameter. A missing
                    // parameter, or one whose Correct flag is false, ends the restore without a
                    // dialog.
                    ViewManager.ShowViewDialog<ViewSupportCode>(KeysView.KEY_VIEW_SUPPORTCODE);
                    if (!ParameterManager.ExistsParameter<SupportCodeParameter>()) 
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    if (!ParameterManager.GetParameter<SupportCodeParameter>().Correct)
                    {
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }
                    // Check if system number already exists
                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(systemNumber)) 
                    {
                        // On either new-system path, a system number already present in the
                        // database stops the restore.
                        MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.SYSTEMNUMEXISTSDATABASE]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }                                     
                    // Setting support mode here makes the code after the import skip the
                    // key-replacement check and makes SetupSystemAfterImport load a user without a
                    // C key. systemToImport stays null on this path and depends on that skip.
                    ProgramContext.Current.LoginMode = LoginMode.Support;
                    // The start login mode is also stored through the authentication actions,
                    // alongside the ProgramContext value.
                    ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.Support);
                }
                else
                {
                    // Check if local PD communication is ok
                    LogManager.LogTechnical("RestoreSystemBackup -> Backup system does not exist -> SetupLocalPDComunication");
                    // The checks below stop at the first problem, in this order: local PD
                    // communication, a C key in the system port, a master C key, matching company,
                    // matching system number, and a system number not yet in the database.
                    if (!ServiceLocator.Current.GetService<ILocalPDActions>().SetupLocalPDComunication(false)) 
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);  
                    LogManager.LogTechnical("RestoreSystemBackup -> Backup system does not exist -> Authentication");
                    // Check if there is a Master C key inserted
                    IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                    if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false)) 
                    {
                        LogManager.LogTechnical("RestoreSystemBackup -> Backup system does not exist -> Authentication -> IsCKeyInserted == false -> End");
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }
                    LogManager.LogTechnical("RestoreSystemBackup -> Backup system does not exist -> IsMasterCKeyInserted");
                    if (!authenticationActions.IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                    {
                        LogManager.LogTechnical("RestoreSystemBackup -> Backup system does not exist -> IsMasterCKeyInserted == false");
                        MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.SUPPORTADVICE_1]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }
                    // Read system number and company code                
                    systemToImport = ServiceLocator.Current.GetService<ICLIQAPI>().Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);
                    // The company check runs only when a company code is configured. A configured
                    // value of zero skips it; otherwise the key's AACompany must equal it.
                    if (configurationService.Configuration.AACode.Value != 0)
                    {
                        if ((int)systemToImport.AACompany != (int)configurationService.Configuration.AACode.Value)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.CKEYENTERPRISEDIFFERENTTOCONFIGURATION]);
                            return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                        }
                    }
                    // The key's MKS must equal the number parsed from the file, so a key from one
                    // system cannot restore another system's backup.
                    if (systemToImport.MKS != systemNumber)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.SUPPORTADVICE_2]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }                                      
                    // Check if system number already exists
                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(systemNumber))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.SYSTEMNUMEXISTSDATABASE]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                    }                    
                    // If it is a first import and no license is loaded
                    if (mode == BackupImportMode.First)
                    {                        
                        // Check if license is compatible
                        if (!ServiceLocator.Current.GetService<ILicenseActions>().IsCompatibleLicenseWithMKS(systemNumber))
                        {
                            // Request license file
                            MessageDialogManager.ShowInformation_Select(LanguageManager[TDefaultValues.SUPPORTADVICE_5]);
                            // A license file is requested only for a First import whose current
                            // license is not compatible with the system number. Cancelling this
                            // dialog returns before anything has been changed.
                            string licenseFile = FileDialogManager.ShowLicenseOpenDialog();
                            if (licenseFile == null) 
                            {
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }
                            // Import license
                            if (!LicenseManager.InstallLicense(licenseFile))
                            {
                                LogManager.LogTechnical("RestoreSystemBackup -> InstallLicense -> ErrorImportingLicense");
                                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.ERRORIMPORTINGLICENSE]);
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }
                            // From here on the license is installed, so each later failure path
                            // must uninstall it; licenseChanged marks that.
                            LicenseManager.CurrentMKS = systemNumber;                            
                            licenseChanged = true;
                            // Install Database License
                            byte[] customLockID = LicenseManager.GenerateDatabaseCustomLockID(systemNumber);
                            // A lock ID derived from the system number is written to the
                            // configuration and saved at once. databaseLicenseChanged marks that
                            // it must be cleared on failure.
                            configurationService.Configuration.Other.DBLicenseCustomLockID = customLockID;
                            configurationService.UpdateConfiguration(configurationService.Configuration);
                            databaseLicenseChanged = true;
                            // Check if license ID matches custom lock ID
                            bool licensedToCustomLockID = LicenseManager.TestLicenseCustomLockID(customLockID);
                            // The license counts as valid only if the lock ID test, LoadLicense
                            // and IsCLMLicensed all pass, in that order. A false at any step skips
                            // the later ones and leads to the failure branch below.
                            if (licensedToCustomLockID)
                            {
                                licensedToCustomLockID = LicenseManager.LoadLicense();
                                if (licensedToCustomLockID)
                                {
                                    licensedToCustomLockID = LicenseManager.IsCLMLicensed();
                                }
                                if (licensedToCustomLockID)
                                {
                                    // Show features
                                    ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewLicenseFeatures>(KeysView.KEY_VIEW_LICENSEFEATURES);
                                }
                            }
                            if (!licensedToCustomLockID)
                            {
                                // This sentinel is one second before the Unix epoch. When the
                                // feature's expiration date equals it, no date is shown and the
                                // failure is reported as a plain license import error.
                                DateTime laterThan1970 = new DateTime(1970, 1, 1).AddSeconds(-1); // Expiration date not available
                                bool expired = false;
                                if (LicenseManager.FeatureExpirationDate(LicenseManager.CLMID) != laterThan1970)
                                {                                    
                                    // The license counts as expired only when a real date exists
                                    // and lies before the local current time. A future date also
                                    // leads to the generic license error.
                                    if (LicenseManager.FeatureExpirationDate(LicenseManager.CLMID) < DateTime.Now)
                                    {
                                        LogManager.LogTechnical("RestoreSystemBackup -> InstallLicense -> ErrorImportingLicense -> Custom Lock ID test failed -> expired");
                                        expired = true;
                                    }
                                }
                                if(expired)
                                {
                                    DateTime expirationDate = LicenseManager.FeatureExpirationDate(LicenseManager.CLMID);
                                    // Formats the date as day/month/year with zero padding. For
                                    // example, day 5 of month 7 gives "05/07/" followed by the
                                    // four-digit year.
                                    string strExpirationDate = String.Format("{0:00}/{1:00}/{2:0000}", expirationDate.Day, expirationDate.Month, expirationDate.Year);
                                    MessageDialogManager.ShowInformation(String.Format(LanguageManager[TDefaultValues.LICENSE_EXPIRED], strExpirationDate));
                                }
                                else
                                {
                                    LogManager.LogTechnical("RestoreSystemBackup -> InstallLicense -> ErrorImportingLicense -> Custom Lock ID test failed -> not expired");
                                    MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.ERRORIMPORTINGLICENSE]);
                                }                               
                                // Uninstalls the license and clears the stored lock ID before
                                // returning the failed result.
                                LicenseManager.UninstallLicense();
                                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                configurationService.UpdateConfiguration(configurationService.Configuration);
                                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                            }
                            else
                            {
                                // Update configuration 
                                Configuration configuration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                                // On success, the licensed system number is saved in a
                                // configuration fetched again through the service.
                                configuration.Other.LicensedMKS = systemNumber;
                                ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(configuration);
                            }
                        }
                    }
                }                
            }                      
            else
            {
                // Verify if MKS matches current System
                if (systemNumber != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    // When the system must exist, the file's number must equal the loaded system's
                    // number. No key or license checks run on this path.
                    MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.SYSTEMNUMBERDIFFERENTTODATABASE]);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
                }
            }            
            //Import
            MBImportResult importResult = importer.Import(filenameToImport, systemMustExist);
            // The importer also receives systemMustExist. Its result is then handled in three
            // branches that mirror the full restore.
            LogManager.LogTechnical("RestoreSystemBackup -> importResult = " + importResult.ToString());
            if (importResult == MBImportResult.Cancelled)
            {
                // Undoing the license is tied to First mode, the only mode in which the two flags
                // can have been set.
                if (mode == BackupImportMode.First)
                {
                    // Return license
                    if (licenseChanged) LicenseManager.UninstallLicense();
                    if (databaseLicenseChanged)
                    {                        
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }
                }
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.PROCESSCANCELLED]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
            else if (importResult == MBImportResult.OK)
            {
                // Save log
                if (ProgramContext.Current.System.CurrentSystem != null)
                {
                    // When a current system is loaded, it supplies the identity for the business
                    // log. Otherwise the freshly imported system is read back by its number.
                    LogManager.LogBusiness(new LogBusinessRestoreSystemBackupMessage(LogManager.GetCurrentUserInformation(),
                      new LogBusinessCustomEntityIDInformation(new SystemCustomIDGenerator().GenerateCustomIdentity(ProgramContext.Current.System.CurrentSystem)), TranslationKey.KEY_SYSTEMRESTORE));
                }
                else
                {
                    try 
                    {
                        SystemData system = ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemBySystemNumber(systemNumber);
                        // The CLIQ API encryption method is set from the imported system before
                        // its log entry is generated.
                        CLIQAPI.Settings.EncryptionMethod = ConvertSystemMode(system.EncryptionMode);
                        LogManager.LogBusiness(new LogBusinessRestoreSystemBackupMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessCustomEntityIDInformation(new SystemCustomIDGenerator().GenerateCustomIdentity(system)), TranslationKey.KEY_SYSTEMRESTORE));
                    }
                    catch (Exception exc)
                    {
                        // A failure while reading the system back or writing the log undoes the
                        // First-mode license changes. The method still goes on to the success
                        // dialog and returns a successful result.
                        if (mode == BackupImportMode.First)
                        {
                            if (licenseChanged) LicenseManager.UninstallLicense();
                            if (databaseLicenseChanged)
                            {
                                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                                configurationService.UpdateConfiguration(configurationService.Configuration);
                            }
                        }
                        LogManager.LogError("[RestoreSystemBackup] -> Error saving log");
                        LogManager.LogException(exc);
                    }
                }                
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTSUCCESS]);
                // After the termination request, the method still continues to the key-replacement
                // check and system setup below.
                if (terminateApplicationWhenDone)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTSUCCESSREBOOT]);
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                }
                if (!systemMustExist)
                {
                    // Check if it's needed to do a replacement process of A/C keys
                    if (ProgramContext.Current.LoginMode != LoginMode.Support)
                    {
                        // Outside support mode, a master C key that needs replacement ends the
                        // flow with SystemsReplacementProcessNeeded. This happens after the
                        // success dialog has already been shown. The exception propagates to the
                        // caller, and SetupSystemAfterImport is not reached.
                        if (ExistsAnyCKeyToReplace(systemToImport))
                        {
                            throw new SystemsReplacementProcessNeeded();
                        }
                    }
                    // Load system and log in
                    SetupSystemAfterImport(systemNumber, systemToImport);
                }
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, true, false);
            }
            else
            {
                // Any result other than OK or Cancelled undoes the First-mode license changes and
                // shows the import error.
                if (mode == BackupImportMode.First)
                {                    
                    // Return license
                    if (licenseChanged) LicenseManager.UninstallLicense();
                    if (databaseLicenseChanged)
                    {                        
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }
                }
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.BACKUPIMPORTERROR]);
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Restore, false, false);
            }
        }

        /// <summary>
        /// Decides whether the master C key read from the port must go through a replacement
        /// process after import. It returns false for keys outside the master group, for UIDs at or
        /// above FirstSubMasterCKeyUID.Value and for UIDs of 1 or less. For the remaining keys it
        /// returns true when the database has no matching key, or when the match has type
        /// Replacement. Example: a master-group key with UID 2, below the sub-master threshold and
        /// with no database row, returns true.
        /// </summary>
        private bool ExistsAnyCKeyToReplace(CLIQAPIElementIdentity systemToImport)
        {
            // First check System is enterprise system
            int systemID = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemToImport.MKS).ID;            
            // The system ID is resolved from the imported MKS first, because the key lookup below
            // is scoped to that system.
            LogManager.LogTechnical("ExistsAnyCKeyToReplace -> ok system is enterprise. Now checking each C key.");
            // If it's not Masster C Key.
            if (systemToImport.Group != MasterCKeyGroup.Value) return false;
            // If it's not referral Master C Key
            if (systemToImport.UID >= FirstSubMasterCKeyUID.Value) return false;
            // If it's not Master or referral Master C key (e.g import system = 810....123001)
            if (systemToImport.UID <= 1) return false;
            // Try to find the C key it's in CLIQWeb database
            CKey cKeyInCLIQWeb = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(systemID, systemToImport.Group, systemToImport.UID);
            bool isInDatabase = false;
            // A missing key and a key stored as Replacement both mean replacement is needed. Any
            // other stored key falls through and returns false.
            if (cKeyInCLIQWeb == null)
            {
                return true;
            }
            else if (cKeyInCLIQWeb.Type == CKeyType.Replacement)
            {
                return true;
            }
            return isInDatabase;
        }
        
        #endregion

        #region Private methods

        #region Get filenames

        /// <summary>
        /// Full backup filename (name_yyyy_mm_dd_hh_mm_ss)
        /// </summary>
        /// <returns></returns>
        private string GetFMBFilename()
        {
            // DateTime.Now is read once, so all six fields come from the same instant. Each field
            // is zero-padded; for example, month 3 becomes "03" and a time of 9:05:07 becomes
            // "09_05_07".
            DateTime dt = DateTime.Now;
            return LanguageManager[TDefaultValues.BACKUPFILENAMENOSN] + String.Format("{0:0000}_{1:00}_{2:00}_{3:00}_{4:00}_{5:00}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// System backup filename (name_systemnumber_yyyy_mm_dd_hh_mm_ss)
        /// </summary>
        /// <returns></returns>
        private string GetSMBFilename()
        {
            // Needs a loaded current system. The name is the localized prefix, the system number,
            // an underscore, and the same timestamp layout as the full backup name.
            DateTime dt = DateTime.Now;
            return LanguageManager[TDefaultValues.BACKUPFILENAME] + ProgramContext.Current.System.CurrentSystem.SystemNumber + "_" + String.Format("{0:0000}_{1:00}_{2:00}_{3:00}_{4:00}_{5:00}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        #endregion

        #region Restore

        /// <summary>
        /// Makes the imported system current and fills the authentication context. In support mode
        /// it loads the user with ID 1 and that user's rights. Otherwise it finds the C key by the
        /// group and UID read from the hardware key, loads that key's user and switches the login
        /// mode to CKey. Both paths then set the CLIQ API's authenticated MKS and encryption
        /// method, and store the start login mode.
        /// </summary>
        private void SetupSystemAfterImport(string systemNumber, CLIQAPIElementIdentity systemToImport)
        {
            // Must run first, because every lookup below uses the current system's ID.
            ProgramContext.Current.System.CurrentSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(systemNumber);
            // System authentication is not based on C key
            if (ProgramContext.Current.LoginMode == LoginMode.Support)
            {
                //Load user
                ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, 1);
                ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(1, ProgramContext.Current.Authentication.AuthenticatedUser.Role);
                UserConfiguration configuration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, 1);
                CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
                CLIQAPI.Settings.EncryptionMethod = ConvertSystemMode(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
                ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.Support);
                
            }            
            // Login as C key
            else
            {
                //Load C key
                ProgramContext.Current.Authentication.AuthenticatedCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, systemToImport.Group, systemToImport.UID);
                //Load user
                int user = ProgramContext.Current.Authentication.AuthenticatedCKey.IDUser;
                // Rights are looked up from the user ID together with the user's role, so the user
                // must be loaded before the rights.
                ProgramContext.Current.Authentication.AuthenticatedUser = ServiceLocator.Current.GetService<IUsersService>().GetUserInDatabaseByID(ProgramContext.Current.System.CurrentSystem.ID, user);
                ProgramContext.Current.Authentication.UserRights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(user, ProgramContext.Current.Authentication.AuthenticatedUser.Role);                
                ProgramContext.Current.LoginMode = LoginMode.CKey;
                UserConfiguration configuration = ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, user);
                CLIQAPI.Settings.AuthenticatedMKS = systemNumber;
                CLIQAPI.Settings.EncryptionMethod = ConvertSystemMode(ProgramContext.Current.System.CurrentSystem.EncryptionMode);
                ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.CKey);                
            }            
        }

        /// <summary>
        /// Maps the system's encryption mode to the CLIQ API enum: DES to DES, AES to AES, and any
        /// other value to AES.
        /// </summary>
        private CLIQAPIEncryptionMethod ConvertSystemMode(SystemEncryptionMode systemMode)
        {
            if (systemMode == SystemEncryptionMode.DES) return CLIQAPIEncryptionMethod.DES;
            if (systemMode == SystemEncryptionMode.AES) return CLIQAPIEncryptionMethod.AES;
            return CLIQAPIEncryptionMethod.AES;
        }

        #endregion

        #endregion
    }
}
