namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// COM port and speed where a local programming device answered.
    /// </summary>
    public class CLIQAPIAutodetectedLocalPDInformation
    {
        public int ComPortNumber { get; set; }

        public int ComPortSpeed { get; set; }
    }
}
