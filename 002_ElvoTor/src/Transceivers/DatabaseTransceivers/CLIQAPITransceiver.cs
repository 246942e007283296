/*
 * Keeps each system's CLIQ API records in the database through stored procedures: system and
 * software information, groups, system keys, crypto keys and random modifiers. Every public create
 * method goes through the private execute helper and passes a lambda that adds its parameters;
 * execute fails unless the procedure reports exactly one affected row. Every getter goes through
 * the generic read helper, which pairs a field indexer with that indexer's Read method and returns
 * all rows; single-item getters take the first row or null. Values that arrive as ProtectedBytes
 * are written as raw byte arrays from GetData. Two further methods switch the MKS index of the AES
 * systems table off and on around a restore.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Resources.CultureBasedResources.Manager;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the keys and secrets of
    /// the CLIQ systems.
    /// </summary>
    public class CLIQAPITransceiver : TransceiverBase, ICLIQAPITransceiver
    {
        /// <summary>
        /// The index name is handed to DatabaseManager together with the AES systems table;
        /// disabling and enabling use this same constant, so they always act on the same index.
        /// </summary>
        private const string AESSystemsMKSIndex = "[IX_AESSystems_MKS]";

        /// <summary>
        /// One indexer per record kind. Each getter passes an indexer to read along with that same
        /// indexer's Read method, so the pair must always match.
        /// </summary>
        private CLIQAPIGroupInformationFieldIndexer mGroupFieldIndexer = new CLIQAPIGroupInformationFieldIndexer();
        private CLIQAPISystemKeyInformationExtendedFieldIndexer mSystemKeyFieldIndexer = new CLIQAPISystemKeyInformationExtendedFieldIndexer();
        private CLIQAPICryptoKeyInformationFieldIndexer mCryptoKeyFieldIndexer = new CLIQAPICryptoKeyInformationFieldIndexer();
        private CLIQAPIRandomModifierInformationFieldIndexer mRandomModifierFieldIndexer = new CLIQAPIRandomModifierInformationFieldIndexer();
        private CLIQAPISoftwareInformationFieldIndexer mSoftwareFieldIndexer = new CLIQAPISoftwareInformationFieldIndexer();
        private CLIQAPISystemInformationFieldIndexer mSystemFieldIndexer = new CLIQAPISystemInformationFieldIndexer();

        public CLIQAPITransceiver() : base()
        {

        }

        public void CreateSystemInformation(int idSystem, CLIQAPIAACompany aaCompany, string mks, CLIQAPISystemType systemType, ProtectedBytes kdm, ProtectedBytes kdes)
        {
            // The lambda only adds parameters; execute owns the connection, the row-count check
            // and the error wrapping.
            execute(StoredProcedureNames.CLIQAPI.CreateSystemInformation, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                // aaCompany is sent as a byte, while systemType is sent as an int.
                cmd.AddParameter("aaCompany", DatabaseParameterFieldType.Byte, (byte)aaCompany);
                cmd.AddParameter("mks", DatabaseParameterFieldType.String, mks);
                cmd.AddParameter("systemType", DatabaseParameterFieldType.Integer, (int)systemType);
                // The ?. operator turns a null ProtectedBytes into a null parameter value instead
                // of raising a NullReferenceException.
                cmd.AddParameter("kdm", DatabaseParameterFieldType.ByteArray, kdm?.GetData());
                cmd.AddParameter("kdes", DatabaseParameterFieldType.ByteArray, kdes?.GetData());
            });
        }

        /// <summary>
        /// Returns null when the system has no system information.
        /// </summary>
        public CLIQAPISystemInformation GetSystemInformation(int idSystem)
        {
            ObservableCollection<CLIQAPISystemInformation> result = read(StoredProcedureNames.CLIQAPI.GetSystemInformation, mSystemFieldIndexer, mSystemFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));

            // Any rows after the first are ignored.
            return result.Count > 0 ? result[0] : null;
        }

        /// <summary>
        /// Deletes the keys and secrets of the system.
        /// </summary>
        public void DeleteSystem(int idSystem)
        {
            // Goes through execute like the create methods, so it is subject to the same one-row
            // check and save error.
            execute(StoredProcedureNames.CLIQAPI.DeleteSystem, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));
        }

        public void CreateSoftwareInformation(int idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode swFCode, ProtectedBytes kpwd)
        {
            execute(StoredProcedureNames.CLIQAPI.CreateSoftwareInformation, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("aaCompany", DatabaseParameterFieldType.Byte, (byte)aaCompany);
                cmd.AddParameter("swFCode", DatabaseParameterFieldType.Byte, (byte)swFCode);
                // kpwd is the only byte-array value here; a null one is passed as a null value.
                cmd.AddParameter("kpwd", DatabaseParameterFieldType.ByteArray, kpwd?.GetData());
            });
        }

        /// <summary>
        /// Returns null when the system has no software information.
        /// </summary>
        public CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem)
        {
            ObservableCollection<CLIQAPISoftwareInformation> result = read(StoredProcedureNames.CLIQAPI.GetSoftwareInformation, mSoftwareFieldIndexer, mSoftwareFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));

            return result.Count > 0 ? result[0] : null;
        }

        public void CreateGroup(int idSystem, CLIQAPIFCode fCode, int group, ProtectedBytes sid, ProtectedBytes kgr)
        {
            execute(StoredProcedureNames.CLIQAPI.CreateGroup, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                // fCode is sent as a byte; together with the system and the group number it is
                // what GetGroup looks up by.
                cmd.AddParameter("fCode", DatabaseParameterFieldType.Byte, (byte)fCode);
                cmd.AddParameter("group", DatabaseParameterFieldType.Integer, group);
                cmd.AddParameter("sid", DatabaseParameterFieldType.ByteArray, sid?.GetData());
                cmd.AddParameter("kgr", DatabaseParameterFieldType.ByteArray, kgr?.GetData());
            });
        }

        /// <summary>
        /// Returns null when the system has no such group.
        /// </summary>
        public CLIQAPIGroupInformation GetGroup(int idSystem, CLIQAPIFCode fCode, int group)
        {
            ObservableCollection<CLIQAPIGroupInformation> result = read(StoredProcedureNames.CLIQAPI.GetGroup, mGroupFieldIndexer, mGroupFieldIndexer.Read, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("fCode", DatabaseParameterFieldType.Byte, (byte)fCode);
                cmd.AddParameter("group", DatabaseParameterFieldType.Integer, group);
            });

            // Only the first matching row is returned.
            return result.Count > 0 ? result[0] : null;
        }

        public ObservableCollection<CLIQAPIGroupInformation> GetGroupsBySystem(int idSystem)
        {
            // Returns an empty collection, never null, when the system has no groups.
            return read(StoredProcedureNames.CLIQAPI.GetGroupsBySystem, mGroupFieldIndexer, mGroupFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));
        }

        public void CreateSystemKey(int idSystem, int idSystemKey, CLIQAPIFCode fCode, int group, int uid, CLIQAPISystemKeyStatus status, ProtectedBytes kswid, ProtectedBytes kswidPwd, ProtectedBytes pin, ProtectedBytes puk, ProtectedBytes kUpdate)
        {
            execute(StoredProcedureNames.CLIQAPI.CreateSystemKey, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                // idSystemKey is supplied by the caller rather than generated here;
                // CreateCryptoKey and GetCryptoKey take the same idSystemKey.
                cmd.AddParameter("idSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                cmd.AddParameter("fCode", DatabaseParameterFieldType.Byte, (byte)fCode);
                cmd.AddParameter("group", DatabaseParameterFieldType.Integer, group);
                cmd.AddParameter("uid", DatabaseParameterFieldType.Integer, uid);
                cmd.AddParameter("status", DatabaseParameterFieldType.Byte, (byte)status);
                // Each of the five byte-array values may be null and is then passed as a null
                // value.
                cmd.AddParameter("kswid", DatabaseParameterFieldType.ByteArray, kswid?.GetData());
                cmd.AddParameter("kswidPwd", DatabaseParameterFieldType.ByteArray, kswidPwd?.GetData());
                cmd.AddParameter("pin", DatabaseParameterFieldType.ByteArray, pin?.GetData());
                cmd.AddParameter("puk", DatabaseParameterFieldType.ByteArray, puk?.GetData());
                cmd.AddParameter("kUpdate", DatabaseParameterFieldType.ByteArray, kUpdate?.GetData());
            });
        }

        public ObservableCollection<CLIQAPISystemKeyInformationExtended> GetSystemKeysBySystem(int idSystem)
        {
            // Returns every system key of the system, read with the extended system-key indexer.
            return read(StoredProcedureNames.CLIQAPI.GetSystemKeysBySystem, mSystemKeyFieldIndexer, mSystemKeyFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));
        }

        public void DisableSystemKey(int idSystem, int group, int uid)
        {
            // Succeeds only when exactly one row changes, so a group and uid pair that is not
            // stored throws the save error.
            execute(StoredProcedureNames.CLIQAPI.DisableSystemKey, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("group", DatabaseParameterFieldType.Integer, group);
                cmd.AddParameter("uid", DatabaseParameterFieldType.Integer, uid);
            });
        }

        public void CreateCryptoKey(int idSystem, int idSystemKey, int idFile, ProtectedBytes key)
        {
            execute(StoredProcedureNames.CLIQAPI.CreateCryptoKey, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("idSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                cmd.AddParameter("idFile", DatabaseParameterFieldType.Integer, idFile);
                // A crypto key is addressed by system, system key and file, the same three values
                // GetCryptoKey looks it up by.
                cmd.AddParameter("key", DatabaseParameterFieldType.ByteArray, key?.GetData());
            });
        }

        /// <summary>
        /// Returns null when the system key has no key for the file.
        /// </summary>
        public ProtectedBytes GetCryptoKey(int idSystem, int idSystemKey, int idFile)
        {
            ObservableCollection<CLIQAPICryptoKeyInformation> result = read(StoredProcedureNames.CLIQAPI.GetCryptoKey, mCryptoKeyFieldIndexer, mCryptoKeyFieldIndexer.Read, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("idSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                cmd.AddParameter("idFile", DatabaseParameterFieldType.Integer, idFile);
            });

            // Hands back only the Key of the first row, not the whole record.
            return result.Count > 0 ? result[0].Key : null;
        }

        public ObservableCollection<CLIQAPICryptoKeyInformation> GetCryptoKeysBySystem(int idSystem)
        {
            // Returns an empty collection, never null, when the system has no crypto keys.
            return read(StoredProcedureNames.CLIQAPI.GetCryptoKeysBySystem, mCryptoKeyFieldIndexer, mCryptoKeyFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));
        }

        public void CreateRandomModifier(int idSystem, int idFile, ProtectedBytes keyModifier, ProtectedBytes mac)
        {
            execute(StoredProcedureNames.CLIQAPI.CreateRandomModifier, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("idFile", DatabaseParameterFieldType.Integer, idFile);
                // keyModifier and mac are sent as raw byte arrays, or as null when they are null.
                cmd.AddParameter("keyModifier", DatabaseParameterFieldType.ByteArray, keyModifier?.GetData());
                cmd.AddParameter("mac", DatabaseParameterFieldType.ByteArray, mac?.GetData());
            });
        }

        /// <summary>
        /// Returns null when the system has no modifier for the file.
        /// </summary>
        public CLIQAPIRandomModifierInformation GetRandomModifier(int idSystem, int idFile)
        {
            ObservableCollection<CLIQAPIRandomModifierInformation> result = read(StoredProcedureNames.CLIQAPI.GetRandomModifier, mRandomModifierFieldIndexer, mRandomModifierFieldIndexer.Read, cmd =>
            {
                cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.AddParameter("idFile", DatabaseParameterFieldType.Integer, idFile);
            });

            // Rows after the first are ignored.
            return result.Count > 0 ? result[0] : null;
        }

        public ObservableCollection<CLIQAPIRandomModifierInformation> GetRandomModifiersBySystem(int idSystem)
        {
            // Returns an empty collection, never null, when the system has no random modifiers.
            return read(StoredProcedureNames.CLIQAPI.GetRandomModifiersBySystem, mRandomModifierFieldIndexer, mRandomModifierFieldIndexer.Read, cmd => cmd.AddParameter("idSystem", DatabaseParameterFieldType.Integer, idSystem));
        }

        /// <summary>
        /// A restore writes the systems again; the unique index on their MKS is off meanwhile.
        /// </summary>
        public void DisableAESSystemsMKSIndex()
        {
            // Must be followed by EnableAESSystemsMKSIndex once the systems are written; nothing
            // in this class turns the index back on automatically.
            DatabaseManager.DisableIndex(AESSystemsMKSIndex, DBTableNames.AESSystemsTable);
        }

        public void EnableAESSystemsMKSIndex()
        {
            // Uses the same index name and table as the disable call.
            DatabaseManager.EnableIndex(AESSystemsMKSIndex, DBTableNames.AESSystemsTable);
        }

        #region Private methods
        /// <summary>
        /// Runs a stored procedure that writes one row.
        /// </summary>
        private void execute(string storedProcedureName, Action<IDatabaseCommand> addParameters)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(storedProcedureName);
                    // The callback adds its parameters before Execute runs, so the command is sent
                    // with exactly what the caller supplied.
                    addParameters(cmd);

                    // A count of 1 passes; 0 or 2 throws ErrorTransceiver_SaveCLIQAPIData, and
                    // that exception is then rethrown unchanged by the first catch.
                    int numRows = cmd.Execute();
                    if (numRows != 1)
                    {
                        throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCLIQAPIData);
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Lets the row-count error through unchanged instead of wrapping it a second time
                // under the same message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Connection and command failures get the same save message, with the cause kept
                // as the inner exception.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_SaveCLIQAPIData, ex);
            }
        }

        /// <summary>
        /// Runs a stored procedure and reads every row it returns.
        /// </summary>
        private ObservableCollection<T> read<T>(string storedProcedureName, IDatabaseFieldIndexer fieldIndexer, Func<IDatabaseRows, T> readRow, Action<IDatabaseCommand> addParameters)
        {
            // Created before the try, so a query that returns no rows yields an empty collection
            // rather than null.
            ObservableCollection<T> result = new ObservableCollection<T>();

            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = databaseConnection.CreateCommand(storedProcedureName);
                    addParameters(cmd);

                    // The indexer goes to ExecuteQuery, while readRow, normally that indexer's
                    // Read, builds each item from the current row.
                    IDatabaseRows queryResult = cmd.ExecuteQuery(fieldIndexer);

                    // The count is taken once; each pass reads the current row before NextRow, so
                    // 2 rows give 2 items and 0 rows give none.
                    int numRows = queryResult.CountRows();
                    for (int i = 0; i < numRows; i++)
                    {
                        result.Add(readRow(queryResult));
                        queryResult.NextRow();
                    }

                    queryResult.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Read failures carry the load message, while write failures from execute carry
                // the save message.
                throw new DatabaseManagerBaseException(ManagerStrings.ErrorTransceiver_LoadCLIQAPIData, ex);
            }
        }
        #endregion
    }

    // @endcond
}
