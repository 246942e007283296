using ElvoTor.CLIQApi.Types;



namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// Base identity shared with the extended form; fields here are copied as given, and MKS may be
    /// null or empty since nothing checks it.
    /// </summary>
    public class CLIQAPIElementIdentity
    {
        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public CLIQAPIAACompany AACompany { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public string MKS { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public CLIQAPIFCode FCode { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public int Group { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public int UID { get; set; }
    }
}
