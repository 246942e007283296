namespace ElvoTor.Types.Lockchart
{
    /// <summary>
    /// Which structure the lockchart shows.
    /// </summary>
    public enum SelectionStructure
    {
        All,
        CLIQStructure,
        BRISANIAStructure,
        PhysicalElements,
        ElectronicElements
    }
}
