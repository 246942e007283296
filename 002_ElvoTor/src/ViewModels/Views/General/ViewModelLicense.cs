/*
 * Loads a third-party license document in RTF into a WPF RichTextBox supplied by the view. The
 * file name comes from a resource string and the folder from the location manager. The stream is
 * opened read-only and closed in a finally block, and a failure surfaces as a plain Exception that
 * carries only the original message.
 */
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Properties;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ElvoTor.ViewModels.Views.General
{
    using Resources = ElvoTor.Properties.Resources;

    public class ViewModelLicense : ViewModelBase
    {
        #region LocationsManager
        
        /// <summary>
        /// Resolved once when the instance is created, and reused for every load.
        /// </summary>
        private readonly ILocationManager _locationManager = ServiceLocator.Current.GetService<ILocationManager>();

        #endregion

        #region Fields
        private string LicenseFileName = Resources.LICENSE_FILE_RTF_NAME;
        #endregion

        #region Constructors

        public ViewModelLicense()
        {
        }

        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeSplashAttributes();
        }
        #endregion

        #region Locations Manager
        private ILocationManager LocationManager => _locationManager;
        #endregion

        #region Public Methods

        public void LoadRtfFileInRichTextBox(RichTextBox richTextBox)
        {
            FileStream fs = null;
            try
            {
                string rtfFilePath = Path.Combine(
                    LocationManager.Get3rdPartyLicensesLocation(),
                    LicenseFileName);
                // The range spans the whole document, so loading replaces any content already in
                // the box.
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                fs = new FileStream(rtfFilePath, FileMode.Open, FileAccess.Read);
                // DataFormats.Rtf makes the range parse the stream as RTF; a missing file makes
                // the FileStream constructor throw before this step.
                range.Load(fs, DataFormats.Rtf);                
            }
            catch (Exception e)
            {
                // Rethrown as a base Exception with the original message; the original exception's
                // type and stack are not carried along.
                throw new Exception(e.Message);
            }
            finally
            {
                // fs stays null if the path or stream could not be built, so only a stream that
                // was opened gets closed.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            
        }

        #endregion

        #region Private Methods

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        #endregion
    }
}
