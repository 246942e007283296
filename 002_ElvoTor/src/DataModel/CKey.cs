/*
 * Holds one C-key record as a change-tracked entity. Each settable property keeps its value in a
 * private backing field and reports its own name through Changed. Most setters return early when
 * the new value equals the stored one, so a no-op write raises no report. Hand-out and hand-in
 * records are referenced by id and loaded lazily within the key's IDSystem, and the cached record
 * is dropped whenever its id changes. Renaming a key whose ProgrammedMode is known also runs an
 * UpdateCKeyCommand on it. CloneEntity, AssignEntity and Compare walk the same property list to
 * copy, overwrite and compare records, while Validate checks the Name and Notes columns.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Identity comes from the base class through IDSystem and ID, which CloneEntity, AssignEntity
    /// and Compare treat like the other properties.
    /// </summary>
    public class CKey : SystemIndexedEntity<int>, Interfaces.IOverdueNotificationKey
    {
        public CKey()
            : base()
        {
        }

        public bool UpgradeCylinderFirmwaresMode
        {
            get { return this.ufUpgradeCylinderFirmwaresMode; }
            set
            {
                // The equality guard stops a write of the same value from calling Changed; the
                // other setters use the same pattern.
                if (this.ufUpgradeCylinderFirmwaresMode == value)
                {
                    return;
                }
                this.ufUpgradeCylinderFirmwaresMode = value;
                Changed(nameof(UpgradeCylinderFirmwaresMode));
            }
        }

        public CKeyListSizes ListSizes
        {
            get { return this.ufListsSizes; }
            set
            {
                if (this.ufListsSizes == value)
                {
                    return;
                }
                this.ufListsSizes = value;
                Changed(nameof(ListSizes));
            }
        }

        public byte ASICVersion
        {
            get { return this.ufASICVersion; }
            set
            {
                if (this.ufASICVersion == value)
                {
                    return;
                }
                this.ufASICVersion = value;
                Changed(nameof(ASICVersion));
            }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return this.ufFirmwareVersion; }
            set
            {
                this.ufFirmwareVersion = value;
                Changed(nameof(FirmwareVersion));
            }
        }

        public string Name
        {
            get { return this.ufName; }
            set
            {
                if (this.ufName == value)
                {
                    return;
                }
                this.ufName = value;

                // The command runs only when ProgrammedMode is not Unknown, and a new CKey starts
                // at Unknown, so naming a fresh or unprogrammed key just stores the name. It runs
                // after the field is updated, so it sees the new name, and before Changed is
                // raised.
                if (this.ProgrammedMode != CLIQAPIProgrammingMode.Unknown)
                {
                    new UpdateCKeyCommand().Execute(this);
                }
                Changed(nameof(Name));
            }
        }

        public string Marking
        {
            get { return this.ufMarking; }
            set
            {
                if (this.ufMarking == value)
                {
                    return;
                }
                this.ufMarking = value;
                Changed(nameof(Marking));
            }
        }

        public int IDUser
        {
            get { return this.ufIDUser; }
            set
            {
                if (this.ufIDUser == value)
                {
                    return;
                }
                this.ufIDUser = value;
                Changed(nameof(IDUser));
            }
        }

        public int IDHandOut
        {
            get { return this.ufIDHandOut; }
            set
            {
                if (this.ufIDHandOut == value)
                {
                    return;
                }
                this.ufIDHandOut = value;
                // Dropping the cached HandOut makes the next read of HandOut load the record for
                // the new id instead of returning the one for the old id.
                this.ufHandOut = null;
                Changed(nameof(IDHandOut));
            }
        }

        public int IDHandIn
        {
            get { return this.ufIDHandIn; }
            set
            {
                if (this.ufIDHandIn == value)
                {
                    return;
                }
                this.ufIDHandIn = value;
                // Same reason as for IDHandOut: the next HandIn read reloads for the new id.
                this.ufHandIn = null;
                Changed(nameof(IDHandIn));
            }
        }

        public CKeyType Type
        {
            get { return this.ufType; }
            set
            {
                if (this.ufType == value)
                {
                    return;
                }
                this.ufType = value;
                Changed(nameof(Type));
            }
        }

        public CKeyStatus Status
        {
            get { return this.ufStatus; }
            set
            {
                if (this.ufStatus == value)
                {
                    return;
                }
                this.ufStatus = value;
                Changed(nameof(Status));
            }
        }

        public int CLIQGroup
        {
            get { return this.ufBRISANIAGroup; }
            set
            {
                if (this.ufBRISANIAGroup == value)
                {
                    return;
                }
                this.ufBRISANIAGroup = value;
                Changed(nameof(CLIQGroup));
            }
        }

        public int CLIQUID
        {
            get { return this.ufCLIQUID; }
            set
            {
                if (this.ufCLIQUID == value)
                {
                    return;
                }
                this.ufCLIQUID = value;
                Changed(nameof(CLIQUID));
            }
        }

        public CLIQAPIProgrammingMode ProgrammedMode
        {
            get { return this.ufProgrammedMode; }
            set
            {
                if (this.ufProgrammedMode == value)
                {
                    return;
                }
                this.ufProgrammedMode = value;
                Changed(nameof(ProgrammedMode));
            }
        }

        public string Notes
        {
            get { return this.ufNotes; }
            set
            {
                if (this.ufNotes == value)
                {
                    return;
                }
                this.ufNotes = value;
                Changed(nameof(Notes));
            }
        }

        public HandOut HandOut
        {
            get
            {
                // An id of 0 means no hand-out is linked, so no lookup is made and null is
                // returned.
                if (this.ufIDHandOut == 0)
                {
                    return null;
                }
                // The first read with a non-zero id asks HandOutLazyFinder for the record in this
                // key's IDSystem and caches it. If the finder returns null, nothing is cached and
                // every later read looks it up again.
                return this.ufHandOut ?? (this.ufHandOut = (new HandOutLazyFinder()).Get(this.IDSystem, this.IDHandOut));
            }
        }

        public HandIn HandIn
        {
            get
            {
                if (this.ufIDHandIn == 0)
                {
                    return null;
                }
                // Same lazy load and cache as HandOut, keyed by IDSystem and IDHandIn.
                return this.ufHandIn ?? (this.ufHandIn = (new HandInLazyFinder()).Get(this.IDSystem, this.IDHandIn));
            }
        }

        public string StatusChangedNotes
        {
            get { return this.ufStatusChangedNotes; }
            set
            {
                if (this.ufStatusChangedNotes == value)
                {
                    return;
                }
                this.ufStatusChangedNotes = value;
                Changed(nameof(StatusChangedNotes));
            }
        }

        public string IDExternal
        {
            get { return this.ufIDExternal; }
            set
            {
                if (this.ufIDExternal == value)
                {
                    return;
                }
                this.ufIDExternal = value;
                Changed(nameof(IDExternal));
            }
        }

        public bool GroupSIDWrong
        {
            get { return this.ufGroupSIDWrong; }
            set
            {
                if (this.ufGroupSIDWrong == value)
                {
                    return;
                }
                this.ufGroupSIDWrong = value;
                Changed(nameof(GroupSIDWrong));
            }
        }

        public int TotalMemorySize
        {
            get { return this.ufTotalMemorySize; }
            set
            {
                if (this.ufTotalMemorySize == value)
                {
                    return;
                }
                this.ufTotalMemorySize = value;
                Changed(nameof(TotalMemorySize));
            }
        }

        /// <summary>
        /// Builds a new CKey through its setters. The initializer sets Name before ProgrammedMode,
        /// so the new key's mode is still Unknown when Name is written, and no UpdateCKeyCommand
        /// runs during cloning. ListSizes gets its own copy through CKeyListSizes.CloneEntity, so
        /// editing the clone's list sizes leaves this key's unchanged. The lazy HandOut and HandIn
        /// caches start empty on the clone and load on first read.
        /// </summary>
        public CKey CloneEntity()
        {
            return new CKey
            {
                IDSystem = this.IDSystem,
                ID = this.ID,
                Name = this.Name,
                Marking = this.Marking,
                IDUser = this.IDUser,
                IDHandOut = this.IDHandOut,
                IDHandIn = this.IDHandIn,
                Type = this.Type,
                Status = this.Status,
                CLIQGroup = this.CLIQGroup,
                CLIQUID = this.CLIQUID,
                ProgrammedMode = this.ProgrammedMode,
                Notes = this.Notes,
                StatusChangedNotes = this.StatusChangedNotes,
                IDExternal = this.IDExternal,
                GroupSIDWrong = this.GroupSIDWrong,
                TotalMemorySize = this.TotalMemorySize,
                UpgradeCylinderFirmwaresMode = this.UpgradeCylinderFirmwaresMode,
                ListSizes = this.ListSizes.CloneEntity(),
                FirmwareVersion = this.FirmwareVersion
            };
        }

        /// <summary>
        /// Overwrites this key from cKey through the setters, so only properties that actually
        /// differ call Changed, and a null cKey throws on the first read. Name is set while this
        /// key still has its previous ProgrammedMode. If that mode is not Unknown and the names
        /// differ, UpdateCKeyCommand runs at that point, before the later properties have been
        /// copied.
        /// </summary>
        public void AssignEntity(CKey cKey)
        {
            this.IDSystem = cKey.IDSystem;
            this.ID = cKey.ID;
            this.Name = cKey.Name;
            this.Marking = cKey.Marking;
            this.IDUser = cKey.IDUser;
            this.IDHandOut = cKey.IDHandOut;
            this.IDHandIn = cKey.IDHandIn;
            this.Type = cKey.Type;
            this.Status = cKey.Status;
            this.CLIQGroup = cKey.CLIQGroup;
            this.CLIQUID = cKey.CLIQUID;
            this.ProgrammedMode = cKey.ProgrammedMode;
            this.Notes = cKey.Notes;
            this.StatusChangedNotes = cKey.StatusChangedNotes;
            this.IDExternal = cKey.IDExternal;
            this.GroupSIDWrong = cKey.GroupSIDWrong;
            this.TotalMemorySize = cKey.TotalMemorySize;
            this.UpgradeCylinderFirmwaresMode = cKey.UpgradeCylinderFirmwaresMode;
            this.FirmwareVersion = cKey.FirmwareVersion;
            // ListSizes is updated in place rather than replaced, so anything holding this key's
            // ListSizes object sees the copied values.
            this.ListSizes.AssignEntity(cKey.ListSizes);
        }

        /// <summary>
        /// Returns true only when every listed property matches, stopping at the first difference.
        /// String properties compare by value with ==, and ListSizes is compared through
        /// CKeyListSizes.Compare. A null argument throws NullReferenceException.
        /// </summary>
        public static bool Compare(CKey cKey1, CKey cKey2)
        {
            if (cKey1.IDSystem != cKey2.IDSystem)
            {
                return false;
            }
            if (cKey1.ID != cKey2.ID)
            {
                return false;
            }
            if (cKey1.Name != cKey2.Name)
            {
                return false;
            }
            if (cKey1.Marking != cKey2.Marking)
            {
                return false;
            }
            if (cKey1.IDUser != cKey2.IDUser)
            {
                return false;
            }
            if (cKey1.IDHandOut != cKey2.IDHandOut)
            {
                return false;
            }
            if (cKey1.IDHandIn != cKey2.IDHandIn)
            {
                return false;
            }
            if (cKey1.Type != cKey2.Type)
            {
                return false;
            }
            if (cKey1.Status != cKey2.Status)
            {
                return false;
            }
            if (cKey1.CLIQGroup != cKey2.CLIQGroup)
            {
                return false;
            }
            if (cKey1.CLIQUID != cKey2.CLIQUID)
            {
                return false;
            }
            if (cKey1.ProgrammedMode != cKey2.ProgrammedMode)
            {
                return false;
            }
            if (cKey1.Notes != cKey2.Notes)
            {
                return false;
            }
            if (cKey1.StatusChangedNotes != cKey2.StatusChangedNotes)
            {
                return false;
            }
            if (cKey1.IDExternal != cKey2.IDExternal)
            {
                return false;
            }
            if (cKey1.GroupSIDWrong != cKey2.GroupSIDWrong)
            {
                return false;
            }
            if (cKey1.TotalMemorySize != cKey2.TotalMemorySize)
            {
                return false;
            }
            if (cKey1.UpgradeCylinderFirmwaresMode != cKey2.UpgradeCylinderFirmwaresMode)
            {
                return false;
            }
            if (!CKeyListSizes.Compare(cKey1.ListSizes, cKey2.ListSizes))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Receives a property name. Name and Notes are checked by a new CKeyValidator, and any
        /// other column name gets a new default CustomValidationResult.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            if (columnName == nameof(Name))
            {
                return new CKeyValidator().ValidateName(Name);
            }

            if (columnName == nameof(Notes))
            {
                return new CKeyValidator().ValidateNotes(Notes);
            }

            return new CustomValidationResult();
        }

        /// <summary>
        /// The string fields start empty rather than null, so Name, Marking, Notes,
        /// StatusChangedNotes and IDExternal read as "" until they are set.
        /// </summary>
        private string ufName = "";
        private string ufMarking = "";
        private int ufIDUser;
        private int ufIDHandOut;
        private HandOut ufHandOut;
        private int ufIDHandIn;
        private HandIn ufHandIn;
        private CKeyType ufType;
        private CKeyStatus ufStatus;
        private int ufBRISANIAGroup;
        private int ufCLIQUID;
        /// <summary>
        /// Starting at Unknown keeps the Name setter from running UpdateCKeyCommand until a
        /// programming mode has been assigned.
        /// </summary>
        private CLIQAPIProgrammingMode ufProgrammedMode = CLIQAPIProgrammingMode.Unknown;
        private string ufNotes = "";
        private string ufStatusChangedNotes = "";
        private string ufIDExternal = "";
        private bool ufGroupSIDWrong;
        private int ufTotalMemorySize;
        private bool ufUpgradeCylinderFirmwaresMode;
        /// <summary>
        /// ListSizes starts as its own instance, so CloneEntity, AssignEntity and Compare can use
        /// it directly unless the setter has been given null.
        /// </summary>
        private CKeyListSizes ufListsSizes = new CKeyListSizes();
        private byte ufASICVersion;
        private FirmwareVersion ufFirmwareVersion = new FirmwareVersion();
    }
}
