namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Programming state of a CLIQ element.
    /// </summary>
    public enum CLIQAPIProgrammingMode
    {
        Unknown,
        None,
        NonProgrammed,
        Functional
    }
}
