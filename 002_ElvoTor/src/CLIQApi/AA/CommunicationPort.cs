namespace ElvoTor.CLIQApi.AA
{
    /// <summary>
    /// Names of the communication ports
    /// </summary>
    public static class CommunicationPort
    {
        /// <summary>
        /// A serial port is named by this text and its number, e.g. COM3
        /// </summary>
        public const string SERIAL_PORT_NAME_BASE = "COM";
    }
}
