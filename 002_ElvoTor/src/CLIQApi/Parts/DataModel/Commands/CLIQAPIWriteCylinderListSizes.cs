namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// Maximum list sizes to write to a cylinder.
    /// </summary>
    public class CLIQAPIWriteCylinderListSizes
    {
        public ushort LOAKMaxSize { get; set; }

        public ushort LOUKMaxSize { get; set; }

        public ushort NATMaxSize { get; set; }

        public ushort FATMaxSize { get; set; }

        public ushort SysLogMaxSize { get; set; }
    }
}
