/*
 * Handles user administration commands: opening user dialogs, activating, deactivating and
 * deleting users, finding the approver's key and setting a password. Each state-changing command
 * runs its checks on the signed-in user's role and the target user's state in a fixed order. At
 * the first failed check it shows a localized message and returns. Services are fetched from the
 * service locator at the point of use rather than held in fields. Activation, deactivation and
 * deletion write a business log entry after the change succeeds. Exceptions inside each try block
 * are logged and reported in an error dialog, and they are not rethrown.
 */
using System;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Views.Users;
using ElvoTor.Globalization;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;

namespace ElvoTor.Actions
{
    public class UserActions : Base.ActionsBase, IUserActions
    {   
        public UserActions()
        {
            
        }

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("ContextMenuUser");
            ViewManager.ShowViewDialog<ViewContextMenuUser>("View Context Menu User");           
        }

        public void ShowCard()
        {
            LogManager.LogTechnical("ViewBarcodes");
            ViewManager.ShowViewDialog<ViewUserCard>("Print Barcodes");

        }

        /// <summary>
        /// The checks run in this order: the caller must be a supervisor, the target must not be a
        /// supervisor, the target must hold no key, and the target must not already be inactive.
        /// Only the last check exits without a dialog.
        /// </summary>
        public void DeactivateUser(User user)
        {
            LogManager.LogTechnical("DeactivateUser");
            // The user is dereferenced here, before the try block, so a null user throws straight
            // to the caller.
            LogManager.LogTechnical("User ID: " + user.ID);
            if (ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserRole.Supervisor)
            {
                LogManager.LogTechnical("Only supervisor");
                MessageDialogManager.ShowInformation(LanguageManager["Only supervisor can deactivate users"]);
                return;
            }

            if (user.Role == UserRole.Supervisor)
            {
                LogManager.LogTechnical("Supervisor can't be deactivated");
                MessageDialogManager.ShowInformation(LanguageManager["Supervisor can't be deactivated"]);
                return;
            }

            // A nonzero IDCKey marks a key currently issued to the user. For example, IDCKey 0
            // passes this check and IDCKey 15 blocks deactivation.
            if (user.IDCKey != 0)
            {
                LogManager.LogTechnical("User has an issued key");
                MessageDialogManager.ShowInformation(LanguageManager["User cannot be deactivated because he currently has an key issued"]);
                return;
            }

            // An already inactive user returns silently, so repeating the command changes nothing
            // and shows nothing.
            if (user.Status == UserStatus.Inactive)
            {
                LogManager.LogTechnical("User is already inactive");
                return;
            }

            try
            {
                // The status is changed on the caller's own object before it is saved, which is
                // why the catch block has to set it back.
                user.Status = UserStatus.Inactive;
                LogManager.LogTechnical("Updating user");
                var usersService = ServiceLocator.Current.GetService<IUsersService>();
                usersService.UpdateUser(user);
               
                MessageDialogManager.ShowInformation(LanguageManager["The user has been successfully deactivated"]);
                // The business entry is written only after UpdateUser returns. It names the user
                // by the identity from UserCustomIDGenerator rather than by the raw ID.
                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    "Man_deactivated user",LogBusinessEntityType.User,LogBusinessAction.Deactivate));
                LogManager.LogTechnical("User updated");

            }
            catch (Exception ex)
            {
                // This puts the caller's object back to Active when any step in the try throws.
                // That includes steps after UpdateUser, such as the dialog or the business log.
                user.Status = UserStatus.Active;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error deactivating the user. Please try again"]);

            }
        }

        /// <summary>
        /// Uses the same caller and target role checks as DeactivateUser, then checks that the
        /// linked employee is not inactive and that the user is not already active. There is no
        /// issued-key check here.
        /// </summary>
        public void ActivateUser(User user)
        {
            LogManager.LogTechnical("ActivateUser");
            if (ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserRole.Supervisor)
            {
                LogManager.LogTechnical("Only supervisor");
                MessageDialogManager.ShowInformation(LanguageManager["Only supervisor can deactivate users"]);
                return;
            }
            
            if (user.Role == UserRole.Supervisor)
            {
                LogManager.LogTechnical("Supervisor can't be deactivated");
                MessageDialogManager.ShowInformation(LanguageManager["Supervisor can't be deactivated"]);
                return;
            }

            var employeesService = ServiceLocator.Current.GetService<IEmployeesService>();
            // The ?. lets a missing employee record (null) pass, so only an employee found with
            // Inactive status blocks activation. This lookup is outside the try, so its exceptions
            // reach the caller.
            if (employeesService.GetEmployeeByID(user.IDSystem, user.IDEmployee)?.Status == PersonStatus.Inactive)
            {
                LogManager.LogTechnical("User can't be activated because employee is deactivated");
                MessageDialogManager.ShowInformation(LanguageManager["The user cannot be deactivated because employee is deactivated."]);
                return;
            }

            if (user.Status == UserStatus.Active)
            {
                LogManager.LogTechnical("User is already active");
                return;
            }

            try
            {
                user.Status = UserStatus.Active;
                LogManager.LogTechnical("Updating user");
                var usersService = ServiceLocator.Current.GetService<IUsersService>();
                usersService.UpdateUser(user);
                MessageDialogManager.ShowInformation(LanguageManager["The user has been successfully activated"]);
                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    "Man_activated user",LogBusinessEntityType.User,LogBusinessAction.Activate));
                LogManager.LogTechnical("User updated");

            }
            catch (Exception ex)
            {
                // This sets the in-memory status back to Inactive after a failure anywhere in the
                // try block.
                user.Status = UserStatus.Inactive;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error deactivating the user. Please try again"]);
            }

        }

        /// <summary>
        /// Returns the approver's key only when the approver exists, has a key ID, the key record
        /// exists, and its status is HandedOut or Locked. Every other outcome shows a dialog and
        /// returns null, so a caller only needs a null check.
        /// </summary>
        public CKey GetApproverCKey()
        {           
            LogManager.LogTechnical("Get Approver");
            try
            {
                var usersService = ServiceLocator.Current.GetService<IUsersService>();
                LogManager.LogTechnical("Approver: ");
                // The approver is looked up by the current system's ID, but the key lookup below
                // uses the approver's own IDSystem.
                User approverUser = usersService.GetApproverUser(ProgramContext.Current.System.CurrentSystem.ID);
                if (approverUser == null)
                {
                    LogManager.LogTechnical("There is no Approver user!");
                    MessageDialogManager.ShowInformation(LanguageManager["There is no Approver user! A Approver user must be checked in order to record the access approval."]);
                    return null;
                }

                LogManager.LogTechnical("Approver user exists");
                // An IDCKey of zero means no key has been issued, so there is no key record to
                // fetch.
                if (approverUser.IDCKey == 0)
                {
                    LogManager.LogTechnical("This user has no issued key");
                    MessageDialogManager.ShowInformation(LanguageManager["This user has no issued key! The checked in user must have a issued key in order to record the access approval."]);
                    return null;
                }
                int idApproverUserCKey = approverUser.IDCKey;

                var ckeysService = ServiceLocator.Current.GetService<ICKeysService>();
                CKey cKeyApproverUser = ckeysService.GetCKeyByID(approverUser.IDSystem, idApproverUserCKey);
                // A nonzero IDCKey with no matching key record is shown as an error rather than as
                // information, because the user points at a key that does not exist.
                if(cKeyApproverUser == null)
                {
                    LogManager.LogTechnical("The user has a key. But that key was not found");
                    MessageDialogManager.ShowError(LanguageManager["There is a user dependency corrupted"]);
                    return null;
                }
                // Only HandedOut and Locked count as in use. Any other status returns null even
                // though the key exists.
                if(cKeyApproverUser.Status !=  CKeyStatus.HandedOut && cKeyApproverUser.Status != CKeyStatus.Locked)
                {
                    LogManager.LogTechnical("The user has a key. But that key is not in current use");
                    MessageDialogManager.ShowError(LanguageManager["A ckey that is not in current use has been found related to a user"]);
                    return null;
                }

                return cKeyApproverUser;

            }
            catch (Exception ex)
            {
                // Any failure in the lookups lands here and returns null, the same result as the
                // checks above, so the caller cannot tell the two apart.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error checking if the user exists! Please try again"]);
                return null;
            }
        }

        /// <summary>
        /// Performs the same approver lookup as GetApproverCKey but skips the key checks. A lookup
        /// failure shows an error and returns false, which looks the same as having no approver.
        /// </summary>
        public bool IsThereApproverUserForThisSystem()
        {
            LogManager.LogTechnical("Get Approver");
            try
            {
                var usersService = ServiceLocator.Current.GetService<IUsersService>();
                LogManager.LogTechnical("Approver: ");
                User approverUser = usersService.GetApproverUser(ProgramContext.Current.System.CurrentSystem.ID);
                return approverUser != null;

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error checking if the user exists! Please try again"]);
                return false;
            }
        }

        /// <summary>
        /// Only the check that the target is not a supervisor runs before the confirmation
        /// question. The inactive-user, caller-role and issued-key checks run after the operator
        /// answers Yes, so their refusals appear only after confirming.
        /// </summary>
        public void DeleteUser(User user)
        {
            LogManager.LogTechnical("DeleteUser");
            if (user.Role == UserRole.Supervisor)
            {
                LogManager.LogTechnical("Supervisor can't be deleted");
                MessageDialogManager.ShowInformation(LanguageManager["Supervisor can't be deleted"]);
                return;
            }

            MessageDialogButtonType messageDialogButtonType = MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["Are you sure you want to delete this user?"]);           
            // Any answer other than Yes cancels without changing anything.
            if (messageDialogButtonType != MessageDialogButtonType.Yes)
            {
                LogManager.LogTechnical("Not deleting user because the user didn't click delete");
                return;
            }

            LogManager.LogTechnical("The user clicked delete");
            // Inactive users are refused rather than deleted, and the message tells the operator
            // they are already out of use.
            if (user.Status == UserStatus.Inactive)
            {
                LogManager.LogTechnical("User is already inactive");
                MessageDialogManager.ShowInformation(LanguageManager["This user is already inactive and thus it is not being used!"]);
                return;
            }

            if (ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserRole.Supervisor)
            {
                LogManager.LogTechnical("Only supervisor");
                MessageDialogManager.ShowInformation(LanguageManager["Only supervisor can delete users. You cannot delete the user, you can only deactivate it"]);
                return;
            }

            if (user.IDCKey != 0)
            {
                LogManager.LogTechnical("User has an issued key");
                MessageDialogManager.ShowInformation(LanguageManager["User cannot be deleted because he currently has an key issued"]);
                return;
            }

            
            var employeesService = ServiceLocator.Current.GetService<IEmployeesService>();
            // The employee is read before the transaction and outside the try, so a failure here
            // reaches the caller. A null result skips the employee update below.
            Person person = employeesService.GetEmployeeByID(user.IDSystem, user.IDEmployee);
            try
            {
                // Deleting the user, deleting the user's configuration and clearing the employee
                // link share one scope. Complete is reached only after all three succeed, and the
                // ?. tolerates GenerateTransactionScope returning null.
                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    LogManager.LogTechnical("Deleting User");
                    var usersService = ServiceLocator.Current.GetService<IUsersService>();
                    usersService.DeleteUser(user);
                    LogManager.LogTechnical("Deleting User Configuration");
                    var userConfigurationActions = ServiceLocator.Current.GetService<IUserConfigurationActions>();
                    userConfigurationActions.DeleteUserConfiguration(user.IDSystem, user.ID);
                    LogManager.LogTechnical("Updating employee");
                    if (person != null)
                    {
                        // Setting IDUser to 0 removes the employee's reference to the user being
                        // deleted.
                        person.IDUser = 0;
                        employeesService.UpdateEmployee(person);
                    }
                    LogManager.LogTechnical("Deleted User");
                    scope?.Complete();
                }               

                // The business log and the success dialog run only after the using block exits
                // without an exception.
                LogManager.LogBusiness(new LogBusinessDeletePersonMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    "Man_deleted user",LogBusinessEntityType.User,LogBusinessAction.Delete));
                MessageDialogManager.ShowInformation(LanguageManager["The user has been successfully deleted"]);
                
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error deleting the user. Please try again"]);
            }
        }

        public void ShowSetPassword()
        {
            LogManager.LogTechnical("ShowSetPassword");
            ViewManager.ShowViewDialog<ViewSetPassword>(strings.UI_SET_PASSWORD_CAPTION_TXT);

        }

        public void ShowSetUserRights()
        {
            LogManager.LogTechnical("ShowSetUserRights");
            ViewManager.ShowViewDialog<ViewSetUserRights>("Set User Rights");

        }
        
        /// <summary>
        /// Hashes the new password with BCrypt and passes only the hash, wrapped again in a
        /// ProtectedString, to the users transceiver. Returns true on success, or false after
        /// showing an error.
        /// </summary>
        public bool SetUserPassword(User user, ProtectedString newPassword)
        {
            try
            {
                LogManager.LogTechnical("SetUserPassword");
                // GetData exposes the plain value only as input to HashPassword. HashPassword
                // generates a fresh salt on each call, so the same password gives a different hash
                // every time.
                ProtectedString newPasswordHashed =
                    new ProtectedString(BCrypt.Net.BCrypt.HashPassword(newPassword.GetData()));
                var usersTransceiver = ServiceLocator.Current.GetService<Transceivers.Interfaces.IUsersTransceiver>();
                usersTransceiver.SetUserPassword(user, newPasswordHashed);
                LogManager.LogTechnical("User password changed");
                MessageDialogManager.ShowInformation(LanguageManager["Password successfully updated"]);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogTechnical("Error updating the password!");
                MessageDialogManager.ShowError(LanguageManager["There was an error updating the password! Please try again."]);
                return false;
            }
        }

    }
}
