namespace ElvoTor.Types.Lockchart
{
    /// <summary>
    /// Which elements a lockchart selection targets.
    /// </summary>
    public enum SelectionKeyCylinderType
    {
        All,
        Key,
        Cylinder,
        CKey
    }
}
