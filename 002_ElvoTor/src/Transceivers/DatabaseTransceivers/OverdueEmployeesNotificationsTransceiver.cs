/*
 * Reads and writes overdue-employee notification rows through stored procedures, opening a fresh
 * database connection for every call. Each method gets a connection from DatabaseManager inside a
 * using block, builds a command from a stored procedure name and adds named parameters. It then
 * either just executes the command or reads rows back. Reads go through one field indexer held by
 * the instance, which is passed to the query and then turns each row into an
 * OverdueEmployeeNotification. Any exception is wrapped in a DatabaseManagerBaseException that
 * carries a ManagerStrings message and the original exception as its inner exception.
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
    /// Transceiver responsible for receiving data from the database for the OverdueEmployeeNotification class.
    /// </summary>
    public class OverdueEmployeesNotificationsTransceiver : TransceiverBase, IOverdueEmployeesNotificationsTransceiver
    {
        /// <summary>
        /// Created once per transceiver and reused by every call to
        /// GetOverdueEmployeesNotifications.
        /// </summary>
        private OverdueEmployeeNotificationFieldIndexer mNotificationFieldIndexer = new OverdueEmployeeNotificationFieldIndexer();

        public OverdueEmployeesNotificationsTransceiver() : base()
        {

        }

        /// <summary>
        /// Inserts the notification, copies the integer the procedure returns into IDNotification,
        /// and hands back the very object it was given.
        /// </summary>
        public OverdueEmployeeNotification CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.CreateOverdueEmployeeNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    // The person's ID is taken from the ID property. IDNotification is not sent,
                    // because it is read back from the result below.
                    cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, notification.ID);
                    // The status enum is sent as its byte value.
                    cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // If the procedure returns no rows, IDNotification keeps the value it had on
                    // entry. Otherwise only column 0 of the current row is read.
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
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueEmployeesNotifications, ex);
            }
        }

        public ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem)
        {
            ObservableCollection<OverdueEmployeeNotification> result = new ObservableCollection<OverdueEmployeeNotification>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.GetOverdueEmployeesNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mNotificationFieldIndexer);

                    // The row count is read once. Each pass reads the current row before calling
                    // NextRow, so swapping the two steps would skip the first row. With 3 rows,
                    // the reads happen at rows 0, 1 and 2.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                // When the system has no notifications, the result is an empty collection, never
                // null.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadOverdueEmployeesNotifications, ex);
            }
        }

        /// <summary>
        /// Marks every notification of the system as seen with one procedure call. Nothing is read
        /// back, and failures are reported with the Save message.
        /// </summary>
        public void SetOverdueEmployeeNotificationsAsSeen(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.SetOverdueEmployeeNotificationsAsSeen);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveOverdueEmployeesNotifications, ex);
            }
        }

        /// <summary>
        /// The row is identified by IDSystem and IDNotification, not by the person ID in ID. The
        /// affected row count is ignored, so no error is raised when nothing matches.
        /// </summary>
        public void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.DeleteOverdueEmployeeNotification);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.IDNotification);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueEmployeesNotifications, ex);
            }
        }

        /// <summary>
        /// Removes all notifications of the given system in one call, without checking how many
        /// rows went.
        /// </summary>
        public void DeleteOverdueEmployeeNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.DeleteOverdueEmployeeNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteOverdueEmployeesNotifications, ex);
            }
        }
    }

    // @endcond
}
