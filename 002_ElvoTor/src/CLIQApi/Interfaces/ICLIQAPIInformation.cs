using System;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Information read from the elements on the ports of the programming device
    /// </summary>
    public interface ICLIQAPIInformation
    {
        /// <summary>
        /// Reads the element identity
        /// </summary>
        CLIQAPIElementIdentity ReadElementIdentity(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads the element identity extended
        /// </summary>
        CLIQAPIElementIdentityExtended ReadElementIdentityExtended(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Checks if in the specified port there is an authenticated element
        /// </summary>
        bool IsElementAuthenticated(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads the key list sizes
        /// </summary>
        CLIQAPIReadKeyListSizes ReadKeyListSizes(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads the CKey list sizes
        /// </summary>
        CLIQAPIReadCKeyListSizes ReadCKeyListSizes(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Returns the firmware version
        /// </summary>
        FirmwareVersion ReadFirmwareVersion(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Requests diagnostic information
        /// </summary>
        int RequestDiagnosticInformation(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads a page of the LOAL
        /// </summary>
        CLIQAPIListInformation ReadLOAL(CLIQAPIPDPort pdPort, UInt16 index);
    }
}
