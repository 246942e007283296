using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.Services
{
    /// <summary>
    /// The cylinder tree of the lockchart: the cylinder list's tree, kept apart from the cylinder
    /// list view's own, with the lockchart's state filter.
    /// </summary>
    public class CylinderListLockchartService : CylinderListService, ICylinderListLockchartService
    {
        #region Private Fields

        private int _idSystem;

        #endregion

        #region Public Properties

        public CylinderListDataMode CylinderListDataMode
        {
            get { return GetDataMode(); }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<CylinderListItemAdapter> GetCylinderListForReport()
        {
            return GetCylinderListFilterForReport();
        }

        /// <summary>
        /// Active elements hide the broken, lost and planned cylinders; the other states show them
        /// all.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure)
        {
            _idSystem = idSystem;
            return GetCylinderListBySystem(idSystem, filterState != SelectionKeyCylinderStates.ActiveElements, reset);
        }

        /// <summary>
        /// Opens a closed group or closes an opened one; a group in any other state is left as it is.
        /// </summary>
        public Task SetNodeStateCylinderGroup(bool open, CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            if (open && cylinderGroupAdapter.NodeState == ListNodeState.Closed)
            {
                OpenNode(cylinderGroupAdapter);
            }
            else if (!open && cylinderGroupAdapter.NodeState == ListNodeState.Opened)
            {
                CloseNode(cylinderGroupAdapter);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the adapter in place of the row of the same ID and type; a group goes through
        /// UpdateCylinderGroup, so its cylinders are listed again.
        /// </summary>
        public void UpdateEntity(CylinderListItemAdapter adapter, CylinderListItemType type, int idOldCylGroup = 0)
        {
            if (type == CylinderListItemType.CylinderGroup)
            {
                UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)adapter);
                return;
            }

            if (type == CylinderListItemType.CylinderGrouped)
            {
                adapter = new CylinderListItemCylinderGroupedAdapter(((CylinderListItemCylinderAdapter)adapter).UnderlyingCylinder);
            }

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == adapter.ID.ID && Entities[i].ID.ItemType == type)
                {
                    Entities[i] = adapter;
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree of the system, as the cylinder list's Reset does.
        /// </summary>
        public new void Reset(int idSystem, bool forceReload)
        {
            _idSystem = idSystem;
            base.Reset(idSystem, forceReload);
        }

        /// <summary>
        /// Works on the system of the list last loaded.
        /// </summary>
        public void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup)
        {
            UpdateCylinderFromCylinderGroup(idOldCylinderGroup, idNewCylinderGroup, _idSystem);
        }

        #endregion
    }
}
