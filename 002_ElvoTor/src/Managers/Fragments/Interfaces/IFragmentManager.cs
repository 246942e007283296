namespace ElvoTor.Managers.Fragments.Interfaces
{
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Fragments.DataModel;

    /// <summary>
    /// Definition of the fragments Manager
    /// </summary>
    public interface IFragmentManager : IManagerBase
    {
        /// <summary>
        /// The slot of a window where fragments are shown, one at a time.
        /// </summary>
        FragmentSlotInformation GetSlot(string slotID);
    }
}
