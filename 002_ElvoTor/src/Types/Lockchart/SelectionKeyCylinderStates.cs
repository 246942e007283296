namespace ElvoTor.Types.Lockchart
{
    /// <summary>
    /// Which elements the lockchart shows by state.
    /// </summary>
    public enum SelectionKeyCylinderStates
    {
        AllElements,
        ActiveElements,
        ArchivedHistoricisedElements
    }
}
