/*
 * Loads, creates, updates and bulk-deletes the key groups of a system through stored procedures,
 * with one disposable connection per call. Create and update fill their commands through
 * addKeyGroupParameters and accept exactly one affected row, throwing their own message for any
 * other count. The load maps each row with the shared KeyGroupFieldIndexer into an observable
 * collection. Failures reach the caller as DatabaseManagerBaseException, either as thrown by a
 * row-count check or wrapping the original exception with a load, save or delete message.
 */
using ElvoTor.CLIQApi.Types;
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
    /// Transceiver responsible for receiving data from the database for the KeyGroup class.
    /// </summary>
    public class KeyGroupsTransceiver : TransceiverBase, IKeyGroupsTransceiver
    {
        /// <summary>
        /// This one indexer is passed to ExecuteQuery as the column mapping and then reads each row
        /// into a KeyGroup.
        /// </summary>
        private KeyGroupFieldIndexer mKeyGroupFieldIndexer = new KeyGroupFieldIndexer();

        public KeyGroupsTransceiver() : base()
        {

        }

        public ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem)
        {
            // Created before the try, so a system with no key groups yields an empty collection
            // rather than null.
            ObservableCollection<KeyGroup> result = new ObservableCollection<KeyGroup>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mKeyGroupFieldIndexer);

                    // The row count is read once. Each pass maps the current row and then
                    // advances, so 4 rows give four Read and four NextRow calls.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mKeyGroupFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure during the load, including one already of type
                // DatabaseManagerBaseException, is wrapped in the load message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadKeyGroups, ex);
            }
        }

        /// <summary>
        /// Returns the same KeyGroup it was given, with no field read back from the database.
        /// </summary>
        public KeyGroup CreateKeyGroup(KeyGroup keyGroup)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyGroups.CreateKeyGroup);
                    addKeyGroupParameters(cmd, keyGroup);

                    int numRows = cmd.Execute();
                    // Only exactly one inserted row counts as success; 0 or 2 fail with the create
                    // message.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateKeyGroup);
                    }
                }

                return keyGroup;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the row-count exception so the create message survives instead of being
                // wrapped as a save error. It must stay above the general catch.
                throw ex;
            }
            catch (Exception ex)
            {
                // Everything else is wrapped with the save message, keeping the cause as inner
                // exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveKeyGroups, ex);
            }
        }

        public void UpdateKeyGroup(KeyGroup keyGroup)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyGroups.UpdateKeyGroup);
                    addKeyGroupParameters(cmd, keyGroup);

                    int numRows = cmd.Execute();
                    // Fails with the update message when no row matched or when more than one
                    // changed.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateKeyGroup);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Lets the update-specific exception through unchanged.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveKeyGroups, ex);
            }
        }

        public void DeleteKeyGroupsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.KeyGroups.DeleteKeyGroupsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The count of removed rows is ignored, so an empty system is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteKeyGroups, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addKeyGroupParameters(IDatabaseCommand cmd, KeyGroup keyGroup)
        {
            // Name is the only parameter passed with a size from DataModelSizes.KeyGroups.
            // IDExternal and Notes are strings sent without one.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, keyGroup.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, keyGroup.ID);
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, keyGroup.IDExternal);
            cmd.AddParameter("idKeyLine", DatabaseParameterFieldType.Integer, keyGroup.IDKeyLine);
            cmd.AddParameter("groupPosition", DatabaseParameterFieldType.Integer, keyGroup.GroupPosition);
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.KeyGroups.Name, keyGroup.Name);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, keyGroup.Notes);
            // Status and CLIQFCode go as byte values, BRISANIAGroup and CLIQGroup as integers, and
            // GroupSIDWrong as a boolean.
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)keyGroup.Status);
            cmd.AddParameter("cliqfCode", DatabaseParameterFieldType.Byte, (byte)keyGroup.CLIQFCode);
            cmd.AddParameter("brisaniaGroup", DatabaseParameterFieldType.Integer, keyGroup.BRISANIAGroup);
            cmd.AddParameter("cliqGroup", DatabaseParameterFieldType.Integer, keyGroup.CLIQGroup);
            cmd.AddParameter("groupSIDWrong", DatabaseParameterFieldType.Boolean, keyGroup.GroupSIDWrong);
            cmd.AddParameter("electronicKeyQty", DatabaseParameterFieldType.Integer, keyGroup.ElectronicKeyQty);
        }
        #endregion
    }

    // @endcond
}
