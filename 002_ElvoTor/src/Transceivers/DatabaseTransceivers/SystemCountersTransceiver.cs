/*
 * Keeps the per-system counters row in the database through stored procedures: it reads, creates,
 * updates and deletes that row. Reads go through the shared field indexer, take at most one row
 * and return null when there is none. Create and update differ only in the stored procedure name
 * and the error text, so both call SaveSystemCounters, which sends every next-ID counter and
 * requires exactly one affected row. The public methods are virtual so that a subclass can replace
 * any of them, and every failure is raised as a DatabaseManagerBaseException.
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

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the SystemCounters class.
    /// </summary>
    public class SystemCountersTransceiver : TransceiverBase, ISystemCountersTransceiver
    {
        /// <summary>
        /// Passed to ExecuteQuery and then used to read the single counters row. It is shared
        /// across calls on this instance.
        /// </summary>
        private SystemCountersFieldIndexer mSystemCountersFieldIndexer = new SystemCountersFieldIndexer();

        public SystemCountersTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns null when the system has no counters row.
        /// </summary>
        public virtual SystemCounters GetSystemCountersBySystem(int idSystem)
        {
            // Stays null unless a row comes back.
            SystemCounters result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.GetSystemCountersBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mSystemCountersFieldIndexer);

                    // Only the first row is read. Any further rows are ignored, and NextRow is
                    // never called.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mSystemCountersFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every failure, including one while reading the row, is wrapped with the
                // load-counters message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCounters, ex);
            }
        }

        public virtual void CreateSystemCounters(SystemCounters systemCounters)
        {
            // If the row count is wrong, callers see ErrorTransceiver_CreateCounters rather than
            // the generic save message.
            SaveSystemCounters(StoredProcedureNames.SystemCounters.CreateSystemCounters, systemCounters, ManagerStrings.ErrorTransceiver_CreateCounters);
        }

        public virtual void UpdateSystemCounters(SystemCounters systemCounters)
        {
            // Same path as create, except for the procedure name and the update error text.
            SaveSystemCounters(StoredProcedureNames.SystemCounters.UpdateSystemCounters, systemCounters, ManagerStrings.ErrorTransceiver_UpdateCounters);
        }

        public virtual void DeleteSystemCountersBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // AddParameter returns the command, which lets the parameter and the execution
                    // be chained. The affected row count is discarded, so a system without
                    // counters deletes nothing and raises no error.
                    databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.DeleteSystemCountersBySystem)
                        .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem).Execute();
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
        private void SaveSystemCounters(string storedProcedureName, SystemCounters systemCounters, string errorMessage)
        {
            // errorMessage is used only when the row count is wrong. Every other failure gets
            // ErrorTransceiver_SaveCounters.
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(storedProcedureName);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, systemCounters.IDSystem);
            // All fifteen counters are written on both create and update, so an update replaces
            // every stored counter with the value held in systemCounters.
            cmd.AddParameter("nextIDCKey", DatabaseParameterFieldType.Integer, systemCounters.NextIDCKey);
            cmd.AddParameter("nextIDCylinder", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinder);
            cmd.AddParameter("nextIDCylinderGroup", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderGroup);
            cmd.AddParameter("nextIDCylinderFirmwareUpgradeSession", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderFirmwareUpgradeSession);
            cmd.AddParameter("nextCylinderAccessesIndex", DatabaseParameterFieldType.Integer, systemCounters.NextCylinderAccessesIndex);
            cmd.AddParameter("nextIDElectronicKey", DatabaseParameterFieldType.Integer, systemCounters.NextIDElectronicKey);
            cmd.AddParameter("nextIDHandIn", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandIn);
            cmd.AddParameter("nextIDHandOut", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandOut);
            cmd.AddParameter("nextIDJob", DatabaseParameterFieldType.Integer, systemCounters.NextIDJob);
            cmd.AddParameter("nextIDKeyLine", DatabaseParameterFieldType.Integer, systemCounters.NextIDKeyLine);
            cmd.AddParameter("nextIDMechanicalKey", DatabaseParameterFieldType.Integer, systemCounters.NextIDMechanicalKey);
            cmd.AddParameter("nextIDPerson", DatabaseParameterFieldType.Integer, systemCounters.NextIDPerson);
            cmd.AddParameter("nextIDRemotePD", DatabaseParameterFieldType.Integer, systemCounters.NextIDRemotePD);
            cmd.AddParameter("nextIDScheduleTemplate", DatabaseParameterFieldType.Integer, systemCounters.NextIDScheduleTemplate);
            cmd.AddParameter("nextIDUser", DatabaseParameterFieldType.Integer, systemCounters.NextIDUser);

                    // Execute returns the affected row count. A count of 1 passes, while 0 or 2
                    // both throw with errorMessage.
                    if (cmd.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(errorMessage);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrown without wrapping, so the message chosen by the calling create or update
                // method reaches the caller.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCounters, ex);
            }
        }
        #endregion
    }

    // @endcond
}
