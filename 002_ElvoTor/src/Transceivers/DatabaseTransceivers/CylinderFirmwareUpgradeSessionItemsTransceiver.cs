/*
 * Persists the per-cylinder entries of a cylinder firmware upgrade session: it creates one entry,
 * lists the entries of a session, or deletes every entry of a system. Each call opens its own
 * connection, runs one stored procedure and disposes the connection. Create sends the full entity
 * and takes back the ID that the procedure returns. The list reads rows through the shared field
 * indexer. All failures reach the caller as DatabaseManagerBaseException with the cause kept
 * inside.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Cylinders;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the CylinderFirmwareUpgradeSessionItem class.
    /// </summary>
    public class CylinderFirmwareUpgradeSessionItemsTransceiver : TransceiverBase, ICylinderFirmwareUpgradeSessionItemsTransceiver
    {
        /// <summary>
        /// One instance is given to ExecuteQuery in the session query and then reads each row that
        /// query returns.
        /// </summary>
        private CylinderFirmwareUpgradeSessionItemFieldIndexer mCylinderFirmwareUpgradeSessionItemFieldIndexer = new CylinderFirmwareUpgradeSessionItemFieldIndexer();

        public CylinderFirmwareUpgradeSessionItemsTransceiver() : base()
        {

        }

        /// <summary>
        /// The database gives the new row its ID, which the entity takes.
        /// </summary>
        public CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.CreateCylinderFirmwareUpgradeSessionItem);
                    // The item's current ID is sent along with the other columns; on success it is
                    // replaced by the value read back below.
                    addCylinderFirmwareUpgradeSessionItemParameters(cmd, item);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();
                    // When no row is returned, the ID is left untouched and no error is raised.
                    if (queryResult.CountRows() > 0)
                    {
                        // Column 0 of the returned row becomes the item's ID, set on the same
                        // instance that this method returns.
                        item.ID = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return item;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinderFirmwareUpgradeSessionItems, ex);
            }
        }

        public void DeleteCylinderFirmwareUpgradeSessionItemsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.DeleteCylinderFirmwareUpgradeSessionItemsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected-row count is ignored, so removing nothing is not an error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinderFirmwareUpgradeSessionItems, ex);
            }
        }

        /// <summary>
        /// Both IDs are sent, idSystem and idSession, so the same session number used in another
        /// system does not mix in.
        /// </summary>
        public ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            ObservableCollection<CylinderFirmwareUpgradeSessionItem> result = new ObservableCollection<CylinderFirmwareUpgradeSessionItem>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.GetCylinderFirmwareUpgradeSessionItemsBySession);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idSession", DatabaseParameterFieldType.Integer, idCylinderFirmwareUpgradeSession);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCylinderFirmwareUpgradeSessionItemFieldIndexer);

                    // The rows are counted once, and each row is read before NextRow moves on;
                    // with 2 items the loop reads rows 0 and 1 and returns a collection of 2. With
                    // no rows it returns an empty collection.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCylinderFirmwareUpgradeSessionItemFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure during the query or the row reads is reported as the load error,
                // with the cause kept as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCylinderFirmwareUpgradeSessionItems, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCylinderFirmwareUpgradeSessionItemParameters(IDatabaseCommand cmd, CylinderFirmwareUpgradeSessionItem item)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, item.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, item.ID);
            cmd.AddParameter("idSession", DatabaseParameterFieldType.Integer, item.IDSession);
            cmd.AddParameter("idCylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
            // Side and ActiveFirmware are stored as the numeric byte values of their enums.
            cmd.AddParameter("side", DatabaseParameterFieldType.Byte, (byte)item.Side);
            cmd.AddParameter("command", DatabaseParameterFieldType.Byte, item.Command);
            cmd.AddParameter("commandResult", DatabaseParameterFieldType.Byte, item.CommandResult);
            cmd.AddParameter("activeFirmware", DatabaseParameterFieldType.Byte, (byte)item.ActiveFirmware);
            // The firmware version is split into three integer columns read from the same
            // FirmwareVersion value, so major 2, minor 5 and stamp 7 are written as 2, 5 and 7.
            cmd.AddParameter("firmwareVersionMajor", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Major);
            cmd.AddParameter("firmwareVersionMinor", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Minor);
            cmd.AddParameter("firmwareVersionStamp", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Stamp);
        }
        #endregion
    }

    // @endcond
}
