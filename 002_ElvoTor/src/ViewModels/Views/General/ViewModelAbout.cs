using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Branding.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Properties;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Version;
using ElvoTor.Views.General;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    using Resources = ElvoTor.Properties.Resources;

    public class ViewModelAbout : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Raw image bytes returned by the branding manager for the chosen company code.
        /// </summary>
        private byte[] _AACompanyLogo;

        private string _version;
        private string _copyright;

        private bool _licensesVisible;

        private ICommand _showLicenseViewCommand;
        private ICommand _showLicenseFeaturesViewCommand;
        #endregion

        #region Managers
        /// <summary>
        /// Expression-bodied, so each access asks the service locator again instead of keeping an
        /// instance.
        /// </summary>
        private IBrandingManager BrandingManager => ServiceLocator.Current.GetService<IBrandingManager>();

        private IConfigurationActions ConfigurationActions => ServiceLocator.Current.GetService<IConfigurationActions>();
        #endregion

        #region Constructors

        public ViewModelAbout()
        {

        }

        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeBranding();
            InitializeCommands();
            InitializeSplashAttributes();
            InitializeText();
        }
        #endregion

        #region UI Binding Methods

        public byte[] AACompanyLogo
        {
            get => _AACompanyLogo;
            private set => _AACompanyLogo = value;
        }

        public string Version
        {
            get => _version;
            private set => _version = value;
        }

        public string Copyright
        {
            get => _copyright;
            private set => _copyright = value;
        }

        public bool LicensesVisible
        {
            get => _licensesVisible;
            set => _licensesVisible = value;
        }
        #endregion

        #region Private Methods        

        #region Splash Methods        
        private void InitializeText()
        {
            VersionUtils vu = new VersionUtils();
            // The version number is wrapped with a fixed prefix and suffix, so a version of
            // "1.4.0" gives "Version: 1.4.0 DEMO".
            Version = "Version: " + vu.GetVersionNumber() + " DEMO";
            Copyright = vu.GetCopyright();

            // License buttons are shown only when the license manager reports a loaded license.
            LicensesVisible = CLIQLicenseManager.LicenseLoaded;
        }

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeBranding()
        {
            // Zero means no system branding code; it stays zero when there is no current system or
            // when its ID is 0.
            int bc = 0;

            if (ProgramContext.Current.System.CurrentSystem != null)
            {
                if (ProgramContext.Current.System.CurrentSystem.ID != 0)
                {
                    // Looks the system up again by its ID through the systems service to read its
                    // stored branding code.
                    bc = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(ProgramContext.Current.System.CurrentSystem.ID).BrandingCode;
                }
            }

            if (bc != 0)
            {
                // Starts from the generic company code, which is kept only when the branding code
                // does not fit in a byte.
                var aa = ElvoTor.CLIQ.CLIQObjects.AACode.FromCLIQAACompany(ElvoTor.CLIQApi.Types.CLIQAPIAACompany.Generic);

                // Codes up to 255 are converted directly, so 12 becomes AACode.FromByte(12), while
                // 300 leaves the generic code in place.
                if (bc <= Byte.MaxValue)
                {
                    aa = ElvoTor.CLIQ.CLIQObjects.AACode.FromByte((Byte)bc);
                }               
                  
                AACompanyLogo = BrandingManager.GetAACompanyLogo(aa);
            }
            else
            {
                // Without a system branding code, the logo follows the company code in the stored
                // configuration.
                AACompanyLogo = BrandingManager.GetAACompanyLogo(ConfigurationActions.GetConfiguration().AACode);
            }
        }
        #endregion

        #region Commands

        private void InitializeCommands()
        {
            // Close parameters carry this view's ID so the shared close command knows which view
            // to close.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            ShowLicenseViewCommand = new RelayCommand(OnShowLicenseViewCommand);
            ShowLicenseFeaturesViewCommand = new RelayCommand(OnShowLicenseFeaturesViewCommand);
        }

        public ICommand ShowLicenseViewCommand { get => _showLicenseViewCommand; private set => _showLicenseViewCommand = value; }

        private void OnShowLicenseViewCommand(object parameter)
        {
            // Opens the license view as a dialog titled with the LICENSE resource; the returned
            // view is not used further.
            ViewLicense a = ViewManager.ShowViewDialog<ViewLicense>(Resources.LICENSE);
        }

        public ICommand ShowLicenseFeaturesViewCommand { get => _showLicenseFeaturesViewCommand; private set => _showLicenseFeaturesViewCommand = value; }

        private void OnShowLicenseFeaturesViewCommand(object parameter)
        {
            ViewLicenseFeatures a = ViewManager.ShowViewDialog<ViewLicenseFeatures>(Resources.LICENSE_FEATURES);
        }

        #endregion

        #endregion
    }
}
