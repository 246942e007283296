/*
 * Loads, creates, updates and deletes the mechanical keys of a system through stored procedures,
 * with one connection per call disposed when the call ends. Create and update share
 * addMechanicalKeyParameters, so both procedures get the same fourteen parameters, and both fail
 * unless exactly one row is affected. The load maps rows with the shared
 * MechanicalKeyFieldIndexer. HasMechanicalKeysInPossessionByPerson instead runs a count procedure
 * without an indexer and reduces its first column to a yes/no answer. Errors reach the caller as
 * DatabaseManagerBaseException, wrapping the original exception unless it came from a row-count
 * check.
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
    /// Transceiver responsible for receiving data from the database for the MechanicalKey class.
    /// </summary>
    public class MechanicalKeysTransceiver : TransceiverBase, IMechanicalKeysTransceiver
    {
        /// <summary>
        /// This one indexer serves the collection load, as the column mapping for ExecuteQuery and
        /// as the reader of each row. The count query does not use it.
        /// </summary>
        private MechanicalKeyFieldIndexer mMechanicalKeyFieldIndexer = new MechanicalKeyFieldIndexer();

        public MechanicalKeysTransceiver() : base()
        {

        }

        public ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem)
        {
            // Created before the try, so a system with no mechanical keys yields an empty
            // collection rather than null.
            ObservableCollection<MechanicalKey> result = new ObservableCollection<MechanicalKey>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.GetMechanicalKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mMechanicalKeyFieldIndexer);

                    // The count is read once. Each pass maps the current row and then advances, so
                    // 2 rows give Read, NextRow, Read, NextRow.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mMechanicalKeyFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every load failure is wrapped in the load message with the cause kept inside.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadMechanicalKeys, ex);
            }
        }

        /// <summary>
        /// Returns the same instance it was given, with no field read back from the database.
        /// </summary>
        public MechanicalKey CreateMechanicalKey(MechanicalKey mechanicalKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.CreateMechanicalKey);
                    addMechanicalKeyParameters(cmd, mechanicalKey);

                    int numRows = cmd.Execute();
                    // Only exactly one inserted row is success; any other count fails with the
                    // create message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateMechanicalKey);
                    }
                }

                return mechanicalKey;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the row-count exception so the create message is kept instead of
                // becoming a save error. It must stay above the general catch.
                throw ex;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped with the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveMechanicalKeys, ex);
            }
        }

        public void UpdateMechanicalKey(MechanicalKey mechanicalKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.UpdateMechanicalKey);
                    addMechanicalKeyParameters(cmd, mechanicalKey);

                    int numRows = cmd.Execute();
                    // Zero rows, for example when the key is not stored, or more than one both
                    // fail with the update message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateMechanicalKey);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // The update-specific exception passes through unchanged.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveMechanicalKeys, ex);
            }
        }

        /// <summary>
        /// Only the key's IDSystem and ID are sent, and the row count is not checked afterwards.
        /// </summary>
        public void DeleteMechanicalKey(MechanicalKey mechanicalKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.DeleteMechanicalKey);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, mechanicalKey.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, mechanicalKey.ID);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteMechanicalKeys, ex);
            }
        }

        /// <summary>
        /// Removes every mechanical key of the system in one call; an empty system is not an error.
        /// </summary>
        public void DeleteMechanicalKeysBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.DeleteMechanicalKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteMechanicalKeys, ex);
            }
        }

        /// <summary>
        /// Counts the mechanical keys the person holds.
        /// </summary>
        public bool HasMechanicalKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // Stays 0 when the count query returns no row, so that case answers false.
            int result = 0;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // The system ID is added before the person ID, the reverse of the method's
                    // argument order.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.MechanicalKeys.CountMechanicalKeysByPerson);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, idPerson);

                    // No field indexer is passed here, because the result is a bare count read by
                    // column position.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        // Reads column 0 of the current row, which holds the count the procedure
                        // returns.
                        result = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // Any count above zero gives true: 2 gives true, while 0 or a missing row gives
                // false.
                return result > 0;
            }
            catch (Exception ex)
            {
                // Failures are wrapped in the same load message the collection load uses.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadMechanicalKeys, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addMechanicalKeyParameters(IDatabaseCommand cmd, MechanicalKey mechanicalKey)
        {
            // Name, Marking, AltMarking and Notes carry sizes from DataModelSizes.MechanicalKeys.
            // IDExternal and StatusChangedNotes are strings sent without one.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, mechanicalKey.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, mechanicalKey.ID);
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, mechanicalKey.IDExternal);
            cmd.AddParameter("idKeyLine", DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyLine);
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, mechanicalKey.Name);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Marking, mechanicalKey.Marking);
            cmd.AddParameter("altMarking", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.AltMarking, mechanicalKey.AltMarking);
            cmd.AddParameter("idKeyHolder", DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyHolder);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Notes, mechanicalKey.Notes);
            // CreationMode and Status go as byte values. IDKeyHolder, IDHandOut and IDHandIn are
            // sent as integers.
            cmd.AddParameter("creationMode", DatabaseParameterFieldType.Byte, (byte)mechanicalKey.CreationMode);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)mechanicalKey.Status);
            cmd.AddParameter("idHandOut", DatabaseParameterFieldType.Integer, mechanicalKey.IDHandOut);
            cmd.AddParameter("idHandIn", DatabaseParameterFieldType.Integer, mechanicalKey.IDHandIn);
            cmd.AddParameter("statusChangedNotes", DatabaseParameterFieldType.String, mechanicalKey.StatusChangedNotes);
        }
        #endregion
    }

    // @endcond
}
