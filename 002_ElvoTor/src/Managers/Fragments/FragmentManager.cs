namespace ElvoTor.Managers.Fragments
{
    using System.Collections.Generic;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Fragments.DataModel;
    using ElvoTor.Managers.Fragments.Interfaces;

    /// <summary>
    /// Keeps the slots where the windows show their fragments.
    /// </summary>
    public class FragmentManager : ManagerBase, IFragmentManager
    {
        #region Private Fields
        private readonly Dictionary<string, FragmentSlotInformation> slots = new Dictionary<string, FragmentSlotInformation>();
        #endregion

        #region Public Methods
        /// <summary>
        /// The slot of the given ID; a slot not asked for before starts empty.
        /// </summary>
        public FragmentSlotInformation GetSlot(string slotID)
        {
            FragmentSlotInformation slot;

            if (!slots.TryGetValue(slotID, out slot))
            {
                slot = new FragmentSlotInformation(slotID);
                slots[slotID] = slot;
            }

            return slot;
        }

        public override void Dispose()
        {
            slots.Clear();
        }
        #endregion
    }
}
