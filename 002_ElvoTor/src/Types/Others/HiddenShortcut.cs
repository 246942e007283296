namespace ElvoTor.Types.Others
{
    /// <summary>
    /// Hidden keyboard shortcuts.
    /// </summary>
    public enum HiddenShortcut
    {
        None,
        Support
    }
}
