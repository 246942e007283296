using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIDeleteLOTCommand
    {
        public CLIQAPIDeleteLOTCommand(ProtectedBytes encryptionKey)
        {
        }

        public void Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
