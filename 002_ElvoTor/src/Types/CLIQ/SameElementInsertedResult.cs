namespace ElvoTor.Types.CLIQ
{
    /// <summary>
    /// Whether the element in the programming device is the expected one, and if not, what differs.
    /// </summary>
    public enum SameElementInsertedResult
    {
        None,
        OK,
        LocalPDNotConnected,
        ElementNotInserted,
        DifferentAACode,
        DifferentMKS,
        DifferentFCode,
        DifferentGroup,
        DifferentUID
    }
}
