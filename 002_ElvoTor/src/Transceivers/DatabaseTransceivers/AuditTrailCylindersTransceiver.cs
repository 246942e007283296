/*
 * Stores and reads cylinder audit-trail entries through stored procedures, opening a new database
 * connection for each call. Creating an entry sends all its fields and takes the ID that the
 * procedure returns in its first result row. Listing by cylinder or by whole system reads rows
 * through the shared field indexer, and the two deletes remove a cylinder's or a system's entries.
 * Any error is rethrown as a DatabaseManagerBaseException carrying the lower-level error as its
 * inner exception.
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
    /// Transceiver responsible for receiving data from the database for the CylinderAuditTrailItem class.
    /// </summary>
    public class AuditTrailCylindersTransceiver : TransceiverBase, IAuditTrailCylindersTransceiver
    {
        /// <summary>
        /// The list queries pass this indexer to ExecuteQuery and use it to turn each row into an
        /// item; the create query runs without it and reads the ID column directly.
        /// </summary>
        private CylinderAuditTrailItemFieldIndexer mAuditTrailFieldIndexer = new CylinderAuditTrailItemFieldIndexer();

        public AuditTrailCylindersTransceiver() : base()
        {

        }

        public CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.CreateAuditTrailItem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, item.IDSystem);
                    // The item's current ID is sent too; a value returned by the procedure below
                    // replaces it.
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, item.ID);
                    cmd.AddParameter("idCylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
                    cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, item.IDCKey);
                    cmd.AddParameter("idElectronicKey", DatabaseParameterFieldType.Integer, item.IDElectronicKey);
                    cmd.AddParameter("idKeyHolder", DatabaseParameterFieldType.Integer, item.IDKeyHolder);
                    cmd.AddParameter("dateTime", DatabaseParameterFieldType.DateTime, item.DateTime);
                    // The command, its result and the cylinder side are each sent as a single
                    // byte.
                    cmd.AddParameter("command", DatabaseParameterFieldType.Byte, item.Command);
                    cmd.AddParameter("commandResult", DatabaseParameterFieldType.Byte, item.CommandResult);
                    cmd.AddParameter("cylinderSide", DatabaseParameterFieldType.Byte, item.CylinderSide);

                    // This runs as a query rather than through Execute so that the row the
                    // procedure returns can be read.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // With no row returned, the item keeps the ID it was sent with; with a row,
                    // column 0 of the first row becomes its new ID.
                    if (queryResult.CountRows() > 0)
                    {
                        item.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // The same instance is returned, changed in place, so the caller's own reference
                // already holds the new ID.
                return item;
            }
            catch (Exception ex)
            {
                // Every failure, from the connection to reading the ID, surfaces as the
                // save-audit-trail error.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveAuditTrail, ex);
            }
        }

        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(int idSystem, int idCylinder)
        {
            ObservableCollection<CylinderAuditTrailItem> result = new ObservableCollection<CylinderAuditTrailItem>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.GetAuditTrailByCylinder);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // Both the system ID and the cylinder ID are handed to the procedure.
                    cmd.AddParameter("idCylinder", DatabaseParameterFieldType.Integer, idCylinder);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mAuditTrailFieldIndexer);

                    // The count is read once, and each row is read before NextRow advances, so an
                    // empty result gives an empty collection.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mAuditTrailFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // This is not reached if a read throws, but disposing the connection still
                    // closes out the call.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // The partly filled list is dropped, and the caller receives only the load error.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadAuditTrail, ex);
            }
        }

        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailBySystem(int idSystem)
        {
            ObservableCollection<CylinderAuditTrailItem> result = new ObservableCollection<CylinderAuditTrailItem>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.GetAuditTrailBySystem);
                    // Only the system ID is passed, so the procedure is given no cylinder to
                    // filter by.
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

        public void DeleteCylinderAuditTrail(int idSystem, int idCylinder)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.DeleteCylinderAuditTrail);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idCylinder", DatabaseParameterFieldType.Integer, idCylinder);

                    // The row count is not checked, so deleting a trail that has no entries
                    // succeeds.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Both deletes report the same delete-audit-trail error, wrapping the original.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAuditTrail, ex);
            }
        }

        public void DeleteAuditTrailBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.DeleteAuditTrailBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteAuditTrail, ex);
            }
        }
    }

    // @endcond
}
