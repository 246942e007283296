using System;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source,
    /// so this command is answered as one the device does not know.
    /// </summary>
    public class CLIQAPIReadElementIdentityCommand
    {
        public CLIQAPIAACompany AACompany { get; set; }

        public string MKS { get; set; }

        public CLIQAPIFCode SoftwareFCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }

        public DateTime DateTime { get; set; }

        public CLIQAPIElementIdentityExtended Send(CLIQAPIPDPort pdPort)
        {
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
