/*
 * Loads, creates and deletes the revalidated-key notifications of a system through stored
 * procedures, and each call uses its own short-lived connection. Loading maps every returned row
 * through the shared field indexer into an ObservableCollection. Creating sends the notification's
 * fields and takes the new ID from the first column of the first returned row. There is no update.
 * Deletion works on a whole system at a time, and every failure is rethrown as a
 * DatabaseManagerBaseException carrying a localized message.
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
    /// Transceiver responsible for receiving data from the database for the RevalidatedKeyNotification class.
    /// </summary>
    public class RevalidatedKeysNotificationsTransceiver : TransceiverBase, IRevalidatedKeysNotificationsTransceiver
    {
        /// <summary>
        /// Passed to ExecuteQuery and then used to read each row. It is shared by all calls on this
        /// instance.
        /// </summary>
        private RevalidatedKeyNotificationFieldIndexer mRevalidatedKeyNotificationFieldIndexer = new RevalidatedKeyNotificationFieldIndexer();

        public RevalidatedKeysNotificationsTransceiver() : base()
        {

        }

        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotificationsBySystem(int idSystem)
        {
            // Built before the query, so a system without notifications returns an empty
            // collection, not null.
            ObservableCollection<RevalidatedKeyNotification> result = new ObservableCollection<RevalidatedKeyNotification>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.GetRevalidatedKeysNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mRevalidatedKeyNotificationFieldIndexer);

                    // Read takes the current row and NextRow then advances, so reversing the two
                    // would skip the first row.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mRevalidatedKeyNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every failure, including one that happens partway through reading, is wrapped
                // with the load message and no partial result is returned.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadRevalidatedKeysNotifications, ex);
            }
        }

        /// <summary>
        /// The database gives the new row its ID, which the entity takes.
        /// </summary>
        public RevalidatedKeyNotification CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.CreateRevalidatedKeyNotification);
                    addRevalidatedKeyNotificationParameters(cmd, notification);

                    // No field indexer is given here, so the result is read by column position
                    // rather than through a mapping.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // If the procedure returns no row, notification.ID keeps the value it was sent
                    // with and no error is raised. For example, a notification sent with ID 0
                    // whose returned first row holds 57 leaves with ID 57.
                    if (queryResult.CountRows() > 0)
                    {
                        notification.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return notification;
            }
            catch (Exception ex)
            {
                // There is no affected-row check here, so every failure, including one while
                // reading the returned ID, is wrapped with the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveRevalidatedKeysNotifications, ex);
            }
        }

        public void DeleteRevalidatedKeysNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.DeleteRevalidatedKeysNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected row count is discarded, so deleting for a system that has no
                    // notifications is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteRevalidatedKeysNotifications, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addRevalidatedKeyNotificationParameters(IDatabaseCommand cmd, RevalidatedKeyNotification notification)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
            // The id is sent even on create, where the value returned by the procedure replaces it
            // afterwards.
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.ID);
            cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, notification.IDKey);
            cmd.AddParameter("dateOfRevalidation", DatabaseParameterFieldType.DateTime, notification.DateOfRevalidation);
            // The status enum is stored as its byte value.
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);
        }
        #endregion
    }

    // @endcond
}
