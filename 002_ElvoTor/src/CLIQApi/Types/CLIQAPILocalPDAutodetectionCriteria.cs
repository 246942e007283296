namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Which devices the local PD autodetection looks at.
    /// </summary>
    public enum CLIQAPILocalPDAutodetectionCriteria
    {
        Both
    }
}
