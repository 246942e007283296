/*
 * Stores the next employee and visitor numbers as one database record that can be loaded, created,
 * updated and deleted, each call on its own connection. No key or system ID is passed to any
 * procedure, so the whole record is handled as a single unit. GetCounters reads only the first
 * returned row and yields null when none comes back. Create and update share one parameter builder
 * and both require exactly one affected row.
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
    /// Transceiver responsible for receiving data from the database for the Counters class.
    /// </summary>
    public class CountersTransceiver : TransceiverBase, ICountersTransceiver
    {
        /// <summary>
        /// Shared by GetCounters: passed to ExecuteQuery and then used to read the returned row.
        /// </summary>
        private CountersFieldIndexer mCountersFieldIndexer = new CountersFieldIndexer();

        public CountersTransceiver() : base()
        {

        }

        public void CreateCounters(Counters counters)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Counters.CreateCounters);
                    addCountersParameters(cmd, counters);

                    // Any count other than exactly one, for example 0 or 2, is reported as the
                    // create error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCounters);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCounters, ex);
            }
        }

        public void UpdateCounters(Counters counters)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Counters.UpdateCounters);
                    addCountersParameters(cmd, counters);

                    // A count of 0 or of more than 1 raises the update error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateCounters);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCounters, ex);
            }
        }

        /// <summary>
        /// Returns null when the counters row has not been created.
        /// </summary>
        public Counters GetCounters()
        {
            Counters result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Counters.GetCounters);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCountersFieldIndexer);

                    // Only the current first row is read, even if the procedure returns more; with
                    // no rows the result stays null.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mCountersFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCounters, ex);
            }
        }

        public void DeleteCounters()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Counters.DeleteCounters);

                    // The row count is not checked, so deleting when no counters exist is not an
                    // error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCounters, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCountersParameters(IDatabaseCommand cmd, Counters counters)
        {
            // No key parameter is sent, so which row create and update touch is decided entirely
            // by the procedures.
            cmd.AddParameter("nextEmployeeNumber", DatabaseParameterFieldType.Integer, counters.NextEmployeeNumber);
            cmd.AddParameter("nextVisitorNumber", DatabaseParameterFieldType.Integer, counters.NextVisitorNumber);
        }
        #endregion
    }

    // @endcond
}
