/*
 * Caches the key groups of one system in two places: the base class entity list and a secondary
 * index keyed by key line. Both are filled from IKeyGroupsTransceiver by LoadCache. Every public
 * lookup calls LoadCache first, so the cache fills lazily. Once DataLoaded is true, calls with a
 * different idSystem still see the cached groups until Reset clears the flag. Create writes
 * through the transceiver and then adds the group to both the list and the index, while Update
 * only forwards to the transceiver.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class KeyGroupsService : DataServiceBase<KeyGroup, int>, IKeyGroupsService
    {
        #region Private Fields

        private IKeyGroupsTransceiver _transceiver;
        /// <summary>
        /// Maps a key line ID to its key groups. The inner key is either the group's ID or its
        /// GroupPosition, depending on how LoadCache filled it.
        /// </summary>
        private ChildItemIndex<int, int, KeyGroup> _keyLineKeyGroupsIndex = new ChildItemIndex<int, int, KeyGroup>();

        #endregion

        #region Constructor

        public KeyGroupsService()
            : base(ListEntityType.KeyGroups)
        {

        }

        #endregion

        #region Private Properties

        private IKeyGroupsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem)
        {
            LoadCache(idSystem);
            return Entities;
        }

        public void CreateKeyGroup(KeyGroup keyGroup)
        {
            LoadCache(keyGroup.IDSystem);
            // The transceiver call comes before the cache updates, so a create that throws leaves
            // the cached list and index unchanged. A new group is always indexed under its ID.
            Transceiver.CreateKeyGroup(keyGroup);
            AddEntity(keyGroup);
            _keyLineKeyGroupsIndex.AddChildItem(keyGroup.IDKeyLine, keyGroup.ID, keyGroup);
        }

        public void UpdateKeyGroup(KeyGroup keyGroup)
        {
            LoadCache(keyGroup.IDSystem);
            Transceiver.UpdateKeyGroup(keyGroup);
        }

        /// <summary>
        /// Looks up children by the key line's ID in the index built by LoadCache and
        /// CreateKeyGroup.
        /// </summary>
        public ObservableCollection<KeyGroup> GetKeyGroupsByKeyLine(KeyLine keyLine)
        {
            LoadCache(keyLine.IDSystem);
            return _keyLineKeyGroupsIndex.GetChildren(keyLine.ID);
        }

        public KeyGroup GetKeyGroupByID(int idSystem, int id)
        {
            LoadCache(idSystem);
            return GetByID(id);
        }

        public KeyGroup GetKeyGroupByExternalID(int idSystem, string externalID)
        {
            LoadCache(idSystem);

            // A linear scan that returns the first match or null. The string == compares ordinally
            // and case-sensitively, and a null externalID matches groups whose IDExternal is null.
            for (int i = 0, count = Entities.Count; i < count; i++)
            {
                if (Entities[i].IDExternal == externalID)
                    return Entities[i];
            }
            return null;
        }

        public KeyGroup GetKeyGroupByCLIQGroup(int idSystem, int cliqGroup)
        {
            LoadCache(idSystem);

            for (int i = 0, count = Entities.Count; i < count; i++)
            {
                if (Entities[i].CLIQGroup == cliqGroup)
                    return Entities[i];
            }
            return null;
        }

        /// <summary>
        /// Clearing DataLoaded makes the next LoadCache fetch again. With forceReload the fetch
        /// happens now and rebuilds both the list and the index; otherwise only the entity list is
        /// emptied here.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            if (forceReload)
                LoadCache(idSystem);
            else
                ClearEntities();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Does nothing once DataLoaded is true. LoadingData is reset in finally even if the
        /// transceiver throws; on failure DataLoaded stays false, so the next call retries.
        /// </summary>
        private void LoadCache(int idSystem)
        {
            if (!DataLoaded)
            {
                try
                {
                    LoadingData = true;
                    ObservableCollection<KeyGroup> keyLines = Transceiver.GetKeyGroupsBySystem(idSystem);
                    int count = keyLines.Count;
                    LogManager.LogTechnical("KeyGroupsService.LoadCache - Loaded " + count.ToString());

                    ClearEntities();
                    _keyLineKeyGroupsIndex.Clear();

                    for (int i = 0; i < count; i++)
                    {
                        KeyGroup keyGroup = keyLines[i];
                        AddEntity(keyLines[i]); 

                        // The whole loaded list is counted on every iteration. If any group has
                        // GroupPosition 0, every group is indexed by ID; otherwise each is indexed
                        // by GroupPosition. For example, positions 1, 2, 3 become keys 1, 2, 3,
                        // but positions 0 and 1 key the groups by their IDs.
                        if (keyLines.Count(x => x.GroupPosition == 0) > 0)
                        {
                            _keyLineKeyGroupsIndex.AddChildItem(keyGroup.IDKeyLine, keyGroup.ID, keyGroup);
                        }
                        else
                        {
                            _keyLineKeyGroupsIndex.AddChildItem(keyGroup.IDKeyLine, keyGroup.GroupPosition, keyGroup);
                        }
                    }

                    DataLoaded = true;
                }
                finally
                {
                    LoadingData = false;
                }
            }
        }

        #endregion
    }
}
