namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;
    using ElvoTor.Types.UserRights;

    /// <summary>
    /// Definition of the user rights actions: they check the rights of the user logged in.
    /// </summary>
    public interface IUserRightsActions
    {
        /// <summary>
        /// Returns if the user may edit the item; where not, tells so if asked.
        /// </summary>
        bool CheckEditUserRight(UserRightItemType itemType, bool showMessage);

        /// <summary>
        /// Returns if the user may view the item; where not, tells so if asked.
        /// </summary>
        bool CheckViewUserRight(UserRightItemType itemType, bool showMessage);

        /// <summary>
        /// Returns the rights of a user as stored, or the tree of all rights set to No where none
        /// are stored.
        /// </summary>
        UserRightItems GetUserRights(User user);
    }
}
