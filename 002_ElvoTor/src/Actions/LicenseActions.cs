using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Translations;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Installs and checks the licence through the licence manager of the login mode; a licence
    /// counts only where the manager finds, binds and loads it.
    /// </summary>
    public class LicenseActions : ActionsBase, ILicenseActions
    {
        public LicenseActions()
        {
        }

        /// <summary>
        /// Asks for a licence file and installs it for the system of the database. The licence
        /// must be bound to this database and give the CLM feature.
        /// </summary>
        public bool FixLicense()
        {
            string licenseFile = FileDialogManager.ShowLicenseOpenDialog();

            if (licenseFile == null)
            {
                return false;
            }

            if (!LicenseManager.InstallLicense(licenseFile))
            {
                LogManager.LogTechnical("FixLicense -> InstallLicense -> ErrorImportingLicense");
                MessageDialogManager.ShowInformation(LanguageManager[TDefaultValues.ERRORIMPORTINGLICENSE]);
                return false;
            }

            LicenseManager.CurrentMKS = LicenseManager.GetDatabaseMKS();

            return LicenseManager.TestLicenseCustomLockID() && LicenseManager.LoadLicense() && LicenseManager.IsCLMLicensed();
        }

        /// <summary>
        /// Returns if the licence installed loads and passes the test of the custom lock ID
        /// generated from the system number given, as its callers set and test it.
        /// </summary>
        public bool IsCompatibleLicenseWithMKS(string systemNumber)
        {
            if (!LicenseManager.IsLicenseFileFound() || !LicenseManager.LoadLicense())
            {
                return false;
            }

            return LicenseManager.TestLicenseCustomLockID(LicenseManager.GenerateDatabaseCustomLockID(systemNumber));
        }
    }
}
