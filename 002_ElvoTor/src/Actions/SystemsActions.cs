using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.Managers;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Export;
using ElvoTor.Managers.Logs.LogBusinessMessages.Systems;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.General;
using ElvoTor.Parameters.Migration;
using ElvoTor.Properties;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Confirmation;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Migration;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Limits;
using ElvoTor.Utils.Users;
using ElvoTor.Views.Migration;
using ElvoTor.Views.Systems;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Transactions;

namespace ElvoTor.Actions
{
    using Resources = ElvoTor.Properties.Resources;

    /// <summary>
    /// Acciones relacionadas con la clase SystemsActions.
    /// </summary>
    public class SystemsActions : ActionsBase, ISystemsActions
    {
        private IProgressViewActions _progressViewActions;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="SystemsActions"/>.
        /// </summary>
        public SystemsActions()
        {
        }

        /// <summary>
        /// Acciones de la vista de progreso, obtenidas la primera vez que se usan
        /// </summary>
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                // The progress view actions are resolved on first use, not in the constructor, and
                // then reused.
                if (_progressViewActions == null)
                {
                    _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return _progressViewActions;
            }
        }

        /// <summary>
        /// Muestra la tarjeta del sistema actual
        /// </summary>
        public void ShowCard()
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_01__Systems_SystemsActions_ShowCard_Started_Method);

            // Mostramos la vista siguiente de forma modal 
            ViewManager.ShowViewDialog<ViewSystemCard>(Resources.Actions_Middle_02__ViewBase_ViewSystemCardName);
        }

        /// <summary>
        /// Muestra el listado de sistemas
        /// </summary>
        public void ShowSystemList()
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_01__Systems_SystemsActions_ShowSystemCardList_Started_Method);

            // Mostramos la vista siguiente de forma modal 
            ViewManager.ShowViewDialog<ViewSystemList>(Resources.Actions_Down_03__ViewBase_ViewSystemListName);
        }

        /// <summary>
        /// Importa un sistema a partir de un archivo ELS
        /// </summary>
        /// <param name="importModeAllowed">Modo de importación permitido (Nuevo o los tres)</param>
        /// <returns>Resultado de la operación</returns>
        public MigrateImportRestoreResult ImportSystem(SGUFIImportMode importModeAllowed)
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_01__Systems_SystemsActions_ImportSystem_Started_Method);

            // Instancia las acciones locales necesarias
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IMigrationImportRestoreActions migrationImportRestoreActions = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>();

            try
            {
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Middle_901__Systems_AvisoNumMdSistemasSupera);

                //Comprobar Nº Sistemas en la BBDD
                if (ServiceLocator.Current.GetService<ISystemsTransceiver>().CountSystems() >= ApplicationLimits.Current.MaxNumberOfSystemsInDB)
                {
                    //Escritura en el log
                    LogManager.LogTechnical(Resources.Actions_Middle_49__Systems_CantAddMoreSystems);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_49__Systems_CantAddMoreSystems]);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_901__Systems_AvisoNumMdSistemasSigue);

                // Realiza la configuración de comunicación PD 
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                // Solicita el archivo de origen al usuario
                string selectedFile = null;

                // Solicita en función de la licencia
                if (LicenseManager.IsImportPlusCLIQLicensed())
                {
                    selectedFile = FileDialogManager.ShowELSorXMLOpenDialog();
                }
                else
                {
                    selectedFile = FileDialogManager.ShowELSOpenDialog();
                }

                if (selectedFile == null)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_04__Systems_UserCanceledImportSystem);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Middle_44__Systems_SelectedFileToInport + selectedFile);

                // Obtiene el tipo de archivo
                ImportFileType importFileType = GetFileType(selectedFile);

                // An extension that is neither ELS nor XML, including no extension at all, gives
                // None and ends the import before any parsing.
                if (importFileType == ImportFileType.None)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_InvalidFileType);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                // Each parser is used once here only to read the system number. A fresh instance
                // is created further down for the full parse.
                ELSImporter elsImporter = null;
                XMLImporter xmlImporter = null;
                string systemNumber = null;

                // ELS
                if (importFileType == ImportFileType.ELS)
                {
                    // Crear una instancia del formateador
                    elsImporter = new ELSImporter();

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_ReadingFileForNumber);

                    // Obtiene el número de sistema indicado en el archivo
                    systemNumber = elsImporter.ParseSystemNumberFromFile(selectedFile);
                }

                // XML
                if (importFileType == ImportFileType.XML)
                {
                    // Crear una instancia del formateador
                    xmlImporter = new XMLImporter();

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_ReadingFileForNumber);

                    // Obtiene el número de sistema indicado en el archivo
                    systemNumber = xmlImporter.ParseFile(selectedFile, XMLImportMode.FirstImport).MKS;
                }

                if (systemNumber == null)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Middle_47__Systems_CantFindSystemInImportFile);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_47__Systems_CantFindSystemInImportFile]);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                LogManager.LogTechnical(Resources.Actions_Up_04__Systems_FoundeddSystemNumberInFile + systemNumber);

                // The "already exists" check applies only when the caller allows just FirstImport.
                // In the wider mode, an existing system number is let through.
                if (importModeAllowed == SGUFIImportMode.FirstImport)
                {
                    // Comprobar si ya existe dicho sistema en la BBDD
                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(systemNumber))
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Up_06__Systems_CantImportSystemAlreadyExists);

                        // Muestra un mensaje al usuario
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_45__Systems_CantImportSystemAlreadyExists]);

                        // Termina y devuelve error
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                // Comprueba si se está importando el sistema actual
                bool actualSystem = false;

                // Importing the currently open system skips the key prompt and the
                // master/submaster check, because the current key is already authenticated.
                if (systemNumber == ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    // Asigna flag
                    actualSystem = true;
                }

                // Solo si no es el sistema actual
                if (!actualSystem)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_02__Systems_SystemNotInDBAskingForCKey);

                    // Solicita confirmación al usuario
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(string.Format(LanguageManager[Resources.Actions_Up_03__Systems_AskCKeyForImportingSystemNotInDB], systemNumber)) != MessageDialogButtonType.OK)
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Up_04__Systems_UserCanceledCKeyInsertion);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }

                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_CheckingInsertedCKeyType);

                    // Comprueba si la llave insertada es del tipo correcto
                    if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_06__Systems_InvalidCKeyInserted);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }

                    LogManager.LogTechnical(Resources.Actions_Down_905__Systems_ComprobarLlaveValidaSiEsSistemaActual);

                    // Comprueba si es un CKey Maestro o SubMaestro
                    if (!authenticationActions.IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                    {
                        LogManager.LogTechnical(Resources.Actions_Down_905__Systems_SinoEsMostrarMensajeYSalir);
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_047__Systems_MustBeMasterWhenImporting]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                // Both branches use SystemKey, so the port is the same whether or not this is the
                // current system.
                CLIQAPIPDPort CKeyPDPort = CLIQAPIPDPort.SystemKey;

                if (actualSystem)
                {
                    CKeyPDPort = CLIQAPIPDPort.SystemKey;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_07__Systems_CheckingInsertedCKeyPart2);

                // Obtiene la identidad de la llave maestra
                CLIQAPIElementIdentity ckeyIdentity = cliqAPIActions.GetElementIdentity(CKeyPDPort);

                // A null identity means the key data could not be read. The import stops because
                // the importers need InsertedCKey.
                if (ckeyIdentity == null)
                {
                    LogManager.LogTechnical(Resources.Actions_Up_08__Systems_CantRetrieveInsertedCKeyData);
                    return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                }

                SGUFIImportContext importContextELS = null;
                XMLImportContext importContextXML = null;

                // Inicializa el parser correcto y transforma la información sin añadir nada todavía
                if (importFileType == ImportFileType.ELS)
                {
                    // Crear una instancia del formateador
                    elsImporter = new ELSImporter();
                    elsImporter.InsertedCKey = ckeyIdentity;
                    elsImporter.CKeyPDPort = CKeyPDPort;

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_09__Systems_ParsingFileELS);
                    // This parse only transforms the file into a context; nothing is written until
                    // SaveSystem.
                    importContextELS = elsImporter.ParseFile(selectedFile, SGUFIImportMode.FirstImport);

                    if (importContextELS == null)
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_022__Systems_CantImportSystemFileNotRecognized);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                // Inicializa el parser correcto y transforma la información sin añadir nada todavía
                if (importFileType == ImportFileType.XML)
                {
                    // Crear una instancia del formateador
                    xmlImporter = new XMLImporter();
                    xmlImporter.InsertedCKey = ckeyIdentity;
                    xmlImporter.CKeyPDPort = CKeyPDPort;

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_09__Systems_ParsingFileXML);
                    importContextXML = xmlImporter.ParseFile(selectedFile, XMLImportMode.FirstImport);

                    if (importContextXML == null)
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_022__Systems_CantImportSystemFileNotRecognized);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                // Comprueba que es un sistema nuevo
                if (importFileType == ImportFileType.ELS)
                {
                    // If the file turns out to be an extension, the method returns null, not a
                    // result object. Callers must handle a null MigrateImportRestoreResult.
                    // Nothing has been saved at this point.
                    if (importContextELS.ImportMode == SGUFIImportMode.Extension)
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Up_06__Systems_ImportSystemWITHIssues);
                        return null;
                    }
                }

                if (importFileType == ImportFileType.XML)
                {
                    if (importContextXML.ImportMode == XMLImportMode.Extension)
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Up_06__Systems_ImportSystemWITHIssues);
                        return null;
                    }
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_010__Systems_SavingFileWithNewValues);

                if (importFileType == ImportFileType.ELS)
                {
                    // Grabar todo en la base de datos
                    if (!elsImporter.SaveSystem(importContextELS))
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_012__Systems_PreoblemSavingSystem);
                        MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Up_08__Systems_CantImportSystemProblemArose]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                if (importFileType == ImportFileType.XML)
                {
                    // Grabar todo en la base de datos
                    if (!xmlImporter.SaveSystem(importContextXML))
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_012__Systems_PreoblemSavingSystem);
                        MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Up_08__Systems_CantImportSystemProblemArose]);
                        return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
                    }
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_011__Systems_CreatingSystemIssueReport);

                bool issuesExists = false;

                if (importFileType == ImportFileType.ELS)
                {
                    // Crea la vista de resumen del sistema importado
                    migrationImportRestoreActions.ShowImportingReportView(importContextELS.Issues, systemNumber, selectedFile, false);

                    // Comprueba si hay issues
                    issuesExists = importContextELS.Issues.Issues.Count > 0;
                }

                if (importFileType == ImportFileType.XML)
                {
                    // Crea la vista de resumen del sistema importado
                    migrationImportRestoreActions.ShowImportingReportView(importContextXML.Issues, systemNumber, selectedFile, false);

                    // Comprueba si hay issues
                    issuesExists = importContextXML.Issues.Issues.Count > 0;
                }

                // Comprueba si se encontraron problemas
                if (issuesExists)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Up_07__Systems_ImportSystemOKwithIssues]);
                }
                else
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Up_013__Systems_ImportSystemOK]);
                }

                // Devuelve true
                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, true, false);
            }
            catch (Exception ex)
            {
                // Every failure is logged in full. A CustomException shows its own user text, and
                // anything else shows a generic message; in both cases the result reports no
                // success.
                LogManager.LogException(ex);

                if (ex is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex).ToUserText());
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Up_09__Systems_GenericExceptionMessage]);
                }

                return new MigrateImportRestoreResult(MigrateImportRestoreOperation.Import, false, false);
            }
        }

        /// <summary>
        /// Importa una extensión para un sistema a partir de un archivo ELS
        /// </summary>
        /// <returns>Si la operación tuvo éxito</returns>
        public bool ImportSystemExtension()
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_02__Systems_SystemsActions_ImportSystemExtension_Started_Method);

            // Instancia las acciones locales necesarias
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IMigrationImportRestoreActions migrationImportRestoreActions = ServiceLocator.Current.GetService<IMigrationImportRestoreActions>();

            try
            {
                // Detiene los servicios del programa
                ServiceLocator.Current.GetService<INotificationsManager>().Stop();
                ServiceLocator.Current.GetService<IArchivalManager>().Stop();

                // Valida que la llave maestra actual sea de tipo Maestro o SubMaestro
                // Obtiene el tipo de c-key
                CKeyType currentCKeyType = ProgramContext.Current.Authentication.AuthenticatedCKey.Type;

                // Detecta el tipo y realiza la operación
                switch (currentCKeyType)
                {
                    case CKeyType.Master:
                    case CKeyType.SubMaster:
                        break;
                    default:
                        // Termina y devuelve error
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_048__Systems_MustBeMasterWhenImportingExtension]);
                        LogManager.LogTechnical(Resources.Actions_Down_049__Systems_UserCanceledCKeyInsertion);
                        return false;
                }

                LogManager.LogTechnical(Resources.Actions_Down_902__Systems_ComprobarLlaveValidaSiEsSistemaActual);

                // Realiza la comprobación de la llave Maestra
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }

                // Solicita el archivo de origen al usuario
                string selectedFile = null;

                // Solicita en función de la licencia
                if (LicenseManager.IsImportPlusCLIQLicensed())
                {
                    selectedFile = FileDialogManager.ShowELSorXMLOpenDialog();
                }
                else
                {
                    selectedFile = FileDialogManager.ShowELSOpenDialog();
                }

                if (selectedFile == null)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_04__Systems_UserCanceledImportSystem);
                    return false;
                }

                // Obtiene el tipo de archivo
                ImportFileType importFileType = GetFileType(selectedFile);

                if (importFileType == ImportFileType.None)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_InvalidFileType);
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Middle_44__Systems_SelectedFileToInport + selectedFile);

                ELSImporter elsImporter = null;
                XMLImporter xmlImporter = null;
                XMLImportContext importContextXML = null;
                string systemNumber = null;

                //ELS
                if (importFileType == ImportFileType.ELS)
                {
                    // Crear una instancia del formateador
                    elsImporter = new ELSImporter();

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_ReadingFileForNumber);

                    // Obtiene el número de sistema indicado en el archivo
                    systemNumber = elsImporter.ParseSystemNumberFromFile(selectedFile);
                }

                //XML
                if (importFileType == ImportFileType.XML)
                {
                    // Crear una instancia del formateador
                    xmlImporter = new XMLImporter();

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_05__Systems_ReadingFileForNumber);

                    // Obtiene el número de sistema indicado en el archivo
                    importContextXML = xmlImporter.ParseFile(selectedFile, XMLImportMode.Extension);
                    // For XML, the extension parse here gives both the system number and the
                    // export version that the version check below needs.
                    systemNumber = importContextXML.MKS;
                }

                if (systemNumber == null)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Middle_47__Systems_CantFindSystemInImportFile);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_47__Systems_CantFindSystemInImportFile]);
                    return false;
                }

                LogManager.LogTechnical(Resources.Actions_Up_04__Systems_FoundeddSystemNumberInFile + systemNumber);

                // Comprueba si es el mismo sistema
                if (systemNumber != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    LogManager.LogTechnical(Resources.Actions_Down_903__Systems_NotTheSameSystem);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_050__Systems_CantImportDifferentSystemAsExtension]);
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_07__Systems_CheckingInsertedCKeyPart2);

                // Obtiene la identidad de la llave maestra
                CLIQAPIElementIdentity ckeyIdentity = cliqAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);

                if (ckeyIdentity == null)
                {
                    LogManager.LogTechnical(Resources.Actions_Up_08__Systems_CantRetrieveInsertedCKeyData);
                    return false;
                }

                // Comprueba la compatibilidad de versiones
                if (importFileType == ImportFileType.XML)
                {
                    // An XML extension is applied only if its ExportVersion is strictly newer than
                    // the stored system version. An equal or older export is refused. For example,
                    // stored 5 with export 5 is refused, and stored 5 with export 6 is accepted.
                    if (ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemVersionBySystemNumber(importContextXML.MKS) >= importContextXML.Data.ExportVersion)
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Down_904__Systems_CantImportIncompatibleVersions);
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_028__Systems_CantUpdateSystemSystemBDVersionOK]);
                        return false;
                    }
                }

                SGUFIImportContext importContextELS = null;

                // Inicializa el parser correcto y transforma la información sin añadir nada todavía
                if (importFileType == ImportFileType.ELS)
                {
                    // Crear una instancia del formateador
                    elsImporter = new ELSImporter();
                    elsImporter.InsertedCKey = ckeyIdentity;
                    elsImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_09__Systems_ParsingFileELS);
                    importContextELS = elsImporter.ParseFile(selectedFile, SGUFIImportMode.Extension);

                    if (importContextELS == null)
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_022__Systems_CantImportSystemFileNotRecognized);
                        return false;
                    }
                }

                if (importFileType == ImportFileType.XML)
                {
                    // Crear una instancia del formateador
                    xmlImporter = new XMLImporter();
                    xmlImporter.InsertedCKey = ckeyIdentity;
                    xmlImporter.CKeyPDPort = CLIQAPIPDPort.SystemKey;

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_09__Systems_ParsingFileXML);
                    importContextXML = xmlImporter.ParseFile(selectedFile, XMLImportMode.Extension);

                    if (importContextXML == null)
                    {
                        LogManager.LogTechnical(Resources.Actions_Up_022__Systems_CantImportSystemFileNotRecognized);
                        return false;
                    }
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_905__Systems_StartingUpdatingSystem);

                // Actualizar
                if (importFileType == ImportFileType.ELS)
                {
                    // The extension is applied with UpdateSystem, not SaveSystem, so it changes
                    // the existing system and does not add a new one.
                    if (!elsImporter.UpdateSystem(importContextELS))
                    {
                        LogManager.LogTechnical(Resources.Actions_Down_906__Systems_PreoblemUpdatingSystem);
                        MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_051__Systems_CantUpdateSystemProblemArose]);
                        return false;
                    }
                }

                if (importFileType == ImportFileType.XML)
                {
                    if (!xmlImporter.UpdateSystem(importContextXML))
                    {
                        LogManager.LogTechnical(Resources.Actions_Down_906__Systems_PreoblemUpdatingSystem);
                        MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_051__Systems_CantUpdateSystemProblemArose]);
                        return false;
                    }
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_907__Systems_DisplayIssueReport);

                bool issuesExists = false;

                if (importFileType == ImportFileType.ELS)
                {
                    // Crea la vista de resumen del sistema importado
                    migrationImportRestoreActions.ShowImportingReportView(importContextELS.Issues, systemNumber, selectedFile, false);

                    // Comprueba si hay issues
                    issuesExists = importContextELS.Issues.Issues.Count > 0;
                }

                if (importFileType == ImportFileType.XML)
                {
                    // Crea la vista de resumen del sistema importado
                    migrationImportRestoreActions.ShowImportingReportView(importContextXML.Issues, systemNumber, selectedFile, false);

                    // Comprueba si hay issues
                    issuesExists = importContextXML.Issues.Issues.Count > 0;
                }

                // Comprueba si se encontraron problemas
                if (issuesExists)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Up_07__Systems_ImportSystemOKwithIssues]);
                }
                else
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Up_013__Systems_ImportSystemOK]);
                }

                // Devuelve true
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                if (ex is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex).ToUserText());
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Up_09__Systems_GenericExceptionMessage]);
                }

                return false;
            }
            finally
            {
                // Arranca los servicios del programa
                ServiceLocator.Current.GetService<INotificationsManager>().Start();
                ServiceLocator.Current.GetService<IArchivalManager>().Start();
            }
        }

        /// <summary>
        /// Exporta el Backup de un sistema a partir de un archivo A2B
        /// </summary>
        /// <param name="mode">Modo en el que importa el backup</param>
        /// <returns>Si tuvo éxito</returns>
        public bool MigrateBackupFile(MigrateBackupMode mode)
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_07__Systems_BackupActions_MigrateBackupFile_Started_Method);

            // Instancia las acciones locales necesarias
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // These flags record which licence changes were made, so they can be undone if
            // SaveSystem fails.
            bool licenseDBInstalled = false;
            bool licenseIDDatabaseUpdated = false;
            bool backupOk = false;

            try
            {
                CLIQAPIElementIdentity ckeyIdentity = null;

                // Detiene los servicios del programa
                ServiceLocator.Current.GetService<INotificationsManager>().Stop();
                // The services are restarted in finally only when backupOk is set. After a
                // failure, or in System mode where the application is terminated, they stay
                // stopped.
                ServiceLocator.Current.GetService<IArchivalManager>().Stop();

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Middle_901__Systems_AvisoNumMdSistemasSupera);

                //Comprobar Nº Sistemas en la BBDD
                if (ServiceLocator.Current.GetService<ISystemsTransceiver>().CountSystems() >= ApplicationLimits.Current.MaxNumberOfSystemsInDB)
                {
                    //Escritura en el log
                    LogManager.LogTechnical(Resources.Actions_Middle_49__Systems_CantAddMoreSystems);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_49__Systems_CantAddMoreSystems]);
                    return false;
                }

                // Número del sistema a migrar
                string systemNumber = null;

                // Obtiene el numero de sistema para los modos Sistema
                if (mode == MigrateBackupMode.System)
                {
                    // Comprueba el tipo de llave
                    switch (ProgramContext.Current.Authentication.AuthenticatedCKey.Type)
                    {
                        case CKeyType.Master:
                        case CKeyType.SubMaster:
                            break;
                        default:
                            MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_906__Systems_MustBeMasterWhenBackuping]);
                            LogManager.LogTechnical(Resources.Actions_Down_049__Systems_UserCanceledCKeyInsertion);
                            return false;
                    }

                    LogManager.LogTechnical(Resources.Actions_Down_902__Systems_ComprobarLlaveValidaSiEsSistemaActual);

                    // Obtiene la identidad del elemento
                    ckeyIdentity = cliqAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);

                    // Realiza la comprobación de la llave Maestra
                    if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        return false;
                    }
                }

                // Solicita el archivo de origen al usuario
                string migrationFileName = FileDialogManager.ShowA2BOpenDialog();

                if (migrationFileName == null)
                {
                    // Mensaje al usuario y escritura de log
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_08__Systems_MigrateBackupRestoreInitial_NoFileSelected]);
                    LogManager.LogTechnical(Resources.Actions_Up_04__Systems_UserCanceledImportSystem);
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Middle_44__Systems_SelectedFileToInport + migrationFileName);

                // Crear una instancia del formateador
                IA2BImporter a2bImporter = new A2BImporter();

                // Obtiene listado de systemas del fichero a migrar
                ObservableCollection<MigrationSystemListItem> migrationSystemListItems = a2bImporter.GetListOfSystemsInMigratonFile(migrationFileName);

                // A null list means the archive could not be read; the method exits without a
                // message of its own.
                if (migrationSystemListItems == null)
                {
                    return false;
                }

                // Comprueba el modo
                if (mode == MigrateBackupMode.System)
                {
                    // Comprueba que exista el sistema
                    bool exists = false;

                    int i, c;

                    // In System mode, the archive must contain the current system number, or
                    // nothing is restored.
                    for (i = 0, c = migrationSystemListItems.Count; i < c; i++)
                    {
                        if (migrationSystemListItems[i].SystemNumber == ProgramContext.Current.System.CurrentSystem.SystemNumber)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        // Mensaje al usuario
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_909__Systems_MustContainCurrentSystemToMigrate]);
                        return false;
                    }

                    // Toma el número del sistema
                    systemNumber = ProgramContext.Current.System.CurrentSystem.SystemNumber;
                }

                if (mode == MigrateBackupMode.Initial || mode == MigrateBackupMode.New)
                {
                    // Muestra la vista de sistemas a migrar
                    ParameterManager.AddParameter(new MigrationShowBackupSystemListParameter(migrationSystemListItems));
                    ViewMigrationSystemList viewMigrationSystemList = ViewManager.ShowViewDialog<ViewMigrationSystemList>(Resources.MigrationRestore_Down_09__ViewBase_ViewSystemMigrationListName);

                    // The selection parameter exists only if the user picked a system in the list
                    // view. Closing the view without a choice counts as cancelling.
                    if (ParameterManager.ExistsParameter<MigrationSelectedSystemParameter>())
                    {
                        // Toma el sistema seleccionado
                        systemNumber = ParameterManager.GetParameter<MigrationSelectedSystemParameter>().SelectedSystem.SystemNumber;
                    }
                    else
                    {
                        // Mensaje al usuario
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_08__Systems_MigrateBackupRestoreInitial_NoFileSelected]);
                        return false;
                    }

                    // Comprueba si existe dicho sistema
                    if (mode == MigrateBackupMode.New)
                    {
                        // Comprueba si ya existe dicho sistema en la BBDD
                        if (ServiceLocator.Current.GetService<ISystemsService>().ExistsSystemInDatabaseBySystemNumber(systemNumber))
                        {
                            // Escritura de log
                            LogManager.LogTechnical(Resources.Actions_Down_910__Systems_CantMigrateSystemAlreadyExists);

                            // Muestra un mensaje al usuario
                            MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_911_systems_CantAddSystemAlreadyExists]);

                            // Termina y devuelve error
                            return false;
                        }
                    }
                }

                // Comprueba
                if (systemNumber == null)
                {
                    return false;
                }

                // Only Initial and New modes set up the PD and ask the user to insert a key,
                // because System mode already authenticated the key above.
                if (mode == MigrateBackupMode.Initial || mode == MigrateBackupMode.New)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_901__Systems_AvisoNumMdSistemasSigue);

                    // Realiza la configuración de comunicación PD 
                    if (!localPDActions.SetupLocalPDComunication(false))
                    {
                        return false;
                    }

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Up_02__Systems_SystemNotInDBAskingForCKey);

                    // Solicita confirmación al usuario
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(string.Format(LanguageManager[Resources.Actions_Up_03__Systems_AskCKeyForImportingSystemNotInDB], systemNumber)) != MessageDialogButtonType.OK)
                    {
                        // Escritura de log
                        LogManager.LogTechnical(Resources.Actions_Up_04__Systems_UserCanceledCKeyInsertion);
                        return false;
                    }
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_05__Systems_CheckingInsertedCKeyType);

                // Comprueba si la llave insertada es del tipo correcto
                if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                {
                    LogManager.LogTechnical(Resources.Actions_Up_06__Systems_InvalidCKeyInserted);
                    return false;
                }

                LogManager.LogTechnical(Resources.Actions_Down_905__Systems_ComprobarLlaveValidaSiEsSistemaActual);

                // Comprueba si la llave insertada pertenece al sistema a importar
                if (!authenticationActions.IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    LogManager.LogTechnical(Resources.Actions_Down_905__Systems_SinoEsMostrarMensajeYSalir);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_047__Systems_MustBeMasterWhenImporting]);
                    return false;
                }

                // Puerto a partir del que se obtiene la definición de la llave actual
                CLIQAPIPDPort ckeyPDPort = CLIQAPIPDPort.SystemKey;

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_07__Systems_CheckingInsertedCKeyPart2);

                // Obtiene la identidad de la llave maestra
                ckeyIdentity = cliqAPIActions.GetElementIdentity(ckeyPDPort);

                if (ckeyIdentity == null)
                {
                    LogManager.LogTechnical(Resources.Actions_Up_08__Systems_CantRetrieveInsertedCKeyData);
                    return false;
                }

                // Comprueba que el sistema de la llave HF sea igual al sistema a migrar e importar
                if (ckeyIdentity.MKS != systemNumber)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Down_912__Systems_SelectedCKeyMustBelongToSystem);

                    // Muestra el mensaje al usuario
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_913__Systems_CKeyMustBeFromTheSameSystemToBackup]);

                    return false;
                }

                // Establece la llave insertada
                a2bImporter.InsertedCKey = ckeyIdentity;

                // Establece el MKS del sistema a migrar en este caso del seleccionado
                a2bImporter.MKSToMigrate = systemNumber;

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_30__Systems_ParsingMigrateBackupFile);

                // Decodifica el fichero
                SGUFIImportContext sgufiImportContext = a2bImporter.ParseFile(migrationFileName);

                if (sgufiImportContext == null)
                {
                    LogManager.LogTechnical(Resources.Actions_Up_022__Systems_CantImportSystemFileNotRecognized);
                    return false;
                }

                // Comprueba si en el modo Initial ya existe una licencia de base de datos o del sistema, en función de esto establece como debe actuar
                if (!SystemsActions_ComprobacionesMigracionLicenciaDB(sgufiImportContext.Data.System.SystemNr, ref licenseDBInstalled, ref licenseIDDatabaseUpdated))
                {
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_010__Systems_SavingFileWithNewValues);

                // Establece el modo de funcionamiento de backup
                sgufiImportContext.MigrateBackupMode = mode;

                // Grabar todo en la base de datos
                if (!a2bImporter.SaveSystem(sgufiImportContext, false))
                {
                    LogManager.LogTechnical(Resources.Actions_Up_012__Systems_PreoblemSavingSystem);

                    // En caso de error y se haya insertado la licencia restauramos la original
                    if (licenseDBInstalled)
                    {
                        // Desinstala la licencia de base de datos
                        bool removed = licenseManager.UninstallLicense();
                    }

                    // En caso de error y se haya generado una nueva llave para el sistema que migra, establecemos el valor previo
                    if (licenseIDDatabaseUpdated)
                    {
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }

                    MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_914__Systems_CantMigrate_ImportSystemProblemArose]);
                    return false;
                }

                // Comprueba las licencias
                if (!SystemsActions_ComprobacionesPostMigracionLicencias(sgufiImportContext.Data.System.SystemNr))
                {
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Up_011__Systems_CreatingSystemIssueReport);

                // Crea la vista de resumen del sistema importado
                ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowImportingReportView(sgufiImportContext.Issues, systemNumber, migrationFileName, false);

                // Comprueba si hay issues
                bool issuesExists = sgufiImportContext.Issues.Issues.Count > 0;

                if (mode == MigrateBackupMode.System)
                {
                    // Mensaje de información
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_915__Systems_CantMigrate_ImportSystemOKReset]);

                    // En este modo se cierra el programa y se pide que se instale uno nuevo, dado que el actual se ha cargado
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                }
                else
                {
                    // Comprueba si se encontraron problemas
                    if (issuesExists)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.TMigrateBackupInitial_187__ProgressTask_BackupOKwithIssues]);
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[Resources.TMigrateBackupInitial_183__ProgressTask_BackupOK]);
                    }

                    // Fuerza el flag para que se reinicien los servicios
                    backupOk = true;
                }

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                if (ex is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex).ToUserText());
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_916__Systems_CantMigrate_GenericExceptionMessage]);
                }

                return false;
            }
            finally
            {
                if (backupOk)
                {
                    // Arranca los Servicios del Programa
                    ServiceLocator.Current.GetService<INotificationsManager>().Start();
                    ServiceLocator.Current.GetService<IArchivalManager>().Start();
                }
            }

            // Success is reached only by falling through the try. Every failure inside returns
            // false earlier.
            return true;
        }

        /// <summary>
        /// Elimina un sistema de la aplicación y de CLIQ Web
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        public void DeleteSystem(int idSystem)
        {
            // Escritura de log de inicio de método
            LogManager.LogTechnical(Resources.Actions_Middle_03__Systems_SystemsActions_DeleteSystem_Started_Method);

            // Comprueba si el usuario puede efectuar dicha operación
            if (ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserRole.Supervisor)
            {
                // Mensaje al usuario
                MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_11__Systems_OnlySupervisorsCanDeleteSystems]);
                // Only Supervisors may delete. Every other role is stopped before any confirmation
                // dialog is shown.
                return;
            }

            // Solicita confirmación al usuario
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Resources.Actions_Down_12__Systems_WarningAboutDeletingSystem]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            // Comprueba si hay trabajos leídos pero no aplicados al ciclindro
            if (ServiceLocator.Current.GetService<IJobActions>().AreThereCylinderJobsPending(idSystem))
            {
                MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_13__Systems_CantDeleteSystemPendingJobsNotWritted]);
                // A system with pending cylinder jobs cannot be deleted, so a job already read is
                // never lost before it is written to the cylinder.
                return;
            }

            // Solicita la palabra de confirmación
            if (ServiceLocator.Current.GetService<IConfirmationActions>().ShowConfirmationWord(LanguageManager[Resources.Actions_Down_14__Systems_MessageDeletingConfirmation]) != ConfirmationResultType.Correct)
            {
                return;
            }

            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // Escritura de log
            LogManager.LogTechnical(Resources.Actions_Down_01__Systems_SystemToDeleteID + idSystem.ToString());

            // Escritura de log
            LogManager.LogTechnical(Resources.Actions_Down_02__Systems_DeleteAuthenticationCKeyDetected);

            // Comprueba si es la llave correcta
            if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) == CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_24__Systems_AuthenticationOK);
                
                try
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Down_03__Systems_DatabaseDelete);

                    // The deletion runs through the progress view. The success messages and
                    // application shutdown below are reached only when ShowProgressView returns
                    // normally, that is, when DeleteSystem_Thread did not report an exception.
                    ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteSystem, LanguageManager[Resources.Actions_13__Progress_View_Task_DeleteSystem_Real_Title], false, LanguageManager[Resources.Actions_Down_15__Systems_MessageDeletingProgress], () => DeleteSystem_Thread(idSystem), true);

                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Down_18__Systems_DeleteSystemFinished);
                    
                    // Mensaje de información
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_19__Systems_SystemDeletedOK]);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_26__Systems_ApplicationWillClose]);

                    // Cierra el aplicativo
                    MessageManager.Process(new RequestTerminateApplicationMessage());
                }
                catch (Exception ex)
                {
                    MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_25__Systems_DBProceduresFailed]);
                    LogManager.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Hilo en segundo plano que elimina la información de un sistema de la aplicación y del servidor
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        private void DeleteSystem_Thread(int idSystem)
        {
            // Instancia los servicios a usar
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Flags
            bool licenseUninstalled = false;
            bool licenseIDUpdated = false;

            // Copia del ID Original
            byte[] originalCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;

            // The licence backup must be taken before anything is deleted. Without it, the catch
            // block has nothing to restore if the uninstall succeeded and a later step failed.
            try
            {
                // Comprueba el tipo de licencia
                bool isLicenseMultiSystem = licenseManager.IsMultiSystemLicensed();

                if (!isLicenseMultiSystem)
                {
                    // Realiza el respaldo de la licencia
                    if (!licenseManager.DoLicenseFileBackup())
                    {
                        // For a single-system licence, a failed backup aborts the whole deletion
                        // before any data is touched. The finally block still runs
                        // DeleteLicenceFileBackup.
                        throw new Exception("Se produjo un problema al realizar el respaldo de la licencia");
                    }
                }

                // Obtiene antes de borrar
                SystemData systemData = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(idSystem);

                // Database deletes, the business log entry and the cleared lock ID all run inside
                // one scope. If any step throws before Complete, the scope is disposed without
                // committing and the database changes roll back. The licence file and the
                // configuration write are handled by the flags in the catch block, not by the
                // scope.
                using (TransactionScope transactionScope = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    // Se borran los datos en BBDD
                    DeleteSystemFromDatabase(idSystem);

                    // Escritura de log
                    LogDeleteSystem(systemData);

                    // Comprueba el tipo de licencia
                    if (!isLicenseMultiSystem)
                    {
                        // Borra el valor de la base de datos
                        configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                        // This flag is set right after the configuration write, so the catch block
                        // knows it must put back originalCustomLockID. That value is captured
                        // before the try.
                        licenseIDUpdated = true;

                        // Desinstala la licencia
                        if (licenseManager.UninstallLicense())
                        {
                            // This flag is set only when the uninstall reports success, so
                            // RestoreLicenseFileBackup runs only when there is something to
                            // restore.
                            licenseUninstalled = true;
                        }
                    }

                    // Finaliza la transacción
                    transactionScope?.Complete();
                }

                // Notifica al progress que ha concluido el trabajo
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteSystem);

            }
            // En caso de error dispara la excepción en la tarea de progreso
            catch (Exception ex)
            {
                // Comprueba si se desinstalo la licencia
                if (licenseUninstalled)
                {
                    // Restaura lo que se borró
                    bool restored = licenseManager.RestoreLicenseFileBackup();
                }

                // Si se establecio un nuevo ID debe restaurarlo
                if (licenseIDUpdated)
                {
                    // The restore is wrapped separately so that a failure here is logged and shown
                    // to the user. It does not replace the original exception, which is still
                    // passed to the progress view below.
                    try
                    {
                        // Restaura el valor original
                        configurationService.Configuration.Other.DBLicenseCustomLockID = originalCustomLockID;
                        configurationService.UpdateConfiguration(configurationService.Configuration);
                    }
                    catch (Exception ex2)
                    {
                        // Registra y muestra el problema
                        LogManager.LogException(ex2);
                        MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Down_801__Systems_DeleteSystemAndNewDBLicense]);
                    }
                }

                // Muestra el error
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteSystem, ex);
            }
            finally
            {
                // Borra el respaldo en cualquier caso
                bool deleted = licenseManager.DeleteLicenceFileBackup();
            }
        }

        /// <summary>
        /// Registra la actividad de borrado del sistema
        /// </summary>
        /// <param name="systemData">Datos del sistema borrado</param>
        private void LogDeleteSystem(SystemData systemData)
        {
            LogManager.LogBusiness(new LogBusinessDeleteSystemMessage(LogManager.GetCurrentUserInformation(), systemData.SystemNumber, Resources.BLL_LogProcess_EntityType_System_Text, LogBusinessEntityType.System, LogBusinessAction.Delete));
        }

        /// <summary>
        /// Elimina el sistema de la aplicación
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        public void DeleteSystemFromDatabase(int idSystem)
        {
            // Deletion order matters because of foreign keys. Dependent rows (audit trails,
            // notifications, tasks, jobs) go before keys and cylinders, and the system row itself
            // is removed only after all per-system tables are cleared.
            try
            {
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_032__Delete_AuditTrailCylinders);

                // Audittrail d cilindros
                ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>().DeleteAuditTrailBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_033__Delete_AuditTrailKeys);

                // AuditTrail de llaves
                ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>().DeleteAuditTrailBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_031__Delete_OverdueKeysNotifications);

                // Notificaciones
                ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>().DeleteOverdueKeysNotificationsBySystem(idSystem);

                LogManager.LogTechnical(Resources.KeysActions_Down_034__Delete_OverdueEmployeesNotifications);

                // Notificaciones Employees
                ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsTransceiver>().DeleteOverdueEmployeeNotificationsBySystem(idSystem);

                LogManager.LogTechnical(Resources.KeysActions_Down_036__Delete_OverdueVisitorsNotifications);

                // Notificaciones Visitors
                ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsTransceiver>().DeleteOverdueVisitorNotificationsBySystem(idSystem);

                LogManager.LogTechnical(Resources.KeysActions_Down_038__Delete_BackupReminderNotifications);

                // Notificaciones Backup
                ServiceLocator.Current.GetService<IBackupReminderNotificationsTransceiver>().DeleteBackupReminderNotificationsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_035__Delete_CKeyTasks);

                // Notificaciones
                ServiceLocator.Current.GetService<ICKeyTasksTransceiver>().DeleteCKeyTasksBySystem(idSystem);

                // Borrar trabajos antes que las c-keys y cilindros, o existirá conflicto de claves foráneas
                LogManager.LogTechnical(Resources.Actions_Down_04__Systems_JobsDelete);

                // Trabajos
                ServiceLocator.Current.GetService<IJobsTransceiver>().DeleteJobsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_05__Systems_CKeysDelete);
                
                // Llaves
                ServiceLocator.Current.GetService<ICKeysTransceiver>().DeleteCKeysBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_06__Systems_CylindersDelete);

                // Cilindros
                ServiceLocator.Current.GetService<ICylindersTransceiver>().DeleteCylindersBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_07__Systems_CylinderGroupsDelete);

                // Grupos de Cilindros
                ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().DeleteCylinderGroupsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_008__Systems_KeyLinesDelete);
                
                // Líneas de llave
                ServiceLocator.Current.GetService<IKeyLinesTransceiver>().DeleteKeyLinesBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_010__Systems_MechanicalKeysDelete);
                
                // Llaves Mecánicas
                ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>().DeleteMechanicalKeysBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_011__Systems_KeyGroupsDelete);

                // Grupos de llave
                ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().DeleteKeyGroupsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_012__Systems_ElectronicKeysDelete);
                
                // Llaves electrónicas
                ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().DeleteElectronicKeysBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_013__Systems_AccessesDelete);
                
                // Accesos
                ServiceLocator.Current.GetService<IAccessesTransceiver>().DeleteAccessesBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_014__Systems_HandOutsDelete);
                
                // Repartos
                ServiceLocator.Current.GetService<IHandOutsTransceiver>().DeleteHandOutsBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_015__Systems_HandInsDelete);
                
                // Recogidas
                ServiceLocator.Current.GetService<IHandInsTransceiver>().DeleteHandInsBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_016__Systems_UsersDelete);
                
                // Usuarios
                ServiceLocator.Current.GetService<IUsersTransceiver>().DeleteUsersBySystem(idSystem);
                
                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_017__Systems_PersonsDelete);
                
                // Personas
                ServiceLocator.Current.GetService<IPersonsTransceiver>().DeletePersonsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_032__Systems_RemotePDsDelete);
                
                // Eliminación de los RPDs del sistema
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().DeleteRemotePDsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_025__Systems_ScheduleTemplatesDelete);

                // Eliminación de los horarios del sistema
                ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>().DeleteScheduleTemplatesBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_026__Systems_EventsDelete);

                // Eliminación de los eventos
                ServiceLocator.Current.GetService<IEventsTransceiver>().DeleteImportCreationEventsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_026__Systems_StatusChangeEventsDelete);

                // Status-change and access-change events are removed in separate calls from
                // import-creation events. All three kinds must go for the system to be fully
                // removed.
                ServiceLocator.Current.GetService<IEventsTransceiver>().DeleteStatusChangeEventsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_026__Systems_AccessChangeEventsDelete);

                ServiceLocator.Current.GetService<IEventsTransceiver>().DeleteAccessChangeEventsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_030__Systems_EncryptedFirmwaresDelete);

                // Eliminación de los firmwares
                ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>().DeleteEncryptedFirmwaresBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.EditViewsConfigurationActions_Up_05__DeletingColumns);

                // Eliminación de las columnas del sistema
                ServiceLocator.Current.GetService<IColumnsTransceiver>().DeleteColumnsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_027__Systems_UserConfigurationsDelete);

                // Eliminación de las configuraciones de usuario
                ServiceLocator.Current.GetService<IUserConfigurationTransceiver>().DeleteUserConfigurationBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_028__Systems_SystemCountersDelete);

                // Contadores del sistema
                ServiceLocator.Current.GetService<ISystemCountersTransceiver>().DeleteSystemCountersBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_029__Systems_CylinderFirmwareUpgradeSessionsDelete);

                // Eliminación de las sesiones de actualización de cilindros
                ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsTransceiver>().DeleteCylinderFirmwareUpgradeSessionsBySystem(idSystem);

                // Eliminación de los elementos de las sesiones de actualización de cilindros
                ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsTransceiver>().DeleteCylinderFirmwareUpgradeSessionItemsBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_030__Systems_CLIQSecInfoDelete);

                // Información de seguridad de cliqsec
                ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>().DeleteCLIQSecInfoBySystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_031__Systems_SystemDelete);

                // Sistema
                ServiceLocator.Current.GetService<ISystemsService>().DeleteSystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_031__Systems_BackwardsStorageDocumentsDelete);

                // Documentos almacenados del sistema
                ServiceLocator.Current.GetService<IBackwardsStorageManager>().DeleteDocumentInDatabase(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_031__Systems_CLIQAPISystemDelete);
                
                // Notifica a la capa de intercambio que ha terminado
                CLIQAPI.Systems.DeleteSystem(idSystem);

                // Escritura de log
                LogManager.LogTechnical(Resources.Actions_Down_031__Systems_SupervisorInfoDelete);

                // Elimina la información del supervisor del sistema
                new SupervisorPasswordFileManager().RemoveSupervisorInfo(idSystem);
                
            }
            catch (Exception ex)
            {
                // En este caso hay que resetear los datos del handler porque ha ocurrido un error
                ServiceLocator.Current.GetService<ISystemsService>().Reset();
                // The systems service is reset first so its cached data does not keep a
                // half-deleted system. The exception is then passed up so the caller's transaction
                // rolls back.
                throw ex;
            }
        }
        
        /// <summary>
        /// Acción de cambio de sistema.
        /// </summary>
        public void ChangeSystem()
        {
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Resources.Actions_Down_916__Systems_AskForSystemChange]) != MessageDialogButtonType.Yes)
            {
                // Termina
                return;
            }

            if (!ProgramContext.Current.IsReadOnlyMode)
            {
                if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[Resources.Actions_Down_917__Systems_PleaseInsertSystemCKey]) != MessageDialogButtonType.OK)
                {
                    return;
                }
            }

            // Realiza el cambio
            ProgramContext.Current.AppController.ChangeSystem(false);
        }

        /// <summary>
        /// Acción de exportación de sistema. Obtiene el fichero de origen y destino de la exportación.
        /// </summary>
        /// <returns>Estado de la operación</returns>
        public bool ExportSystem()
        {
            try
            {
                // Actualiza los ExternalID de los cilindros existentes
                ServiceLocator.Current.GetService<ICylinderActions>().FixCylinderExternalIDs(true);

                LogManager.LogTechnical(Resources.SystemsActions_Down_03__ExportSystem_Started_Method);

                //Comprueba que no hay trabajos asociados a llaves dinamicas
                LogManager.LogTechnical(Resources.Actions_Down_918__Systems_CheckingDynPendingJobs);

                // The export is refused while dynamic-key jobs or cylinder jobs are still pending
                // for the current system. Both checks show the same message.
                if (ServiceLocator.Current.GetService<IDynamicKeyJobsService>().AreThereJobs(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Down_919__Systems_ErrorCantExportSystemWithPendingDinamicKeyJobs);

                    // Muestra mensaje
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_920__Systems_CantExportSystemWithPendingDynKeyRebuild]);

                    return false;
                }

                // Comprueba trabajos de tipo Cilindro
                if (ServiceLocator.Current.GetService<ICylinderJobsService>().AreThereJobs(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.Actions_Down_919__Systems_ErrorCantExportSystemWithPendingDinamicKeyJobs);

                    // Muestra mensaje
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_920__Systems_CantExportSystemWithPendingDynKeyRebuild]);

                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.SystemsActions_Down_04__ExportSystem_CheckingCKey);

                // Comprueba si realmente es una llave
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }

                // Carpeta de mis documentos
                string myDocumentsFolderPath = LocationManager.GetMyDocumentsLocation();

                // Escritura del log
                LogManager.LogTechnical(Resources.SystemsActions_Down_06__ExportSystem_OpenFileDialogForExportFile);

                // Solicita archivo
                string exportDataFilePath = FileDialogManager.ShowSaveXMLDialog(Path.Combine(myDocumentsFolderPath, ExportDataFileNameForSystemPD()));

                if (exportDataFilePath == null)
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.SystemsActions_Down_07__ExportSystem_UserCanceled);
                    return false;
                }

                // Realiza la exportación del fichero
                IXMLExporter xmlExporter = new XMLExporter();

                if (!xmlExporter.Export(exportDataFilePath, ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Escritura de log
                    LogManager.LogTechnical(Resources.SystemsActions_Down_08__ExportSystem_ExportProblemsDetected);
                    return false;
                }

                // Escritura de log
                LogManager.LogTechnical(Resources.SystemsActions_Down_09__ExportSystem_ExportFinishedProperlyInformationToUser);

                // Registrar evento
                LogManager.LogBusiness(new LogBusinessExportSystemMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new SystemCustomIDGenerator().GenerateCustomIdentity(ProgramContext.Current.System.CurrentSystem)), Resources.BLL_LogProcess_EntityType_System_Text));

                // Muestra un mensaje al usuario
                MessageDialogManager.ShowInformation(LanguageManager[Resources.Down_006__Systems_ExportFinishedProperly]);

                return true;
            }
            catch (Exception ex)
            {
                // A failed export is only logged here; this catch shows no message to the user.
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Procedimiento que realiza las comprobaciones necesarias sobre la licencia de base de datos en el proceso de instalación o migración
        /// </summary>
        /// <param name="importSystemDBInstalled">MKS de la BBDD a instalar</param>
        /// <param name="licenseDBInstalled">Flag indicador de que se ha proporcionado una licencia de base de datos nueva</param>
        /// <param name="licenseIDDatabaseUpdated">Flag indicador de que se ha cambiado el ID del sistema</param>
        /// <returns>Flag indicador del resultado de la operación</returns>
        private bool SystemsActions_ComprobacionesMigracionLicenciaDB(string importSystemDBInstalled, ref bool licenseDBInstalled, ref bool licenseIDDatabaseUpdated)
        {
            // Obtiene los servicios a usar
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            // Flag que indicará si el estado de la instalación es correcto
            bool installStatusOK = false;

            // Comprueba si no hay licencia en el Servidor, se presenta en el modo de funcionamiento Sistema
            if (!licenseManager.IsLicenseFileFound())
            {
                installStatusOK = true;
            }

            // Comprueba si existe en la base de datos el Custom Lock ID
            if (!installStatusOK)
            {
                if (configurationService.Configuration.Other.DBLicenseCustomLockID == null)
                {
                    installStatusOK = true;
                }
            }


            // Comprueba si el estado del sistema es Adecuado se comprueba si el Custom Lock ID se corresponde con el de la licencia instalada
            if (!installStatusOK)
            {
                if (!licenseManager.TestLicenseCustomLockID(configurationService.Configuration.Other.DBLicenseCustomLockID))
                {
                    installStatusOK = true;
                }
            }

            // Comprueba si el estado de la licencia es correcto
            if (!installStatusOK)
            {
                // Utiliza el MKS de la BBDD instalada
                licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();

                // Inicializa la licencia
                if (licenseManager.LoadLicense())
                {
                    // Comprueba si la licencia es multisistema
                    if (!licenseManager.IsMultiSystemLicensed())
                    {
                        // Warn not multisystem license to detect possible errors
                        installStatusOK = true;
                    }
                }
            }

            if (installStatusOK)
            {
                // Mensaje de información para notificar al usuario
                MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Select(LanguageManager[Resources.Actions_Down_921__Systems_AskForLicenseImport]);

                // En este punto instala la licencia
                string selectedFile = FileDialogManager.ShowLicenseOpenDialog();

                if (selectedFile == null)
                {
                    return false;
                }

                // Intenta instalar la licencia en el directorio de aplicación, actualizando previamente la licencia
                if (!licenseManager.InstallLicense(selectedFile))
                {
                    LogManager.LogTechnical(Resources.Actions_Down_902__Systems_LicenceCheckFailed);
                    MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_044__Systems_InstallingDatabaseCheckFailed]);
                    return false;
                }

                // Indica que la licencia se ha instalado y que por tanto en caso de error hay que desinstalarla
                licenseDBInstalled = true;

                // Obtiene una License Custom Lock ID para el sistema / base de datos instalado
                byte[] systemLicenseCustomLockID = licenseManager.GenerateDatabaseCustomLockID(importSystemDBInstalled);

                // Actualiza el valor en la base de datos y guarda la configuración en el fichero XML legacy
                configurationService.Configuration.Other.DBLicenseCustomLockID = systemLicenseCustomLockID;
                configurationService.UpdateConfiguration(configurationService.Configuration);

                // Indica que la licencia se ha actualizado y que por tanto en caso de error hay que desinstalarla
                licenseIDDatabaseUpdated = true;
            }

            // Prueba la licencia
            bool licenseTestOk = licenseManager.TestLicenseCustomLockID();

            // Si la prueba de licencia supera el custom id, hace una comprobación al siguiente nivel
            if (licenseTestOk)
            {
                // Comprueba la existencia de la funcionalidad de las aplicaciones móviles
                licenseTestOk = licenseManager.CheckIfCLMFeatureActivated();
            }

            // Comprueba el resultado de la prueba
            if (!licenseTestOk)
            {
                // If the check fails, the licence is uninstalled and the lock ID is cleared, so no
                // half-configured licence is left behind.
                LogManager.LogTechnical(Resources.Actions_Down_922__Systems_CustomLockIDError);

                // Desinstala la licencia de base de datos
                bool removed = licenseManager.UninstallLicense();

                // Inicializa el valor del ID único en la base de datos
                configurationService.Configuration.Other.DBLicenseCustomLockID = null;
                configurationService.UpdateConfiguration(configurationService.Configuration);

                // Notifica del problema
                MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Down_033__Systems_DBLicenseWithoutAppLicense]);

                return false;
            }

            // Usa el MKS de la BBDD instalada
            licenseManager.CurrentMKS = importSystemDBInstalled;

            // Inicializa la licencia
            if (!licenseManager.LoadLicense())
            {
                MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_27__Systems_LicenceLoadCheckFailed]);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedimiento que realiza las comprobaciones necesarias sobre la licencia de base de datos en el proceso de migración, en el modo inicial
        /// </summary>
        /// <param name="importSystemDBInstalled">MKS de la BBDD a instalar</param>
        /// <returns>Flag indicador del resultado de la operación</returns>
        private bool SystemsActions_ComprobacionesPostMigracionLicencias(string importSystemDBInstalled)
        {
            // Obtiene los servicios a usar
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Utiliza el MKS de la BBDD instalada
            licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();

            // Inicializa la licencia
            if (!licenseManager.LoadLicense())
            {
                LogManager.LogTechnical(Resources.Actions_Down_923__Systems_CantLoadInitialApplicationLicense);
                MessageDialogManager.ShowError(LanguageManager[Resources.Actions_Middle_27__Systems_LicenceLoadCheckFailed]);
                return false;
            }

            // Comprueba si no existe ninguna licencia de sistema
            if (!licenseManager.IsMultiSystemLicensed())
            {
                // Loads the system in the database to test the match
                SystemData systemDB = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(importSystemDBInstalled);

                // Comprueba que coincide el MKS del Licencia con el de aplicación
                if (licenseManager.CurrentMKS != systemDB.SystemNumber)
                {
                    LogManager.LogTechnical(Resources.Actions_Down_924__Systems_MKSPreviousToMigrationDoestMatchWithNew);

                    MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager[Resources.Actions_Middle_19__Systems_SystemDatabaseLicenceMismatchDetected]);

                    if (messageDialogButtonType != MessageDialogButtonType.Select)
                    {
                        // Sale de la migración
                        return false;
                    }
                    else
                    {
                        //  Fija la licencia en la base de datos
                        if (!ServiceLocator.Current.GetService<ILicenseActions>().FixLicense())
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_22__Systems_LicenceFixingFailedActionCancelled]);
                            return false;
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[Resources.Actions_Middle_23__Systems_DatabaseLicenceSuccessfullyFixed]);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Procedimiento que obtiene el tipo de archivo en función de la extensión del archivo seleccionado para la importación
        /// </summary>
        /// <param name="filePath">Ruta del fichero seleccionado</param>
        /// <returns>Tipo de archivo</returns>
        private ImportFileType GetFileType(string filePath)
        {
            // Comprobación de exception
            if (filePath == null)
            {
                return ImportFileType.None;
            }

            // Obtener extensión del archivo
            string fileExtension = Path.GetExtension(filePath).ToLower();

            // Retorno
            if (fileExtension == Resources.Global_ELS_FILE_EXTENSION)
            {
                return ImportFileType.ELS;
            }
            else if (fileExtension == Resources.Global_XML_FILE_EXTENSION)
            {
                return ImportFileType.XML;
            }

            return ImportFileType.None;
        }

        /// <summary>
        /// Devuelve el nombre del archivo de exportación en función del sistema y de la fecha de exportación
        /// </summary>     
        private string ExportDataFileNameForSystemPD()
        {
            // Fecha y Hora Actual
            DateTime currentDateTime = DateTime.Now;

            // Devuelve la cadena a utilizar
            return ProgramContext.Current.System.CurrentSystem.SystemNumber + Resources.Actions_Down_07__Systems_ExportFileName_Separator + string.Format(Resources.Actions_Down_02__Systems_DateTimeFormatForExporting, currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, currentDateTime.Hour, currentDateTime.Minute, currentDateTime.Second);
        }
    }
}
