/*
 * Keeps the column layouts for the application's list views, keyed by section: the full catalog of
 * columns each section can show, and the columns chosen for display. Initialize fills the catalog
 * from one generator per section. A section's chosen columns are loaded from the transceiver on
 * first request and then cached, and UpdateColumns writes changes to both the cache and the
 * transceiver. The available-columns query subtracts the cached choice from the catalog, loading
 * the choice first if it is missing. Both caches are static and shared by every instance, and the
 * constructor and Reset replace them; catalog lookups throw KeyNotFoundException until Initialize
 * has registered the section.
 */
using ElvoTor.Enumerations;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Columns.ColumnGenerators;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    /// <summary>
    /// A service over two static caches: the per-section column catalog and the per-section chosen
    /// columns. Callers are expected to call Initialize before any method that reads the catalog.
    /// </summary>
    public class ColumnsService : ServiceBase, IColumnsService
    {
        /// <summary>
        /// Filled on first access through the Transceiver property, not in the constructor.
        /// </summary>
        private IColumnsTransceiver _transceiver;
        /// <summary>
        /// Full set of columns each section can display, built by Initialize.
        /// GetAvailableColumnsBySection, GetFieldInformation and the default branch of
        /// GetDefaultColumnsByCollection read it.
        /// </summary>
        private static Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>> _availableColumnsPerSection;
        /// <summary>
        /// Chosen columns per section, filled lazily by GetColumnsByUser, overwritten by
        /// UpdateColumns, seeded by SetDemoColumns and cleared by Reset. The key is the section
        /// alone, with no system or user id.
        /// </summary>
        private static Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>> _userColumns;

        /// <summary>
        /// Resolves the transceiver from the service locator on first use and reuses it afterwards.
        /// Only GetColumnsByUser and UpdateColumns touch it, so code paths that stay within the
        /// caches never resolve it.
        /// </summary>
        private IColumnsTransceiver Transceiver
        {
            get
            {
                // The null check runs without a lock, so two threads arriving together could each
                // resolve an instance; the last assignment is the one kept.
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IColumnsTransceiver>();
                }

                return _transceiver;
            }
        }

        // Constructors --

        #region Constructors

        public ColumnsService()
        {
            // The dictionaries are static, so constructing any instance discards whatever catalog
            // and chosen columns earlier instances had cached. Until Initialize runs, the catalog
            // is empty.
            _availableColumnsPerSection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            _userColumns = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
        }

        #endregion

        // Public methods --

        #region Public methods

        /// <summary>
        /// Initializes this object
        /// </summary>
        public void Initialize()
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_INITIALIZING);

            // Builds a fresh dictionary and replaces the old one rather than adding to it, so
            // Initialize may be called again (Reset does this) without duplicate-key exceptions.
            _availableColumnsPerSection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>
            {
                { ColumnsSection.SystemList, new SystemListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CKeyList, new CKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.PersonsList, new PersonListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EmployeeList, new EmployeeListColumnGenerator().AvailableColumns() },
                { ColumnsSection.VisitorList, new VisitorListColumnGenerator().AvailableColumns() },
                { ColumnsSection.UserList, new UsersListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderList, new CylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyList, new KeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.MechanicalKeyList, new MechanicalKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.ElectronicKeyList, new ElectronicKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderKeyGroupList, new CylinderKeyGroupListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CKeysxUserList, new CKeyxUserListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeysInPossessionList, new KeysInPossessionListColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartKeys, new LockchartKeysColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartCylinders, new LockchartCylindersColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueKeyList, new OverdueKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueEmployeeList, new OverdueEmployeeListColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueVisitorList, new OverdueVisitorListColumnGenerator().AvailableColumns() },
                { ColumnsSection.JobCylinderList, new JobListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderGroupList, new CylinderGroupListColumnGenerator().AvailableColumns() },
                { ColumnsSection.JobKeyList, new JobListDynamicKeysColumnGenerator().AvailableColumns() },
                { ColumnsSection.BrokenLostCylinderList, new BrokenLostCylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyAccesesCylinderList, new KeyAccessesCylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderAuditTrailList, new CylinderAuditTrailListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyAuditTrailList, new KeyAuditTrailListColumnGenerator().AvailableColumns() },
                { ColumnsSection.BackupReminderList, new BackupReminderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsStatusList, new EventLogsStatusListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsAccessList, new EventLogsAccessListColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartCKeys, new LockchartCKeysColumnGenerator().AvailableColumns() },
                { ColumnsSection.FirmwareUpgradeSessionsList, new FirmwareUpgradeSessionListColumnGenerator().AvailableColumns() },
                { ColumnsSection.FirmwareUpgradeSessionDetailsList, new FirmwareUpgradeSessionDetailListColumnGenerator().AvailableColumns() },
                { ColumnsSection.ImportIssuesList, new ImportIssuesListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsAccessListPortrait, new EventLogsAccessListPortraitColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsStatusListPortrait, new EventLogsStatusListPortraitColumnGenerator().AvailableColumns() },
                { ColumnsSection.HandOut, new HandOutColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsHandOutList, new EventLogsHandOutListColumnGenerator().AvailableColumns() },
                { ColumnsSection.RemoteList, new RemoteListColumnGenerator().AvailableColumns() }
            };
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_INITIALIZED);
        }

        /// <summary>
        /// Get Columns of a collection per user
        /// </summary>
        /// <param name="section"></param>
        /// <param name="idSystem"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_GETCOLUMNSBYUSER + section.ToString() + StringHelper.COLUMNSSERVICE_IDSYSTEM + idSystem.ToString() + StringHelper.COLUMNSSERVICE_IDUSER + idUser.ToString());

            // A cache hit ignores idSystem and idUser. Once a section is cached, every caller gets
            // the same columns until Reset, UpdateColumns or a new instance replaces them.
            if (_userColumns.TryGetValue(section, out ObservableCollection<ColumnsInformation> columns))
            {
                LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_OBTAINED);
                // Wraps the cached collection in a new data model rather than returning a stored
                // model.
                return new ColumnsDataModel(section, columns);
            }

            // Only on a cache miss is the transceiver queried, so the database is read at most
            // once per section between resets.
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_NOTEXIST);

            //Obtain columns saved in database
            ColumnsDataModel userColumns = Transceiver.GetColumnsByUser(section, idSystem, idUser);

            // The transceiver's result is used as is. Its Fields value becomes the cached entry
            // for the section.
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_SETTING);

            //Save user columns
            _userColumns.Add(section, userColumns.Fields);                            

            // The caller receives the same model whose Fields were just cached.
            return userColumns;
        }

        /// <summary>
        /// Get available columns of a collection per user
        /// </summary>
        /// <param name="section"></param>
        /// <param name="idSystem"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_GETAVAILABLECOLUMNSBYUSER);

            // Starts as an empty model for the section. Only catalog columns the user has not
            // chosen are added to it.
            ColumnsDataModel availableColumnsResult = new ColumnsDataModel(section);

            // Throws KeyNotFoundException for a section that Initialize does not register.
            ColumnsDataModel availableColumns = GetAvailableColumnsBySection(section);

            // The filtering runs only when the chosen columns are already cached. Otherwise the
            // method loads them and calls itself again.
            if (_userColumns.TryGetValue(section, out ObservableCollection<ColumnsInformation> userColumns))
            {
                LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_GENERATINGAVAILABLE);
                // Walks the catalog in its own order, so the result keeps catalog order. For
                // example, with catalog A, B, C, D and chosen B, D, the result is A, C.
                foreach (ColumnsInformation availableColumn in availableColumns.Fields) 
                {
                    // Membership uses ColumnsInformation's equality via Contains. Each check scans
                    // the chosen list, so the cost grows with catalog size times chosen count.
                    if (!userColumns.Contains(availableColumn))
                    {
                        availableColumnsResult.Fields.Add(availableColumn);
                    }
                }
                return availableColumnsResult;
            }

            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_NOTEXIST);

            //Load and cache the user columns, then return the remaining available columns for the specified section
            GetColumnsByUser(section, idSystem, idUser);

            return GetAvailableColumnsByUser(section, idSystem, idUser);
        }

        /// <summary>
        /// Get information for each field
        /// </summary>
        /// <param name="fieldID"></param>
        /// <returns>ColumnsInformation Entity</returns>
        public ColumnsInformation GetFieldInformation(ColumnsSection collection, UIModel.Columns.Columns fieldID)
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_GETFIELDINFORMATION);

            // Indexing the catalog throws KeyNotFoundException if Initialize has not registered
            // the section. The loop returns the first column whose Field matches.
            foreach (ColumnsInformation column in _availableColumnsPerSection[collection])
            {
                if (column.Field == fieldID)
                {
                    // Returns the result of CloneEntity instead of the stored catalog entry, so
                    // callers work on a separate object from the one kept in the catalog.
                    return column.CloneEntity();
                }
            }

            // Reached when the section exists but none of its columns has the requested field.
            // Callers must handle the null that follows.
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_UNABLETOGET);

            return null;
        }

        /// <summary>
        /// Get Columns of a collection per Section
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public ColumnsDataModel GetDefaultColumnsByCollection(ColumnsSection collection)
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_GETTINGDEFAULT + collection.ToString());

            // Each case builds a new generator and asks it for its default columns, so every call
            // returns a freshly generated list rather than cached data.
            switch (collection)
            {
                case ColumnsSection.SystemList: return new ColumnsDataModel(collection, new SystemListColumnGenerator().DefaultColumns());
                case ColumnsSection.CKeyList: return new ColumnsDataModel(collection, new CKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.PersonsList: return new ColumnsDataModel(collection, new PersonListColumnGenerator().DefaultColumns());
                case ColumnsSection.EmployeeList: return new ColumnsDataModel(collection, new EmployeeListColumnGenerator().DefaultColumns());
                case ColumnsSection.VisitorList: return new ColumnsDataModel(collection, new VisitorListColumnGenerator().DefaultColumns());
                case ColumnsSection.UserList: return new ColumnsDataModel(collection, new UsersListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderList: return new ColumnsDataModel(collection, new CylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyList: return new ColumnsDataModel(collection, new KeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.MechanicalKeyList: return new ColumnsDataModel(collection, new MechanicalKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.ElectronicKeyList: return new ColumnsDataModel(collection, new ElectronicKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderKeyGroupList: return new ColumnsDataModel(collection, new CylinderKeyGroupListColumnGenerator().DefaultColumns());
                case ColumnsSection.CKeysxUserList: return new ColumnsDataModel(collection, new CKeyxUserListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeysInPossessionList: return new ColumnsDataModel(collection, new KeysInPossessionListColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartKeys: return new ColumnsDataModel(collection, new LockchartKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartCylinders: return new ColumnsDataModel(collection, new LockchartCylindersColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueKeyList: return new ColumnsDataModel(collection, new OverdueKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueEmployeeList: return new ColumnsDataModel(collection, new OverdueEmployeeListColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueVisitorList: return new ColumnsDataModel(collection, new OverdueVisitorListColumnGenerator().DefaultColumns());
                case ColumnsSection.JobCylinderList: return new ColumnsDataModel(collection, new JobListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderGroupList: return new ColumnsDataModel(collection, new CylinderGroupListColumnGenerator().DefaultColumns());
                case ColumnsSection.JobKeyList: return new ColumnsDataModel(collection, new JobListDynamicKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.BrokenLostCylinderList: return new ColumnsDataModel(collection, new BrokenLostCylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyAccesesCylinderList: return new ColumnsDataModel(collection, new KeyAccessesCylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderAuditTrailList: return new ColumnsDataModel(collection, new CylinderAuditTrailListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyAuditTrailList: return new ColumnsDataModel(collection, new KeyAuditTrailListColumnGenerator().DefaultColumns());
                case ColumnsSection.BackupReminderList: return new ColumnsDataModel(collection, new BackupReminderListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsStatusList: return new ColumnsDataModel(collection, new EventLogsStatusListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsAccessList: return new ColumnsDataModel(collection, new EventLogsAccessListColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartCKeys: return new ColumnsDataModel(collection, new LockchartCKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.FirmwareUpgradeSessionsList: return new ColumnsDataModel(collection, new FirmwareUpgradeSessionListColumnGenerator().DefaultColumns());
                case ColumnsSection.FirmwareUpgradeSessionDetailsList: return new ColumnsDataModel(collection, new FirmwareUpgradeSessionDetailListColumnGenerator().DefaultColumns());
                case ColumnsSection.ImportIssuesList: return new ColumnsDataModel(collection, new ImportIssuesListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsAccessListPortrait: return new ColumnsDataModel(collection, new EventLogsAccessListPortraitColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsStatusListPortrait: return new ColumnsDataModel(collection, new EventLogsStatusListPortraitColumnGenerator().DefaultColumns());
                case ColumnsSection.HandOut: return new ColumnsDataModel(collection, new HandOutColumnGenerator().DefaultColumns());
                case ColumnsSection.RemoteList: return new ColumnsDataModel(collection, new RemoteListColumnGenerator().DefaultColumns());
                // Any section without a case, such as EventLogsHandOutList, gets the whole catalog
                // as its defaults. A section missing from the catalog throws KeyNotFoundException
                // here.
                default: return new ColumnsDataModel(collection, _availableColumnsPerSection[collection]);
            }
        }

        /// <summary>
        /// Updates columns for a section + user
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="idSystem"></param>
        /// <param name="idUser"></param>
        public void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser)
        {
            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_UPDATING);

            // Update cached columns
            _userColumns[columns.Collection] = columns.Fields;

            // The cache is changed before persistence. If the transceiver call throws, the cache
            // still holds the new columns while the stored copy keeps the old ones.
            Transceiver.UpdateColumns(columns, idSystem, idUser);

            LogManager.LogTechnical(StringHelper.COLUMNSSERVICE_COMPLETED);
        }

        /// <summary>
        /// Reset the cached info for each user
        /// </summary>
        public void Reset()
        {
            // Dropping the chosen-column cache means the next GetColumnsByUser for each section
            // asks the transceiver again.
            _userColumns = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            _availableColumnsPerSection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            // Rebuilds the catalog, so after Reset the available, default and field lookups work
            // as after the first Initialize.
            Initialize();
        }

        /// <summary>
        /// Sets the demo columns for the given section and user
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idUser"></param>
        /// <param name="idSection"></param>
        /// <param name="columnsData"></param>
        public void SetDemoColumns(int idSystem, int idUser, int idSection, byte[] columnsData)
        {
            // The integer section id is cast to ColumnsSection without a range check.
            ColumnsDataModel columns = new ColumnsDataModel((ColumnsSection)idSection);
            // The parser receives the model by reference, so it may fill the existing model or
            // replace it. Fields is read from whichever model it leaves behind.
            ColumnsParser.RawToData(columnsData, ref columns);
            // Add throws ArgumentException if the section already has cached columns, whether from
            // an earlier demo call or from GetColumnsByUser. Reset clears them first.
            _userColumns.Add((ColumnsSection)idSection, columns.Fields);
        }

        #endregion

        // Private methods --

        #region Private methods

        /// <summary>
        /// Get all available columns of a section
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private ColumnsDataModel GetAvailableColumnsBySection(ColumnsSection section)
        {
            // Shared lookup for the catalog. The indexer throws KeyNotFoundException for a section
            // that Initialize does not register.
            return new ColumnsDataModel(section, _availableColumnsPerSection[section]);
        }

        #endregion
    }
}
