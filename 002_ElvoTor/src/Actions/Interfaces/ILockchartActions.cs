namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using ElvoTor.DataModel;
    using ElvoTor.UIModel.Columns;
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

        /// <summary>
        /// Opens the column settings for the kind picked in the dialog. The affected fields are
        /// passed only when that kind matches the section that triggered the call, otherwise null.
        /// </summary>
        void ShowListSettings(ColumnsSection columnsSection, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAffected);

        void ShowJobList();

        /// <summary>
        /// Asks the lockchart report's settings and makes the report where they are given.
        /// </summary>
        void ShowReportSettings();

        bool ApplyDynamicKeyAccessesChanges(ElectronicKey dynamicKey, bool silentMode);

        void AutofillAccesses();
    }
}
