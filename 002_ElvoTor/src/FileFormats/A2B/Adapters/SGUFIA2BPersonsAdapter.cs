/*
 * Turns the imported person records of one source system into Person entities and creates each one
 * through the persons transceiver. Save walks the record list (PersonBySystem when it has entries,
 * otherwise Persons) and resolves each entry to a full record by person ID. It then filters out
 * unusable records, gives each person a number that is unique within the run, and maps status,
 * contact, address and date fields. When a record offers several phones, emails or addresses, it
 * asks the user through a dialog and can reuse that choice for later records. Each created person
 * is stored in the shared lookup keyed by its old ID, written to the business log and counted in
 * the context.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Adapters;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Migration;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Migrate;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.Views.Migration;
using System;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Adapter for the persons section; it keeps no state of its own and reads everything through
    /// the context passed to the base class.
    /// </summary>
    public class SGUFIA2BPersonsAdapter : SGUFIA2BAdapterBase
    {
        
        #region Constructors ========================================================================================

        public SGUFIA2BPersonsAdapter(SGUFIAdapterContext pContext) : base (pContext)
        {

        }

        #endregion

        #region Public methods ======================================================================================

        /// <summary>
        /// Runs the whole person migration in one pass. The choices made with apply-for-all, the
        /// next ID and the number registry live in locals, so they last only for one call.
        /// </summary>
        public void Save()
        {
            // PersonBySystem drives the loop when it has entries, because it links a system to a
            // person ID. When it is empty, the raw Persons list is iterated directly.
            int count = AdapterContext.ImportedData.PersonBySystem.Count;
            if (count == 0) count = AdapterContext.ImportedData.Persons.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, count, 0);

            ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

            // None means no remembered choice yet. The first dialog answered with apply-for-all
            // replaces it, and every later person then uses that field without being asked.
            MigratePhoneType migratePhoneType = MigratePhoneType.None;
            MigrateEmailType migrateEmailType = MigrateEmailType.None;
            MigrateAddressType migrateAddressType = MigrateAddressType.None;

            // New persons are numbered from 2 upward. The counter only moves after a successful
            // create, so skipped records do not use up an ID.
            int id = 2;

            // Registry of person numbers already handed out in this call, keyed by the upper-case
            // number so the check ignores case.
            Dictionary<string, int> dictionaryNumber = new Dictionary<string, int>();

            for (int i = 0; i < count; i++)
            {
                // Checked at the top of each record so a user cancel takes effect between persons.
                // The bar is moved to i+1 before any skip, so skipped records still advance it.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, count, i + 1);

                SGUFISectionPersons_1_4 dataSource = new SGUFISectionPersons_1_4();

                // Both branches end with a linear search of Persons by IDPerson. The choice only
                // decides which list supplies the ID, and a missing match returns null.
                if (AdapterContext.ImportedData.PersonBySystem.Count != 0)
                {
                    int fileSystemID = AdapterContext.ImportedData.PersonBySystem[i].IDSystem;
                    int systemID = AdapterContext.ImportedData.PersonBySystem[i].IDPerson;
                    dataSource = GetDataSource(systemID);
                }
                else
                {
                    int fileSystemID = AdapterContext.ImportedData.Persons[i].IDSystem;
                    int systemID = AdapterContext.ImportedData.Persons[i].IDPerson;
                    dataSource = GetDataSource(systemID);
                }

                // A link whose person ID has no record in Persons is skipped without recording an
                // issue.
                if (dataSource == null) continue;

                // DictionaryOldIDPersons is filled after every create, so a source ID seen a
                // second time is only written to the console and skipped. The first record with
                // that ID is the one that is kept.
                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.ContainsKey(dataSource.IDPerson))
                {
                    System.Console.WriteLine("Id: " + i + " existe repetido " + dataSource.IDPerson);
                    continue;
                }

                // Skipped silently only when both name parts are exactly empty strings; names made
                // only of whitespace still go through.
                if (dataSource.Name == "" && dataSource.Surnames == "") continue;

                // Every person starts as an Employee with the context's system ID and the next ID.
                // Text fields go through GetString together with their size constants from
                // DataModelSizes.
                Person person = new Person
                {
                    IDSystem = AdapterContext.IDSystem,
                    ID = id,
                    Type = PersonType.Employee,
                    Title = dataSource.FormOfAddress,
                    FirstName = GetString(dataSource.Name, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.FirstName),
                    LastName = GetString(dataSource.Surnames, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.LastName),
                    Suffix = GetString(dataSource.PostName, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Suffix),
                    Number = GetString(dataSource.EmployeeNumber, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Number)
                };
                if (dataSource.Visitor) person.Type = PersonType.Visitor;


                // A blank number is replaced by the key prefix plus the next value from the
                // employee or visitor counter. For example, if the employee counter returns 57,
                // the number becomes "157".
                if (person.Number.Trim() == "")
                {
                    ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
                    if (person.Type == PersonType.Employee) person.Number = GetEmployeeNumberKey() + countersService.GetNextEmployeeNumber();
                    if (person.Type == PersonType.Visitor) person.Number = GetEmployeeNumberKey() + countersService.GetNextVisitorNumber();
                }

                // Adds a suffix until the number is free in this run. For example, "A1" is
                // registered first. A later "a1" matches in upper case and becomes "a1_1", which
                // is free and is registered. A third "A1" tries "A1_1", finds it taken and settles
                // on "A1_2".
                bool correct = true;
                int increment = 1;
                string originalNumber = person.Number;

                while (correct)
                {
                    int count2;
                    // The count stored in the registry is updated on a hit but never read back;
                    // only whether the key exists decides the loop.
                    bool found = dictionaryNumber.TryGetValue(person.Number.ToUpperInvariant(),out count2);

                    if (found)
                    {
                        dictionaryNumber[person.Number.ToUpperInvariant()]++;
                        person.Number = originalNumber + "_" + increment;
                        increment++;
                    }
                    else
                    {
                        dictionaryNumber.Add(person.Number.ToUpperInvariant(),1);
                        correct = false;
                    }
                }

                // Source state 3 maps to None, which rejects the record. It is reported as a
                // wrong-value issue under the ID it would have received, and that ID then goes to
                // the next person.
                person.Status = GetStatus(dataSource.State);
                if (person.Status == PersonStatus.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.Person, "_", "" + person.ID, FileFormatsImportIssueReason.WrongValue, LanguageManager["Status"], LanguageManager["NONE"]);
                    continue;
                }
                else
                {
                    // The dialog is used only when at least two of the seven phone fields are
                    // filled. With zero or one, GetFirstPhone takes the only one, or empty.
                    if (ExistsAnyPhone(dataSource))
                    {
                        if (migratePhoneType == MigratePhoneType.None)
                        {
                            MigrationSelectedPersonPhoneParameter parameter = ShowMigrationSelectPersonPhoneParameter(new MigrationSelectPersonPhoneParameter(GetPersonCompleteName(person), person.Number, dataSource.OrganizationPhone, dataSource.WorkPhone, dataSource.WorkPhone2, dataSource.Mobile, dataSource.ParticularPhone, dataSource.Extension, dataSource.SystemPhone));
                            // A null result means the dialog stored no selection. The save task is
                            // then force-cancelled and checked for cancellation right away.
                            if (parameter == null)
                            {
                                LogManager.LogTechnical("UIControl result cancelled.");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }
                            // The chosen phone type picks one source field. Apply-for-all also
                            // stores the type, so later records take that same field even when it
                            // is empty for them.
                            person.Phone = GetPersonPhone(dataSource, parameter.SelectedPhone);
                            if (parameter.ApplyForAll) migratePhoneType = parameter.SelectedPhone;
                        }
                        else person.Phone = GetPersonPhone(dataSource, migratePhoneType);
                    }
                    else person.Phone = GetFirstPhone(dataSource);

                    // Same pattern as phones, over three email fields. The dialog appears only
                    // when two or more are filled.
                    if (ExistsAnyEmail(dataSource))
                    {
                        if (migrateEmailType == MigrateEmailType.None)
                        {
                            MigrationSelectedPersonEmailParameter parameter = ShowMigrationSelectPersonEmailParameter(new MigrationSelectPersonEmailParameter(GetPersonCompleteName(person), person.Number, dataSource.ElectronicAddress, dataSource.ElectronicAddress2, dataSource.ElectronicAddress3));
                            if (parameter == null)
                            {
                                LogManager.LogTechnical("UIControl result cancelled.");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }
                            person.Email = GetPersonEmail(dataSource, parameter.SelectedEmail);
                            if (parameter.ApplyForAll) migrateEmailType = parameter.SelectedEmail;
                        }
                        else person.Email = GetPersonEmail(dataSource, migrateEmailType);
                    }
                    else person.Email = GetFirstEmail(dataSource);

                    // Unlike phones and email, an address dialog appears whenever any work or
                    // particular field is filled, even if only one of the two sets has data.
                    if (ExistsAnyAddress(dataSource))
                    {
                        if (migrateAddressType == MigrateAddressType.None)
                        {
                            MigrationSelectedPersonAddressParameter parameter = ShowMigrationSelectPersonAddressParameter(new MigrationSelectPersonAddressParameter(GetPersonCompleteName(person), person.Number, dataSource.WorkStreet, dataSource.WorkCity, dataSource.WorkPostalAddress, dataSource.WorkState, dataSource.WorkCountry, dataSource.ParticularStreet, dataSource.ParticularCity, dataSource.ParticularPostalAddress, dataSource.ParticularState, dataSource.ParticularCountry));
                            if (parameter == null)
                            {
                                LogManager.LogTechnical("UIControl result cancelled.");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }
                            // All five address parts are read with the same selected type, so a
                            // person never mixes work and particular lines.
                            person.AddressStreet = GetAddressStreet(dataSource, parameter.SelectedAddress);
                            person.AddressCity = GetAddressCity(dataSource, parameter.SelectedAddress);
                            person.AddressZipCode = GetAddressZipCode(dataSource, parameter.SelectedAddress);
                            person.AddressState = GetAddressState(dataSource, parameter.SelectedAddress);
                            person.AddressCountry = GetAddressCountry(dataSource, parameter.SelectedAddress);
                            if (parameter.ApplyForAll) migrateAddressType = parameter.SelectedAddress;
                        }
                        else
                        {
                            person.AddressStreet = GetAddressStreet(dataSource, migrateAddressType);
                            person.AddressCity = GetAddressCity(dataSource, migrateAddressType);
                            person.AddressZipCode = GetAddressZipCode(dataSource, migrateAddressType);
                            person.AddressState = GetAddressState(dataSource, migrateAddressType);
                            person.AddressCountry = GetAddressCountry(dataSource, migrateAddressType);
                        }
                    }
                    else person = GetFirstAddress(dataSource, person);

                    // Fields without a choice are copied directly. Notes, creation date and photo
                    // are not passed through GetString.
                    person.WorkFax = GetString(dataSource.WorkFax, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.WorkFax);
                    person.Organization = GetString(dataSource.Organization, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Organization);
                    person.WorkPlace = GetString(dataSource.WorkPlace, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.WorkPlace);
                    person.Department = GetString(dataSource.Department, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Department);
                    person.Profession = GetString(dataSource.Profession, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Profession);
                    person.Office = GetString(dataSource.Office, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Office);
                    person.Notes = dataSource.Notes;
                    person.CreationDateTime = dataSource.CreationDate;

                    // Only the dates that belong to the person's type are set, and the others are
                    // cleared to null. Employees get FinishDate as their valid-until date;
                    // visitors get their in and out times.
                    if (person.Type == PersonType.Employee)
                    {
                        person.EmployeeValidDateTime = dataSource.FinishDate;
                        person.VisitorInDateTime = null;
                        person.VisitorOutDateTime = null;
                    }

                    if (person.Type == PersonType.Visitor)
                    {
                        person.EmployeeValidDateTime = null;
                        person.VisitorInDateTime = dataSource.InDateTime;
                        person.VisitorOutDateTime = dataSource.OutDateTime;

                    }

                    person.Photo = dataSource.Photo;

                    {
                        // The person is created before it is added to the lookup. If CreatePerson
                        // throws, the old ID is not recorded and the counters are left unchanged.
                        IPersonsTransceiver transceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                        transceiver.CreatePerson(person);
                    }

                    // Later adapters can map the source person ID to the created Person through
                    // this lookup. It also acts as the duplicate check above.
                    AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.Add(dataSource.IDPerson, person);

                    id++;
                    AdapterContext.ImportedPersons++;

                    // The business log entry carries a custom identity from the employee or
                    // visitor generator, matching the person's type.
                    if (person.Type == PersonType.Employee)
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, GetPersonCompleteName(person), LogBusinessEntityType.Employee, new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(person))));
                    }

                    if (person.Type == PersonType.Visitor)
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, GetPersonCompleteName(person), LogBusinessEntityType.Visitor, new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(person))));
                    }

                    // Counts the person as imported in the issue summary, along with
                    // ImportedPersons above.
                    AdapterContext.Issues.ImportedCount++;
                }
            }

        }

        #endregion

        #region Private methods =====================================================================================

        /// <summary>
        /// Returns the first record in Persons whose IDPerson matches, or null if there is none.
        /// The cost is linear per call, so the full Save loop is quadratic in the number of
        /// records.
        /// </summary>
        private SGUFISectionPersons_1_4 GetDataSource(int pIDPerson)
        {
            int count = AdapterContext.ImportedData.Persons.Count;
            for (int i = 0; i < count; i++)
            {
                SGUFISectionPersons_1_4 data = AdapterContext.ImportedData.Persons[i];
                if (data.IDPerson == pIDPerson) return data;
            }
            return null;
        }


        /// <summary>
        /// Maps source state codes: 1 is Active, 2 is Inactive and 3 is None, which makes Save skip
        /// the record. Any other value, such as 0 or 7, falls back to Active.
        /// </summary>
        private PersonStatus GetStatus(int pStatus)
        {
            switch (pStatus)
            {
                case 1: return PersonStatus.Active;
                case 2: return PersonStatus.Inactive;
                case 3: return PersonStatus.None;
            }
            return PersonStatus.Active;
        }

        /// <summary>
        /// Counts the filled phone fields, ignoring whitespace, and returns true only for two or
        /// more. For example, a record with just a mobile returns false, so Save takes that mobile
        /// without asking.
        /// </summary>
        private bool ExistsAnyPhone(SGUFISectionPersons_1_4 pData)
        {
            int result = 0;
            if (pData.OrganizationPhone.Trim() != "") result++;
            if (pData.WorkPhone.Trim() != "") result++;
            if (pData.WorkPhone2.Trim() != "") result++;
            if (pData.Mobile.Trim() != "") result++;
            if (pData.ParticularPhone.Trim() != "") result++;
            // Counts ExtPhone, while the phone dialog in Save is given the Extension property.
            if (pData.ExtPhone.Trim() != "") result++;
            if (pData.SystemPhone.Trim() != "") result++;
            return result > 1;
        }

        /// <summary>
        /// Treats each address set as filled if any one of its five parts is non-blank. It returns
        /// true when at least one set is filled, not only when both are.
        /// </summary>
        private bool ExistsAnyAddress(SGUFISectionPersons_1_4 pData)
        {
            int result = 0;

            bool workAddrees = false;
            if (pData.WorkStreet.Trim() != "") workAddrees = true;
            if (pData.WorkCity.Trim() != "") workAddrees = true;
            if (pData.WorkPostalAddress.Trim() != "") workAddrees = true;
            if (pData.WorkState.Trim() != "") workAddrees = true;
            if (pData.WorkCountry.Trim() != "") workAddrees = true;

            if (workAddrees) result++;

            bool particularAddress = false;
            if (pData.ParticularStreet.Trim() != "") particularAddress = true;
            if (pData.ParticularCity.Trim() != "") particularAddress = true;
            if (pData.ParticularPostalAddress.Trim() != "") particularAddress = true;
            if (pData.ParticularState.Trim() != "") particularAddress = true;
            if (pData.ParticularCountry.Trim() != "") particularAddress = true;

            if (particularAddress) result++;

            return result > 0;
        }

        /// <summary>
        /// Returns true only when two or more of the three email fields are non-blank, which is
        /// when Save shows the dialog.
        /// </summary>
        private bool ExistsAnyEmail(SGUFISectionPersons_1_4 pData)
        {
            int result = 0;
            if (pData.ElectronicAddress.Trim() != "") result++;
            if (pData.ElectronicAddress2.Trim() != "") result++;
            if (pData.ElectronicAddress3.Trim() != "") result++;
            return result > 1;
        }

        /// <summary>
        /// The request parameter must be added before the modal dialog opens so the view can read
        /// it. After the dialog closes, the selected parameter exists only if the view stored one;
        /// otherwise the result is null.
        /// </summary>
        private MigrationSelectedPersonPhoneParameter ShowMigrationSelectPersonPhoneParameter(MigrationSelectPersonPhoneParameter pParameter)
        {
            ParameterManager.AddParameter(pParameter);
            ViewManager.ShowViewDialog<ViewMigrationSelectPhone>(LanguageClassKeys.ViewMigration.ViewSelections);

            if (ParameterManager.ExistsParameter<MigrationSelectedPersonPhoneParameter>()) return ParameterManager.GetParameter<MigrationSelectedPersonPhoneParameter>();

            return null;
        }

        /// <summary>
        /// Same request, show and collect sequence as the phone dialog, using the email view and
        /// parameter types.
        /// </summary>
        private MigrationSelectedPersonEmailParameter ShowMigrationSelectPersonEmailParameter(MigrationSelectPersonEmailParameter pParameter)
        {
            {
                ParameterManager.AddParameter(pParameter);
                ViewManager.ShowViewDialog<ViewMigrationSelectEmail>(LanguageClassKeys.ViewMigration.ViewSelections);

                if (ParameterManager.ExistsParameter<MigrationSelectedPersonEmailParameter>()) return ParameterManager.GetParameter<MigrationSelectedPersonEmailParameter>();

                return null;
            }
        }

        /// <summary>
        /// Same request, show and collect sequence for the address selection. The request carries
        /// all ten work and particular fields.
        /// </summary>
        private MigrationSelectedPersonAddressParameter ShowMigrationSelectPersonAddressParameter(MigrationSelectPersonAddressParameter pParameter)
        {
            ParameterManager.AddParameter(pParameter);
            ViewManager.ShowViewDialog<ViewMigrationSelectAddress>(LanguageClassKeys.ViewMigration.ViewSelections);

            if (ParameterManager.ExistsParameter<MigrationSelectedPersonAddressParameter>()) return ParameterManager.GetParameter<MigrationSelectedPersonAddressParameter>();

            return null;
        }

        /// <summary>
        /// Maps the phone type to its source field and applies the shared phone size. None or any
        /// unmapped type gives an empty string.
        /// </summary>
        private string GetPersonPhone(SGUFISectionPersons_1_4 pData, MigratePhoneType pPhone)
        {
            switch (pPhone)
            {
                case MigratePhoneType.Organization: return GetString(pData.OrganizationPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.Work: return GetString(pData.WorkPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.Work2: return GetString(pData.WorkPhone2, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.Mobile: return GetString(pData.Mobile, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.Particular: return GetString(pData.ParticularPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.Extension: return GetString(pData.ExtPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
                case MigratePhoneType.System: return GetString(pData.SystemPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            }
            return "";
        }

        /// <summary>
        /// Maps Email1 to Email3 onto the three electronic address fields, using the email size.
        /// Any other value gives an empty string.
        /// </summary>
        private string GetPersonEmail(SGUFISectionPersons_1_4 pData, MigrateEmailType pEmail)
        {
            switch (pEmail)
            {
                case MigrateEmailType.Email1: return GetString(pData.ElectronicAddress, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
                case MigrateEmailType.Email2: return GetString(pData.ElectronicAddress2, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
                case MigrateEmailType.Email3: return GetString(pData.ElectronicAddress3, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
            }
            return "";
        }

        /// <summary>
        /// This method and the four below share one shape: Work and Particular pick the matching
        /// source field, and any other type gives an empty string. Calling all five with the same
        /// type keeps one address set together.
        /// </summary>
        private string GetAddressStreet(SGUFISectionPersons_1_4 pData, MigrateAddressType pAddress)
        {

            switch (pAddress)
            {
                case MigrateAddressType.Work: return GetString(pData.WorkStreet, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressStreet);
                case MigrateAddressType.Particular: return GetString(pData.ParticularStreet, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressStreet);
            }

            return "";
        }

        private string GetAddressCity(SGUFISectionPersons_1_4 pData, MigrateAddressType pAddress)
        {
            switch (pAddress)
            {
                case MigrateAddressType.Work: return GetString(pData.WorkCity, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCity);
                case MigrateAddressType.Particular: return GetString(pData.ParticularCity, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCity);
            }

            return "";
        }

        private string GetAddressZipCode(SGUFISectionPersons_1_4 pData, MigrateAddressType pAddress)
        {
            switch (pAddress)
            {
                case MigrateAddressType.Work: return GetString(pData.WorkPostalAddress, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressZipCode);
                case MigrateAddressType.Particular: return GetString(pData.ParticularPostalAddress, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressZipCode);
            }

            return "";
        }

        private string GetAddressState(SGUFISectionPersons_1_4 pData, MigrateAddressType pAddress)
        {
            switch (pAddress)
            {
                case MigrateAddressType.Work: return GetString(pData.WorkState, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressState);
                case MigrateAddressType.Particular: return GetString(pData.ParticularState, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressState);
            }

            return "";
        }

        private string GetAddressCountry(SGUFISectionPersons_1_4 pData, MigrateAddressType pAddress)
        {
            switch (pAddress)
            {
                case MigrateAddressType.Work: return GetString(pData.WorkCountry, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCountry);
                case MigrateAddressType.Particular: return GetString(pData.ParticularCountry, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.AddressCountry);
            }

            return "";
        }

        /// <summary>
        /// Returns the first non-blank phone in a fixed order: organization, work, work 2, mobile,
        /// particular, extension, system. Save calls it only when at most one phone is filled.
        /// </summary>
        private string GetFirstPhone(SGUFISectionPersons_1_4 pData)
        {
            if (pData.OrganizationPhone.Trim() != "") return GetString(pData.OrganizationPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.WorkPhone.Trim() != "") return GetString(pData.WorkPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.WorkPhone2.Trim() != "") return GetString(pData.WorkPhone2, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.Mobile.Trim() != "") return GetString(pData.Mobile, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.ParticularPhone.Trim() != "") return GetString(pData.ParticularPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.ExtPhone.Trim() != "") return GetString(pData.ExtPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);
            if (pData.SystemPhone.Trim() != "") return GetString(pData.SystemPhone, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Phone);

            return "";
        }

        /// <summary>
        /// Returns the first non-blank of the three email fields in order, or empty. Save calls it
        /// only when at most one is filled.
        /// </summary>
        private string GetFirstEmail(SGUFISectionPersons_1_4 pData)
        {
            if (pData.ElectronicAddress.Trim() != "") return GetString(pData.ElectronicAddress, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
            if (pData.ElectronicAddress2.Trim() != "") return GetString(pData.ElectronicAddress2, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
            if (pData.ElectronicAddress3.Trim() != "") return GetString(pData.ElectronicAddress3, ElvoTor.DataModel.Sizes.DataModelSizes.Persons.Email);
            return "";
        }

        /// <summary>
        /// Chooses one address set by comparing two counters, then fills all five address parts of
        /// the given person from it. The same instance is returned, and Save assigns it back.
        /// </summary>
        private Person GetFirstAddress(SGUFISectionPersons_1_4 pData, Person pPerson)
        {

            int leftAddressCount = 0;
            if (pData.WorkStreet.Trim() != "") leftAddressCount++;
            if (pData.WorkCity.Trim() != "") leftAddressCount++;
            if (pData.WorkPostalAddress.Trim() != "") leftAddressCount++;
            if (pData.WorkState.Trim() != "") leftAddressCount++;
            if (pData.WorkCountry.Trim() != "") leftAddressCount++;

            int rightAddressCount = 0;
            if (pData.ParticularStreet.Trim() != "") leftAddressCount++;
            if (pData.ParticularCity.Trim() != "") leftAddressCount++;
            if (pData.ParticularPostalAddress.Trim() != "") leftAddressCount++;
            if (pData.ParticularState.Trim() != "") leftAddressCount++;
            if (pData.ParticularCountry.Trim() != "") leftAddressCount++;

            // When both counters are equal, including zero, the particular address set is used.
            if (leftAddressCount > rightAddressCount)
            {
                pPerson.AddressStreet = GetAddressStreet(pData, MigrateAddressType.Work);
                pPerson.AddressCity = GetAddressCity(pData, MigrateAddressType.Work);
                pPerson.AddressZipCode = GetAddressZipCode(pData, MigrateAddressType.Work);
                pPerson.AddressState = GetAddressState(pData, MigrateAddressType.Work);
                pPerson.AddressCountry = GetAddressCountry(pData, MigrateAddressType.Work);
            }
            else
            {
                pPerson.AddressStreet = GetAddressStreet(pData, MigrateAddressType.Particular);
                pPerson.AddressCity = GetAddressCity(pData, MigrateAddressType.Particular);
                pPerson.AddressZipCode = GetAddressZipCode(pData, MigrateAddressType.Particular);
                pPerson.AddressState = GetAddressState(pData, MigrateAddressType.Particular);
                pPerson.AddressCountry = GetAddressCountry(pData, MigrateAddressType.Particular);
            }


            return pPerson;
        }

        /// <summary>
        /// Constant prefix placed in front of generated employee and visitor numbers in Save.
        /// </summary>
        private string GetEmployeeNumberKey()
        {
            return "1";
        }


        /// <summary>
        /// Builds the display name through a new PersonUtils each call. The name is used in the
        /// dialogs and in the business log entries.
        /// </summary>
        private string GetPersonCompleteName(Person pData)
        {

            PersonUtils personUtils = new PersonUtils();
            return personUtils.GetPersonCompleteName(pData);
        }
        #endregion
    }
}
