/*
 * Reads and writes backup reminder notifications through named stored procedures, opening a fresh
 * database connection for every call. Each method builds a command on that connection and adds
 * integer, date-time or byte parameters. It then either runs the command for an affected-row
 * count, or reads the returned rows into BackupReminderNotification objects through the shared
 * field indexer. Create and update share one parameter helper, so both procedures receive the same
 * four values. Every failure reaches the caller as a DatabaseManagerBaseException with a load,
 * save, update or delete message from ManagerStrings, and the original error is kept as the inner
 * exception where there is one.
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
using ElvoTor.Types.Notifications;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the BackupReminderNotification class.
    /// </summary>
    public class BackupReminderNotificationsTransceiver : TransceiverBase, IBackupReminderNotificationsTransceiver
    {
        /// <summary>
        /// One indexer serves every query of this instance: it is handed to ExecuteQuery and then
        /// turns each current row into a notification, so both steps use the same instance.
        /// </summary>
        private BackupReminderNotificationFieldIndexer mBackupReminderNotificationFieldIndexer = new BackupReminderNotificationFieldIndexer();

        public BackupReminderNotificationsTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns an empty collection, never null, when the system has no notifications.
        /// </summary>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotificationsBySystem(int idSystem)
        {
            ObservableCollection<BackupReminderNotification> result = new ObservableCollection<BackupReminderNotification>();

            try
            {
                // The using block disposes the connection even when a later step throws; the catch
                // below then wraps that error.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.GetBackupReminderNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mBackupReminderNotificationFieldIndexer);

                    // The row count is taken once up front. The loop reads the current row before
                    // NextRow moves on, so with 3 rows it reads rows 1, 2 and 3 and calls NextRow
                    // three times. With 0 rows nothing is read and the collection stays empty.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mBackupReminderNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // The rows are closed before the connection is disposed at the end of the
                    // using block.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Wraps every error from the connection, the command or the reading, so callers
                // only ever catch DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadBackupReminderNotifications, ex);
            }
        }

        /// <summary>
        /// The database gives the new row its ID, which the entity takes.
        /// </summary>
        public BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.CreateBackupReminderNotification);
                    addBackupReminderNotificationParameters(cmd, notification);

                    // No field indexer is used here, so the result is read by position: column 0
                    // of the first row holds the new ID.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // If the procedure returns no row, ID keeps the value it had when passed in
                    // and no error is raised.
                    if (queryResult.CountRows() > 0)
                    {
                        notification.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // Returns the same instance it was given, now carrying the ID read back from the
                // database.
                return notification;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveBackupReminderNotifications, ex);
            }
        }

        public void UpdateBackupReminderNotification(BackupReminderNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.UpdateBackupReminderNotification);
                    addBackupReminderNotificationParameters(cmd, notification);

                    // Update must touch exactly one row. A count of 0, for example an ID not
                    // stored for that system, or a count of 2 both throw the update error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateBackupReminderNotification);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Passes the update error on unchanged, so the general catch below does not wrap
                // it again under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other error, such as a failed connection, is reported with the save message
                // and kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveBackupReminderNotifications, ex);
            }
        }

        public void DeleteBackupReminderNotification(BackupReminderNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.ID);

                    // The affected-row count is not checked, so deleting a notification that is
                    // not stored completes without error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteBackupReminderNotifications, ex);
            }
        }

        public void DeleteBackupReminderNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // A system with no notifications is not an error, because the row count is
                    // ignored.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteBackupReminderNotifications, ex);
            }
        }

        public void DeleteBackupReminderNotifications()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // No parameter is added, so unlike DeleteBackupReminderNotificationsBySystem
                    // this call is not narrowed to one system.
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotifications);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteBackupReminderNotifications, ex);
            }
        }

        /// <summary>
        /// Uses the same read loop as the by-system query, but sends no idSystem parameter.
        /// </summary>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications()
        {
            ObservableCollection<BackupReminderNotification> result = new ObservableCollection<BackupReminderNotification>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.GetBackupReminderNotifications);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mBackupReminderNotificationFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mBackupReminderNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadBackupReminderNotifications, ex);
            }
        }

        public void SetBackupReminderNotificationsAsSeen()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.SetBackupReminderNotificationsAsSeen);

                    // Takes no parameters and ignores the row count, so it completes even when
                    // nothing changes.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveBackupReminderNotifications, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addBackupReminderNotificationParameters(IDatabaseCommand cmd, BackupReminderNotification notification)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.ID);
            cmd.AddParameter("reminderDateTime", DatabaseParameterFieldType.DateTime, notification.ReminderDateTime);
            // Status is sent as its byte value. ID is sent on create as well, and there the value
            // the procedure returns replaces it.
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);
        }
        #endregion
    }

    // @endcond
}
