/*
 * Stores and loads overdue-visitor notifications through stored procedures, using a new database
 * connection inside a using block for every call. Creation sends its columns through a private
 * helper, while the other methods add only the system ID, or the system ID and notification ID.
 * Reading goes through a field indexer kept by the instance that builds one
 * OverdueVisitorNotification per row. Every exception is turned into a
 * DatabaseManagerBaseException with a ManagerStrings message and the original exception as inner
 * exception. The type of the exception tells callers this layer failed, and the message tells them
 * which operation failed.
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
    /// Transceiver responsible for receiving data from the database for the OverdueVisitorNotification class.
    /// </summary>
    public class OverdueVisitorsNotificationsTransceiver : TransceiverBase, IOverdueVisitorsNotificationsTransceiver
    {
        /// <summary>
        /// One indexer per transceiver, shared by all GetOverdueVisitorsNotifications calls.
        /// </summary>
        private OverdueVisitorNotificationFieldIndexer mOverdueVisitorNotificationFieldIndexer = new OverdueVisitorNotificationFieldIndexer();

        public OverdueVisitorsNotificationsTransceiver() : base()
        {

        }

        /// <summary>
        /// The database gives the new row its ID, which the entity takes.
        /// </summary>
        public OverdueVisitorNotification CreateOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.CreateOverdueVisitorNotification);
                    // Adds system ID, notification ID, person ID and status, in that order,
                    // through the private helper.
                    addOverdueVisitorNotificationParameters(cmd, notification);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // When no row comes back, IDNotification keeps the value sent in. When rows do
                    // come back, only column 0 of the current row is used. The method returns the
                    // same instance it received.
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
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueVisitorsNotifications, ex);
            }
        }

        public ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem)
        {
            ObservableCollection<OverdueVisitorNotification> result = new ObservableCollection<OverdueVisitorNotification>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.GetOverdueVisitorsNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mOverdueVisitorNotificationFieldIndexer);

                    // The row count is fixed before looping. Reading happens before NextRow, so
                    // with 4 rows the indexer reads rows 0 to 3 and NextRow runs four times.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mOverdueVisitorNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                // A system with no visitor notifications yields an empty collection rather than
                // null.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadOverdueVisitorsNotifications, ex);
            }
        }

        /// <summary>
        /// Sets every visitor notification of the system to seen in a single procedure call. Errors
        /// are reported with the Save message.
        /// </summary>
        public void SetOverdueVisitorNotificationsAsSeen(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.SetOverdueVisitorNotificationsAsSeen);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueVisitorsNotifications, ex);
            }
        }

        /// <summary>
        /// The row is found by IDSystem and IDNotification. The person ID is not sent, and the
        /// affected row count is not checked.
        /// </summary>
        public void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.DeleteOverdueVisitorNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.IDNotification);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueVisitorsNotifications, ex);
            }
        }

        /// <summary>
        /// Removes all visitor notifications of one system, whatever their number.
        /// </summary>
        public void DeleteOverdueVisitorNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.DeleteOverdueVisitorNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueVisitorsNotifications, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addOverdueVisitorNotificationParameters(IDatabaseCommand cmd, OverdueVisitorNotification notification)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.IDNotification);
            cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, notification.ID);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);
        }
        #endregion
    }

    // @endcond
}
