/*
 * Prompts the user for a backup password through the password dialog and reads the entry back from
 * the parameter store. CheckPassword compares each entry with a given password and allows a
 * limited number of tries, while GetPasswordForFullBackups returns whatever was entered without
 * checking it.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Views.MigrateImportRestore;
using ElvoTor.Utils;
using System.Security;
using System.Windows;
using ElvoTor.Utils.Security;

namespace ElvoTor.Actions
{
    public class PasswordActions : ActionsBase, IPasswordActions
    {
        public PasswordActions() : base()
        {
        }

        /// <summary>
        /// Returns true on the first entry equal to password, and false when the tries run out or
        /// no password parameter is found after the dialog. The do-while always shows at least one
        /// prompt, so numAttempts of 0 or 1 both give one try; with 3, the third wrong entry brings
        /// i to 3 and ends the loop.
        /// </summary>
        public bool CheckPassword(ProtectedString password, int numAttempts)
        {
            LogManager.LogTechnical("Check Backup File Password");

            int i = 0;
            do
            {
                ViewManager.ShowViewDialog<ViewTypePassword>(ViewsIDs.MigrateImportRestore.MigrateImportRestoreViewsIDs.TypePassword);

                // A missing parameter after the dialog ends the check at once as a failure,
                // without counting a try or showing the incorrect-password message.
                if (!ParameterManager.ExistsParameter<GetSetPasswordParameter>())
                {
                    LogManager.LogTechnical("Backup import password parameter does not exist");
                    
                    return default(bool);
                }

                var pwdInfo = ParameterManager.GetParameter<GetSetPasswordParameter>();
                if (pwdInfo.Password.GetData() == password.GetData())
                {
                    LogManager.LogTechnical("Correct password entered");
                    return true;
                }

                LogManager.LogTechnical("Incorrect password entered");
                MessageDialogManager.ShowInformation(LanguageManager[LanguageKeys.MigrateImportRestore.GeneralMessages.MessageIncorrectPasswordEntered]);
                i++;
            }
            while (i < numAttempts);

            LogManager.LogTechnical("No more retries for import backup password allowed");
            return false;
        }

        public ProtectedString GetPasswordForFullBackups()
        {
            LogManager.LogTechnical("Get Backup File Password for Encrypted Backup");

            ViewManager.ShowViewDialog<ViewTypePassword>(ViewsIDs.MigrateImportRestore.MigrateImportRestoreViewsIDs.TypePassword);

            if (!ParameterManager.ExistsParameter<GetSetPasswordParameter>())
            {
                LogManager.LogTechnical("Backup import password parameter does not exist");

                // Without a parameter the caller gets default(ProtectedString) instead of an
                // entered password.
                return default(ProtectedString);
            }

            var pwdInfo = ParameterManager.GetParameter<GetSetPasswordParameter>();

            return pwdInfo.Password;
        }
    }
}
