namespace ElvoTor.Types.HandOutIn
{
    /// <summary>
    /// Kind of person a key is handed out to.
    /// </summary>
    public enum HandOutPersonType
    {
        Employee,
        Visitor
    }
}
