using ElvoTor.CLIQApi.Types;



namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// データモデルの該当コマンドを参照してください。
    /// </summary>
    public class CLIQAPIElementIdentityExtended : CLIQAPIElementIdentity
    {
        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public CLIQAPIProgrammingMode ProgrammingMode { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public CLIQAPIAuthenticationStatus AuthenticationStatus { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public byte Mode { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public int TimeZoneOffset { get; set; }
    }
}
