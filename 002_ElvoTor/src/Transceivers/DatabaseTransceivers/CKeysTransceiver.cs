/*
 * Persists CKey records and answers lookups about them through stored procedures, opening a new
 * database connection for every call. List and single lookups run a query with the shared field
 * indexer and read the rows into CKey objects. Create and update send the full set of CKey columns
 * from one helper and require exactly one affected row. A count query tells whether a user holds
 * any CKey. The firmware version is stored as three integers and the list sizes as a byte array
 * built by GetBytes. Every failure reaches the caller as a DatabaseManagerBaseException whose
 * message names the load, save, create, update or delete step.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the CKey class.
    /// </summary>
    public class CKeysTransceiver : TransceiverBase, ICKeysTransceiver
    {
        /// <summary>
        /// One indexer for every query of this instance; it is passed to ExecuteQuery and then
        /// builds each CKey from the current row.
        /// </summary>
        private CKeyFieldIndexer mCKeyFieldIndexer = new CKeyFieldIndexer();

        public CKeysTransceiver() : base()
        {

        }

        /// <summary>
        /// Returns an empty collection, never null, when the system has no CKeys.
        /// </summary>
        public ObservableCollection<CKey> GetCKeysBySystem(int idSystem)
        {
            ObservableCollection<CKey> result = new ObservableCollection<CKey>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.GetCKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCKeyFieldIndexer);

                    // The row count is read once; each pass reads the current row before NextRow,
                    // so 3 rows give 3 CKeys in result order.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(mCKeyFieldIndexer.Read(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any error while connecting, querying or reading is reported with the load
                // message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCKeys, ex);
            }
        }

        public CKey CreateCKey(CKey cKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.CreateCKey);
                    addCKeyParameters(cmd, cKey);

                    // Exactly one row must be written; 0 or more than 1 throws the create error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_CreateCKey);
                    }
                }

                // The same instance is returned, and nothing is read back from the database.
                return cKey;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Rethrows the create error directly so the general catch does not rewrap it under
                // the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, including a null FirmwareVersion or ListSizes in the helper,
                // is reported with the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCKeys, ex);
            }
        }

        public void UpdateCKey(CKey cKey)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.UpdateCKey);
                    addCKeyParameters(cmd, cKey);

                    // A count of 1 passes; 0, for example when no stored CKey matches, throws the
                    // update error.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_UpdateCKey);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Keeps the update error as it is rather than wrapping it under the save message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCKeys, ex);
            }
        }

        public void DeleteCKeysBySystem(int idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.DeleteCKeysBySystem);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Affected rows are not counted, so a system without CKeys completes without
                    // error.
                    cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_DeleteCKeys, ex);
            }
        }

        /// <summary>
        /// Returns null when no C-Key of the system has this group and UID.
        /// </summary>
        public virtual CKey GetCKeyByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            // Starts as null, which is what is returned when no row matches.
            CKey result = null;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.GetCKeyByCLIQOIdentity);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("cliqGroup", DatabaseParameterFieldType.Integer, cliqGroup);
                    cmd.AddParameter("cliqUID", DatabaseParameterFieldType.Integer, cliqUID);

                    IDatabaseRows queryResult = cmd.ExecuteQuery(mCKeyFieldIndexer);

                    // Only the first row is read; any further rows for the same group and UID are
                    // ignored.
                    if (queryResult.CountRows() > 0)
                    {
                        result = mCKeyFieldIndexer.Read(queryResult);
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors are reported with the same load message as the list query.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCKeys, ex);
            }
        }

        /// <summary>
        /// Counts the C-Keys the user holds.
        /// </summary>
        public bool HasCKeysInPossessionByUser(int idUser, int idSystem)
        {
            // Stays 0 when the count query returns no row, which gives false.
            int result = 0;

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.CountCKeysByUser);
                    cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, idUser);

                    // No field indexer is used, so the count is read by position from column 0 of
                    // the first row. A count of 2 gives true and a count of 0 gives false.
                    IDatabaseRows queryResult = cmd.ExecuteQuery();

                    if (queryResult.CountRows() > 0)
                    {
                        result = queryResult.GetInteger(0);
                    }

                    queryResult.Close();
                }

                // Any positive count means the user holds at least one CKey; the number itself is
                // not returned.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCKeys, ex);
            }
        }

        #region Private methods
        /// <summary>
        /// Create and update send the same columns.
        /// </summary>
        private void addCKeyParameters(IDatabaseCommand cmd, CKey cKey)
        {
            // Both create and update send every column below, id included.
            cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, cKey.IDSystem);
            cmd.AddParameter("id", DatabaseParameterFieldType.Integer, cKey.ID);
            // Name and notes are sent with a size limit from DataModelSizes.CKeys; marking,
            // statusChangedNotes and idExternal are sent without one.
            cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.CKeys.Name, cKey.Name);
            cmd.AddParameter("marking", DatabaseParameterFieldType.String, cKey.Marking);
            cmd.AddParameter("idUser", DatabaseParameterFieldType.Integer, cKey.IDUser);
            // Type, status and programmed mode are sent as the byte values of their enums.
            cmd.AddParameter("type", DatabaseParameterFieldType.Byte, (byte)cKey.Type);
            cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)cKey.Status);
            cmd.AddParameter("cliqGroup", DatabaseParameterFieldType.Integer, cKey.CLIQGroup);
            cmd.AddParameter("cliquid", DatabaseParameterFieldType.Integer, cKey.CLIQUID);
            cmd.AddParameter("programmedMode", DatabaseParameterFieldType.Byte, (byte)cKey.ProgrammedMode);
            cmd.AddParameter("notes", DatabaseParameterFieldType.String, DataModelSizes.CKeys.Notes, cKey.Notes);
            cmd.AddParameter("idHandOut", DatabaseParameterFieldType.Integer, cKey.IDHandOut);
            cmd.AddParameter("idHandIn", DatabaseParameterFieldType.Integer, cKey.IDHandIn);
            cmd.AddParameter("statusChangedNotes", DatabaseParameterFieldType.String, cKey.StatusChangedNotes);
            cmd.AddParameter("idExternal", DatabaseParameterFieldType.String, cKey.IDExternal);
            cmd.AddParameter("groupSIDWrong", DatabaseParameterFieldType.Boolean, cKey.GroupSIDWrong);
            cmd.AddParameter("totalMemorySize", DatabaseParameterFieldType.Integer, cKey.TotalMemorySize);
            cmd.AddParameter("upgradeCylinderFirmwaresMode", DatabaseParameterFieldType.Boolean, cKey.UpgradeCylinderFirmwaresMode);
            cmd.AddParameter("asicVersion", DatabaseParameterFieldType.Byte, cKey.ASICVersion);
            // The firmware version is split into three integer columns. FirmwareVersion must not
            // be null, or a NullReferenceException is raised here.
            cmd.AddParameter("firmwareVersionMajor", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Major);
            cmd.AddParameter("firmwareVersionMinor", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Minor);
            cmd.AddParameter("firmwareVersionStamp", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Stamp);
            // The list sizes are flattened by GetBytes into one byte-array column, so ListSizes
            // must be set.
            cmd.AddParameter("listSizes", DatabaseParameterFieldType.ByteArray, cKey.ListSizes.GetBytes());
        }
        #endregion
    }

    // @endcond
}
