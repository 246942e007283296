/*
 * Carries one C-key between the live data model and a backup file as a flat record of public
 * properties. GetData copies a CKey into the record, storing its enum fields as bytes and its list
 * sizes as a raw byte array, and the record is then serialized. On restore, SaveData rebuilds a
 * CKey from the record and creates it through CKeysTransceiver. SaveDemoData builds a smaller CKey
 * and hands it to CKeysService. Both restore paths take the system ID as a parameter instead of
 * the stored IDSystem, so a key can be placed into a different system.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.Types.CKeys;
using System.Xml.Serialization;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Public settable properties and a parameterless constructor let XML serialization write and
    /// read every field, and any element missing from a file leaves the constructor default in
    /// place.
    /// </summary>
    public class MBSectionCKey : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        #region Properties

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Marking { get; set; }

        public int IDUser { get; set; }

        /// <summary>
        /// Holds the CKeyType value cast to a byte, as Status and ProgrammingMode do for their
        /// enums; SaveData casts them back, so both directions must stay in step.
        /// </summary>
        public byte Type { get; set; }

        public byte Status { get; set; }

        public int CLIQGroup { get; set; }

        public int CLIQUID { get; set; }

        public string Notes { get; set; }

        public byte ProgrammingMode { get; set; }

        public int IDHandOut { get; set; }

        public int IDHandIn { get; set; }

        public string StatusChangedNotes { get; set; }

        public string IDExternal { get; set; }

        public bool GroupSIDWrong { get; set; }

        public int TotalMemorySize { get; set; }

        public bool UpgradeCylinderFirmwaresMode { get; set; }
        #endregion

        #region public constructors

        /// <summary>
        /// Inicializační konstruktor C-Klíče
        /// </summary>
        public MBSectionCKey()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.Name = "";
            this.Marking = "";
            this.IDUser = 0;
            this.Type = 0;
            this.Status = 0;
            this.CLIQGroup = 0;
            this.CLIQUID = 0;
            this.Notes = "";
            this.ProgrammingMode = 0;
            this.IDHandOut = 0;
            this.IDHandIn = 0;
            this.StatusChangedNotes = "";
            // A key with no external link is marked with CKeySpecialFunctions.NoExternalID instead
            // of an empty string.
            this.IDExternal = CKeySpecialFunctions.NoExternalID;
            this.GroupSIDWrong = false;
            this.TotalMemorySize = 0;
            this.UpgradeCylinderFirmwaresMode = false;
            // Twelve zero bytes serve as the default until GetData replaces them with the key's
            // own serialized list sizes.
            this.ListSizes = new byte[] { 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
        }

        public byte[] ListSizes { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Načtení informací pro C-Klíč
        /// </summary>
        /// <param name="context">Kontext pro załohování</param>
        /// <param name="cKey">C-Klíč pro načítání</param>
        public void GetData(MBContext context, CKey cKey)
        {
            this.IDSystem = cKey.IDSystem;
            this.ID = cKey.ID;
            this.Name = cKey.Name;
            this.Marking = cKey.Marking;
            this.IDUser = cKey.IDUser;
            this.Type = (byte)cKey.Type;
            this.Status = (byte)cKey.Status;
            this.CLIQGroup = cKey.CLIQGroup;
            this.CLIQUID = cKey.CLIQUID;
            this.Notes = cKey.Notes;
            this.ProgrammingMode = (byte)cKey.ProgrammedMode;
            this.IDHandOut = cKey.IDHandOut;
            this.IDHandIn = cKey.IDHandIn;
            this.StatusChangedNotes = cKey.StatusChangedNotes;
            this.IDExternal = cKey.IDExternal;
            this.GroupSIDWrong = cKey.GroupSIDWrong;
            this.TotalMemorySize = cKey.TotalMemorySize;
            this.UpgradeCylinderFirmwaresMode = cKey.UpgradeCylinderFirmwaresMode;
            // The list sizes object is flattened to bytes here and rebuilt by the CKeyListSizes
            // constructor in SaveData.
            this.ListSizes = cKey.ListSizes.GetBytes();
        }

        /// <summary>
        /// Uložení C-Klíče
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveData(MBContext context, int idSystem)
        {
            CKey CKey = new CKey();

            // The caller's idSystem takes the place of the stored IDSystem, so the restored key
            // belongs to the system being restored into.
            CKey.IDSystem = idSystem;
            CKey.ID = this.ID;
            CKey.Name = this.Name;
            CKey.Marking = this.Marking;
            CKey.IDUser = this.IDUser;
            CKey.Type = (CKeyType)this.Type;
            CKey.Status = (CKeyStatus)this.Status;
            CKey.CLIQGroup = this.CLIQGroup;
            CKey.CLIQUID = this.CLIQUID;
            CKey.Notes = this.Notes;
            CKey.ProgrammedMode = (CLIQAPIProgrammingMode) this.ProgrammingMode;
            CKey.IDHandOut = this.IDHandOut;
            CKey.IDHandIn = this.IDHandIn;
            CKey.StatusChangedNotes = this.StatusChangedNotes;
            CKey.IDExternal = this.IDExternal;
            CKey.GroupSIDWrong = this.GroupSIDWrong;
            CKey.TotalMemorySize = this.TotalMemorySize;
            CKey.UpgradeCylinderFirmwaresMode = this.UpgradeCylinderFirmwaresMode;
            CKey.ListSizes = new CKeyListSizes(this.ListSizes);
            CKeysTransceiver.CreateCKey(CKey);
        }

        /// <summary>
        /// Uložení C-Klíče pro demo
        /// </summary>
        /// <param name="context">Kontext pro načítání</param>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The demo restore copies the fields only up to GroupSIDWrong, so TotalMemorySize,
            // UpgradeCylinderFirmwaresMode and ListSizes stay as a new CKey has them.
            CKey CKey = new CKey();

            CKey.IDSystem = idSystem;
            CKey.ID = this.ID;
            CKey.Name = this.Name;
            CKey.Marking = this.Marking;
            CKey.IDUser = this.IDUser;
            CKey.Type = (CKeyType)this.Type;
            CKey.Status = (CKeyStatus)this.Status;
            CKey.CLIQGroup = this.CLIQGroup;
            CKey.CLIQUID = this.CLIQUID;
            CKey.Notes = this.Notes;
            CKey.ProgrammedMode = (CLIQAPIProgrammingMode) this.ProgrammingMode;
            CKey.IDHandOut = this.IDHandOut;
            CKey.IDHandIn = this.IDHandIn;
            CKey.StatusChangedNotes = this.StatusChangedNotes;
            CKey.IDExternal = this.IDExternal;
            CKey.GroupSIDWrong = this.GroupSIDWrong;

            // Creates the key through CKeysService, not the CKeysTransceiver used by SaveData.
            CKeysService.CreateCKey(CKey);
        }

        #endregion
    }
}
