namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using Base;
    using ElvoTor.Utils;
    using ElvoTor.DataModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// <see cref="MBSectionUsers">Users</see> in MB-XML.
    /// </summary>
    [XmlRoot("Users")]
    public class MBSectionUsers : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="Users"/>.</summary>
        private List<MBSectionUser> users;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionUsers"/> class.
        /// </summary>
        public MBSectionUsers()
        {
            // Starts empty so that a file with no User elements gives an empty list instead of
            // null.
            Users = new List<MBSectionUser>();
        }
        #endregion Constructors

        #region Properties

        #region Users

        /// <summary>
        /// Each user is written as a repeated User element directly under Users.
        /// </summary>
        [XmlElement("User")]
        public List<MBSectionUser> Users
        {
            get { return users; }
            set { users = value; }
        }
        #endregion Users
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the users for the given system.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void GetData(MBContext context, int idSystem)
        {
            var users = UsersTransceiver.GetUsersBySystem(idSystem);
            int userCount = users.Count;
            for (int iUser = 0; iUser < userCount; iUser++)
            {
                var user = users[iUser];
                var mbUser = new MBSectionUser();
                mbUser.GetData(context, user);
                Users.Add(mbUser);
            }
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the users.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void SaveData(MBContext context, int idSystem)
        {
            // Save the users
            int userCount = Users.Count;
            for (int iUser = 0; iUser < userCount; iUser++)
            {
                // Every user is stored under the system id passed in, not under any system id held
                // in the file.
                Users[iUser].SaveData(context, idSystem);
            }
        }
        #endregion SaveData()

        #region SaveDemoData()

        /// <summary>
        /// Saves the demo data of the users.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Save the users
            int userCount = Users.Count;
            for (int iUser = 0; iUser < userCount; iUser++)
            {
                Users[iUser].SaveDemoData(context, idSystem);
            }
        }
        #endregion SaveDemoData()
        #endregion Methods
    }
}
