/*
 * Declares a cylinder list contract for one system that is filtered by a key/cylinder state and a
 * structure selection, and that also edits the list: create and delete cylinders, create, update
 * and delete cylinder groups, and move cylinders between groups. Besides the plain open and close
 * calls, a group node's state can be set through a call that returns an awaitable Task.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListLockchartService
    {
        bool DataLoaded { get; }
        /// <summary>
        /// Read-only through this interface.
        /// </summary>
        CylinderListDataMode CylinderListDataMode { get; }
        ObservableCollection<CylinderListItemAdapter> GetCylinderListForReport();
        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure);
        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        Task SetNodeStateCylinderGroup(bool open, CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);
        void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter);
        void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter);
        /// <summary>
        /// Takes a List of data-model cylinders but returns a single adapter, not one per cylinder.
        /// </summary>
        CylinderListItemCylinderAdapter CreateMultipleCylinder(List<DataModel.Cylinder> cylinders);
        void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        /// <summary>
        /// idOldCylGroup defaults to 0 when callers leave it out.
        /// </summary>
        void UpdateEntity(CylinderListItemAdapter adapter, CylinderListItemType type, int idOldCylGroup = 0);
        void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup);
        void Reset(int idSystem, bool forceReload);
    }
}
