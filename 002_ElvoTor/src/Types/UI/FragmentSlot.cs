namespace ElvoTor.Types.UI
{
    /// <summary>
    /// IDs of the slots where fragments are shown.
    /// </summary>
    public static class FragmentSlot
    {
        /// <summary>
        /// The main window's slot, where the lists and the lockchart are shown.
        /// </summary>
        public const string ApplicationNavigation = "Programs.Main.Slot2";
    }
}
