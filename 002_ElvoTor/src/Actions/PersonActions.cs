/*
 * Handles the person-related user actions: exporting a CSV import template, importing persons from
 * a semicolon-separated file, showing a person's key and cylinder report and event log, and
 * marking one of a person's keys as lost. The import runs in two phases inside a progress view:
 * each data row is parsed, validated and sorted into new, skipped, overwritten or invalid lists,
 * and nothing is written until the whole file has been read. Dialogs exchange their inputs and
 * results through ParameterManager, so each setup parameter is added before its view opens and the
 * result parameter is read after it closes. Services and other actions are resolved through
 * ServiceLocator at each call.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Visitors;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Events;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.KeyBrokenLost;
using ElvoTor.Views.Persons;
using ElvoTor.Views.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Stateless apart from what ActionsBase provides, so each public method can be called on its
    /// own in any order.
    /// </summary>
    public class PersonActions : ActionsBase, IPersonActions
    {
        private const string PersonImportingTemplateName = "PersonImportingTemplate";
        private const string CsvExtension = ".CSV";

        /// <summary>
        /// Constructor predterminado
        /// </summary>
        public PersonActions()
        {

        }
        #region Miembros de IPersonActions

        /// <summary>
        /// Obtiene la plantilla para la importación de personas
        /// </summary>
        public void ExportTemplate()
        {
            // The save dialog opens in My Documents with the template base name suggested; an
            // empty result means the user cancelled, and the method ends without touching any
            // file.
            string exportPath = FileDialogManager.SaveCSVDialog(System.IO.Path.Combine(LocationManager.GetMyDocumentsLocation(), "PersonImportingTemplate"));
            if (string.IsNullOrEmpty(exportPath)) { return; }
            string templateName;
            // The template is chosen by the current interface language, so with IDLanguage "fr-FR"
            // the file looked for is PersonImportingTemplate_fr-FR.csv in the person templates
            // folder.
            templateName = "PersonImportingTemplate_" + LanguageManager.IDLanguage;

            string filePath;
            filePath = System.IO.Path.Combine(LocationManager.GetPersonTemplatesLocation(), templateName + ".csv");
            // When no template exists for the current language, the en-US template is used
            // instead; that fallback file is not checked for existence, so if it is absent too,
            // File.Copy throws and the catch block reports the error.
            if (!File.Exists(filePath))
            {
                templateName = "PersonImportingTemplate_en-US";
                filePath = System.IO.Path.Combine(LocationManager.GetPersonTemplatesLocation(), templateName + ".csv");
            }
            try
            {
                // Overwrites any file already at the chosen path, then sets the copy's last write
                // time to now so the exported file carries the export time rather than the
                // template's.
                File.Copy(filePath, exportPath, true);
                File.SetLastWriteTime(exportPath, DateTime.Now);
                MessageDialogManager.ShowInformation(LanguageManager["SaveToolStripMenuIem"]);
            }
            catch (Exception ex)
            {
                // Any failure in copying or stamping is logged twice, as the exception and as a
                // technical message, and then shown to the user as an export error.
                LogManager.LogException(ex);
                LogManager.LogTechnical("PersonActions - ExportTemplate. Exception exporting person import template.");
                MessageDialogManager.ShowError(LanguageManager["ErrorExportPersonImportTemplate"]);
            }
        }
        /// <summary>
        /// Importa las personas en el sistema activo en formato .csv
        /// </summary>
        public void ImportPersons()
        {
            try
            {
                // An empty path means the open dialog was cancelled, and no progress view is
                // started.
                string importPath = FileDialogManager.ShowCSVOpenDialog();
                if (string.IsNullOrEmpty(importPath))
                {
                    return;
                }

                // The actual import runs in ImportPersonsThread inside the progress view for the
                // ImportPersons task, with the chosen path captured by the lambda.
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.ImportPersons, LanguageManager["View_ImportPersons_Caption"], false, LanguageManager["ImportingPersons"], () => { ImportPersonsThread(importPath); }, true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogTechnical("PersonActions - ImportPersons. Exception importing persons file.");
                // An IOException wrapped as the inner exception gets its own message asking the
                // user to retry because the file is held by another process; every other failure
                // gets the generic import error.
                if (ex.InnerException is IOException)
                {
                    MessageDialogManager.ShowError(LanguageManager["RetryBecauseFileIsInOtherProcess"]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager["ErrorImportingPersonsFile"]);
                }
            }
        }
        /// <summary>
        /// Muestra el informe de los accesos de cilindro de las llaves en posesión, electrónicas y mecánicas
        /// </summary>
        /// <param name="idSystem">ID del sistema</param>
        /// <param name="idPerson">ID de la persona</param>
        /// <param name="person">Datos de la persona</param>
        public void ShowKeyCylinderAccessReport(int idSystem, int idPerson, Person person)
        {
            PersonKeyCylinderItem item;
            // This first call enables all four access sides only to learn whether the person holds
            // any keys at all; its cylinder list is discarded.
            item = GetKeyCylinderAccessesForReports(idSystem, idPerson, true, true, true, true);
            // With no keys in possession the report is not offered, and an information message
            // matching the person type is shown; for a type that is neither employee nor visitor
            // the message is empty.
            if (item.Keys.Count <= 0)
            {
                string message = "";
                if (person.Type == PersonType.Employee)
                {
                    message = LanguageManager["ReportsKeysForTheEmployee"];
                }
                if (person.Type == PersonType.Visitor)
                {
                    message = LanguageManager["ReportsKeysForTheVisitor"];
                }
                MessageDialogManager.ShowInformation(message);
                return;
            }
            ViewSelectReportOptions viewSelectReportOptions;
            viewSelectReportOptions = ViewManager.ShowViewDialog<ViewSelectReportOptions>("కొత్త రూపం");
            // If the options dialog leaves no ReportOptionsParameter behind, no report is
            // generated.
            if (!ParameterManager.ExistsParameter<ReportOptionsParameter>()) { return; }
            ReportOptionsParameter reportOptionsParameterResult;
            reportOptionsParameterResult = ParameterManager.GetParameter<ReportOptionsParameter>();
            // The keys and cylinders are collected again, now restricted to the sides and
            // mechanical options the user ticked in the dialog.
            item = GetKeyCylinderAccessesForReports(idSystem, idPerson, reportOptionsParameterResult.ASideChecked, reportOptionsParameterResult.ASideMechanicalChecked, reportOptionsParameterResult.BSideChecked, reportOptionsParameterResult.BSideMechanicalChecked);
            ReportManager.GeneratePersonKeyListReport(item.Keys, item.Cylinders, person);
            
        }
        /// <summary>
        /// Muestra la ficha de eventos relacionados con una persona
        /// </summary>
        /// <param name="person">Datos de la persona</param>
        public void ShowEventLogsCard(Person person)
        {
            // The person is passed to the event log dialog through ParameterManager before the
            // view opens, since the view takes its input from there.
            ParameterManager.AddParameter(new ShowEventLogsParameter(person));
            LogManager.LogTechnical("PersonActions - ShowEventLogsCard. Showing person event logs card.");
            Views.Events.ViewPersonEventLogs viewPersonEventLogs = ViewManager.ShowViewDialog<Views.Events.ViewPersonEventLogs>(nameof(Views.Events.ViewPersonEventLogs));
        }
        /// <summary>
        /// Marca una llave como perdida
        /// </summary>
        /// <param name="idSystem">ID del sistema</param>
        /// <param name="idPerson">ID de la persona</param>
        /// <param name="idUser">ID del usuario</param>
        public void MarkKeyAsLost(int idSystem, int idPerson, int idUser)
        {
            KeysInPossessionListItemAdapter keysInPossessionListItemAdapter;
            keysInPossessionListItemAdapter = null;
            // The list of keys the person holds that can be marked as lost is fetched from the
            // service; with none, nothing happens.
            if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(idSystem, idPerson, idUser).Count <= 0) { return; }
            // With more than one candidate the user chooses the key in a selection dialog; with
            // exactly one it is taken directly from the first entry of the list.
            if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(idSystem, idPerson, idUser).Count > 1)
            {
                ParameterManager.AddParameter(new SetupSelectKeyToMarkAsLostParameter());
                ViewSelectKeyToMarkAsLostCard viewSelectKeyToMarkAsLost;
                viewSelectKeyToMarkAsLost = ViewManager.ShowViewDialog<ViewSelectKeyToMarkAsLostCard>(nameof(ViewSelectKeyToMarkAsLostCard));
                SetupSelectKeyToMarkAsLostParameter setupSelectKeyToMarkAsLostParameter;
                setupSelectKeyToMarkAsLostParameter = ParameterManager.GetParameter<SetupSelectKeyToMarkAsLostParameter>();
                // No SelectedKeyToMarkAsLostParameter after the dialog closes means no key was
                // chosen, and the method ends.
                if (!ParameterManager.ExistsParameter<SelectedKeyToMarkAsLostParameter>()) { return; }
                keysInPossessionListItemAdapter = ParameterManager.GetParameter<SelectedKeyToMarkAsLostParameter>().Item;
            }
            else
            {
                keysInPossessionListItemAdapter = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(idSystem, idPerson, idUser)[0];
            }
            if (keysInPossessionListItemAdapter == null) { return; }
            ElectronicKey electronicKey;
            MechanicalKey mechanicalKey;
            CKey cKey;
            // The list item type decides which service loads the key and which action marks it:
            // electronic, mechanical, or, for any other type, the CKey path at the end.
            if (keysInPossessionListItemAdapter.ID.ItemType == KeysInPossessionListItemType.ElectronicKey)
            {
                electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(idSystem, keysInPossessionListItemAdapter.ID.ID);
                // Electronic keys are checked for being inserted in the key port of the
                // programming device; the two branches differ only in the message passed to
                // MarkKeyAsLost, one worded for a key in the session and one for a key outside it.
                if (ServiceLocator.Current.GetService<ICLIQAPIActions>().CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, electronicKey, true))
                {
                    ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsLost(electronicKey, string.Format(LanguageManager["SessionKeyControl_MarkAsLostKeyInSessionInPossession_Key"], KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keysInPossessionListItemAdapter.ID.ItemType), electronicKey.Marking));
                    return;
                }
                ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsLost(electronicKey, string.Format(LanguageManager["SessionKeyControl_MarkAsLostKeyOutsideSessionInPossession_Key"], KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keysInPossessionListItemAdapter.ID.ItemType), electronicKey.Marking));
                return;
            }
            else if (keysInPossessionListItemAdapter.ID.ItemType == KeysInPossessionListItemType.MechanicalKey)
            {
                mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(idSystem, keysInPossessionListItemAdapter.ID.ID);
                // Mechanical keys are never checked for insertion and always get the message for a
                // key outside the session.
                ServiceLocator.Current.GetService<IMechanicalKeyActions>().MarkKeyAsLost(mechanicalKey, string.Format(LanguageManager["SessionKeyControl_MarkAsLostKeyOutsideSessionInPossession_Key"], KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keysInPossessionListItemAdapter.ID.ItemType), mechanicalKey.Marking));
                return;
            }
            // Reached for any item type other than electronic or mechanical; the key is loaded as
            // a CKey and marked through ICKeyActions.
            cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, keysInPossessionListItemAdapter.ID.ID);
            ServiceLocator.Current.GetService<ICKeyActions>().MarkCKeyAsLost(cKey, string.Format(LanguageManager["SessionKeyControl_MarkAsLostKeyOutsideSessionInPossession_Key"], KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keysInPossessionListItemAdapter.ID.ItemType), cKey.Marking));
        }
        #endregion
        /// <summary>
        /// Importa las personas del archivo .csv seleccionado
        /// </summary>
        /// <param name="filePath">Ruta del archivo .csv con las personas</param>
        private void ImportPersonsThread(string filePath)
        {
            // Runs inside the progress view started by ImportPersons; on every exit, including the
            // early returns below, the finally block closes the reader and the progress view.
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            StreamReader reader = null;
            try
            {
                // The file is read with Encoding.Default, so its characters are decoded with the
                // process's default encoding, and fields are split on ';' only, without quote
                // handling, so a value containing a semicolon shifts the columns.
                reader = new StreamReader(File.OpenRead(filePath), Encoding.Default);
                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager["ReadingFile"], "");
                LogManager.LogTechnical("PersonActions - ImportPersonsThread. Reading person .csv from path: ");
                ObservableCollection<Person> allPersonList = new ObservableCollection<Person>();
                ObservableCollection<Person> newPersonList = new ObservableCollection<Person>();
                // Rows that fail validation, or whose number repeats inside the file, end up here
                // and are only counted in the result.
                ObservableCollection<Person> invalidPersons = new ObservableCollection<Person>();
                ObservableCollection<Person> skippedPersons = new ObservableCollection<Person>();
                // Rows matching an existing person number for which the user chose to overwrite;
                // they are applied to the stored persons after the whole file is read.
                ObservableCollection<Person> overwritedPersons = new ObservableCollection<Person>();
                LogManager.LogTechnical("PersonActions - ImportPersonsThread. Please, confirm import person.");
                // The user confirms after the file is already open; anything other than OK ends
                // the import with nothing saved.
                if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager["PleaseConfirmImportPersons"]) != MessageDialogButtonType.OK)
                {
                    return;
                }
                // cont is 0 only for the first line, which is treated as a header and skipped; for
                // later lines it is the value shown in the column-count error.
                int cont = 0;
                // These flags record an apply-to-all choice from the duplicate dialog: once
                // duplicateOptionsAll is set, further existing numbers are skipped or overwritten
                // without asking again.
                bool duplicateOptionsAll = false;
                bool duplicateOptionsSkip = false;
                bool duplicateOptionsOverwrite = false;
                while (!reader.EndOfStream)
                {
                    string[] row = reader.ReadLine().Split(';');
                    if (cont != 0)
                    {
                        Person person = new Person();
                        // Every data row must have exactly 25 fields, the columns read by
                        // ParsePersonInformation; a row with any other count stops the whole
                        // import with an error and nothing is saved, because persons are only
                        // created after the loop.
                        if (row.Length != 25)
                        {
                            MessageDialogManager.ShowError(string.Format(LanguageManager["InvalidFileLength"], cont));
                            return;
                        }
                        person = ParsePersonInformation(row);
                        // A missing or unparseable creation date comes back from
                        // GetPersonDateByColumn as DateTime.MinValue and is replaced with the
                        // current time.
                        if (person.CreationDateTime == DateTime.MinValue)
                        {
                            person.CreationDateTime = DateTime.Now;
                        }
                        // A visitor entry date earlier than the creation date, including MinValue
                        // from an empty column, is moved to now; for example, a created date of
                        // today with an entry date of last year becomes an entry of now.
                        if (person.CreationDateTime > person.VisitorInDateTime)
                        {
                            person.VisitorInDateTime = DateTime.Now;
                        }
                        // A visitor exit date before the creation or entry date is reset to eight
                        // hours after the entry date, such as an entry at 09:00 giving an exit at
                        // 17:00; an exit left as MinValue, for an empty or unparseable column, is
                        // kept unchanged.
                        if ((person.CreationDateTime > person.VisitorOutDateTime || person.VisitorInDateTime > person.VisitorOutDateTime) && person.VisitorOutDateTime != DateTime.MinValue)
                        {
                            person.VisitorOutDateTime = person.VisitorInDateTime.Value.AddHours(8);
                        }
                        progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager["ParsingPersonData"], "");
                        // Only valid rows are checked against stored persons; invalid rows go
                        // straight to invalidPersons.
                        if (ValidatePerson(person))
                        {
                            progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager["ValidatingPersonData"], "");
                            // An existing person number in the current system triggers duplicate
                            // handling; otherwise the row is queued as a new person.
                            if (ExistsPerson(person))
                            {
                                if (duplicateOptionsAll)
                                {
                                    if (duplicateOptionsSkip)
                                    {
                                        skippedPersons.Add(person);
                                    }
                                    if (duplicateOptionsOverwrite)
                                    {
                                        overwritedPersons.Add(person);
                                    }
                                }
                                else
                                {
                                    LogManager.LogTechnical("PersonActions - ImportPersonsThread. A person with the same ID was detected in the system. Mostrando información de la persona en pantalla...");
                                    // The duplicate person is passed to the options dialog, and
                                    // the user's choice is read back from
                                    // SelectedOptionsDuplicateRecordParameter once it closes.
                                    ParameterManager.AddParameter(new SetupDuplicateRecordParameter(person));
#pragma warning disable CA1031
                                    ViewDuplicateRecordOptions viewDuplicateRecordOptions = ViewManager.ShowViewDialog<ViewDuplicateRecordOptions>(nameof(ViewDuplicateRecordOptions));
#pragma warning restore CA1031
                                    SelectedOptionsDuplicateRecordParameter selectedOptionsDuplicateRecordParameter = ParameterManager.GetParameter<SelectedOptionsDuplicateRecordParameter>();
                                    // On cancel the user confirms; any answer other than No ends
                                    // the import with nothing saved, while No goes on to evaluate
                                    // the other options for this row.
                                    if (selectedOptionsDuplicateRecordParameter.Canceled)
                                    {
                                        if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["SureToCancelPersonRegistration"]) != MessageDialogButtonType.No)
                                        {
                                            return;
                                        }
                                    }
                                    if (selectedOptionsDuplicateRecordParameter.Skip)
                                    {
                                        // Apply to all with skip makes every later duplicate go to
                                        // skippedPersons without the dialog.
                                        if (selectedOptionsDuplicateRecordParameter.ApplyToAll)
                                        {
                                            duplicateOptionsAll = true;
                                            duplicateOptionsSkip = true;
                                        }
                                        skippedPersons.Add(person);
                                    }
                                    if (selectedOptionsDuplicateRecordParameter.Overwrite)
                                    {
                                        Person searchedPerson = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByNumber(person.IDSystem, person.Number);
                                        // A stored person whose IDUser is 1 cannot be overwritten:
                                        // the message is shown and the loop moves to the next line
                                        // before cont is incremented and before the row is added
                                        // to allPersonList.
                                        if (searchedPerson.IDUser == 1)
                                        {
                                            MessageDialogManager.ShowInformation(LanguageManager["UserIsNotAllowedToBeRemoved"]);
                                            continue;
                                        }
                                        else
                                        {
                                            // The apply-to-all choice for overwrite is recorded
                                            // only after the IDUser check has passed for this row.
                                            if (selectedOptionsDuplicateRecordParameter.ApplyToAll)
                                            {
                                                duplicateOptionsAll = true;
                                                duplicateOptionsOverwrite = true;
                                            }
                                        }
                                        overwritedPersons.Add(person);
                                    }
                                    // With Edit, the row takes the number the user typed in the
                                    // dialog and is imported as a new person under that number.
                                    if (selectedOptionsDuplicateRecordParameter.Edit)
                                    {
                                        person.Number = selectedOptionsDuplicateRecordParameter.NewNumber;
                                        newPersonList.Add(person);
                                    }
                                }
                            }
                            else
                            {
                                newPersonList.Add(person);
                            }
                        }
                        else
                        {
                            invalidPersons.Add(person);
                        }
                        allPersonList.Add(person);
                    }
                    cont++;
                }
                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager["ProcessingData"], "");
                // Numbers repeated inside the file are detected on a snapshot of newPersonList, so
                // removing entries from newPersonList during the loop does not disturb the
                // iteration.
                List<Person> repeatedPersonList = new List<Person>();
                List<Person> repeatedValidPersonList = new List<Person>();
                foreach (Person itemPerson in newPersonList)
                {
                    repeatedPersonList.Add(itemPerson);
                }
                foreach (Person itemPerson in repeatedPersonList)
                {
                    // Numbers are compared case-insensitively; for example, new rows numbered NE1,
                    // ne1 and NE2 move both NE1 rows to invalidPersons and keep only NE2.
                    if (repeatedPersonList.FindAll(personSearched => personSearched.Number.ToUpperInvariant() == itemPerson.Number.ToUpperInvariant()).Count > 1)
                    {
                        // repeatedValidPersonList records the rows already moved, so each group of
                        // repeats is moved only once even though the loop reaches every member of
                        // the group.
                        if (!repeatedValidPersonList.Contains(itemPerson))
                        {
                            foreach (Person personRepeated in repeatedPersonList.FindAll(personSearched => personSearched.Number.ToUpperInvariant() == itemPerson.Number.ToUpperInvariant()))
                            {
                                if (!repeatedValidPersonList.Contains(personRepeated))
                                {
                                    repeatedValidPersonList.Add(personRepeated);
                                    bool removed = newPersonList.Remove(personRepeated);
                                    invalidPersons.Add(personRepeated);
                                }
                            }
                        }

                    }
                }
                // Any row removed for repetition makes the counts differ, and the user is told
                // that the file contains repeated persons.
                if (newPersonList.Count != repeatedPersonList.Count)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ThereArePersonsRepatedInTheFile"]);
                }
                foreach (Person person in newPersonList)
                {
                    // Each new person takes the next person ID from the system counters, and the
                    // counters are saved at once so the next person gets a different ID.
                    person.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(person.IDSystem);
                    ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();
                    // Employees and visitors are created through their own services and each
                    // creation is written to the business log with "Import Persons" as its source.
                    if (person.Type == PersonType.Employee)
                    {
                        ServiceLocator.Current.GetService<IEmployeesService>().CreateEmployee(person);
                        LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(person)), "Import Persons"));
                    }
                    if (person.Type == PersonType.Visitor)
                    {
                        ServiceLocator.Current.GetService<IVisitorsService>().CreateVisitor(person);
                        LogManager.LogBusiness(new LogBusinessCreateVisitorMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(person)), "Import Persons"));
                    }
                    // Counters are saved after each person, which also stores the employee or
                    // visitor numbers consumed by GetPersonNumber.
                    ServiceLocator.Current.GetService<ICountersService>().UpdateCounters();
                }
                foreach (Person person in overwritedPersons)
                {
                    // Overwrites are applied to the stored person with the same number; the IDUser
                    // check is repeated here because rows taken through apply to all never passed
                    // through the dialog branch.
                    Person personToModify = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByNumber(person.IDSystem, person.Number);
                    if (personToModify.IDUser == 1)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["UserIsNotAllowedToBeRemoved"]);
                        continue;
                    }
                    // The stored ID is copied onto the imported person before AssignEntity copies
                    // the imported data into the stored person, so the stored person keeps its own
                    // ID.
                    person.ID = personToModify.ID;
                    personToModify.AssignEntity(person);
                    if (person.Type == PersonType.Employee)
                    {
                        ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee(personToModify);
                        LogManager.LogBusiness(new LogBusinessUpdateEmployeeMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(personToModify)), "Import Persons"));
                    }
                    if (person.Type == PersonType.Visitor)
                    {
                        ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(personToModify);
                        LogManager.LogBusiness(new LogBusinessUpdateVisitorMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(personToModify)), "Import Persons"));
                    }
                }
                // The skipped, invalid, created and overwritten counts are passed to the result
                // dialog; created is the size of newPersonList after repeated rows were removed.
                ParameterManager.AddParameter(new ImportPersonsResultParameter(skippedPersons.Count, invalidPersons.Count, newPersonList.Count, overwritedPersons.Count));
#pragma warning disable CA1031
                ViewImportPersonsResult viewImportPersonsResult = ViewManager.ShowViewDialog<ViewImportPersonsResult>(nameof(ViewImportPersonsResult));
#pragma warning restore CA1031
                reader.Close();
            }
            catch (Exception ex)
            {
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.ImportPersons, ex);
            }
            finally
            {
                reader?.Close();
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportPersons);
            }
        }
        /// <summary>
        /// Obtiene los puntos de llaves y cilindros que se utilizarán en los informes
        /// </summary>
        /// <param name="idSystem">ID del sistema</param>
        /// <param name="idPerson">ID de la persona</param>
        /// <param name="aSide">Activa los accesos del lado A</param>
        /// <param name="aSideMechanical">Activa los accesos mecánicos del lado A</param>
        /// <param name="bSide">Activa los accesos del lado B</param>
        /// <param name="bSideMechanical">Activa los accesos mecánicos del lado B</param>
        /// <returns>Lista con los puntos de llaves y cilindros.</returns>
        private PersonKeyCylinderItem GetKeyCylinderAccessesForReports(int idSystem, int idPerson, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
        {
            // Builds the report data from every electronic and mechanical key the person holds in
            // the given system, listing each key once and collecting the cylinders those keys can
            // open.
            PersonKeyCylinderItem result;
            result = new PersonKeyCylinderItem();
            ObservableCollection<PersonKeyItem> keyList;
            keyList = new ObservableCollection<PersonKeyItem>();
            ObservableCollection<PersonCylinderItem> cylinderList;
            cylinderList = new ObservableCollection<PersonCylinderItem>();
            ObservableCollection<ElectronicKey> electronicKeyList;
            electronicKeyList = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysInPossessionBySystem(idSystem, idPerson);
            ObservableCollection<MechanicalKey> mechanicalKeyList;
            mechanicalKeyList = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysInPossessionBySystem(idSystem, idPerson);
            foreach (ElectronicKey electronicKey in electronicKeyList)
            {
                PersonKeyItem personKeyItem;
                personKeyItem = new PersonKeyItem();
                personKeyItem.IDKey = electronicKey.ID;
                personKeyItem.ItemType = DataModel.Lists.KeyList.KeyListItemType.ElectronicKey;
                personKeyItem.KeyAltMarking = electronicKey.AltMarking;
                personKeyItem.KeyMarking = electronicKey.Marking;
                personKeyItem.KeyName = electronicKey.Name;
                keyList.Add(personKeyItem);
                // The electronic key actions filter the accesses by all four side options.
                foreach (CylinderAccessItem item in ServiceLocator.Current.GetService<IElectronicKeyActions>().GetCylinderAccessesForReports(electronicKey, aSide, aSideMechanical, bSide, bSideMechanical))
                {
                    PersonCylinderItem personCylinderItem;
                    personCylinderItem = new PersonCylinderItem();
                    personCylinderItem.IDCylinder = item.IDCylinder;
                    personCylinderItem.CylinderMarking = item.Marking;
                    personCylinderItem.CylinderAltMarking = item.AltMarking;
                    personCylinderItem.CylinderName = item.Name;
                    personCylinderItem.CylinderSecondName = item.SecondName;
                    personCylinderItem.CylinderSide = item.Side;
                    personCylinderItem.CylinderStatus = item.Status;
                    personCylinderItem.CylinderType = item.Type;
                    bool validAdd;
                    validAdd = true;
                    // A cylinder is added only if no entry with the same ID and side is already
                    // listed, so one cylinder reached by two keys appears once, while its A and B
                    // sides appear as two entries; the first key to reach it sets its status and
                    // type.
                    foreach (PersonCylinderItem personCylinderItemSearched in cylinderList)
                    {
                        if (personCylinderItemSearched.IDCylinder == personCylinderItem.IDCylinder)
                        {
                            if (personCylinderItemSearched.CylinderSide == personCylinderItem.CylinderSide)
                            {
                                validAdd = false;
                                break;
                            }
                        }
                    }
                    if (validAdd)
                    {
                        cylinderList.Add(personCylinderItem);
                    }
                }
            }
            foreach (MechanicalKey mechanicalKey in mechanicalKeyList)
            {
                PersonKeyItem personKeyItem;
                personKeyItem = new PersonKeyItem();
                personKeyItem.IDKey = mechanicalKey.ID;
                personKeyItem.ItemType = DataModel.Lists.KeyList.KeyListItemType.MechanicalKey;
                personKeyItem.KeyAltMarking = mechanicalKey.AltMarking;
                personKeyItem.KeyMarking = mechanicalKey.Marking;
                personKeyItem.KeyName = mechanicalKey.Name;
                keyList.Add(personKeyItem);
                // Mechanical accesses are requested with only the A and B side options; the two
                // mechanical options are not passed.
                foreach (CylinderAccessItem item in ServiceLocator.Current.GetService<IMechanicalKeyActions>().GetCylinderAccessesForReports(mechanicalKey, aSide, bSide))
                {
                    PersonCylinderItem personCylinderItem;
                    personCylinderItem = new PersonCylinderItem();
                    personCylinderItem.IDCylinder = item.IDCylinder;
                    personCylinderItem.CylinderMarking = item.Marking;
                    personCylinderItem.CylinderAltMarking = item.AltMarking;
                    personCylinderItem.CylinderName = item.Name;
                    personCylinderItem.CylinderSecondName = item.SecondName;
                    personCylinderItem.CylinderSide = item.Side;
                    personCylinderItem.CylinderStatus = item.Status;
                    personCylinderItem.CylinderType = item.Type;
                    bool validAdd;
                    validAdd = true;
                    // The same ID-and-side check as for electronic keys, applied against the list
                    // that already holds the electronic keys' cylinders.
                    foreach (PersonCylinderItem personCylinderItemSearched in cylinderList)
                    {
                        if (personCylinderItemSearched.IDCylinder == personCylinderItem.IDCylinder)
                        {
                            if (personCylinderItemSearched.CylinderSide == personCylinderItem.CylinderSide)
                            {
                                validAdd = false;
                                break;
                            }
                        }
                    }
                    if (validAdd)
                    {
                        cylinderList.Add(personCylinderItem);
                    }
                }
            }

            result.Keys = keyList;
            result.Cylinders = cylinderList;
            return result;
        }
        /// <summary>
        /// Obtiene los atributos de la persona parseados a los datos necesarios
        /// </summary>
        /// <param name="csvColumn">Array de string con los atributos de la persona</param>
        /// <returns>Información de la persona parseada</returns>
        private Person ParsePersonInformation(string[] csvColumn)
        {
            Person person;
            person = new Person();
            // Each imported person belongs to the system currently open in the program, whatever
            // the file contains.
            person.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
            // Columns are read by fixed position, 0 to 24, so the caller must have checked that
            // the row has 25 fields.
            person.Type = GetPersonTypeByColumn(csvColumn[0]);
            person.Title = csvColumn[1];
            person.FirstName = csvColumn[2];
            person.MiddleName = csvColumn[3];
            person.LastName = csvColumn[4];
            person.Suffix = csvColumn[5];
            // An empty number column is replaced here by a generated number, which depends on the
            // type parsed from column 0 just before.
            person.Number = GetPersonNumber(csvColumn[6], person.Type);
            person.Status = GetPersonStatusByColumn(csvColumn[7]);
            person.Phone = csvColumn[8];
            person.WorkFax = csvColumn[9];
            person.Email = csvColumn[10];
            person.Organization = csvColumn[11];
            person.WorkPlace = csvColumn[12];
            person.Profession = csvColumn[13];
            person.Department = csvColumn[14];
            person.Office = csvColumn[15];
            // Dates are parsed with DateTime.TryParse under the current culture; columns 16 to 19
            // hold the creation, employee validity, visitor entry and visitor exit dates.
            person.CreationDateTime = GetPersonDateByColumn(csvColumn[16]);
            person.EmployeeValidDateTime = GetPersonDateByColumn(csvColumn[17]);
            person.VisitorInDateTime = GetPersonDateByColumn(csvColumn[18]);
            person.VisitorOutDateTime = GetPersonDateByColumn(csvColumn[19]);
            person.AddressStreet = csvColumn[20];
            person.AddressCity = csvColumn[21];
            person.AddressZipCode = csvColumn[22];
            person.AddressState = csvColumn[23];
            person.AddressCountry = csvColumn[24];
            return person;
        }
        /// <summary>
        /// Valida los datos de una persona
        /// </summary>
        /// <param name="person">Person a validad</param>
        /// <returns>True, si los datos son validos. False, si no lo son.</returns>
        private bool ValidatePerson(Person person)
        {
            bool validated;
            validated = false;
            // The employee or visitor validator checks the person as if for a new card in Create
            // mode; a type that is neither leaves the result false.
            if (person.Type == PersonType.Employee)
            {
                EmployeeValidator employeeValidator;
                employeeValidator = new EmployeeValidator();
                validated = employeeValidator.ValidateCard(person, InformationCardMode.Create, true).Validated;
            }
            if (person.Type == PersonType.Visitor)
            {
                VisitorValidator visitorValidator;
                visitorValidator = new VisitorValidator();
                validated = visitorValidator.ValidateCard(person, InformationCardMode.Create, true).Validated;
            }
            return validated;
        }
        /// <summary>
        /// Comrpueba que existe la persona en el sistema seleccionado
        /// </summary>
        /// <param name="person">Persona a comprobar</param>
        /// <returns>True, si existe la persona. False, si no existe.</returns>
        private bool ExistsPerson(Person person)
        {
            // Matches on the person number within the person's own system only.
            return ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(person.IDSystem, person.Number);
        }
        /// <summary>
        /// Obtiene el tipo de persona por el string del tipo
        /// </summary>
        /// <param name="columnText">Texto del tipo de la persona</param>
        /// <returns>El tipo de persona</returns>
        private PersonType GetPersonTypeByColumn(string columnText)
        {
            // Accepts "0" or "1" and the localized words for employee and visitor, compared
            // exactly and case-sensitively; any other text, including an empty column, yields
            // Employee.
            PersonType type;
            type = PersonType.Employee;
            if (columnText.Equals("0"))
            {
                type = PersonType.Employee;
            }
            if (columnText.Equals("1"))
            {
                type = PersonType.Visitor;
            }
            if (columnText.Equals(LanguageManager["Employee"]))
            {
                type = PersonType.Employee;
            }
            if (columnText.Equals(LanguageManager["Visitor"]))
            {
                type = PersonType.Visitor;
            }
            return type;
        }
        /// <summary>
        /// Obtiene el tipo del estado de la persona 
        /// </summary>
        /// <param name="columnText">Texto del estado de la persona</param>
        /// <returns>Estado de la persona</returns>
        private PersonStatus GetPersonStatusByColumn(string columnText)
        {
            // Accepts "0" or "1" and the localized words for active and inactive, compared exactly
            // and case-sensitively; any other text yields Active.
            PersonStatus status;
            status = PersonStatus.Active;
            if (columnText.Equals("0"))
            {
                status = PersonStatus.Active;
            }
            if (columnText.Equals("1"))
            {
                status = PersonStatus.Inactive;
            }
            if (columnText.Equals(LanguageManager["Active"]))
            {
                status = PersonStatus.Active;
            }
            if (columnText.Equals(LanguageManager["Inactive"]))
            {
                status = PersonStatus.Inactive;
            }
            return status;
        }
        /// <summary>
        /// Convertir el argumento de string a la estructura de la fecha
        /// </summary>
        /// <param name="columnText">Texto de la fecha</param>
        /// <returns>Estructura de la fecha convertida</returns>
        private DateTime GetPersonDateByColumn(string columnText)
        {
            DateTime nullableDateTime;
            nullableDateTime = DateTime.Now;
            bool result;
            // TryParse sets its output to DateTime.MinValue when the text cannot be parsed, so the
            // Now assigned above is never returned and empty or invalid columns give MinValue,
            // which the import loop checks for.
            result = DateTime.TryParse(columnText, out nullableDateTime);
            return nullableDateTime;
        }
        /// <summary>
        /// Obtiene el número de la persona en base al número y al tipo de persona
        /// </summary>
        /// <param name="numberProperty">Número de la persona</param>
        /// <param name="type">Tipo de la persona</param>
        /// <returns>String con el número de la persona generado o el original</returns>
        private string GetPersonNumber(string numberProperty, PersonType type)
        {
            // A number given in the file is kept unchanged, even if it already exists; the import
            // loop handles that case as a duplicate.
            if (!string.IsNullOrEmpty(numberProperty))
            {
                return numberProperty;
            }
            ICountersService countersService;
            countersService = ServiceLocator.Current.GetService<ICountersService>();
            if (type == PersonType.Employee)
            {
                // Employee numbers are "NE" plus the next employee counter value, and the counter
                // is asked again until the result is not already used in the current system; for
                // example, if NE5 exists and the counter then gives 6, the number is NE6.
                numberProperty = "NE" + countersService.GetNextEmployeeNumber().ToString();
                while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, numberProperty))
                {
                    numberProperty = "NE" + countersService.GetNextEmployeeNumber().ToString();
                }
            }
            if (type == PersonType.Visitor)
            {
                // Visitor numbers follow the same rule with the "NV" prefix and the visitor
                // counter; for a type that is neither, the empty input is returned unchanged.
                numberProperty = "NV" + countersService.GetNextVisitorNumber().ToString();
                while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, numberProperty))
                {
                    numberProperty = "NV" + countersService.GetNextVisitorNumber().ToString();
                }
            }
            return numberProperty;
        }
    }
}
