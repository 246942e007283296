/*
 * Stores and reads three kinds of event record for system elements: import/creation events, status
 * changes and access changes. Each kind has a create method, reads by system and sometimes by
 * element, and deletes by element or by system. All of these run stored procedures on a connection
 * that is opened and disposed within the call. Creates send the fields built by a private
 * parameter helper and copy the ID that the procedure returns back onto the event. Reads turn rows
 * into events through one field indexer per kind, held by the instance. Every failure is rethrown
 * as a DatabaseManagerBaseException with a save, load or delete message.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the events.
    /// </summary>
    public class EventsTransceiver : TransceiverBase, IEventsTransceiver
    {
        /// <summary>
        /// Each indexer is given to ExecuteQuery and then reads that query's rows, so every read of
        /// an event kind pairs with that kind's own indexer.
        /// </summary>
        private EventImportCreationInformationFieldIndexer mImportCreationFieldIndexer = new EventImportCreationInformationFieldIndexer();
        private EventStatusChangeInformationFieldIndexer mStatusChangeFieldIndexer = new EventStatusChangeInformationFieldIndexer();
        private EventAccessChangeInformationFieldIndexer mAccessChangeFieldIndexer = new EventAccessChangeInformationFieldIndexer();

        public EventsTransceiver() : base()
        {

        }

        /// <summary>
        /// The stored procedure returns the ID of the new event, which the event takes.
        /// </summary>
        public EventImportCreationInformation CreateImportCreationEvent(EventImportCreationInformation eventInfo)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateImportCreationEvent);
                    // The event's current IDEvent is sent along with the other fields before the
                    // new ID is read back.
                    addImportCreationEventParameters(cmd, eventInfo);

                    // Run without an indexer, so the single returned value is read by column
                    // position only.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // With no returned row, IDEvent keeps the value it had, which is the one that
                    // was just sent.
                    if (queryResult.CountRows() > 0)
                    {
                        // The first column of the first row becomes the event's ID; for example, a
                        // returned 42 replaces whatever IDEvent held.
                        eventInfo.IDEvent = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // The same object is returned, now carrying the ID from the procedure.
                return eventInfo;
            }
            catch (Exception ex)
            {
                // There is no separate catch for DatabaseManagerBaseException here, so every
                // failure, including one already of that type, is wrapped under the save-events
                // message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveEvents, ex);
            }
        }

        /// <summary>
        /// Returns all import/creation events of a system, or an empty collection rather than null
        /// when there are none.
        /// </summary>
        public ObservableCollection<EventImportCreationInformation> GetImportCreationEventsBySystem(int idSystem)
        {
            ObservableCollection<EventImportCreationInformation> result = new ObservableCollection<EventImportCreationInformation>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.GetImportCreationEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mImportCreationFieldIndexer);

                    // Count first, then for each counted row Read the current row and advance with
                    // NextRow.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mImportCreationFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // Closed before the using block disposes the connection that produced it.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadEvents, ex);
            }
        }

        /// <summary>
        /// Deletes one import/creation event using only its system and event ID. The affected-row
        /// count is not checked, so a missing event raises nothing here.
        /// </summary>
        public void DeleteImportCreationEvent(EventImportCreationInformation eventInfo)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteImportCreationEvent);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
                    cmd.AddParameter("idEvent", DatabaseParameterFieldType.Integer, eventInfo.IDEvent);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// Removes all import/creation events of the system in one call, without checking the row
        /// count.
        /// </summary>
        public void DeleteImportCreationEventsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteImportCreationEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// The stored procedure returns the ID of the new event, which the event takes.
        /// </summary>
        public EventStatusChangeInformation CreateStatusChangeEvent(EventStatusChangeInformation eventInfo)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateStatusChangeEvent);
                    addStatusChangeEventParameters(cmd, eventInfo);

                    // Run as a query rather than an execute so that the returned ID can be read,
                    // exactly as for import/creation events.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    if (queryResult.CountRows() > 0)
                    {
                        // With no returned row, the ID sent in is kept.
                        eventInfo.IDEvent = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return eventInfo;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveEvents, ex);
            }
        }

        /// <summary>
        /// Filters status changes by three values: system, element type sent as a byte, and element
        /// ID. No matches gives an empty collection.
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            ObservableCollection<EventStatusChangeInformation> result = new ObservableCollection<EventStatusChangeInformation>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.GetStatusChangeEventsByElement);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)elementType);
                    cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, idElement);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mStatusChangeFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mStatusChangeFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadEvents, ex);
            }
        }

        /// <summary>
        /// Uses the same read loop as the by-element query, but covers every status change in the
        /// system.
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsBySystem(int idSystem)
        {
            ObservableCollection<EventStatusChangeInformation> result = new ObservableCollection<EventStatusChangeInformation>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.GetStatusChangeEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mStatusChangeFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mStatusChangeFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadEvents, ex);
            }
        }

        /// <summary>
        /// Deletes the status changes of one element, identified by the same three values the
        /// by-element read uses. How many rows were removed is not checked.
        /// </summary>
        public void DeleteStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteStatusChangeEventsByElement);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)elementType);
                    cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, idElement);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// Removes every status change of the system in one call.
        /// </summary>
        public void DeleteStatusChangeEventsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteStatusChangeEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// The stored procedure returns the ID of the new event, which the event takes.
        /// </summary>
        public EventAccessChangeInformation CreateAccessChangeEvent(EventAccessChangeInformation eventInfo)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateAccessChangeEvent);
                    addAccessChangeEventParameters(cmd, eventInfo);

                    // Executed as a query so that the new event ID can be read from the first
                    // column of the first row.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    if (queryResult.CountRows() > 0)
                    {
                        // If the procedure returns no row, the event keeps the IDEvent it was sent
                        // with.
                        eventInfo.IDEvent = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return eventInfo;
            }
            catch (Exception ex)
            {
                // Every failure, whatever its type, is wrapped under the save-events message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveEvents, ex);
            }
        }

        /// <summary>
        /// Reads the access changes of one element, found by system, element type and element ID,
        /// into objects built by the access-change indexer.
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            ObservableCollection<EventAccessChangeInformation> result = new ObservableCollection<EventAccessChangeInformation>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.GetAccessChangeEventsByElement);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)elementType);
                    cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, idElement);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAccessChangeFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAccessChangeFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadEvents, ex);
            }
        }

        /// <summary>
        /// Reads every access change in the system, using the same count-then-advance loop.
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsBySystem(int idSystem)
        {
            ObservableCollection<EventAccessChangeInformation> result = new ObservableCollection<EventAccessChangeInformation>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.GetAccessChangeEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAccessChangeFieldIndexer);

                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAccessChangeFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadEvents, ex);
            }
        }

        /// <summary>
        /// Deletes the access changes of one element by the same three values used to read them,
        /// without checking the row count.
        /// </summary>
        public void DeleteAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteAccessChangeEventsByElement);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)elementType);
                    cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, idElement);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// Removes every access change of the system in one call.
        /// </summary>
        public void DeleteAccessChangeEventsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteAccessChangeEventsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        /// <summary>
        /// Passes the system and key line ID to its own procedure, which decides which event rows
        /// go. The affected count is ignored, and failures use the delete-events message.
        /// </summary>
        public void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteChangesInCylindersByKeyLines);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idKeyLine", DatabaseParameterFieldType.Integer, idKeyLine);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteEvents, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Import/creation events send the shared identity block, then the time, the IDCKey value
        /// and the element status.
        /// </summary>
        private void addImportCreationEventParameters(IDatabaseCommand cmd, EventImportCreationInformation eventInfo)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
            cmd.AddParameter("idEvent", DatabaseParameterFieldType.Integer, eventInfo.IDEvent);
            // Element type and element ID come from the event's ID member, not from separate
            // properties, and the type is narrowed to byte.
            cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)eventInfo.ID.ElementType);
            cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
            cmd.AddParameter("importCreationDateTime", DatabaseParameterFieldType.DateTime, eventInfo.ImportCreationDateTime);
            cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
            cmd.AddParameter("elementStatus", DatabaseParameterFieldType.Byte, eventInfo.ElementStatus);
        }
        /// <summary>
        /// Status changes send the same identity block plus the time, IDCKey, status, key holder ID
        /// and free-text comments; the comments go without a size limit.
        /// </summary>
        private void addStatusChangeEventParameters(IDatabaseCommand cmd, EventStatusChangeInformation eventInfo)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
            cmd.AddParameter("idEvent", DatabaseParameterFieldType.Integer, eventInfo.IDEvent);
            cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)eventInfo.ID.ElementType);
            cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
            cmd.AddParameter("statusChangeDateTime", DatabaseParameterFieldType.DateTime, eventInfo.StatusChangeDateTime);
            cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
            cmd.AddParameter("elementStatus", DatabaseParameterFieldType.Byte, eventInfo.ElementStatus);
            cmd.AddParameter("idKeyHolder", DatabaseParameterFieldType.Integer, eventInfo.IDKeyHolder);
            cmd.AddParameter("comments", DatabaseParameterFieldType.String, eventInfo.Comments);
        }
        /// <summary>
        /// Access changes also send a second element, given by its type and ID, along with the side
        /// changed and the change type. Each enum is narrowed to byte.
        /// </summary>
        private void addAccessChangeEventParameters(IDatabaseCommand cmd, EventAccessChangeInformation eventInfo)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
            cmd.AddParameter("idEvent", DatabaseParameterFieldType.Integer, eventInfo.IDEvent);
            cmd.AddParameter("elementType", DatabaseParameterFieldType.Byte, (byte)eventInfo.ID.ElementType);
            cmd.AddParameter("idElement", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
            cmd.AddParameter("accessChangeDateTime", DatabaseParameterFieldType.DateTime, eventInfo.AccessChangeDateTime);
            cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
            cmd.AddParameter("elementChangedType", DatabaseParameterFieldType.Byte, (byte)eventInfo.ElementChangedType);
            cmd.AddParameter("idElementChanged", DatabaseParameterFieldType.Integer, eventInfo.IDElementChanged);
            cmd.AddParameter("changedSide", DatabaseParameterFieldType.Byte, (byte)eventInfo.ChangedSide);
            cmd.AddParameter("changeType", DatabaseParameterFieldType.Byte, (byte)eventInfo.ChangeType);
        }
        #endregion
    }

    // @endcond
}
