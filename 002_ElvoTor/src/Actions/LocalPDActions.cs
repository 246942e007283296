/*
 * Sets up communication with the local PD through CLIQAPI. It first tests the current settings. If
 * that fails, it runs autodetection, writes the detected port number and speed into
 * CLIQAPI.Settings, and tests again. If that still fails, silent mode returns false at once.
 * Otherwise the user is asked in a loop to retry or cancel, and each retry repeats autodetection
 * and the test. The method returns true as soon as a test succeeds.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Properties;

namespace ElvoTor.Actions
{
    public class LocalPDActions : ActionsBase, ILocalPDActions
    {
        /// <summary>
        /// With silentMode true, no dialog is shown and failure is reported only through the false
        /// return value.
        /// </summary>
        public bool SetupLocalPDComunication(bool silentMode = false)
        {
            LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_EnterMethod);
            // The existing settings are tried first, so autodetection and the settings overwrite
            // happen only when they fail.
            if (CLIQAPI.LocalPD.CheckLocalPDCommunication())
            {
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_ExitPositive);
                return true;
            }
            LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_Autodetection);
            CLIQAPIAutodetectedLocalPDInformation autodetectedLocalPDInformation = CLIQAPI.LocalPD.AutodetectLocalPD();
            // A null result means nothing was detected; the settings are left unchanged and
            // control falls through to the silent-mode check.
            if (autodetectedLocalPDInformation != null)
            {
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortNumber + autodetectedLocalPDInformation.ComPortNumber.ToString());
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortSpeed + autodetectedLocalPDInformation.ComPortSpeed.ToString());
                // The detected values are written before the second check, so that check runs with
                // them in place; they stay in CLIQAPI.Settings even if the check fails.
                CLIQAPI.Settings.ComPort = autodetectedLocalPDInformation.ComPortNumber;
                CLIQAPI.Settings.ComSpeed = autodetectedLocalPDInformation.ComPortSpeed;
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionValuesSet);
                if (CLIQAPI.LocalPD.CheckLocalPDCommunication())
                {
                    LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_ExitPositive);
                    return true;
                }
            }
            // This return happens without showing any dialog, whether detection returned nothing
            // or the check after detection failed.
            if (silentMode)
            {
                return false;
            }
            // The loop exits in only two ways: any button other than Retry returns false, and a
            // successful check after a retry breaks out to return true. A null detection or a
            // failed check goes back to the dialog.
            while (true)
            {
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionError);
                if (MessageDialogManager.ShowInformation_Cancel_Retry(this.LanguageManager[ElvoTor.Properties.TranslationStrings.Language.TAG_LocalPD_SetupCommunication_AutodetectionError]) != MessageDialogButtonType.Retry)
                {
                    LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_ExitPositive);
                    return false;
                }
                LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_Autodetection);
                autodetectedLocalPDInformation = CLIQAPI.LocalPD.AutodetectLocalPD();
                // The same steps as the first attempt above, repeated for each retry.
                if (autodetectedLocalPDInformation != null)
                {
                    LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortNumber + autodetectedLocalPDInformation.ComPortNumber.ToString());
                    LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionPortSpeed + autodetectedLocalPDInformation.ComPortSpeed.ToString());
                    CLIQAPI.Settings.ComPort = autodetectedLocalPDInformation.ComPortNumber;
                    CLIQAPI.Settings.ComSpeed = autodetectedLocalPDInformation.ComPortSpeed;
                    LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_AutodetectionValuesSet);
                    if (CLIQAPI.LocalPD.CheckLocalPDCommunication())
                    {
                        // Leaves the loop for the common success exit below.
                        break;
                    }
                }
            }
            LogManager.LogTechnical(TranslationStrings.Language.TAG_LocalPD_Debug_SetupCommunication_ExitPositive);
            return true;
        }
    }
}
