using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source.
    /// The device holds the master C-Key in its system key port, as the demo login has it, and
    /// takes this task write.
    /// </summary>
    public class CLIQAPIWriteTaskWriteCylinderListSizesCommand
    {
        public CLIQAPIWriteTaskWriteCylinderListSizesCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, short taskMark, ProtectedBytes encryptionKey, int cylinderAsicVersion)
        {
        }

        public void Send(CLIQAPIPDPort pdPort)
        {
        }
    }
}
