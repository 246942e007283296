namespace ElvoTor.Types.Fragments
{
    /// <summary>
    /// IDs of the slots where fragments are shown.
    /// </summary>
    public static class FRAGMENTS
    {
        /// <summary>
        /// The main window's slot of the lists, FragmentSlot.ApplicationNavigation.
        /// </summary>
        public const string SLOT_LIST = UI.FragmentSlot.ApplicationNavigation;
    }
}
