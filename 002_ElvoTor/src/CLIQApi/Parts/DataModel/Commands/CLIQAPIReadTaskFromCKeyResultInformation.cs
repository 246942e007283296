using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// A task, or one data block of it, read back from a C-Key.
    /// </summary>
    public class CLIQAPIReadTaskFromCKeyResultInformation
    {
        public CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult result, bool executed, byte[] data)
        {
            Result = result;
            Executed = executed;
            Data = data;
        }

        /// <summary>
        /// Result of the read
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResult Result { get; set; }

        /// <summary>
        /// Whether the cylinder has executed the task
        /// </summary>
        public bool Executed { get; set; }

        /// <summary>
        /// Data that the task returned
        /// </summary>
        public byte[] Data { get; set; }
    }
}
