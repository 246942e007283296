using ElvoTor.CLIQApi.Types;



namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// データモデルの該当コマンドを参照してください。
    /// </summary>
    public class CLIQAPIReadKeyListSizes
    {
        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort LOALMaxSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort LOALCurrentSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort NATMaxSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort NATCurrentSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort FATMaxSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort FATCurrentSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort ScheduleMaxSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort ScheduleCurrentSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort SysLogMaxSize { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public ushort SysLogCurrentSize { get; set; }
    }
}
