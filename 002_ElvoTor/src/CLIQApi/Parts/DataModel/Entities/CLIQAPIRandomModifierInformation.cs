using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// Random modifier of the encryption key of a database file, with its MAC.
    /// </summary>
    public class CLIQAPIRandomModifierInformation
    {
        public int IDFile { get; set; }

        public ProtectedBytes KeyModifier { get; set; }

        public ProtectedBytes MAC { get; set; }
    }
}
