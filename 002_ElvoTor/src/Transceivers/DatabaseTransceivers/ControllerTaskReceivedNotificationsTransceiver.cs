/*
 * Loads, creates and deletes ControllerTaskReceivedNotification rows through stored procedures,
 * opening a fresh database connection for each call. The load path hands the class's field indexer
 * to ExecuteQuery and then uses the same indexer to turn each returned row into an entity. The
 * create path builds its parameters from the entity's properties and takes the new ID from the
 * first column of the result. The three public methods share no state except the indexer. Any
 * failure reaches the caller as a DatabaseManagerBaseException that carries the original exception
 * inside.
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
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Notifications;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the ControllerTaskReceivedNotification class.
    /// </summary>
    public class ControllerTaskReceivedNotificationsTransceiver : TransceiverBase, IControllerTaskReceivedNotificationsTransceiver
    {
        /// <summary>
        /// One indexer instance serves every query of this transceiver: the same object is given to
        /// ExecuteQuery and then reads the rows that query returned.
        /// </summary>
        private ControllerTaskReceivedNotificationFieldIndexer mControllerTaskReceivedNotificationFieldIndexer = new ControllerTaskReceivedNotificationFieldIndexer();

        public ControllerTaskReceivedNotificationsTransceiver() : base()
        {

        }

        /// <summary>
        /// Builds a new collection on every call; when the system has no notifications the result
        /// is empty, never null.
        /// </summary>
        public ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotificationsBySystem(int idSystem)
        {
            ObservableCollection<ControllerTaskReceivedNotification> result = new ObservableCollection<ControllerTaskReceivedNotification>();

            try
            {
                // The using block disposes the connection on every exit, including when the
                // procedure or a row read throws.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.GetControllerTaskReceivedNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mControllerTaskReceivedNotificationFieldIndexer);

                    // The rows are counted once up front. Each pass reads the current row before
                    // NextRow advances, so row 0 is read first; with 3 rows the loop reads rows 0,
                    // 1 and 2 and calls NextRow three times.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mControllerTaskReceivedNotificationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while connecting, querying or reading becomes the load error, with
                // the original exception kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadControllerTaskReceivedNotifications, ex);
            }
        }

        /// <summary>
        /// The database gives the new row its ID, which the entity takes.
        /// </summary>
        public ControllerTaskReceivedNotification CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.CreateControllerTaskReceivedNotification);
                    // The entity's current ID is sent as well, but the value the entity ends up
                    // with is the one read back below.
                    addControllerTaskReceivedNotificationParameters(cmd, notification);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // When the procedure returns no row, the ID already on the entity is left
                    // unchanged and no error is raised.
                    if (queryResult.CountRows() > 0)
                    {
                        // Column 0 of the first returned row becomes the ID, set on the same
                        // instance that was passed in and is returned.
                        notification.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return notification;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveControllerTaskReceivedNotifications, ex);
            }
        }

        public void DeleteControllerTaskReceivedNotificationsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.DeleteControllerTaskReceivedNotificationsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected-row count is ignored, so calling this for a system with no
                    // notifications deletes nothing and raises no error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteControllerTaskReceivedNotifications, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addControllerTaskReceivedNotificationParameters(IDatabaseCommand cmd, ControllerTaskReceivedNotification notification)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, notification.ID);
            cmd.AddParameter("idKey", DatabaseParameterFieldType.Integer, notification.IDKey);
            // JobType and Status are stored as the numeric byte values of their enums, so the
            // stored data follows the enums' numbering.
            cmd.AddParameter("jobType", DatabaseParameterFieldType.Byte, (byte)notification.JobType);
            cmd.AddParameter("dateOfExecution", DatabaseParameterFieldType.DateTime, notification.DateOfExecution);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)notification.Status);
        }
        #endregion
    }

    // @endcond
}
