/*
 * Reads and writes a system's access records through stored procedures, opening one database
 * connection per call. Reads use the shared field indexer to turn each result row into an Accesses
 * object. Create and update share one parameter builder and require exactly one affected row,
 * while the deletes do not check the row count. Every failure reaches the caller as a
 * DatabaseManagerBaseException, with the lower-level error kept as its inner exception.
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
using ElvoTor.Types.Accesses;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Accesses class.
    /// </summary>
    public class AccessesTransceiver : TransceiverBase, IAccessesTransceiver
    {
        /// <summary>
        /// This indexer is passed to ExecuteQuery and then used to read each row, so one instance
        /// serves every query this transceiver runs.
        /// </summary>
        private AccessesFieldIndexer mAccessesFieldIndexer = new AccessesFieldIndexer();

        public AccessesTransceiver() : base()
        {

        }

        public ObservableCollection<Accesses> GetAccessesBySystem(int idSystem)
        {
            ObservableCollection<Accesses> result = new ObservableCollection<Accesses>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAccessesFieldIndexer);

                    // The row count is taken once, and each row is read before NextRow moves on,
                    // so the first row is included and an empty result gives an empty collection.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAccessesFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // This is skipped if a read throws, but the using block still disposes the
                    // connection.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one from opening the connection, is rethrown with the
                // load message and the original error as its inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadAccesses, ex);
            }
        }

        public Accesses CreateAccesses(Accesses accesses)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                    addAccessesParameters(cmd, accesses);

                    int numRows = cmd.Execute();
                    // Anything other than exactly one affected row, for example 0, is treated as a
                    // failed create.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateAccesses);
                    }
                }

                // The same object is returned unchanged; nothing is read back from the database.
                return accesses;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Errors raised inside this method pass through here, so they keep their create
                // message instead of being wrapped again by the general catch below.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveAccesses, ex);
            }
        }

        public void UpdateAccesses(Accesses accesses)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                    addAccessesParameters(cmd, accesses);

                    int numRows = cmd.Execute();
                    // Zero rows, as when no record matches the key, counts as a failed update just
                    // as more than one row does.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateAccesses);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // This passes the error through so the update message is not replaced by the save
                // message below.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveAccesses, ex);
            }
        }

        public void DeleteAccesses(Accesses accesses)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.DeleteAccesses);
                    // The record is identified by system, key type and key ID, the same three
                    // values addAccessesParameters sends first.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, accesses.IDSystem);
                    cmd.AddParameter("keyType", DatabaseParameterFieldType.Byte, (byte)accesses.ID.KeyType);
                    cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);

                    // The affected row count is ignored, so deleting a record that does not exist
                    // is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAccesses, ex);
            }
        }

        public void DeleteAccessesBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.DeleteAccessesBySystem);
                    // Only the system ID is sent, so the procedure gets no key to narrow the
                    // delete.
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAccesses, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addAccessesParameters(IDatabaseCommand cmd, Accesses accesses)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, accesses.IDSystem);
            cmd.AddParameter("keyType", DatabaseParameterFieldType.Byte, (byte)accesses.ID.KeyType);
            cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);
            cmd.AddParameter("firstIndex", DatabaseParameterFieldType.Integer, accesses.FirstIndex);
            // The access types are turned into a byte array before they are sent.
            cmd.AddParameter("accessesData", DatabaseParameterFieldType.ByteArray, accessTypesToBytes(accesses.AccessesData));
        }

        /// <summary>
        /// Each access type is stored as one byte.
        /// </summary>
        private static byte[] accessTypesToBytes(AccessType[] accessesData)
        {
            // The output has one byte per access type, in the same order: three entries give three
            // bytes, with entry i at byte i, and an empty array gives an empty one. A null array
            // throws here, and the caller's catch turns that into a save error.
            byte[] result = new byte[accessesData.Length];

            for (int i = 0; i < accessesData.Length; i++)
            {
                result[i] = (byte)accessesData[i];
            }

            return result;
        }
        #endregion
    }

    // @endcond
}
