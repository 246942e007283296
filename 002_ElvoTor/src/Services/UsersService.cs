/*
 * Keeps an in-memory cache of one system's users and answers most lookups from it. The cache is
 * loaded from a transceiver, which is taken from the service locator on first use. Most public
 * methods call InitializeData first; it fills the base class entity list only while DataLoaded is
 * false, and Reset clears both so the next call reloads. Updates, deletes, rights and direct
 * database reads go to the transceiver, and DeleteUser and AddDemoUser also adjust the cache. The
 * cache is not keyed by system: once loaded, calls with another idSystem still see the first
 * system's users until Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.User;


namespace ElvoTor.Services
{
	// Provides methods for accessing and managing users
	public class UsersService : DataServiceBase<User, int>,
		IUsersService
	{

        #region Data

        // Transciever for the access to users
        private IUsersTransceiver m_Transceiver;

		#endregion

		#region Construction

		// Standard constructor
		public UsersService()
			: base(ListEntityType.Users)
		{
		}

		#endregion

		#region Private Properties

		// Transciever for the access to users
		private IUsersTransceiver Transceiver
		{
			get
			{
				// The resolved transceiver is kept for later calls; a null result is looked up
				// again on the next access.
				if (m_Transceiver == null)
				{
					m_Transceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
				}
				return m_Transceiver;
			}
		}

		#endregion

		#region Public Methods

		// Returns the users of the specified system
		public ObservableCollection<User> GetUsersBySystem(int idSystem)
		{
			LogManager.LogTechnical("UsersService.GetUsersByServer: Started.");

			// The result is the cached entity list, so it reflects later cache changes such as
			// DeleteUser's removal.
			InitializeData(idSystem);
 			
			return Entities;
		}

        // Returns the users for the hand out process
        public ObservableCollection<User> GetUsersForHandOut(int idSystem)
        {
            LogManager.LogTechnical("UsersService.GetUsersForHandOut: Started.");

            InitializeData(idSystem);

            ObservableCollection<User> handOutUsers = new ObservableCollection<User>();

            // Builds a new collection, so adding or removing here leaves the cache untouched.
            foreach (User user in Entities)
            {
                // A user is handed out only if active and with IDCKey 0; an active user with
                // IDCKey 5 is skipped.
                if (user.Status == UserStatus.Active)
                {
                    if (user.IDCKey == 0)
                    {
                        handOutUsers.Add(user);
                    }
                }
            }
            LogManager.LogTechnical("UsersService.GetUsersForHandOut: return.");
            return handOutUsers;
        }

        // Returns the user with the specified ID
        // Used for the login of a user
        public User GetUserInDatabaseByID(int idSystem, int idUser)
        {
            LogManager.LogTechnical("UsersService.GetUserByID: Started.");
            
            // Reads straight from the transceiver without loading or consulting the cache.
            return Transceiver.GetUserByID(idSystem, idUser);
        }

        // Updates the given user (user add is performed with input of the view model User Details)
        public void UpdateUser(User user)
		{
			LogManager.LogTechnical("UsersService.UpdateUser: Started.");

			// Only the transceiver receives the change; the cached list is not edited here.
			InitializeData(user.IDSystem);

            Transceiver.UpdateUser(user);

            LogManager.LogTechnical("UsersService.UpdateUser: return.");
		}

		// Deletes the given user
		public void DeleteUser(User user)
		{
			LogManager.LogTechnical("UsersService.DeleteUser: Started.");

			InitializeData(user.IDSystem);

			Transceiver.DeleteUser(user);

			LogManager.LogTechnical("UsersService.DeleteUser: return.");

			// Runs after the transceiver delete, so if that call throws, the user stays in the
			// cache.
			RemoveEntity(user);
		}

		// Returns the item with the specified id
		public User GetUserByID(int idSystem, int id)
		{
			LogManager.LogTechnical("UsersService.GetUserByID: Started.");

			InitializeData(idSystem);

			// Looks the id up in the cached list, not in the database.
			return GetByID(id);
		}

        // Resets the services
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("UsersService.Reset: Started.");

            // idSystem is unused; clearing the flag makes the next InitializeData load again for
            // whatever system it is given.
            DataLoaded = false;
            ClearEntities();
        }

        // Returns the approver user
        public User GetApproverUser(int idSystem)
        {
            LogManager.LogTechnical("UsersService.GetApproverUser: Started.");

            InitializeData(idSystem);

            int count = Entities.Count;
            // Returns the first Approver in cache order, or null if there is none.
            for (int i = 0; i < count; i++)
            {
                User user = Entities[i];
                if (user.Role == UserRole.Approver)
                {
                    LogManager.LogTechnical("UsersService.GetApproverUser: Return.");
                    return user;
                }
            }
            // Not found
            LogManager.LogTechnical("UsersService.GetApproverUser: Return.");
            return null;
        }

        public User GetUserByUsername(int idSystem, string username)
        {
            LogManager.LogTechnical("UsersService.GetUserByUsername: idSystem = " + idSystem.ToString() + " username = " + username);

            InitializeData(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                User user = Entities[i];
                // Names match ignoring case via invariant uppercasing; username must not be null
                // or this throws.
                if (user.Name.ToUpperInvariant() == username.ToUpperInvariant())
                {
                    return user;
                }
            }
            // Not found
            return null;
        }

        public bool ExistsUsername(int idSystem, string username, int idUser)
        {
            LogManager.LogTechnical("UsersService.ExistsUsername: idSystem = " + idSystem.ToString() + " username = " + username);


            InitializeData(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                User user = Entities[i];
                // idUser 0 means a new user, so any name match counts; otherwise a match counts
                // only if it belongs to another user. With a cached user ID 3 named "Anna":
                // ("anna", 0) is true, ("ANNA", 3) is false, ("Anna", 7) is true.
                if (user.Name.ToUpperInvariant() == username.ToUpperInvariant() && idUser == 0)
                {
                    return true;
                }
                else
                {
                    if (user.Name.ToUpperInvariant() == username.ToUpperInvariant())
                    {
                        if (user.ID != idUser)
                        {
                            return true;
                        }
                    }
                }
            }
            // Not found
            return false;
        }

        public void SetUserRights(int idUser, UserRightItems items)
        {

            // Rights are passed straight to the transceiver; nothing is cached.
            Transceiver.SetUserRights(idUser, items);
        }


        public UserRightItems GetUserRights(int idUser, UserRole userRole)
        {
            LogManager.LogTechnical("UsersService.GetUserRights: Started.");

            return Transceiver.GetUserRights(idUser, userRole);
        }

        // Adds a demo user
        public void AddDemoUser(User user)
        {
            // The demo transceiver keeps the user too, for the next load.
            Transceiver.CreateUser(user);
            // If the cache is not yet loaded, the next InitializeData clears this entry and
            // reloads from the transceiver.
            AddEntity(user);
        }

        #endregion

        #region Private Methods

        // Loads the users of the specified system
        private void InitializeData(int idSystem)
		{
			// The check ignores idSystem; any earlier successful load counts.
			if (DataLoaded)
			{
				return;
			}

			// The finally block resets LoadingData even when the transceiver throws; DataLoaded
			// then stays false, so the next call tries again.
			try
			{
				LoadingData = true;

				LogManager.LogTechnical("UsersService.InitializeData: Started.");

				// Get data
				ObservableCollection<User> users = Transceiver.GetUsersBySystem(idSystem);

				LogManager.LogTechnical("UsersService.InitializeData: Data received from transceiver.");

				// Add items
				int count = users.Count;
				LogManager.LogTechnical("UsersService.InitializeData: users count = " + count.ToString());

				// Reset the current items
				ClearEntities();

				// The list was cleared first, so a reload replaces entries instead of duplicating
				// them.
				for (int i = 0; i < count; i++)
				{
					AddEntity(users[i]); ;
				}

				// DataLoaded is set only after every user is added, so a failure partway leaves
				// the cache marked unloaded.
				LogManager.LogTechnical("UsersService.InitializeData: Finished.");

				// Indicate that data is loaded
				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}
		}

		#endregion
	}
}
