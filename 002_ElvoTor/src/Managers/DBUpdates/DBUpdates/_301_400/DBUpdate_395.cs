/*
 * Splits the shared users and persons tables into separate copies for each system, renumbering
 * their IDs and rewriting the columns that refer to them. Execute first loads all users and
 * persons rows into memory, then empties users, persons and sessions, so the in-memory copies are
 * what the rebuild works from. For each serial in systems, it re-inserts the users that the
 * system's dspPersons rows name in doorAccessSetting, plus every loaded person. It numbers both
 * from 1 and records maps from old to new IDs. Those maps then rewrite doorAccessSetting, ID,
 * secondaryID and personID in that system's persons, dspPersons and acmPins rows, and counters and
 * maps restart for the next system.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    [DBUpdateInformation(395, "Convert system unrelated persons and users to system related")]
    public class DBUpdate_395 : DBUpdateBase
    {
        public DBUpdate_395()
            : base()
        {
        }

        /// <summary>
        /// Runs the whole conversion on one connection. Result sets are read by taking CountRows,
        /// reading the current row, then calling NextRow, so the count bounds every reading loop.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Get users
            IDatabaseQuery selectQuery = connection.CreateQuery(@"SELECT * FROM `users`");
            // The same indexer is passed to ExecuteQuery and then used by Read to turn the current
            // row into a User.
            UserFieldIndexer userFieldIndexer = new UserFieldIndexer();
            IDatabaseRows userRows = selectQuery.ExecuteQuery(userFieldIndexer);
            int rowCountUsers = userRows.CountRows();
            // Keyed by the old user ID. Dictionary.Add throws on a repeated ID, which would stop
            // the update.
            Dictionary<int, User> userDict = new Dictionary<int, User>();
            for (int i = 0; i < rowCountUsers; i++)
            {
                User user = userFieldIndexer.Read(userRows);
                userDict.Add(user.ID, user);

                userRows.NextRow();
            }
            userRows.Close();

            // Get persons
            IDatabaseQuery selectQuery1 = connection.CreateQuery(@"SELECT * FROM `persons`");
            PersonFieldIndexer personFieldIndexer = new PersonFieldIndexer();
            IDatabaseRows personRows = selectQuery1.ExecuteQuery(personFieldIndexer);
            int rowCountPersons = personRows.CountRows();
            // Keyed by old person ID; a repeated ID throws here, just as for users.
            Dictionary<int, Person> personDspDict = new Dictionary<int, Person>();
            // Despite its name, this is a list that keeps the rows in read order. That order alone
            // fixes the new person IDs assigned later.
            List<Person> personDict = new List<Person>();
            for (int i = 0; i < rowCountPersons; i++)
            {
                Person person = personFieldIndexer.ReadOld(personRows);
                personDspDict.Add(person.ID, person);
                personDict.Add(person);
                
                personRows.NextRow();
            }
            personRows.Close();

            // Drop/Delete whole tables
            int deleteUser = connection.CreateQuery(@"DELETE FROM `users`").Execute();
            int deletePerson = connection.CreateQuery(@"DELETE FROM `persons`").Execute();
            int deleteSession = connection.CreateQuery(@"DELETE FROM `sessions`").Execute();

            // Get systems
            IDatabaseRows systemIDsRows = connection.CreateQuery(@"SELECT `serial` FROM `systems`").ExecuteQuery();
            int rowCountSystemIDs = systemIDsRows.CountRows();
            List<int> systems = new List<int>();
            for (int i = 0; i < rowCountSystemIDs; i++)
            {
                int serial = systemIDsRows.GetInteger(0);
                systems.Add(serial);

                systemIDsRows.NextRow();
            }
            systemIDsRows.Close();

            // Go through systems
            rowCountSystemIDs = systems.Count;
            for (int systemIndexer = 0; systemIndexer < rowCountSystemIDs; systemIndexer++)
            {
                // Get used users
                int systemSerial = systems[systemIndexer];
                // The user IDs that this system's dspPersons rows reference, without repeats and
                // in ascending order. The ordering decides which new user ID each old value
                // receives.
                IDatabaseRows usersInSystemIDRows = connection.CreateQuery(@"SELECT DISTINCT `doorAccessSetting` FROM `dspPersons` WHERE `system_serial` = " + systemSerial.ToString() + " ORDER BY `doorAccessSetting`").ExecuteQuery();
                int rowCountUserIDs = usersInSystemIDRows.CountRows();
                List<int> systemsUsersList = new List<int>();
                for (int i = 0; i < rowCountUserIDs; i++)
                {
                    int userID = usersInSystemIDRows.GetInteger(0);
                    systemsUsersList.Add(userID);

                    usersInSystemIDRows.NextRow();
                }
                usersInSystemIDRows.Close();

                // Get user datas
                int lastUser = 0;
                // Maps old user IDs to the per-system user IDs. It is rebuilt for every system, so
                // new IDs start at 1 in each one.
                Dictionary<int, int> updatedUserIDDict = new Dictionary<int, int>();
                rowCountUserIDs = systemsUsersList.Count;
                // lastUser rises for every distinct value, whether or not a user exists, so the
                // new ID is the value's position plus one. For example, with distinct values 3, 7
                // and 9, where 7 has no user: 3 becomes 1 and is inserted, 7 becomes 2 with no
                // users row, and 9 becomes 3 and is inserted.
                for (int i = 0; i < rowCountUserIDs; i++)
                {
                    User user;
                    if (userDict.TryGetValue(systemsUsersList[i], out user))
                    {
                        lastUser++;

                        // Copies the stored user under its new per-system ID and the current
                        // system_serial. Name, role, status, notes, language and ID_employee are
                        // taken as read.
                        IDatabaseQuery addUserQuery = connection.CreateQuery("INSERT INTO `users` (`ID`, `name`, `role`, `status`, `notes`, `language`, `system_personIDDsp`, `ID_employee`, `system_serial`) VALUES (@id, @name, @role, @status, @notes, @language, @system_personIDDsp, @ID_employee, @system_serial)")
                            .AddParameter("@name", DatabaseParameterFieldType.String, user.Name)
                            .AddParameter("@role", DatabaseParameterFieldType.Byte, user.Role)
                            .AddParameter("@status", DatabaseParameterFieldType.Byte, user.Status)
                            .AddParameter("@notes", DatabaseParameterFieldType.String, user.Notes)
                            .AddParameter("@language", DatabaseParameterFieldType.String, user.Language)
                            .AddParameter("@ID_employee", DatabaseParameterFieldType.Integer, user.IDEmployee)
                            .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                            .AddParameter("@id", DatabaseParameterFieldType.Integer, lastUser);
                        addUserQuery.Execute();
                    }
                    else
                    {
                        lastUser++;
                    }
                    // Every distinct value gets an entry, including values with no matching user.
                    // DISTINCT keeps the keys unique, so Add never meets a duplicate here.
                    updatedUserIDDict.Add(systemsUsersList[i], lastUser);
                }

                // Fix user to person dict ID
                IDatabaseRows allUsers = connection.CreateQuery("SELECT * FROM `users` WHERE `ID` >= " + (lastUser + 1).ToString() + " AND `system_serial` = " + systemSerial.ToString()).ExecuteQuery();

                rowCountUserIDs = systemsUsersList.Count;
                // Rewrites doorAccessSetting in this system's persons rows, one old value at a
                // time.
                for (int i = 0; i < rowCountUserIDs; i++)
                {
                    int userID = systemsUsersList[i];
                    // Every value in systemsUsersList was added to updatedUserIDDict above, so the
                    // lookup finds it.
                    bool update = updatedUserIDDict.TryGetValue(userID, out int newUserID);

                    IDatabaseQuery insertPersonQuery = connection.CreateQuery(@"UPDATE `persons` SET `doorAccessSetting` = @doorAccessSetting WHERE `system_serial` = @system_serial AND `doorAccessSetting` = @old_doorAccessSetting")
                        .AddParameter("@doorAccessSetting", DatabaseParameterFieldType.Integer, newUserID)
                        .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                        .AddParameter("@old_doorAccessSetting", DatabaseParameterFieldType.Integer, userID);
                    insertPersonQuery.Execute();
                }

                rowCountUserIDs = systemsUsersList.Count;
                // Applies the same old-to-new user mapping to this system's dspPersons rows.
                for (int i = 0; i < rowCountUserIDs; i++)
                {
                    int userID = systemsUsersList[i];
                    bool update = updatedUserIDDict.TryGetValue(userID, out int newUserID);

                    IDatabaseQuery updateDspPersonsQuery = connection.CreateQuery(@"UPDATE `dspPersons` SET `doorAccessSetting` = @doorAccessSetting WHERE `system_serial` = @system_serial AND `doorAccessSetting` = @old_doorAccessSetting")
                        .AddParameter("@doorAccessSetting", DatabaseParameterFieldType.Integer, newUserID)
                        .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                        .AddParameter("@old_doorAccessSetting", DatabaseParameterFieldType.Integer, userID);
                    updateDspPersonsQuery.Execute();
                }

                // Get related persons and dsp persons
                rowCountPersons = personDict.Count;
                // The person counter restarts at 1 for each system. Because personDict never
                // changes order, a given person gets the same new ID in every system.
                int lastPerson = 0;
                Dictionary<int, int> updatedIDsDict = new Dictionary<int, int>();
                // Every loaded person is copied into every system, not only persons that the
                // system's dspPersons rows refer to.
                for (int i = 0; i < rowCountPersons; i++)
                {
                    Person person = personDict[i];

                    lastPerson++;

                    IDatabaseQuery addPersonQuery = connection.CreateQuery(@"INSERT INTO `persons` (`ID`, `type`, `active`, `firstName`, `middleName`, `lastName`, `number`, `status`, `phone`, `workFax`, `email`, `organization`, `workPlace`, `profession`, `department`, `office`, `notes`, `creationDateTime`, `employeeValidDateTime`, `idUser`, `visitorInDateTime`, `visitorOutDateTime`, `addressStreet`, `addressCity`, `addressZipCode`, `addressState`, `addressCountry`, `system_serial`) VALUES (@id, @type, @active, @firstName, @middleName, @lastName, @number, @status, @phone, @workFax, @email, @organization, @workPlace, @profession, @department, @office, @notes, @creationDateTime, @employeeValidDateTime, @idUser, @visitorInDateTime, @visitorOutDateTime, @addressStreet, @addressCity, @addressZipCode, @addressState, @addressCountry, @system_serial)")
                        .AddParameter("@id", DatabaseParameterFieldType.Integer, lastPerson)
                        .AddParameter("@type", DatabaseParameterFieldType.Byte, person.Type)
                        .AddParameter("@active", DatabaseParameterFieldType.Byte, 0)
                        .AddParameter("@firstName", DatabaseParameterFieldType.String, person.FirstName)
                        .AddParameter("@middleName", DatabaseParameterFieldType.String, person.MiddleName)
                        .AddParameter("@lastName", DatabaseParameterFieldType.String, person.LastName)
                        .AddParameter("@number", DatabaseParameterFieldType.String, person.Number)
                        .AddParameter("@status", DatabaseParameterFieldType.Byte, person.Status)
                        .AddParameter("@phone", DatabaseParameterFieldType.String, person.Phone)
                        .AddParameter("@workFax", DatabaseParameterFieldType.String, person.WorkFax)
                        .AddParameter("@email", DatabaseParameterFieldType.String, person.Email)
                        .AddParameter("@organization", DatabaseParameterFieldType.String, person.Organization)
                        .AddParameter("@workPlace", DatabaseParameterFieldType.String, person.WorkPlace)
                        .AddParameter("@profession", DatabaseParameterFieldType.String, person.Profession)
                        .AddParameter("@department", DatabaseParameterFieldType.String, person.Department)
                        .AddParameter("@office", DatabaseParameterFieldType.String, person.Office)
                        .AddParameter("@notes", DatabaseParameterFieldType.String, person.Notes)
                        .AddParameter("@creationDateTime", DatabaseParameterFieldType.DateTime, person.CreationDateTime);
                    // A missing date is written as DateTime.MinValue instead of a null parameter.
                    // The two visitor dates below follow the same rule.
                    if (person.EmployeeValidDateTime.HasValue)
                    {
                        addPersonQuery.AddParameter("@employeeValidDateTime", DatabaseParameterFieldType.DateTime, person.EmployeeValidDateTime.Value);
                    }
                    else
                    {
                        addPersonQuery.AddParameter("@employeeValidDateTime", DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    }
                    // idUser is copied as read and is not passed through updatedUserIDDict.
                    addPersonQuery.AddParameter("@idUser", DatabaseParameterFieldType.Integer, person.IDUser);
                    if (person.VisitorInDateTime.HasValue)
                    {
                        addPersonQuery.AddParameter("@visitorInDateTime", DatabaseParameterFieldType.DateTime, person.VisitorInDateTime);
                    }
                    else
                    {
                        addPersonQuery.AddParameter("@visitorInDateTime", DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    }
                    if (person.VisitorOutDateTime.HasValue)
                    {
                        addPersonQuery.AddParameter("@visitorOutDateTime", DatabaseParameterFieldType.DateTime, person.VisitorOutDateTime);
                    }
                    else
                    {
                        addPersonQuery.AddParameter("@visitorOutDateTime", DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    }
                    addPersonQuery.AddParameter("@addressStreet", DatabaseParameterFieldType.String, person.AddressStreet)
                        .AddParameter("@addressCity", DatabaseParameterFieldType.String, person.AddressCity)
                        .AddParameter("@addressZipCode", DatabaseParameterFieldType.String, person.AddressZipCode)
                        .AddParameter("@addressState", DatabaseParameterFieldType.String, person.AddressState)
                        .AddParameter("@addressCountry", DatabaseParameterFieldType.String, person.AddressCountry)
                        .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                        .Execute();

                    // Records old person ID to new. With persons 5, 12 and 40 in list order, the
                    // map becomes 5→1, 12→2, 40→3.
                    updatedIDsDict.Add(person.ID, lastPerson);
                }

                // Reads the ID of each persons row now stored for this system and works out the
                // dspPersons ID it maps to.
                IDatabaseRows allEmployeesInSystemQuery = connection.CreateQuery(@"SELECT `ID` FROM `persons` WHERE `system_serial` = " + systemSerial.ToString())
                    .ExecuteQuery();
                {
                    int employeeRowCount = allEmployeesInSystemQuery.CountRows();
                    for (int i = 0; i < employeeRowCount; i++)
                    {
                        int id = allEmployeesInSystemQuery.GetInteger(0);

                        int newId = 0;
                        // updatedIDsDict is keyed by old person IDs, so a lookup hits only when a
                        // stored ID equals one of those keys.
                        bool exists = updatedIDsDict.TryGetValue(id, out int existingNewId);
                        if (exists)
                        {
                            newId = existingNewId;
                        }
                        else
                        {
                            // An ID not yet in the map gets the next number after the copied
                            // persons. With three persons, the first such ID becomes 4. It is then
                            // added to the map so the later steps reuse it.
                            lastPerson++;
                            newId = lastPerson;
                            updatedIDsDict.Add(id, newId);
                        }

                        // Moves dspPersons rows of this system from the looked-up ID to its mapped
                        // ID.
                        int updatePersonQuery = connection.CreateQuery(@"UPDATE `dspPersons` SET `ID` = " + newId.ToString() + " WHERE `ID` = " + id.ToString() + " AND `system_serial` = " + systemSerial.ToString())
                            .Execute();

                        allEmployeesInSystemQuery.NextRow();
                    }
                }
                allEmployeesInSystemQuery.Close();

                IDatabaseRows allwithoutEmployees = connection.CreateQuery(@"SELECT * FROM `dspPersons` WHERE `ID` >= " + (lastPerson + 1).ToString() + " AND `system_serial` = " + systemSerial.ToString())
                    .ExecuteQuery();

                // A second pass over all dspPersons IDs of this system maps each nonzero ID
                // through updatedIDsDict.
                IDatabaseRows allPersonsInSystemQuery = connection.CreateQuery(@"SELECT `ID` FROM `dspPersons` WHERE `system_serial` = " + systemSerial.ToString())
                    .ExecuteQuery();
                {
                    int dspEmployeeRowCount = allPersonsInSystemQuery.CountRows();
                    for (int i = 0; i < dspEmployeeRowCount; i++)
                    {
                        int id = allPersonsInSystemQuery.GetInteger(0);
                        // ID 0 is left as it is.
                        if (id != 0)
                        {
                            // When the ID is not in the map, TryGetValue leaves newId at 0, and
                            // that 0 is what gets written.
                            bool exists = updatedIDsDict.TryGetValue(id, out int newId);

                            // In MySQL, UPDATE IGNORE skips rows whose new value would break a
                            // unique key, leaving them unchanged instead of failing the statement.
                            connection.CreateQuery(@"UPDATE IGNORE `dspPersons` SET `ID` = @newID WHERE `system_serial` = @system_serial AND `ID` = @id")
                                .AddParameter("@newID", DatabaseParameterFieldType.Integer, newId)
                                .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                                .AddParameter("@id", DatabaseParameterFieldType.Integer, id)
                                .Execute();
                        }

                        allPersonsInSystemQuery.NextRow();
                    }
                }
                allPersonsInSystemQuery.Close();

                // Remaps secondaryID in this system's dspPersons rows with the same person map.
                IDatabaseRows allSecondaryIDsInSystemQuery = connection.CreateQuery(@"SELECT `secondaryID` FROM `dspPersons` WHERE `system_serial` = " + systemSerial.ToString())
                    .ExecuteQuery();
                {
                    int dspEmployeeRowCount = allSecondaryIDsInSystemQuery.CountRows();
                    for (int i = 0; i < dspEmployeeRowCount; i++)
                    {
                        int secondaryID = allSecondaryIDsInSystemQuery.GetInteger(0);
                        // A secondaryID of 0 is left as it is. Any other value missing from the
                        // map is written as 0.
                        if (secondaryID != 0)
                        {
                            bool exists = updatedIDsDict.TryGetValue(secondaryID, out int newPersonID);

                            connection.CreateQuery(@"UPDATE IGNORE `dspPersons` SET `secondaryID` = @personID WHERE `system_serial` = @system_serial AND `secondaryID` = @secondaryID")
                                .AddParameter("@personID", DatabaseParameterFieldType.Integer, newPersonID)
                                .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                                .AddParameter("@secondaryID", DatabaseParameterFieldType.Integer, secondaryID)
                                .Execute();
                        }

                        allSecondaryIDsInSystemQuery.NextRow();
                    }
                }
                allSecondaryIDsInSystemQuery.Close();

                // Remaps personID in this system's acmPins rows through the person map.
                IDatabaseRows pinPersonIDsInSystemQuery = connection.CreateQuery(@"SELECT `personID` FROM `acmPins` WHERE `system_serial` = " + systemSerial.ToString())
                    .ExecuteQuery();
                rowCountUserIDs = pinPersonIDsInSystemQuery.CountRows();
                for (int i = 0; i < rowCountUserIDs; i++)
                {
                    // Unlike the dspPersons passes, there is no zero check here. A personID of 0,
                    // or any ID missing from the map, is looked up and written as 0 unless the map
                    // holds it.
                    int personID = pinPersonIDsInSystemQuery.GetInteger(0);
                    bool exists = updatedIDsDict.TryGetValue(personID, out int newPersonID);

                    connection.CreateQuery(@"UPDATE IGNORE `acmPins` SET `personID` = @newPersonID WHERE `system_serial` = @system_serial AND `personID` = @oldPersonID")
                        .AddParameter("@newPersonID", DatabaseParameterFieldType.Integer, newPersonID)
                        .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                        .AddParameter("@oldPersonID", DatabaseParameterFieldType.Integer, personID)
                        .Execute();

                    pinPersonIDsInSystemQuery.NextRow();
                }
                pinPersonIDsInSystemQuery.Close();

                // Remaps doorAccessSetting in this system's acmPins rows with the user map built
                // from dspPersons.
                IDatabaseRows pinUserIDsInSystemQuery = connection.CreateQuery(@"SELECT DISTINCT `doorAccessSetting` FROM `acmPins` WHERE `system_serial` = " + systemSerial.ToString() + " ORDER BY `doorAccessSetting`")
                    .ExecuteQuery();
                {
                    int pinUserRowCount = pinUserIDsInSystemQuery.CountRows();
                    for (int i = 0; i < pinUserRowCount; i++)
                    {
                        int userID = pinUserIDsInSystemQuery.GetInteger(0);
                        // updatedUserIDDict holds only values found in dspPersons. An acmPins
                        // value missing from it gets newUserID 0, and that is what gets written.
                        bool update = updatedUserIDDict.TryGetValue(userID, out int newUserID);

                        connection.CreateQuery(@"UPDATE `acmPins` SET `doorAccessSetting` = @doorAccessSetting WHERE `system_serial` = @system_serial AND `doorAccessSetting` = @old_doorAccessSetting")
                            .AddParameter("@doorAccessSetting", DatabaseParameterFieldType.Integer, newUserID)
                            .AddParameter("@system_serial", DatabaseParameterFieldType.Integer, systemSerial)
                            .AddParameter("@old_doorAccessSetting", DatabaseParameterFieldType.Integer, userID)
                            .Execute();

                        pinUserIDsInSystemQuery.NextRow();
                    }
                }
                pinUserIDsInSystemQuery.Close();
            }
        }
    }
}
