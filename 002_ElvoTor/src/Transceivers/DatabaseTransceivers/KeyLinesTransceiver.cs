/*
 * Loads, creates, updates and deletes the key lines of a system through stored procedures, opening
 * one connection per call and disposing it when the call ends. Create and update share
 * addKeyLineParameters, so both procedures receive the same twelve parameters, and both fail
 * unless exactly one row is affected. The load uses the shared KeyLineFieldIndexer both to run the
 * query and to turn each row into a KeyLine. Deletes remove one key line or all of a system
 * without checking the row count. Errors are thrown as DatabaseManagerBaseException, wrapping the
 * original unless it came from a row-count check.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the KeyLine class.
    /// </summary>
    public class KeyLinesTransceiver : TransceiverBase, IKeyLinesTransceiver
    {
        /// <summary>
        /// This one indexer supplies the column mapping to ExecuteQuery and reads every row back.
        /// </summary>
        private KeyLineFieldIndexer mKeyLineFieldIndexer = new KeyLineFieldIndexer();

        public KeyLinesTransceiver() : base()
        {

        }

        public ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem)
        {
            // Created before the try, so a system without key lines returns an empty collection,
            // never null.
            ObservableCollection<KeyLine> result = new ObservableCollection<KeyLine>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mKeyLineFieldIndexer);

                    // The count is fixed before the loop. Read takes the current row and NextRow
                    // moves on, so 3 rows are read in order with three NextRow calls.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mKeyLineFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every load failure is wrapped in the load message with the cause as inner
                // exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadKeyLines, ex);
            }
        }

        /// <summary>
        /// Returns the same KeyLine instance and refreshes nothing, so the ID sent is the one the
        /// caller set.
        /// </summary>
        public KeyLine CreateKeyLine(KeyLine keyLine)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.CreateKeyLine);
                    addKeyLineParameters(cmd, keyLine);

                    int numRows = cmd.Execute();
                    // Anything but one inserted row, such as 0, fails with the create message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateKeyLine);
                    }
                }

                return keyLine;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the row-count exception so its message is not replaced by the save
                // message. It must precede the general catch.
                throw ex;
            }
            catch (Exception ex)
            {
                // All other failures are wrapped with the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveKeyLines, ex);
            }
        }

        public void UpdateKeyLine(KeyLine keyLine)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.UpdateKeyLine);
                    addKeyLineParameters(cmd, keyLine);

                    int numRows = cmd.Execute();
                    // Zero rows, for instance when the key line is not stored, or more than one
                    // both fail with the update message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateKeyLine);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // The update-specific exception passes through unwrapped.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveKeyLines, ex);
            }
        }

        /// <summary>
        /// Only IDSystem and ID of the key line are sent to the delete procedure.
        /// </summary>
        public void DeleteKeyLine(KeyLine keyLine)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.DeleteKeyLine);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, keyLine.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, keyLine.ID);

                    // The row count is ignored, so deleting a missing key line raises nothing.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteKeyLines, ex);
            }
        }

        /// <summary>
        /// Removes all key lines of the system in one procedure call, again without checking how
        /// many rows went.
        /// </summary>
        public void DeleteKeyLinesBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.DeleteKeyLinesBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteKeyLines, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addKeyLineParameters(IDatabaseCommand cmd, KeyLine keyLine)
        {
            // Name, Marking, AltMarking and Notes are sent with their sizes from
            // DataModelSizes.KeyLines. IDExternal is a string sent without one.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, keyLine.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, keyLine.ID);
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, keyLine.IDExternal);
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Name, keyLine.Name);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Marking, keyLine.Marking);
            cmd.AddParameter("altMarking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.AltMarking, keyLine.AltMarking);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Notes, keyLine.Notes);
            // CreationMode and Status are sent as their byte values.
            cmd.AddParameter("creationMode", DatabaseParameterFieldType.Byte, (byte)keyLine.CreationMode);
            // MechanicalKeyQty and KeyGroupQty are sent as currently stored on the object and are
            // not recounted here.
            cmd.AddParameter("mechanicalKeyQty", DatabaseParameterFieldType.Integer, keyLine.MechanicalKeyQty);
            cmd.AddParameter("keyGroupQty", DatabaseParameterFieldType.Integer, keyLine.KeyGroupQty);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)keyLine.Status);
            cmd.AddParameter("linePosition", DatabaseParameterFieldType.Integer, keyLine.LinePosition);
        }
        #endregion
    }

    // @endcond
}
