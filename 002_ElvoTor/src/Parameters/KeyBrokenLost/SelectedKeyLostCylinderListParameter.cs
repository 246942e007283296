/*
 * Holds an ObservableCollection of KeyLostAffectedCylinderItem entries; because the collection is
 * a reference type, the same instance is kept, so items its creator adds or removes later remain
 * visible through KeyLostCylinderList.
 */
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SelectedKeyLostCylinderListParameter : ParameterBase
    {
        public SelectedKeyLostCylinderListParameter(ObservableCollection<KeyLostAffectedCylinderItem> keyLostCylinderList)
        {
            KeyLostCylinderList = keyLostCylinderList;
        }

        public ObservableCollection<KeyLostAffectedCylinderItem> KeyLostCylinderList { get; internal set; }
    }
}
