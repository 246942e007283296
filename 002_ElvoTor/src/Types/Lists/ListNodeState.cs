namespace ElvoTor.Types.Lists
{
    /// <summary>
    /// Whether a group node of a list is open.
    /// </summary>
    public enum ListNodeState
    {
        None,
        Opened,
        Closed
    }
}
