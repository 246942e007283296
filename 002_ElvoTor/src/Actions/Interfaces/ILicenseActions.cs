namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the licence actions.
    /// </summary>
    public interface ILicenseActions
    {
        /// <summary>
        /// Lets the user install a licence for the current system.
        /// </summary>
        /// <returns>If a valid licence is installed</returns>
        bool FixLicense();

        /// <summary>
        /// Returns if the licence installed serves the system given.
        /// </summary>
        bool IsCompatibleLicenseWithMKS(string systemNumber);
    }
}
