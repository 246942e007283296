namespace ElvoTor.Types.Fragments
{
    /// <summary>
    /// Content fragments of the main window.
    /// </summary>
    public enum FragmentType
    {
        Lockchart,
        PersonList,
        CylinderList,
        KeyList,
        KeysInPossessionList,
        Settings,
        GeneralSettings,
        RemoteList
    }
}
