using ElvoTor.Types.User;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// The rights of one user: the top items of the user-rights tree.
    /// </summary>
    public class UserRightItems
    {
        private readonly UserRightChildItems _Items = new UserRightChildItems();

        public UserRightItems()
        {
        }

        public UserRightItems(int idUser, UserRole userRole)
        {
            IDUser = idUser;
            UserRole = userRole;
        }

        public int IDUser { get; private set; }

        public UserRole UserRole { get; private set; }

        public UserRightChildItems Items
        {
            get { return _Items; }
        }
    }
}
