namespace ElvoTor.Types.UI
{
    /// <summary>
    /// What a card (the form of one element) is opened for.
    /// </summary>
    public enum InformationCardMode
    {
        Create,
        Edit,
        View
    }
}
