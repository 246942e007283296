namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// List sizes of a C-Key.
    /// </summary>
    public class CLIQAPIReadCKeyListSizes
    {
        /// <summary>
        /// Maximum size of the LOAL
        /// </summary>
        public ushort LOALMaxSize { get; set; }
    }
}
