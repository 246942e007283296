/*
 * Shows which features the current license enables and, when one is known, when they expire. Both
 * values are read from the license manager once, during DeferredConstructor, and are not refreshed
 * afterwards.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;

namespace ElvoTor.ViewModels.Views.General
{
    public class ViewModelLicenseFeatures : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Feature names exactly as the license manager returns them.
        /// </summary>
        private List<string> _availableFeatures;
        private string _expirationDate;
        #endregion

        #region Constructors

        public ViewModelLicenseFeatures()
        {

        }

        #endregion

        #region Splash Methods

        public override void DeferredConstructor()
        {
            InitializeText();
            InitializeCommands();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods

        public List<string> AvailableFeatures
        {
            get => _availableFeatures;
            set => _availableFeatures = value;
        }

        public string ExpirationDate
        {
            get => _expirationDate;
            set => _expirationDate = value;
        }

        #endregion

        #region Private Methods

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeText()
        {
            AvailableFeatures = CLIQLicenseManager.GetLicenseAvailableFeatures();

            // The returned date decides below whether an expiration line is shown at all.
            DateTime fed = CLIQLicenseManager.FeatureExpirationDate("");

            // A date that is not later than the threshold in the condition counts as no expiration
            // and gives an empty string. Otherwise the localized label is followed by ": " and the
            // day, month and year, joined with slashes, day first and without zero padding.
            ExpirationDate = fed > new DateTime(1970, 1, 1) ? 
                LanguageManager["LICENSE_FEATURES_EXPIRATION_DATE"] + ": " + string.Format("{0}/{1}/{2}", fed.Day, fed.Month, fed.Year) : "";
        }

        #region Commands

        private void InitializeCommands()
        {
            // Only the close parameters are set; this view has no other commands.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        #endregion

        #endregion
    }
}
