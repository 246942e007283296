/*
 * Declares a cylinder list contract with the same shape as its sibling list interfaces:
 * CylinderListItemAdapter collections per system, group node open and close, data mode and reset.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListChangeAccessesLockchartService
    {
        bool DataLoaded { get; }
        /// <summary>
        /// changingAccesses defaults to false, so callers may leave it out.
        /// </summary>
        ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, bool showAll, bool reset, bool showOnlyElectronic, bool initial, bool changingAccesses = false);
        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);
        void Reset(int idSystem, bool forceReload);
    }
}
