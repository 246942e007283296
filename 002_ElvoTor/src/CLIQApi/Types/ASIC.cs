namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Chip generation of an electronic key.
    /// </summary>
    public enum ASIC
    {
        ASICv1 = 1,
        ASICv2 = 2
    }
}
