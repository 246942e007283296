/*
 * Moves hand-in records between the data model and the database through stored procedures: one
 * create, a single-row lookup by system and ID, a per-system listing and a per-system delete.
 * Every method opens its own connection inside a using block, so no connection or command outlives
 * a call. Reads pass the shared field indexer to ExecuteQuery and then let the same indexer turn
 * the current row into a HandIn. Any failure surfaces as a DatabaseManagerBaseException that
 * carries a culture-based message, with the original exception kept as the inner exception.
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
    /// Transceiver responsible for receiving data from the database for the HandIn class.
    /// </summary>
    public class HandInsTransceiver : TransceiverBase, IHandInsTransceiver
    {
        /// <summary>
        /// Shared by both read methods: it is handed to ExecuteQuery and then reads the current row
        /// of that same result, so a query and its reads must use this same instance.
        /// </summary>
        private HandInFieldIndexer mHandInFieldIndexer = new HandInFieldIndexer();

        public HandInsTransceiver() : base()
        {

        }

        /// <summary>
        /// Writes the caller's ID as well as its system, hand-out, text and creation time, so the
        /// ID is never generated here and the object is not changed.
        /// </summary>
        public void CreateHandIn(HandIn handIn)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandIns.CreateHandIn);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, handIn.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, handIn.ID);
                    cmd.AddParameter("idHandOut", DatabaseParameterFieldType.Integer, handIn.IDHandOut);
                    cmd.AddParameter("handInText", DatabaseParameterFieldType.String, handIn.HandInText);
                    cmd.AddParameter("creationDateTime", DatabaseParameterFieldType.DateTime, handIn.CreationDateTime);

                    int numRows = cmd.Execute();
                    // Exactly one affected row counts as success; zero or several rows raise the
                    // create-specific message instead of being accepted silently.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateHandIn);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Lets the row-count exception pass unchanged, so the general catch below does not
                // wrap it a second time under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a connection or command error, gets the save message
                // with the cause kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveHandIns, ex);
            }
        }

        /// <summary>
        /// Returns null when the system holds no hand-in with this ID.
        /// </summary>
        public HandIn GetHandInByID(int idSystem, int id)
        {
            HandIn result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandIns.GetHandInByID);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, id);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mHandInFieldIndexer);

                    // Only the current first row is read; if the procedure returns several rows,
                    // the rest are ignored.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mHandInFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadHandIns, ex);
            }
        }

        public ObservableCollection<HandIn> GetHandInsBySystem(int idSystem)
        {
            // Created before the query, so a system with no hand-ins yields an empty collection,
            // never null.
            ObservableCollection<HandIn> result = new ObservableCollection<HandIn>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandIns.GetHandInsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mHandInFieldIndexer);

                    int numRows = queryResult.CountRows();
                    // Reads the current row and then advances, once per counted row; with three
                    // rows this gives Read, NextRow three times, and the final NextRow moves past
                    // the last row without a read.
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mHandInFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadHandIns, ex);
            }
        }

        public void DeleteHandInsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.HandIns.DeleteHandInsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected-row count is ignored, so deleting from a system that has no
                    // hand-ins is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteHandIns, ex);
            }
        }
    }

    // @endcond
}
