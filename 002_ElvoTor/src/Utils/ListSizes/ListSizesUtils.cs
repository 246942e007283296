using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.DataModel.SubModel.Cylinders;

namespace ElvoTor.Utils.ListSizes
{
    /// <summary>
    /// Conversions of the list sizes of cylinders and keys
    /// </summary>
    public class ListSizesUtils
    {
        /// <summary>
        /// The maximum sizes of a cylinder's lists, as the CLIQ API writes them
        /// </summary>
        public CLIQAPIWriteCylinderListSizes CylinderListSizesToCLIQAPIWriteCylinderListSizes(CylinderListSizes listSizes)
        {
            return new CLIQAPIWriteCylinderListSizes
            {
                LOAKMaxSize = (ushort)listSizes.LOAKMaxSize,
                LOUKMaxSize = (ushort)listSizes.LOUKMaxSize,
                NATMaxSize = (ushort)listSizes.NATMaxSize,
                FATMaxSize = (ushort)listSizes.FATMaxSize,
                SysLogMaxSize = (ushort)listSizes.SysLogMaxSize
            };
        }
    }
}
