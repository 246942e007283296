/*
 * Reads and writes electronic key rows through stored procedures, opening one database connection
 * per call and disposing it when the using block ends. Each public method builds a command for a
 * named procedure, adds its parameters, runs it, and where there are rows, reads them. Create and
 * update both use addElectronicKeyParameters, so they send the same full column set. Reads turn
 * each returned row into an ElectronicKey through one field indexer held by the instance. Every
 * failure leaves the class as a DatabaseManagerBaseException with a localized message, and the
 * caught exception is the inner one when there was one.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the ElectronicKey class.
    /// </summary>
    public class ElectronicKeysTransceiver : TransceiverBase, IElectronicKeysTransceiver
    {
        /// <summary>
        /// The same indexer instance is handed to ExecuteQuery and then reads each row of that
        /// result, for every read this class makes.
        /// </summary>
        private ElectronicKeyFieldIndexer mElectronicKeyFieldIndexer = new ElectronicKeyFieldIndexer();

        public ElectronicKeysTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns every key of one system in the order the rows come back; a system with no keys
        /// yields an empty collection rather than null.
        /// </summary>
        public ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem)
        {
            ObservableCollection<ElectronicKey> result = new ObservableCollection<ElectronicKey>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mElectronicKeyFieldIndexer);

                    // Rows are counted first and the cursor is moved by hand: Read takes the
                    // current row, then NextRow advances. With 3 rows, Read runs on rows 0, 1 and
                    // 2, and NextRow is called three times.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mElectronicKeyFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    // The result is closed inside the using block, before the connection it came
                    // from is disposed.
                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one from opening the connection, is wrapped with the
                // load-keys message, and no partial collection is returned.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadElectronicKeys, ex);
            }
        }

        /// <summary>
        /// Writes a new key row. The key's own ID is sent as a parameter, and the very object
        /// passed in is returned, with no value read back from the database.
        /// </summary>
        public ElectronicKey CreateElectronicKey(ElectronicKey electronicKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.CreateElectronicKey);
                    addElectronicKeyParameters(cmd, electronicKey);

                    int numRows = cmd.Execute();
                    // Exactly one affected row counts as success, so 0 rows and 2 rows both raise
                    // the create-specific error.
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateElectronicKey);
                    }
                }

                return electronicKey;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Lets the create-specific error from the row check pass out as it is, so the
                // general catch below does not wrap it a second time under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Every other failure, such as a connection or parameter error, is reported with
                // the general save message and the original as inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveElectronicKeys, ex);
            }
        }

        /// <summary>
        /// Rewrites every column of the key named by system and ID. The same one-row rule as
        /// creation applies, so an update that touches no row fails with the update error.
        /// </summary>
        public void UpdateElectronicKey(ElectronicKey electronicKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.UpdateElectronicKey);
                    addElectronicKeyParameters(cmd, electronicKey);

                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateElectronicKey);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveElectronicKeys, ex);
            }
        }

        /// <summary>
        /// Removes one key using only its system and ID; the object's other fields are not sent.
        /// </summary>
        public void DeleteElectronicKey(ElectronicKey electronicKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.DeleteElectronicKey);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, electronicKey.IDSystem);
                    cmd.AddParameter("id", DatabaseParameterFieldType.Integer, electronicKey.ID);

                    // The affected-row count is ignored, so a delete that matches no row raises
                    // nothing from this code.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteElectronicKeys, ex);
            }
        }

        /// <summary>
        /// Removes all keys of a system in one procedure call, again without checking how many rows
        /// went.
        /// </summary>
        public void DeleteElectronicKeysBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.DeleteElectronicKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteElectronicKeys, ex);
            }
        }

        /// <summary>
        /// Counts the electronic keys the person holds.
        /// </summary>
        public bool HasElectronicKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // Stays 0 when the procedure returns no row, so the answer is then false.
            int result = 0;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.ElectronicKeys.CountElectronicKeysByPerson);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idPerson", DatabaseParameterFieldType.Integer, idPerson);

                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        // Reads the first column of the first row as the count. A count of 2 gives
                        // true, and a count of 0 gives false.
                        result = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                return result > 0;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadElectronicKeys, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addElectronicKeyParameters(IDatabaseCommand cmd, ElectronicKey electronicKey)
        {
            // Both the create and update procedures receive this one list, so adding, removing or
            // renaming a parameter here changes both calls.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, electronicKey.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, electronicKey.ID);
            // Name and marking pass a size limit from DataModelSizes, while altMarking is sent
            // without one.
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.Name, electronicKey.Name);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.Marking, electronicKey.Marking);
            cmd.AddParameter("altMarking", DatabaseParameterFieldType.String, electronicKey.AltMarking);
            cmd.AddParameter("idKeyLine", DatabaseParameterFieldType.Integer, electronicKey.IDKeyLine);
            cmd.AddParameter("idKeyGroup", DatabaseParameterFieldType.Integer, electronicKey.IDKeyGroup);
            cmd.AddParameter("idKeyHolder", DatabaseParameterFieldType.Integer, electronicKey.IDKeyHolder);
            cmd.AddParameter("idHandOut", DatabaseParameterFieldType.Integer, electronicKey.IDHandOut);
            cmd.AddParameter("idHandIn", DatabaseParameterFieldType.Integer, electronicKey.IDHandIn);
            // Enum values are narrowed to byte here and below, so a value above 255 would not
            // survive the unchecked cast intact.
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)electronicKey.Status);
            cmd.AddParameter("deviceType", DatabaseParameterFieldType.Byte, (byte)electronicKey.DeviceType);
            cmd.AddParameter("asicVersion", DatabaseParameterFieldType.Byte, (byte)electronicKey.ASICVersion);
            // The firmware version is split into three integer columns: major, minor and stamp.
            cmd.AddParameter("firmwareVersionMajor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Major);
            cmd.AddParameter("firmwareVersionMinor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Minor);
            cmd.AddParameter("firmwareVersionStamp", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Stamp);
            cmd.AddParameter("cliqfCode", DatabaseParameterFieldType.Byte, (byte)electronicKey.CLIQFCode);
            cmd.AddParameter("brisaniaGroup", DatabaseParameterFieldType.Integer, electronicKey.BRISANIAGroup);
            cmd.AddParameter("cliqGroup", DatabaseParameterFieldType.Integer, electronicKey.CLIQGroup);
            cmd.AddParameter("cliquid", DatabaseParameterFieldType.Integer, electronicKey.CLIQUID);
            cmd.AddParameter("programmedMode", DatabaseParameterFieldType.Byte, (byte)electronicKey.ProgrammedMode);
            cmd.AddParameter("jobElementStatus", DatabaseParameterFieldType.Byte, (byte)electronicKey.JobElementStatus);
            cmd.AddParameter("useSchedule", DatabaseParameterFieldType.Boolean, electronicKey.UseSchedule);
            cmd.AddParameter("scheduleMode", DatabaseParameterFieldType.Byte, (byte)electronicKey.ScheduleMode);
            // The schedule is stored as raw bytes made by ScheduleDataParser.DataToRaw from both
            // the mode and the data, so the stored bytes and the scheduleMode column sent above
            // come from the same key values.
            cmd.AddParameter("scheduleData", DatabaseParameterFieldType.ByteArray, ScheduleDataParser.DataToRaw(electronicKey.ScheduleMode, electronicKey.ScheduleData));
            cmd.AddParameter("scheduleMaxSize", DatabaseParameterFieldType.Integer, electronicKey.ScheduleMaxSize);
            cmd.AddParameter("validityMode", DatabaseParameterFieldType.Byte, (byte)electronicKey.ValidityMode);
            cmd.AddParameter("validityFrom", DatabaseParameterFieldType.DateTime, electronicKey.ValidityFrom);
            cmd.AddParameter("validityTo", DatabaseParameterFieldType.DateTime, electronicKey.ValidityTo);
            cmd.AddParameter("revalidable", DatabaseParameterFieldType.Boolean, electronicKey.Revalidable);
            cmd.AddParameter("endRevalidation", DatabaseParameterFieldType.DateTime, electronicKey.EndRevalidation);
            cmd.AddParameter("automaticAT", DatabaseParameterFieldType.Boolean, electronicKey.AutomaticAT);
            cmd.AddParameter("dstSummer", DatabaseParameterFieldType.DateTime, electronicKey.DSTSummer);
            cmd.AddParameter("dstWinter", DatabaseParameterFieldType.DateTime, electronicKey.DSTWinter);
            cmd.AddParameter("lastDSTUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastDSTUpdate);
            cmd.AddParameter("lastRemoteUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastRemoteUpdate);
            cmd.AddParameter("lastAuditTrailSavingDateTime", DatabaseParameterFieldType.DateTime, electronicKey.LastAuditTrailSavingDateTime);
        }
        #endregion
    }

    // @endcond
}
