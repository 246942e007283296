/*
 * Stores and reads key audit-trail entries, keyed by electronic key. Each entry records IDRemotePD
 * and has no cylinder side. Each call opens its own database connection and runs one stored
 * procedure. Create sends the entry and takes its ID from the first returned row. The two list
 * methods read rows through the shared field indexer, and the deletes remove a key's or a system's
 * entries without checking how many rows went. Failures are rethrown as
 * DatabaseManagerBaseException with the original error as inner exception.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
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
    /// Transceiver responsible for receiving data from the database for the KeyAuditTrailItem class.
    /// </summary>
    public class AuditTrailKeysTransceiver : TransceiverBase, IAuditTrailKeysTransceiver
    {
        /// <summary>
        /// Both list queries use this indexer to read rows; the create query reads its returned ID
        /// without it.
        /// </summary>
        private KeyAuditTrailItemFieldIndexer mAuditTrailFieldIndexer = new KeyAuditTrailItemFieldIndexer();

        public AuditTrailKeysTransceiver() : base()
        {

        }

        public KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailKeys.CreateAuditTrailItem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, item.IDSystem);
                    // The ID sent here is overwritten below if the procedure returns a row.
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, item.ID);
                    cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, item.IDCKey);
                    cmd.AddParameter("idElectronicKey", DatabaseParameterFieldType.Integer, item.IDElectronicKey);
                    cmd.AddParameter("idCylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
                    cmd.AddParameter("idRemotePD", DatabaseParameterFieldType.Integer, item.IDRemotePD);
                    cmd.AddParameter("dateTime", DatabaseParameterFieldType.DateTime, item.DateTime);
                    // The command and its result are sent as single bytes; unlike the cylinder
                    // trail, there is no side value.
                    cmd.AddParameter("command", DatabaseParameterFieldType.Byte, item.Command);
                    cmd.AddParameter("commandResult", DatabaseParameterFieldType.Byte, item.CommandResult);

                    // ExecuteQuery is used so the row holding the returned ID can be read.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // For example, if the procedure returns one row with 57 in column 0, item.ID
                    // becomes 57; with no row, the item keeps the ID it had.
                    if (queryResult.CountRows() > 0)
                    {
                        item.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // The same instance is returned, now holding the ID that was assigned.
                return item;
            }
            catch (Exception ex)
            {
                // Any error, from opening the connection to reading the ID, is reported as the
                // save error.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveAuditTrail, ex);
            }
        }

        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(int idSystem, int idElectronicKey)
        {
            ObservableCollection<KeyAuditTrailItem> result = new ObservableCollection<KeyAuditTrailItem>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailKeys.GetAuditTrailByKey);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // Entries are requested by system and electronic key ID; IDCKey plays no part
                    // in this lookup.
                    cmd.AddParameter("idElectronicKey", DatabaseParameterFieldType.Integer, idElectronicKey);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAuditTrailFieldIndexer);

                    // Rows are counted once, and each is read before NextRow moves on, so no rows
                    // give an empty collection.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAuditTrailFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // This is skipped when a read throws, but the using block still disposes the
                    // connection.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Rows read so far are discarded, and only the wrapped load error reaches the
                // caller.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadAuditTrail, ex);
            }
        }

        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailBySystem(int idSystem)
        {
            ObservableCollection<KeyAuditTrailItem> result = new ObservableCollection<KeyAuditTrailItem>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailKeys.GetAuditTrailBySystem);
                    // No key ID is sent, so the procedure gets nothing to narrow the result below
                    // the system.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAuditTrailFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAuditTrailFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadAuditTrail, ex);
            }
        }

        public void DeleteKeyAuditTrail(int idSystem, int idElectronicKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailKeys.DeleteKeyAuditTrail);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idElectronicKey", DatabaseParameterFieldType.Integer, idElectronicKey);

                    // The affected row count is ignored, so deleting for a key that has no entries
                    // is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAuditTrail, ex);
            }
        }

        public void DeleteAuditTrailBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailKeys.DeleteAuditTrailBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // This shares its error message with DeleteKeyAuditTrail, so the message alone
                // does not tell the two deletes apart.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAuditTrail, ex);
            }
        }
    }

    // @endcond
}
