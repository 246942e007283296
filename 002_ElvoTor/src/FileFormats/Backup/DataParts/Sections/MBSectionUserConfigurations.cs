namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using Base;
    using ElvoTor.Utils;
    using ElvoTor.DataModel;
    using System.Xml.Serialization;

    /// <summary>
    /// <see cref="MBSectionUserConfigurations">UserConfigurations</see> in MB-XML.
    /// </summary>
    [XmlRoot("UserConfigurations")]
    public class MBSectionUserConfigurations : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="IDSystem"/>.</summary>
        private int idSystem;

        /// <summary>The <see cref="IDUser"/>.</summary>
        private int idUser;

        /// <summary>The <see cref="LockchartHeaderExpanded"/>.</summary>
        private bool lockchartHeaderExpanded;

        /// <summary>The <see cref="LockchartSplitterLeft"/>.</summary>
        private double lockchartSplitterLeft;

        /// <summary>The <see cref="LockchartSplitterTop"/>.</summary>
        private double lockchartSplitterTop;

        /// <summary>The <see cref="LockchartZoomValue"/>.</summary>
        private int lockchartZoomValue;

        /// <summary>The <see cref="LockchartFlipped"/>.</summary>
        private bool lockchartFlipped;

        /// <summary>The <see cref="CKeysLockchartHeaderExpanded"/>.</summary>
        private bool cKeysLockchartHeaderExpanded;

        /// <summary>The <see cref="CKeysLockchartSplitterLeft"/>.</summary>
        private double cKeysLockchartSplitterLeft;

        /// <summary>The <see cref="CKeysLockchartSplitterTop"/>.</summary>
        private double cKeysLockchartSplitterTop;

        /// <summary>The <see cref="CKeysLockchartZoomValue"/>.</summary>
        private int cKeysLockchartZoomValue;

        /// <summary>The <see cref="CKeysLockchartFlipped"/>.</summary>
        private bool cKeysLockchartFlipped;

        /// <summary>The <see cref="KeyListShowAll"/>.</summary>
        private bool keyListShowAll;

        /// <summary>The <see cref="CylinderListShowAll"/>.</summary>
        private bool cylinderListShowAll;

        /// <summary>The <see cref="LockchartShowAll"/>.</summary>
        private bool lockchartShowAll;

        /// <summary>The <see cref="LockchartShowOnlyElectronic"/>.</summary>
        private bool lockchartShowOnlyElectronic;

        /// <summary>The <see cref="PersonListShowAll"/>.</summary>
        private bool personListShowAll;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionUserConfigurations"/> class.
        /// </summary>
        public MBSectionUserConfigurations()
        {
            // The parameterless constructor sets the values that XmlSerializer keeps for any
            // element missing from an imported file: zero for ids, splitters and zoom, false for
            // header, flip and electronic-only, true for the four show-all lists.
            IDSystem = 0;
            IDUser = 0;
            LockchartHeaderExpanded = false;
            LockchartSplitterLeft = 0d;
            LockchartSplitterTop = 0d;
            LockchartZoomValue = 0;
            LockchartFlipped = false;
            CKeysLockchartHeaderExpanded = false;
            CKeysLockchartSplitterLeft = 0d;
            CKeysLockchartSplitterTop = 0d;
            CKeysLockchartZoomValue = 0;
            CKeysLockchartFlipped = false;
            // The show-all flags default to true, so a file without them imports with every list
            // unfiltered instead of filtered.
            KeyListShowAll = true;
            CylinderListShowAll = true;
            LockchartShowAll = true;
            LockchartShowOnlyElectronic = false;
            PersonListShowAll = true;
        }
        #endregion Constructors

        #region Properties

        #region IDSystem

        /// <summary>
        /// Gets or sets the id system configruations.
        /// </summary>
        /// <value>
        /// Id system reconfigurations.
        /// </value>
        public int IDSystem
        {
            get { return idSystem; }

            set { idSystem = value; }
        }
        #endregion IDSystem

        #region IDUser

        /// <summary>
        /// Gets or sets the id user configurations.
        /// </summary>
        /// <value>
        /// Id user configurations.
        /// </value>
        public int IDUser
        {
            get { return idUser; }

            set { idUser = value; }
        }
        #endregion IDUser

        #region LockchartHeaderExpanded

        /// <summary>
        /// Gets or sets the flag is lockchart header expanded.
        /// </summary>
        /// <value>
        /// The flag value.
        /// </value>
        public bool LockchartHeaderExpanded
        {
            get { return lockchartHeaderExpanded; }

            set { lockchartHeaderExpanded = value; }
        }
        #endregion LockchartHeaderExpanded

        #region LockchartSplitterLeft

        /// <summary>
        /// Gets or sets the lockchart splitter left.
        /// </summary>
        /// <value>
        /// The lockchart splitter left.
        /// </value>
        public double LockchartSplitterLeft
        {
            get { return lockchartSplitterLeft; }

            set { lockchartSplitterLeft = value; }
        }
        #endregion LockchartSplitterLeft

        #region LockchartSplitterTop

        /// <summary>
        /// Gets or sets the lockchart splitter top.
        /// </summary>
        /// <value>
        /// The lockchart splitter top.
        /// </value>
        public double LockchartSplitterTop
        {
            get { return lockchartSplitterTop; }

            set { lockchartSplitterTop = value; }
        }
        #endregion LockchartSplitterTop

        #region LockchartZoomValue

        /// <summary>
        /// Gets or sets the lockchart zoom value.
        /// </summary>
        /// <value>
        /// The lockchart zoom value.
        /// </value>
        public int LockchartZoomValue
        {
            get { return lockchartZoomValue; }

            set { lockchartZoomValue = value; }
        }
        #endregion LockchartZoomValue

        #region LockchartFlipped

        /// <summary>
        /// Gets or sets a value indicating whether the lockchart is flipped.
        /// </summary>
        /// <value>
        /// The lockchart flipped.
        /// </value>
        public bool LockchartFlipped
        {
            get { return lockchartFlipped; }

            set { lockchartFlipped = value; }
        }
        #endregion LockchartFlipped

        #region CKeysLockchartHeaderExpanded

        /// <summary>
        /// Gets or sets the flag is ckeys lockchart header expanded.
        /// </summary>
        /// <value>
        /// The flag value.
        /// </value>
        public bool CKeysLockchartHeaderExpanded
        {
            get { return cKeysLockchartHeaderExpanded; }

            set { cKeysLockchartHeaderExpanded = value; }
        }
        #endregion CKeysLockchartHeaderExpanded

        #region CKeysLockchartSplitterLeft

        /// <summary>
        /// Gets or sets the ckeys lockchart splitter left.
        /// </summary>
        /// <value>
        /// The ckeys lockchart splitter left.
        /// </value>
        public double CKeysLockchartSplitterLeft
        {
            get { return cKeysLockchartSplitterLeft; }

            set { cKeysLockchartSplitterLeft = value; }
        }
        #endregion CKeysLockchartSplitterLeft

        #region CKeysLockchartSplitterTop

        /// <summary>
        /// Gets or sets the ckeys lockchart splitter top.
        /// </summary>
        /// <value>
        /// The ckeys lockchart splitter top.
        /// </value>
        public double CKeysLockchartSplitterTop
        {
            get { return cKeysLockchartSplitterTop; }

            set { cKeysLockchartSplitterTop = value; }
        }
        #endregion CKeysLockchartSplitterTop

        #region CKeysLockchartZoomValue

        /// <summary>
        /// Gets or sets the ckeys lockchart zoom value.
        /// </summary>
        /// <value>
        /// The ckeys lockchart zoom value.
        /// </value>
        public int CKeysLockchartZoomValue
        {
            get { return cKeysLockchartZoomValue; }

            set { cKeysLockchartZoomValue = value; }
        }
        #endregion CKeysLockchartZoomValue

        #region CKeysLockchartFlipped

        /// <summary>
        /// Gets or sets a value indicating whether the ckeys lockchart is flipped.
        /// </summary>
        /// <value>
        /// The ckeys lockchart flipped.
        /// </value>
        public bool CKeysLockchartFlipped
        {
            get { return cKeysLockchartFlipped; }

            set { cKeysLockchartFlipped = value; }
        }
        #endregion CKeysLockchartFlipped

        #region KeyListShowAll

        /// <summary>
        /// Gets or sets a value indicating whether the key list shows all data.
        /// </summary>
        /// <value>
        /// The key list show all.
        /// </value>
        public bool KeyListShowAll
        {
            get { return keyListShowAll; }

            set { keyListShowAll = value; }
        }
        #endregion KeyListShowAll

        #region CylinderListShowAll

        /// <summary>
        /// Gets or sets a value indicating whether the cylinder list shows all data.
        /// </summary>
        /// <value>
        /// The cylinder list show all.
        /// </value>
        public bool CylinderListShowAll
        {
            get { return cylinderListShowAll; }

            set { cylinderListShowAll = value; }
        }
        #endregion CylinderListShowAll

        #region LockchartShowAll

        /// <summary>
        /// Gets or sets a value indicating whether the lockchart list shows all data.
        /// </summary>
        /// <value>
        /// The lockchart list show all.
        /// </value>
        public bool LockchartShowAll
        {
            get { return lockchartShowAll; }

            set { lockchartShowAll = value; }
        }
        #endregion LockchartShowAll

        #region LockchartShowOnlyElectronic

        /// <summary>
        /// Gets or sets a value indicating whether the lockchart list shows only programmable cylinders.
        /// </summary>
        /// <value>
        /// The lockchart list show only electronic.
        /// </value>
        public bool LockchartShowOnlyElectronic
        {
            get { return lockchartShowOnlyElectronic; }

            set { lockchartShowOnlyElectronic = value; }
        }
        #endregion LockchartShowOnlyElectronic

        #region PersonListShowAll

        /// <summary>
        /// Gets or sets a value indicating whether the person list show all.
        /// </summary>
        /// <value>
        /// The person list show all.
        /// </value>
        public bool PersonListShowAll
        {
            get { return personListShowAll; }

            set { personListShowAll = value; }
        }
        #endregion PersonListShowAll
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the user configurations for the given user.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="user">The user.</param>
        public void GetData(MBContext context, User user)
        {
            // The settings are looked up by the user's system id and user id, so the exported
            // record belongs to exactly one user in one system.
            var userConfiguration = UserConfigurationTransceiver.GetUserConfiguration(user.IDSystem, user.ID);
            // The ids are written into the section, but SaveData ignores them and takes the ids
            // from the user it is given, so an imported record attaches to the target user, not to
            // the ids in the file.
            IDSystem = user.IDSystem;
            IDUser = user.ID;
            // Each property copies one value from one of the three groups, Lockchart,
            // CKeysLockchart and Lists; SaveData must write the same fields back into the same
            // groups or a round trip loses settings.
            LockchartHeaderExpanded = userConfiguration.Lockchart.HeaderExpanded;
            LockchartSplitterLeft = userConfiguration.Lockchart.SplitterLeft;
            LockchartSplitterTop = userConfiguration.Lockchart.SplitterTop;
            LockchartZoomValue = userConfiguration.Lockchart.ZoomValue;
            LockchartFlipped = userConfiguration.Lockchart.Flipped;
            CKeysLockchartHeaderExpanded = userConfiguration.CKeysLockchart.HeaderExpanded;
            CKeysLockchartSplitterLeft = userConfiguration.CKeysLockchart.SplitterLeft;
            CKeysLockchartSplitterTop = userConfiguration.CKeysLockchart.SplitterTop;
            CKeysLockchartZoomValue = userConfiguration.CKeysLockchart.ZoomValue;
            CKeysLockchartFlipped = userConfiguration.CKeysLockchart.Flipped;
            KeyListShowAll = userConfiguration.Lists.KeyListShowAll;
            CylinderListShowAll = userConfiguration.Lists.CylinderListShowAll;
            LockchartShowAll = userConfiguration.Lists.LockchartShowAll;
            LockchartShowOnlyElectronic = userConfiguration.Lists.LockchartShowOnlyElectronic;
            PersonListShowAll = userConfiguration.Lists.PersonListShowAll;
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the user configurations.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="user">The user.</param>
        public void SaveData(MBContext context, User user)
        {
            // A fresh configuration is built from the section values alone, so nothing stored
            // earlier for this user is merged in.
            var userConfiguration = new UserConfiguration();
            userConfiguration.Lockchart.HeaderExpanded = LockchartHeaderExpanded;
            userConfiguration.Lockchart.SplitterLeft = LockchartSplitterLeft;
            userConfiguration.Lockchart.SplitterTop = LockchartSplitterTop;
            userConfiguration.Lockchart.ZoomValue = LockchartZoomValue;
            userConfiguration.Lockchart.Flipped = LockchartFlipped;
            userConfiguration.CKeysLockchart.HeaderExpanded = CKeysLockchartHeaderExpanded;
            userConfiguration.CKeysLockchart.SplitterLeft = CKeysLockchartSplitterLeft;
            userConfiguration.CKeysLockchart.SplitterTop = CKeysLockchartSplitterTop;
            userConfiguration.CKeysLockchart.ZoomValue = CKeysLockchartZoomValue;
            userConfiguration.CKeysLockchart.Flipped = CKeysLockchartFlipped;
            userConfiguration.Lists.KeyListShowAll = KeyListShowAll;
            userConfiguration.Lists.CylinderListShowAll = CylinderListShowAll;
            userConfiguration.Lists.LockchartShowAll = LockchartShowAll;
            userConfiguration.Lists.LockchartShowOnlyElectronic = LockchartShowOnlyElectronic;
            userConfiguration.Lists.PersonListShowAll = PersonListShowAll;
            // The record is stored under the given user's system and id; the IDSystem and IDUser
            // read from the file play no part here.
            UserConfigurationTransceiver.CreateUserConfiguration(user.IDSystem, user.ID, userConfiguration);
        }
        #endregion SaveData()

        #region SaveDemoData()

        /// <summary>
        /// Saves the demo data of the user configurations.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="user">The user.</param>
        public void SaveDemoData(MBContext context, User user)
        {
            // Only the two lockchart groups are copied for demo data; the Lists flags stay at
            // whatever a new UserConfiguration holds, and the show-all values in the section are
            // not used.
            var userConfiguration = new UserConfiguration();
            userConfiguration.Lockchart.HeaderExpanded = LockchartHeaderExpanded;
            userConfiguration.Lockchart.SplitterLeft = LockchartSplitterLeft;
            userConfiguration.Lockchart.SplitterTop = LockchartSplitterTop;
            userConfiguration.Lockchart.ZoomValue = LockchartZoomValue;
            userConfiguration.Lockchart.Flipped = LockchartFlipped;
            userConfiguration.CKeysLockchart.HeaderExpanded = CKeysLockchartHeaderExpanded;
            userConfiguration.CKeysLockchart.SplitterLeft = CKeysLockchartSplitterLeft;
            userConfiguration.CKeysLockchart.SplitterTop = CKeysLockchartSplitterTop;
            userConfiguration.CKeysLockchart.ZoomValue = CKeysLockchartZoomValue;
            userConfiguration.CKeysLockchart.Flipped = CKeysLockchartFlipped;
            // Stored under the target user's ids, in the same way as SaveData.
            UserConfigurationTransceiver.CreateUserConfiguration(user.IDSystem, user.ID, userConfiguration);
        }
        #endregion SaveDemoData()
        #endregion Methods
    }
}
