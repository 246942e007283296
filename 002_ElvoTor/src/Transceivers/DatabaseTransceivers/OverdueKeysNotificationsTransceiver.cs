/*
 * Reads and writes overdue-key notification rows through stored procedures, opening and disposing
 * a database connection in every call. Each method builds a command from a stored procedure name,
 * adds named parameters and either executes it or reads rows back. Reads rely on a field indexer
 * held by the instance that turns each row into an OverdueKeyNotification. A key is identified by
 * the pair of its type and its key ID, both carried in the notification's ID. Every exception is
 * rethrown as a DatabaseManagerBaseException with a ManagerStrings message and the original
 * exception kept as the inner exception.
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
    /// Transceiver responsible for receiving data from the database for the OverdueKeyNotification class.
    /// </summary>
    public class OverdueKeysNotificationsTransceiver : TransceiverBase, IOverdueKeysNotificationsTransceiver
    {
        /// <summary>
        /// Reused by every GetOverdueKeysNotificationsBySystem call on this instance.
        /// </summary>
        private OverdueKeyNotificationFieldIndexer mNotificationFieldIndexer = new OverdueKeyNotificationFieldIndexer();

        public OverdueKeysNotificationsTransceiver() : base()
        {

        }

        /// <summary>
        /// Saves the notification and stores the integer returned by the procedure in
        /// IDNotification. The same object is then returned to the caller.
        /// </summary>
        public OverdueKeyNotification CreateOverdueKeyNotification(OverdueKeyNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.CreateOverdueKeyNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    // ID here is a composite value: KeyType is sent as a byte and IDKey as an
                    // integer, so both are needed to name the key.
                    cmd.AddParameter("keyType", DatabaseParameterFieldType.Byte, (byte)notification.ID.KeyType);
                    cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, notification.ID.IDKey);
                    // The status is sent as its enum byte value.
                    cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // With zero result rows, IDNotification is left as it came in. Otherwise the
                    // first column of the current row becomes the new ID.
                    if (queryResult.CountRows() > 0)
                    {
                        notification.IDNotification = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return notification;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueKeysNotifications, ex);
            }
        }

        public ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem)
        {
            ObservableCollection<OverdueKeyNotification> result = new ObservableCollection<OverdueKeyNotification>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.GetOverdueKeysNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mNotificationFieldIndexer);

                    // The count is taken before the loop. Each iteration reads the current row and
                    // then advances, so a result of 2 rows produces reads at rows 0 and 1 and two
                    // NextRow calls.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                // An empty collection comes back when no rows match; a successful call never
                // returns null.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadOverdueKeysNotifications, ex);
            }
        }

        /// <summary>
        /// One procedure call flags all of the system's key notifications as seen. No result is
        /// read, and a failure uses the Save message.
        /// </summary>
        public void SetOverdueKeyNotificationsAsSeen(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.SetOverdueKeyNotificationsAsSeen);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueKeysNotifications, ex);
            }
        }

        /// <summary>
        /// The match is on IDSystem and IDNotification only. The key's type and ID are not sent,
        /// and zero affected rows raises no error.
        /// </summary>
        public void DeleteOverdueKeyNotification(OverdueKeyNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeyNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.IDNotification);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueKeysNotifications, ex);
            }
        }

        /// <summary>
        /// Sends no parameters at all, so the procedure receives no system ID to narrow what it
        /// deletes.
        /// </summary>
        public void DeleteOverdueKeyNotifications()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeyNotifications);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueKeysNotifications, ex);
            }
        }

        /// <summary>
        /// Deletes the key notifications of a single system. The number of affected rows is not
        /// checked.
        /// </summary>
        public void DeleteOverdueKeysNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeysNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueKeysNotifications, ex);
            }
        }
    }

    // @endcond
}
