using ElvoTor.CLIQApi.Types;



namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// データモデルの該当コマンドを参照してください。
    /// </summary>
    public class CLIQAPIRequestAuthenticationData
    {
        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public byte[] AuthenticationData { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public byte[] RandomNumber2 { get; set; }
    }
}
