/*
 * Holds per-user display filters for the key, cylinder, person, remote and lockchart lists as
 * plain properties. The constructor gives every value its starting state, and later assignments
 * are not checked.
 */
using ElvoTor.Utils.Base;


namespace ElvoTor.DataModel.SubModel.UserConfiguration
{
    public class UserConfigurationLists
    {
        private bool _KeyListShowAll;
        private bool _CylinderListShowAll;
        private bool _LockchartShowAll;
        private bool _LockchartShowOnlyElectronic;
        private bool _PersonListShowAll;
        private bool _RemoteListShowAll;
        private int _LockchartShowStates;
        private int _LockchartShowStructure;

        /// <summary>
        /// By default every list shows all entries, and the lockchart is not limited to electronic
        /// items.
        /// </summary>
        public UserConfigurationLists()
        {
            KeyListShowAll = true;
            CylinderListShowAll = true;
            LockchartShowAll = true;
            LockchartShowOnlyElectronic = false;
            PersonListShowAll = true;
            RemoteListShowAll = true;
            // Both integer settings start at zero. Nothing here limits their range, so any int can
            // be stored.
            LockchartShowStates = 0;
            LockchartShowStructure = 0;
        }

        public bool KeyListShowAll { get => _KeyListShowAll; set => _KeyListShowAll = value; }
        public bool CylinderListShowAll { get => _CylinderListShowAll; set => _CylinderListShowAll = value; }
        public bool LockchartShowAll { get => _LockchartShowAll; set => _LockchartShowAll = value; }
        public bool LockchartShowOnlyElectronic { get => _LockchartShowOnlyElectronic; set => _LockchartShowOnlyElectronic = value; }
        public bool PersonListShowAll { get => _PersonListShowAll; set => _PersonListShowAll = value; }
        public bool RemoteListShowAll { get => _RemoteListShowAll; set => _RemoteListShowAll = value; }
        public int LockchartShowStates { get => _LockchartShowStates; set => _LockchartShowStates = value; }
        public int LockchartShowStructure { get => _LockchartShowStructure; set => _LockchartShowStructure = value; }
    }
}
