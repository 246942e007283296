/*
 * Reads, stores and deletes the CLIQ secure-information string of one system through three stored
 * procedures keyed by the system id. Each call opens its own connection from DatabaseManager and
 * disposes it before returning. Any failure is rethrown as a DatabaseManagerBaseException with a
 * localized message, and the original exception is kept as the inner exception. No state is kept
 * between calls, so they can run in any order.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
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
    /// Transceiver responsible for receiving data from the database for the CLIQ secure information of a system.
    /// </summary>
    public class CLIQSecInfoTransceiver : TransceiverBase, ICLIQSecInfoTransceiver
    {
        public CLIQSecInfoTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns null when the system has no CLIQ secure information.
        /// </summary>
        public string GetCLIQSecInfoBySystem(int idSystem)
        {
            string result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseRows queryResult = databaseConnection.CreateCommand(StoredProcedureNames.CLIQSecInfo.GetCLIQSecInfoBySystem)
                        .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem).ExecuteQuery();

                    // When the procedure returns no row, result stays null. Otherwise only the
                    // first column is read as a string.
                    if (queryResult.CountRows() > 0)
                    {
                        result = queryResult.GetString(0);
                    }

                    // Closes the row set before the using block disposes the connection that
                    // produced it.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every failure on this path, including one from reading or closing the rows, is
                // reported with the load message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCLIQAPIData, ex);
            }
        }

        public void CreateCLIQSecInfo(int idSystem, string cliqSecureInformation)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // The affected-row count from Execute is not used here, so a call that writes
                    // nothing still returns normally.
                    databaseConnection.CreateCommand(StoredProcedureNames.CLIQSecInfo.CreateCLIQSecInfo)
                        .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem)
                        .AddParameter("cliqSecInfo", DatabaseParameterFieldType.String, cliqSecureInformation).Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCLIQAPIData, ex);
            }
        }

        public void DeleteCLIQSecInfoBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    databaseConnection.CreateCommand(StoredProcedureNames.CLIQSecInfo.DeleteCLIQSecInfoBySystem)
                        .AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem).Execute();
                }
            }
            catch (Exception ex)
            {
                // Delete failures are reported with the same save message as CreateCLIQSecInfo.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCLIQAPIData, ex);
            }
        }
    }

    // @endcond
}
