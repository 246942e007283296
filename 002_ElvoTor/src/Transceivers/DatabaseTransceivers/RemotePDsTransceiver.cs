/*
 * Reads and writes the remote PD records of one system through stored procedures. Each public
 * method opens its own connection in a using block, builds one command, runs it and leaves the
 * block before returning, so the only state kept between calls is the field indexer. Reads turn
 * every returned row into a RemotePD through that indexer. Create and update send the same column
 * set through addRemotePDParameters and both demand exactly one affected row. Every failure leaves
 * as a DatabaseManagerBaseException with a localized message, and the cause is kept as the inner
 * exception.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.RemotePDs;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the RemotePD class.
    /// </summary>
    public class RemotePDsTransceiver : TransceiverBase, IRemotePDsTransceiver
    {
        /// <summary>
        /// The same indexer is passed to ExecuteQuery and then reads each row, and it is shared by
        /// every call made on this instance.
        /// </summary>
        private RemotePDFieldIndexer mRemotePDFieldIndexer = new RemotePDFieldIndexer();

        public RemotePDsTransceiver() : base()
        {

        }

        public ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem)
        {
            // Created before the query so that a system with no remote PDs yields an empty
            // collection rather than null.
            ObservableCollection<RemotePD> result = new ObservableCollection<RemotePD>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.GetRemotePDsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mRemotePDFieldIndexer);

                    // The row count is taken once up front. Each pass reads the current row and
                    // then advances, so Read must come before NextRow or the first row would be
                    // skipped.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mRemotePDFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // The rows are closed before the using block disposes the connection.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, whether opening the connection, running the query or reading a row,
                // is wrapped with the load message, and the partly filled collection is dropped.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadRemotePDs, ex);
            }
        }

        /// <summary>
        /// Inserts using the ID already set on remotePD, because addRemotePDParameters sends it and
        /// nothing reads an ID back. The same instance is returned unchanged.
        /// </summary>
        public RemotePD CreateRemotePD(RemotePD remotePD)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.CreateRemotePD);
                    addRemotePDParameters(cmd, remotePD);

                    // Exactly one affected row counts as success. Zero or several rows raise the
                    // create-specific error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateRemotePD);
                    }
                }

                return remotePD;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrown as is, so the create-specific message from the row check is not wrapped
                // a second time under the generic save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Only failures other than the row check end up here, for example a connection or
                // parameter error.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveRemotePDs, ex);
            }
        }

        /// <summary>
        /// Writes every column of remotePD to the stored row. Failures follow the same two-level
        /// message scheme as CreateRemotePD, with the update text used for a wrong row count.
        /// </summary>
        public void UpdateRemotePD(RemotePD remotePD)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.UpdateRemotePD);
                    addRemotePDParameters(cmd, remotePD);

                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateRemotePD);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveRemotePDs, ex);
            }
        }

        public void DeleteRemotePDsBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.DeleteRemotePDsBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The affected row count is ignored, so a system with no remote PDs deletes
                    // nothing and still succeeds.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteRemotePDs, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addRemotePDParameters(IDatabaseCommand cmd, RemotePD remotePD)
        {
            // The parameter names must match those the create and update procedures expect, since
            // both receive this exact set.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, remotePD.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, remotePD.ID);
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, remotePD.IDExternal);
            // Only these four strings pass a maximum length from DataModelSizes; idExternal is
            // sent without one.
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Name, remotePD.Name);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Marking, remotePD.Marking);
            cmd.AddParameter("hostname", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Hostname, remotePD.Hostname);
            cmd.AddParameter("macAddress", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.MACAddress, remotePD.MACAddress);
            // Type and Status are stored as their byte values, so renumbering those enums would
            // change what existing rows mean.
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)remotePD.Type);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)remotePD.Status);
            cmd.AddParameter("version", DatabaseParameterFieldType.Integer, remotePD.Version);
            // The firmware version is split into three separate integer columns: Major, Minor and
            // Stamp.
            cmd.AddParameter("firmwareVersionMajor", DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Major);
            cmd.AddParameter("firmwareVersionMinor", DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Minor);
            cmd.AddParameter("firmwareVersionStamp", DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Stamp);
            cmd.AddParameter("brisaniaGroup", DatabaseParameterFieldType.Integer, remotePD.BRISANIAGroup);
            cmd.AddParameter("cliqGroup", DatabaseParameterFieldType.Integer, remotePD.CLIQGroup);
            cmd.AddParameter("cliquid", DatabaseParameterFieldType.Integer, remotePD.CLIQUID);
            cmd.AddParameter("lastHeartbeat", DatabaseParameterFieldType.DateTime, remotePD.LastHeartbeat);
            cmd.AddParameter("wallPDCertificate", DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificate);
            cmd.AddParameter("wallPDCertificatePrivate", DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificatePrivate);
        }
        #endregion
    }

    // @endcond
}
