using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIGetFirmwareVersionCommand
    {
        public CLIQAPIGetFirmwareVersionCommand()
        {
        }

        public FirmwareVersion Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
