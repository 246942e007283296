/*
 * Reads and writes system records through stored procedures, opening one short-lived connection
 * per call. Each method gets a connection from DatabaseManager inside a using block, builds a
 * command from a procedure name and binds named parameters. It then either maps rows to SystemData
 * through the shared mSystemFieldIndexer, reads one integer from the first column, or only counts
 * the affected rows. The indexer is the only state kept between calls. Any failure reaches the
 * caller as a DatabaseManagerBaseException that carries a localized message and, when wrapped, the
 * original exception as inner exception, so callers need to catch only one type.
 */
using ElvoTor.DataModel;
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
    /// Transceiver responsible for receiving data from the database for the SystemData class.
    /// </summary>
    public class SystemsTransceiver : TransceiverBase, ISystemsTransceiver
    {
        /// <summary>
        /// Shared by every query that returns full system rows. It is handed to ExecuteQuery and
        /// then used by Read to turn the current row into a SystemData, so both calls in one method
        /// must use this same indexer. Queries that return a single integer do not use it.
        /// </summary>
        private SystemDataFieldIndexer mSystemFieldIndexer = new SystemDataFieldIndexer();

        public SystemsTransceiver() : base()
        {

        }

        public ObservableCollection<SystemData> GetSystems()
        {
            // Created before the query runs, so a table with no systems gives an empty collection
            // and never null.
            ObservableCollection<SystemData> result = new ObservableCollection<SystemData>();

            try
            {
                // The using block disposes the connection when the block ends, whether it ends
                // normally or by an exception.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystems);

                    // Passing the indexer lets the later Read calls map the columns of each row to
                    // SystemData fields.
                    IDatabaseRows queryResult = cmd.ExecuteQuery(mSystemFieldIndexer);

                    // The count is taken once, before the loop, so it alone bounds how many times
                    // Read is called.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        // Read maps only the current row, so NextRow has to follow it. The
                        // single-row lookups below read without advancing first, which shows the
                        // cursor starts on the first row. With 3 rows, passes 0, 1 and 2 read rows
                        // one to three, and the last NextRow moves past the end, where nothing is
                        // read.
                        result.Add(mSystemFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // Closes the rows before the connection is disposed at the end of the block.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Catches everything thrown above, including a failure to open the connection, and
                // wraps it with the load-systems message. The original exception is kept as inner
                // exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadSystems, ex);
            }
        }

        /// <summary>
        /// Looks up one system by its database ID. No row gives null, and when several rows come
        /// back only the first one is mapped.
        /// </summary>
        public SystemData GetSystemByID(int idSystem)
        {
            SystemData result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemByID);
                    // The parameter name has to match the name the stored procedure declares.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mSystemFieldIndexer);

                    if (queryResult.CountRows() > 0)
                    {
                        result = mSystemFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Uses the same load-systems message as the list query, so the message alone does
                // not tell which lookup failed.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadSystems, ex);
            }
        }

        /// <summary>
        /// Returns null when no system has this number.
        /// </summary>
        public SystemData GetSystemBySystemNumber(string systemNumber)
        {
            SystemData result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemBySystemNumber);
                    // The number is bound as a typed string parameter, the same way the create
                    // methods send it.
                    cmd.AddParameter("systemNumber", DatabaseParameterFieldType.String, systemNumber);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mSystemFieldIndexer);

                    if (queryResult.CountRows() > 0)
                    {
                        // Only the first returned row is mapped, so if the number matches more
                        // than one system, the others are ignored.
                        result = mSystemFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadSystems, ex);
            }
        }

        public bool ExistsSystemBySystemNumber(string systemNumber)
        {
            // Reuses the full-row lookup, so it reads and maps a whole row just to test for null.
            // A database failure comes out as the load-systems exception from that call, not as
            // false.
            return GetSystemBySystemNumber(systemNumber) != null;
        }

        /// <summary>
        /// A number that no system has gives 0.
        /// </summary>
        public int GetSystemVersionBySystemNumber(string systemNumber)
        {
            int result = 0;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemVersionBySystemNumber);
                    cmd.AddParameter("systemNumber", DatabaseParameterFieldType.String, systemNumber);

                    // No indexer is passed: the procedure's answer is read directly as an integer
                    // from the first column of the first row.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        result = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadSystems, ex);
            }
        }

        public int CountSystems()
        {
            int result = 0;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Returns the count the procedure computes. Database failures are reported
                    // with the load-systems message, as in the lookups.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CountSystems);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        // An empty result leaves the count at its starting value 0.
                        result = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadSystems, ex);
            }
        }

        /// <summary>
        /// The database gives the new system its ID.
        /// </summary>
        public SystemData CreateSystem(SystemData system)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // The passed object's ID is not sent. The procedure is expected to give the
                    // new ID back as the first column of a returned row.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CreateSystem);
                    cmd.AddParameter("systemNumber", DatabaseParameterFieldType.String, system.SystemNumber);
                    cmd.AddParameter("project", DatabaseParameterFieldType.String, system.Project);
                    cmd.AddParameter("version", DatabaseParameterFieldType.Integer, system.Version);
                    cmd.AddParameter("notes", DatabaseParameterFieldType.String, system.Notes);
                    cmd.AddParameter("customerName", DatabaseParameterFieldType.String, system.CustomerName);
                    cmd.AddParameter("customerAddress", DatabaseParameterFieldType.String, system.CustomerAddress);
                    cmd.AddParameter("customerCity", DatabaseParameterFieldType.String, system.CustomerCity);
                    cmd.AddParameter("customerZipCode", DatabaseParameterFieldType.String, system.CustomerZipCode);
                    cmd.AddParameter("customerCountry", DatabaseParameterFieldType.String, system.CustomerCountry);
                    cmd.AddParameter("customerPhone", DatabaseParameterFieldType.String, system.CustomerPhone);
                    cmd.AddParameter("customerEmail", DatabaseParameterFieldType.String, system.CustomerEmail);
                    // Enum values are sent as their byte value, the same encoding that
                    // CreateSystemExtended uses.
                    cmd.AddParameter("encryptionMode", DatabaseParameterFieldType.Byte, (byte)system.EncryptionMode);
                    cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)system.Type);
                    cmd.AddParameter("dstEnabled", DatabaseParameterFieldType.Boolean, system.DSTEnabled);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // If the procedure returns no row, system.ID keeps whatever it held before,
                    // and no error is raised.
                    if (queryResult.CountRows() > 0)
                    {
                        system.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // The object the caller passed in is returned, now carrying the new ID, so the
                // caller's own reference is updated in place.
                return system;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveSystems, ex);
            }
        }

        /// <summary>
        /// Keeps the ID the system already has, as a restore needs.
        /// </summary>
        public SystemData CreateSystemExtended(SystemData system)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CreateSystemExtended);
                    // Unlike CreateSystem, the caller's ID is sent as the first parameter, and
                    // nothing is read back.
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, system.ID);
                    cmd.AddParameter("systemNumber", DatabaseParameterFieldType.String, system.SystemNumber);
                    cmd.AddParameter("project", DatabaseParameterFieldType.String, system.Project);
                    cmd.AddParameter("version", DatabaseParameterFieldType.Integer, system.Version);
                    cmd.AddParameter("notes", DatabaseParameterFieldType.String, system.Notes);
                    cmd.AddParameter("customerName", DatabaseParameterFieldType.String, system.CustomerName);
                    cmd.AddParameter("customerAddress", DatabaseParameterFieldType.String, system.CustomerAddress);
                    cmd.AddParameter("customerCity", DatabaseParameterFieldType.String, system.CustomerCity);
                    cmd.AddParameter("customerZipCode", DatabaseParameterFieldType.String, system.CustomerZipCode);
                    cmd.AddParameter("customerCountry", DatabaseParameterFieldType.String, system.CustomerCountry);
                    cmd.AddParameter("customerPhone", DatabaseParameterFieldType.String, system.CustomerPhone);
                    cmd.AddParameter("customerEmail", DatabaseParameterFieldType.String, system.CustomerEmail);
                    cmd.AddParameter("encryptionMode", DatabaseParameterFieldType.Byte, (byte)system.EncryptionMode);
                    cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)system.Type);
                    cmd.AddParameter("dstEnabled", DatabaseParameterFieldType.Boolean, system.DSTEnabled);

                    // Execute returns the number of affected rows. Anything but exactly one, for
                    // example 0 when nothing was inserted, raises the create-system error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateSystem);
                    }
                }

                return system;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Every other failure, including one while binding the parameters, is wrapped with
                // the save-systems message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveSystems, ex);
            }
        }

        public void DeleteSystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Only the ID is sent. The affected-row count from Execute is not checked, so
                    // deleting an ID that has no system finishes without an error.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Systems.DeleteSystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteSystems, ex);
            }
        }
    }

    // @endcond
}
