using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Communication with the local programming device
    /// </summary>
    public interface ICLIQAPIComPort
    {
        /// <summary>
        /// Opens the communication using the specified com port and speed
        /// </summary>
        void OpenCommunication(int comPort, int comSpeed);

        /// <summary>
        /// Closes the communication
        /// </summary>
        void CloseCommunication();

        /// <summary>
        /// Sends the query command
        /// </summary>
        CLIQAPIError SendCommand(CLIQAPIQueryCommand query);

        /// <summary>
        /// Reads the response to the query command
        /// </summary>
        CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query);
    }
}
