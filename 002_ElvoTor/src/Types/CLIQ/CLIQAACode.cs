namespace ElvoTor.Types.CLIQ
{
    /// <summary>
    /// Known AA companies. Each value equals the CLIQAPIAACompany value of the same name.
    /// </summary>
    public enum CLIQAACode
    {
        None,
        Generic
    }
}
