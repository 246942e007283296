namespace ElvoTor.Fragments.Keys
{
    /// <summary>
    /// Fragment IDs of the keys-in-possession lists that a person's cards show.
    /// </summary>
    public static class KeysInPossessionListFragmentIDs
    {
        /// <summary>
        /// The list of the keys a person holds.
        /// </summary>
        public const string Keys = "PersonKeysInPossessionListKeys";
    }
}
