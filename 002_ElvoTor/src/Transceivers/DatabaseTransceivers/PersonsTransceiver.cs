/*
 * Loads, creates, updates and deletes person rows through stored procedures, with each method
 * opening its own connection in a using block. Create and update share one private helper that
 * maps every Person property to a named parameter, so both send the same full column set. Create
 * and update also require exactly one affected row. Any other count throws a
 * DatabaseManagerBaseException that passes out unchanged. All other exceptions are wrapped in a
 * DatabaseManagerBaseException with a ManagerStrings message and the original as inner exception.
 * Reading uses a field indexer held by the instance to build one Person per result row.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Person class.
    /// </summary>
    public class PersonsTransceiver : TransceiverBase, IPersonsTransceiver
    {
        /// <summary>
        /// Created with the transceiver and reused by every GetPersonsBySystem call.
        /// </summary>
        private PersonFieldIndexer mPersonFieldIndexer = new PersonFieldIndexer();

        public PersonsTransceiver() : base()
        {

        }

        public ObservableCollection<Person> GetPersonsBySystem(int idSystem)
        {
            ObservableCollection<Person> result = new ObservableCollection<Person>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Persons.GetPersonsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mPersonFieldIndexer);

                    // The row count is taken once. Each pass reads the current row, then moves on
                    // with NextRow, so reading after the move would drop row 0. With 5 rows, rows
                    // 0 to 4 are read.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mPersonFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                // No persons in the system gives an empty collection, never null.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadPersons, ex);
            }
        }

        /// <summary>
        /// The person keeps the ID it comes with, which the system counters gave it.
        /// </summary>
        public Person CreatePerson(Person person)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Persons.CreatePerson);
                    addPersonParameters(cmd, person);

                    // Execute returns the affected row count here. Anything but 1 is treated as a
                    // failed insert: 0 rows and 2 rows both throw the CreatePerson message.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreatePerson);
                    }
                }

                // The same instance is returned, with nothing copied back from the database.
                return person;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SavePersons, ex);
            }
        }

        /// <summary>
        /// Sends the same full parameter set as CreatePerson, so every column the helper covers is
        /// written, not just changed ones.
        /// </summary>
        public void UpdatePerson(Person person)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Persons.UpdatePerson);
                    addPersonParameters(cmd, person);

                    int numRows = cmd.Execute();
                    // An update that matches no person, or more than one, yields a count other
                    // than 1 and throws the UpdatePerson message. For example, an unknown ID gives
                    // 0.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdatePerson);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SavePersons, ex);
            }
        }

        /// <summary>
        /// Removes all persons of a system in one call, without checking the affected count.
        /// </summary>
        public void DeletePersonsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Persons.DeletePersonsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeletePersons, ex);
            }
        }

        /// <summary>
        /// Deletes by the pair of system ID and person ID. Unlike update, a count of 0 raises
        /// nothing.
        /// </summary>
        public void DeletePersonByID(int idSystem, int idPerson)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Persons.DeletePerson);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, idPerson);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeletePersons, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addPersonParameters(IDatabaseCommand cmd, Person person)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, person.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, person.ID);
            cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, person.IDUser);
            // Type and Status are enums sent as their byte values.
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)person.Type);
            // Each string is sent with a length taken from DataModelSizes.Persons, one size per
            // column.
            cmd.AddParameter("title", DatabaseParameterFieldType.String, DataModelSizes.Persons.Title, person.Title);
            cmd.AddParameter("firstName", DatabaseParameterFieldType.String, DataModelSizes.Persons.FirstName, person.FirstName);
            cmd.AddParameter("middleName", DatabaseParameterFieldType.String, DataModelSizes.Persons.MiddleName, person.MiddleName);
            cmd.AddParameter("lastName", DatabaseParameterFieldType.String, DataModelSizes.Persons.LastName, person.LastName);
            cmd.AddParameter("suffix", DatabaseParameterFieldType.String, DataModelSizes.Persons.Suffix, person.Suffix);
            cmd.AddParameter("number", DatabaseParameterFieldType.String, DataModelSizes.Persons.Number, person.Number);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)person.Status);
            cmd.AddParameter("phone", DatabaseParameterFieldType.String, DataModelSizes.Persons.Phone, person.Phone);
            cmd.AddParameter("email", DatabaseParameterFieldType.String, DataModelSizes.Persons.Email, person.Email);
            cmd.AddParameter("workFax", DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkFax, person.WorkFax);
            cmd.AddParameter("organization", DatabaseParameterFieldType.String, DataModelSizes.Persons.Organization, person.Organization);
            cmd.AddParameter("workPlace", DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkPlace, person.WorkPlace);
            cmd.AddParameter("profession", DatabaseParameterFieldType.String, DataModelSizes.Persons.Profession, person.Profession);
            cmd.AddParameter("department", DatabaseParameterFieldType.String, DataModelSizes.Persons.Department, person.Department);
            cmd.AddParameter("office", DatabaseParameterFieldType.String, DataModelSizes.Persons.Office, person.Office);
            // keyMarking is the one string parameter here sent without a size from DataModelSizes.
            cmd.AddParameter("keyMarking", DatabaseParameterFieldType.String, person.KeyMarking);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, DataModelSizes.Persons.Notes, person.Notes);
            // The four timestamps are passed as DateTime parameters exactly as they are held on
            // the person.
            cmd.AddParameter("creationDateTime", DatabaseParameterFieldType.DateTime, person.CreationDateTime);
            cmd.AddParameter("employeeValidDateTime", DatabaseParameterFieldType.DateTime, person.EmployeeValidDateTime);
            cmd.AddParameter("visitorInDateTime", DatabaseParameterFieldType.DateTime, person.VisitorInDateTime);
            cmd.AddParameter("visitorOutDateTime", DatabaseParameterFieldType.DateTime, person.VisitorOutDateTime);
            cmd.AddParameter("addressStreet", DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressStreet, person.AddressStreet);
            cmd.AddParameter("addressZipCode", DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressZipCode, person.AddressZipCode);
            cmd.AddParameter("addressCity", DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCity, person.AddressCity);
            cmd.AddParameter("addressState", DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressState, person.AddressState);
            cmd.AddParameter("addressCountry", DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCountry, person.AddressCountry);
            // When the person has no Photo object, the null-conditional operator passes null
            // instead of throwing. Otherwise the image bytes go as a byte array.
            cmd.AddParameter("photo", DatabaseParameterFieldType.ByteArray, person.Photo?.Photo);
        }
        #endregion
    }

    // @endcond
}
