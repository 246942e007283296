namespace ElvoTor.Managers.Branding
{
    using System.IO;
    using ElvoTor.CLIQ.CLIQObjects;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Branding.Interfaces;

    /// <summary>
    /// The look of the AA companies: the program ships one logo, a blank placeholder, for all.
    /// </summary>
    public class BrandingManager : ManagerBase, IBrandingManager
    {
        private const string LOGO_RESOURCE = "ElvoTor.Resources.Branding.AACompanyLogo.png";

        public byte[] GetAACompanyLogo(AACode aaCode)
        {
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(LOGO_RESOURCE))
            using (MemoryStream logo = new MemoryStream())
            {
                stream.CopyTo(logo);
                return logo.ToArray();
            }
        }
    }
}
