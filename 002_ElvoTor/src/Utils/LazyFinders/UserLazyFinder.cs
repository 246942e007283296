/*
 * Fetches a User by system id and user id through the users service.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    public class UserLazyFinder
    {
        /// <summary>
        /// Shared across instances; it is resolved from the service locator on first use and kept
        /// for later calls.
        /// </summary>
        private static IUsersService _UserService;

        private static IUsersService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = ServiceLocator.Current.GetService<IUsersService>();
                }

                return _UserService;
            }
        }

        public UserLazyFinder()
        {
            
        }

        public User Get(int idSystem, int idUser)
        {
            return UserService.GetUserByID(idSystem, idUser);
        }
    }
}
