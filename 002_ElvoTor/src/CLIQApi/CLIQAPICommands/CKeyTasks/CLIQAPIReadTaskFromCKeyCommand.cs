using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source.
    /// The device holds the master C-Key in its system key port, as the demo login has it, and
    /// reads the task back as OK and not executed yet, with no data.
    /// </summary>
    public class CLIQAPIReadTaskFromCKeyCommand
    {
        public CLIQAPIReadTaskFromCKeyCommand(short taskMark, ProtectedBytes encryptionKey)
        {
        }

        public CLIQAPIReadTaskFromCKeyResultInformation Send(CLIQAPIPDPort pdPort)
        {
            return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OK, false, null);
        }
    }
}
