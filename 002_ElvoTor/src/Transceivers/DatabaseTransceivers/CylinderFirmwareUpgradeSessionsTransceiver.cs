/*
 * Stores and reads cylinder firmware upgrade sessions: it lists all sessions of a system, creates
 * one, or deletes all of a system's sessions, each through one stored procedure on its own
 * connection. Unlike the session items, create reads no ID back. The ID written is the one the
 * caller set, and the same object is returned unchanged. Errors reach the caller as
 * DatabaseManagerBaseException; the row-count error from create is passed through without being
 * wrapped.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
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
    /// Transceiver responsible for receiving data from the database for the CylinderFirmwareUpgradeSession class.
    /// </summary>
    public class CylinderFirmwareUpgradeSessionsTransceiver : TransceiverBase, ICylinderFirmwareUpgradeSessionsTransceiver
    {
        /// <summary>
        /// The same instance is passed to ExecuteQuery and then reads each returned row into a
        /// session.
        /// </summary>
        private CylinderFirmwareUpgradeSessionFieldIndexer mCylinderFirmwareUpgradeSessionFieldIndexer = new CylinderFirmwareUpgradeSessionFieldIndexer();

        public CylinderFirmwareUpgradeSessionsTransceiver() : base()
        {

        }

        public ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            // A new collection is built on every call; when the system has no sessions it is
            // returned empty, not null.
            ObservableCollection<CylinderFirmwareUpgradeSession> result = new ObservableCollection<CylinderFirmwareUpgradeSession>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.GetCylinderFirmwareUpgradeSessionsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCylinderFirmwareUpgradeSessionFieldIndexer);

                    // Counted once, then read row by row; each read comes before NextRow, so with
                    // 3 sessions rows 0, 1 and 2 are read in order.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCylinderFirmwareUpgradeSessionFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCylinderFirmwareUpgradeSessions, ex);
            }
        }

        public CylinderFirmwareUpgradeSession CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.CreateCylinderFirmwareUpgradeSession);
                    // The ID comes from the session as given; nothing in this method assigns or
                    // reads it back.
                    addCylinderFirmwareUpgradeSessionParameters(cmd, session);

                    int numRows = cmd.Execute();
                    // The insert must affect exactly one row; 0 or more raises the create error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCylinderFirmwareUpgradeSession);
                    }
                }

                return session;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCylinderFirmwareUpgradeSessions, ex);
            }
        }

        public void DeleteCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.DeleteCylinderFirmwareUpgradeSessionsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // No count check, so a system without sessions deletes nothing and no error is
                    // raised.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCylinderFirmwareUpgradeSessions, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCylinderFirmwareUpgradeSessionParameters(IDatabaseCommand cmd, CylinderFirmwareUpgradeSession session)
        {
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, session.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, session.ID);
            cmd.AddParameter("idCKey", DatabaseParameterFieldType.Integer, session.IDCKey);
            // SessionDateTime is sent as it is held on the object; this method does no time-zone
            // or rounding conversion.
            cmd.AddParameter("sessionDateTime", DatabaseParameterFieldType.DateTime, session.SessionDateTime);
        }
        #endregion
    }

    // @endcond
}
