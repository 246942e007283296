using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIReadTaskFromCKeyCommand
    {
        public CLIQAPIReadTaskFromCKeyCommand(short taskMark, ProtectedBytes encryptionKey)
        {
        }

        public CLIQAPIReadTaskFromCKeyResultInformation Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
