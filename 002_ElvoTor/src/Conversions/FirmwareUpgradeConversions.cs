using System.Collections.Generic;
using System.Windows;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    /// <summary>
    /// Maps firmware upgrade states to translated text for display.
    /// </summary>
    public class FirmwareUpgradeConversions
    {
        private static Dictionary<byte, string> _firmwareUpgradeFlowMessages = new Dictionary<byte, string>();

        private static Dictionary<byte, string> _firmwareUpgradeFlowMessageInstructions = new Dictionary<byte, string>();

        /// <summary>
        /// Resolved on first use, not in a static constructor, so the service locator only has to
        /// be ready when the first text is asked for; the unsynchronised check may resolve twice if
        /// called from two threads at once.
        /// </summary>
        private static ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null)
                {
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _LanguageManager;
            }
        }
        private static ILanguageManager _LanguageManager;

        #region Public Methods

        /// <summary>
        /// This returns the text for the active firmware that was being upgraded during the firmware upgrade operation described by CylinderFirmwareUpgradeActiveFirmware
        /// </summary>
        /// <param name="cylinderFirmwareUpgradeActiveFirmware">This holds information about the active firmware (i.e. indicates what firmware is in the process of being upgraded</param>
        /// <returns>The name of the firmware being upgraded</returns>
        public string CylinderFirmwareUpgradeActiveFirmwareToString(CylinderFirmwareUpgradeActiveFirmware cylinderFirmwareUpgradeActiveFirmware)
        {
            // Only the two known parts are named; any other value returns an empty string, so
            // callers building a sentence get no part name at all instead of an error.
            switch (cylinderFirmwareUpgradeActiveFirmware)
            {
                case CylinderFirmwareUpgradeActiveFirmware.Downloader:
                    return LanguageManager["the Downloader"];
                case CylinderFirmwareUpgradeActiveFirmware.Firmware:
                    return LanguageManager["the Firmware"];
                default:
                    return "";
            }
        }

        #endregion Public Methods
    }
}
