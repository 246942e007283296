using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIWriteTaskAddKeyToLOAKCommand
    {
        public CLIQAPIWriteTaskAddKeyToLOAKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyFCode, int keyGroup, int keyUID, ProtectedBytes sid, short taskMark, ProtectedBytes encryptionKey)
        {
        }

        public void Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
