namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using Base;
    using System.Xml.Serialization;

    /// <summary>
    /// <see cref="MBSectionSecurity">Security</see> in MB-XML.
    /// </summary>
    public class MBSectionSecurity : MBDataPart
    {
        #region Fields

        /// <summary>The <see cref="AESSoftware"/>.</summary>
        private MBSectionAESSoftware aESSoftware;

        /// <summary>The <see cref="AESSystem"/>.</summary>
        private MBSectionAESSystem aESSystem;

        /// <summary>The <see cref="AESSystemKeys"/>.</summary>
        private MBSectionAESSystemKeys aESSystemKeys;

        /// <summary>The <see cref="AESGroups"/>.</summary>
        private MBSectionAESGroups aESGroups;

        /// <summary>The <see cref="AESCryptoKeys"/>.</summary>
        private MBSectionAESCryptoKeys aESCryptoKeys;

        /// <summary>The <see cref="AESRandomModifiers"/>.</summary>
        private MBSectionAESRandomModifiers aESRandomModifiers;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBSectionSecurity"/> class.
        /// </summary>
        public MBSectionSecurity()
        {
            // Every subsection is created up front so GetData and SaveData can call into each one
            // without checking for null, even when the file lacks that element.
            AESSoftware = new MBSectionAESSoftware();
            AESSystem = new MBSectionAESSystem();
            AESSystemKeys = new MBSectionAESSystemKeys();
            AESGroups = new MBSectionAESGroups();
            AESCryptoKeys = new MBSectionAESCryptoKeys();
            AESRandomModifiers = new MBSectionAESRandomModifiers();
        }
        #endregion Constructors

        #region Properties

        #region AESSoftware

        /// <summary>
        /// Gets or sets the software access control list.
        /// </summary>
        /// <value>
        /// Software access control list.
        /// </value>
        public MBSectionAESSoftware AESSoftware
        {
            get { return aESSoftware; }

            set { aESSoftware = value; }
        }
        #endregion AESSoftware

        #region AESSystem

        /// <summary>
        /// Gets or sets the system access control list.
        /// </summary>
        /// <value>
        /// System access control list.
        /// </value>
        public MBSectionAESSystem AESSystem
        {
            get { return aESSystem; }

            set { aESSystem = value; }
        }
        #endregion AESSystem

        #region AESSystemKeys

        /// <summary>
        /// Gets or sets the system keys access control list.
        /// </summary>
        /// <value>
        /// The system keys access control list.
        /// </value>
        public MBSectionAESSystemKeys AESSystemKeys
        {
            get { return aESSystemKeys; }

            set { aESSystemKeys = value; }
        }
        #endregion AESSystemKeys

        #region AESGroups

        /// <summary>
        /// Gets or sets the groups access control list.
        /// </summary>
        /// <value>
        /// Groups access control list.
        /// </value>
        public MBSectionAESGroups AESGroups
        {
            get { return aESGroups; }

            set { aESGroups = value; }
        }
        #endregion AESGroups

        #region AESCryptoKeys

        /// <summary>
        /// Gets or sets the crypto keys access control list.
        /// </summary>
        /// <value>
        /// Crypto keys access control list.
        /// </value>
        public MBSectionAESCryptoKeys AESCryptoKeys
        {
            get { return aESCryptoKeys; }

            set { aESCryptoKeys = value; }
        }
        #endregion AESCryptoKeys

        #region AESRandomModifiers

        /// <summary>
        /// Gets or sets the RandomModifiers access control list.
        /// </summary>
        /// <value>
        /// The Random Modifiers access control list.
        /// </value>
        public MBSectionAESRandomModifiers AESRandomModifiers
        {
            get { return aESRandomModifiers; }

            set { aESRandomModifiers = value; }
        }

        #endregion AESRandomModifiers
        #endregion Properties

        #region Methods

        #region GetData()

        /// <summary>
        /// Gets the security.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void GetData(MBContext context, int idSystem)
        {
            // All six access control lists are read for the same system id, in the same order that
            // SaveData writes them back.
            AESSoftware.GetData(context, idSystem);
            AESSystem.GetData(context, idSystem);
            AESSystemKeys.GetData(context, idSystem);
            AESGroups.GetData(context, idSystem);
            AESCryptoKeys.GetData(context, idSystem);
            AESRandomModifiers.GetData(context, idSystem);
        }
        #endregion GetData()

        #region SaveData()

        /// <summary>
        /// Saves the data of the security.
        /// </summary>
        /// <param name="context">The data-context.</param>
        /// <param name="idSystem">The id system.</param>
        public void SaveData(MBContext context, int idSystem)
        {
            // The subsections are written one after another in a fixed order, and this order is
            // kept the same as in GetData.
            AESSoftware.SaveData(context, idSystem);
            AESSystem.SaveData(context, idSystem);
            AESSystemKeys.SaveData(context, idSystem);
            AESGroups.SaveData(context, idSystem);
            AESCryptoKeys.SaveData(context, idSystem);
            AESRandomModifiers.SaveData(context, idSystem);
        }
        #endregion SaveData()
        #endregion Methods
    }
}
