using ElvoTor.CLIQApi.Parts.DataModel.Entities;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Software identity of the systems
    /// </summary>
    public interface ICLIQAPISoftware
    {
        /// <summary>
        /// Gets the software information of a system
        /// </summary>
        CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem);
    }
}
