namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.UIModel.Lockchart;

    /// <summary>
    /// Definition of the Lockchart actions.
    /// </summary>
    public interface ILockchartActions
    {
        /// <summary>
        /// Builds the key's target list together with its add and remove deltas from the stored
        /// accesses. Only sides that are programmed Functional with a nonzero group and UID are
        /// considered. The two ref lists are appended to, not reset, so callers pass them in empty.
        /// </summary>
        ObservableCollection<LOALListItem> GenerateDynamicKeyLOALList(ElectronicKey dynamicKey, ref List<LOALListItem> addDeltaLoalList, ref List<LOALListItem> removeDeltaLoalList);
    }
}
