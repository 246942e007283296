using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source.
    /// The device holds the master C-Key in its system key port, as the demo login has it, and
    /// takes this task write.
    /// </summary>
    public class CLIQAPIWriteTaskAddKeyToLOAKCommand
    {
        public CLIQAPIWriteTaskAddKeyToLOAKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyFCode, int keyGroup, int keyUID, ProtectedBytes sid, short taskMark, ProtectedBytes encryptionKey)
        {
        }

        public void Send(CLIQAPIPDPort pdPort)
        {
        }
    }
}
