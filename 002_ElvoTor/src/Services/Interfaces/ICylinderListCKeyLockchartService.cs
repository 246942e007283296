/*
 * Declares a contract for building a cylinder list of adapter items for one system, with flags
 * passed on each fetch, node open and close on cylinder groups, a data mode setter and a reset.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderListCKeyLockchartService
    {
        bool DataLoaded { get; }
        ObservableCollection<CylinderListItemAdapter> GetCylinderCKeyListBySystem(int idSystem, bool showAll, bool reset, bool showOnlyElectronic, bool initial);
        void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter);
        void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode);
        void Reset(int idSystem, bool forceReload);
    }
}
