namespace ElvoTor.Actions.Interfaces
{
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
    }
}
