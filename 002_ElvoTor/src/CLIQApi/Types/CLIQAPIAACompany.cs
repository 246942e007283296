namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// AA company of a CLIQ element. The known companies keep the values of CLIQAACode; Unknown
    /// stands for a company that CLIQAACode does not define.
    /// </summary>
    public enum CLIQAPIAACompany
    {
        None = 0,
        Generic = 1,
        Unknown = 255
    }
}
