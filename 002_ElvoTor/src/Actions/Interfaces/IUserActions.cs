namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Definition of the User actions.
    /// </summary>
    public interface IUserActions
    {
        /// <summary>
        /// Returns null on every failure after showing the reason to the operator. Callers should
        /// only test for null and must not show another message.
        /// </summary>
        CKey GetApproverCKey();

        /// <summary>
        /// Shows the context menu of the user given before in a ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        /// <summary>
        /// Show the views of the user given before in a ShowCardParameter.
        /// </summary>
        void ShowCard();
        void ShowSetPassword();
        void ShowSetUserRights();

        /// <summary>
        /// Each checks its rules first, shows its own dialog and returns without throwing.
        /// </summary>
        void ActivateUser(User user);
        void DeactivateUser(User user);
        void DeleteUser(User user);
        bool SetUserPassword(User user, ProtectedString newPassword);
    }
}
