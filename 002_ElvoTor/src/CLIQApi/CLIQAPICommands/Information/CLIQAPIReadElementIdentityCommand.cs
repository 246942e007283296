using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source.
    /// The device holds the master C-Key in its system key port, as the demo login has it, and
    /// reads it as the identity that IDemoActions gives; a read of any other port is answered as
    /// a command the device does not know.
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
            if (pdPort == CLIQAPIPDPort.SystemKey)
            {
                return ServiceLocator.Current.GetService<IDemoActions>().GetMasterCKeyElementIdentityExtended();
            }
            throw new CLIQAPIACKUnknownCommandCodeException();
        }
    }
}
