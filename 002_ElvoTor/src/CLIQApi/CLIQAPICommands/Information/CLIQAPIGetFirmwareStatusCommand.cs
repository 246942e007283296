using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIGetFirmwareStatusCommand
    {
        public CLIQAPIGetFirmwareStatusCommand()
        {
        }

        public CLIQAPIFirmwareStatus Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
