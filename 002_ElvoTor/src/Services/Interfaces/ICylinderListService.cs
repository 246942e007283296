/*
 * Declares a cylinder list contract per system: a showAll/reset fetch, a full-list fetch, a report
 * list, node open and close, data mode get and set, and create, update and delete of cylinders and
 * cylinder groups.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListService
    {
        bool DataLoaded { get; }
        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, bool showAll, bool reset);
        /// <summary>
        /// Returns a plain List, so changes to it raise no collection-change notifications, unlike
        /// the ObservableCollection results of the other fetches.
        /// </summary>
        List<CylinderListItemAdapter> GetFullCylinderListBySystem(int idSystem);
        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);
        CylinderListDataMode GetDataMode();
        void Reset(int idSystem, bool forceReload);
        ObservableCollection<CylinderListItemAdapter> GetCylinderListFilterForReport();
        void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter);
        void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter);
        CylinderListItemCylinderAdapter CreateMultipleCylinder(List<DataModel.Cylinder> cylinders);
        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        /// <summary>
        /// Unlike the same-named call on ICylinderListLockchartService, this one also takes the
        /// system id.
        /// </summary>
        void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup, int idSystem);
        void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
    }
}
