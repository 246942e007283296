namespace ElvoTor.Managers.Branding.Interfaces
{
    using ElvoTor.CLIQ.CLIQObjects;
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the branding manager: the look of the AA company of a system.
    /// </summary>
    public interface IBrandingManager : IManagerBase
    {
        /// <summary>
        /// Returns the logo of the AA company, as image file bytes.
        /// </summary>
        byte[] GetAACompanyLogo(AACode aaCode);
    }
}
