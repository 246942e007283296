/*
 * Cylinder entity whose properties each hold one value and call Changed only when a write differs
 * from the stored one. Most CLIQ values come in A and B pairs, one per side, and both members of a
 * pair are declared, defaulted and copied the same way. CloneEntity builds a new Cylinder through
 * these setters, copying every property including IDSystem and ID. Composite values such as the
 * C-options, firmware versions and list sizes are assigned as they are, not rebuilt.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Cylinder of a system, with the CLIQ data of its A and B sides and its place in the lockchart.
    /// </summary>
    public class Cylinder : SystemIndexedEntity<int>
    {
        /// <summary>
        /// Text fields start as empty strings, so a new cylinder never reads null text until a
        /// caller assigns null.
        /// </summary>
        private string _idExternal = "";
        /// <summary>
        /// Numeric ids, positions and indexes start at 0 until set.
        /// </summary>
        private int _idCylinderGroup;
        private int _position;
        private int _accessesIndex;
        private string _name = "";
        private string _secondName = "";
        private string _marking = "";
        private string _altMarking = "";
        private string _articleNumber = "";
        private string _color = "";
        private string _lengthA = "";
        private string _lengthB = "";
        private string _lockType = "";
        private string _notes = "";
        /// <summary>
        /// Plain int: zero and negative quantities are stored as given.
        /// </summary>
        private int _cylQuantity;
        /// <summary>
        /// Enum fields start at the member whose numeric value is 0.
        /// </summary>
        private CylinderType _type;
        private CylinderStatus _status;
        private CylinderCreationMode _creationMode;
        private bool _groupSIDWrong;
        private bool _updateAccessesOnImport;
        /// <summary>
        /// A byte, so the ASIC version is limited to 0 through 255.
        /// </summary>
        private byte _asicVersion;
        private CLIQAPIFCode _cliqfCode;
        /// <summary>
        /// Group and UID values are kept per side. Each A field and its B field are set
        /// independently, and nothing here keeps the two in step.
        /// </summary>
        private int _brisaniaGroupA;
        private int _brisaniaGroupB;
        private int _cliqGroupA;
        private int _cliqGroupB;
        private int _cliquida;
        private int _cliquidb;
        private CLIQAPIProgrammingMode _programmedModeA;
        private CLIQAPIProgrammingMode _programmedModeB;
        /// <summary>
        /// Each side is built from its own new 8-byte array, so the two sides do not start out
        /// sharing one buffer.
        /// </summary>
        private CLIQAPICOptions _cOptionsA = new CLIQAPICOptions(new byte[8]);
        private CLIQAPICOptions _cOptionsB = new CLIQAPICOptions(new byte[8]);
        /// <summary>
        /// Created with the object, so a new cylinder has a firmware version and list sizes for
        /// each side before anything is loaded into it.
        /// </summary>
        private FirmwareVersion _firmwareVersionA = new FirmwareVersion();
        private FirmwareVersion _firmwareVersionB = new FirmwareVersion();
        private CylinderListSizes _listSizesA = new CylinderListSizes();
        private CylinderListSizes _listSizesB = new CylinderListSizes();
        private JobElementStatus _jobElementStatus;
        /// <summary>
        /// DateTime.MinValue until a save time is stored.
        /// </summary>
        private DateTime _lastAuditTrailSavingDateTime;

        public Cylinder() : base()
        {
        }

        public string IDExternal
        {
            get { return _idExternal; }
            set
            {
                // String == compares contents, so assigning an equal string from another source
                // returns early. Every text property below behaves the same way.
                if (_idExternal == value)
                    return;
                _idExternal = value;
                Changed(nameof(IDExternal));
            }
        }

        public int IDCylinderGroup
        {
            get { return _idCylinderGroup; }
            set
            {
                if (_idCylinderGroup == value)
                    return;
                _idCylinderGroup = value;
                Changed(nameof(IDCylinderGroup));
            }
        }

        public int Position
        {
            get { return _position; }
            set
            {
                // No range check: any int, negative included, is stored.
                if (_position == value)
                    return;
                _position = value;
                Changed(nameof(Position));
            }
        }

        public int AccessesIndex
        {
            get { return _accessesIndex; }
            set
            {
                // Same plain int check: a new value is stored whatever its size.
                if (_accessesIndex == value)
                    return;
                _accessesIndex = value;
                Changed(nameof(AccessesIndex));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Changed(nameof(Name));
            }
        }

        public string SecondName
        {
            get { return _secondName; }
            set
            {
                if (_secondName == value)
                    return;
                _secondName = value;
                Changed(nameof(SecondName));
            }
        }

        public string Marking
        {
            get { return _marking; }
            set
            {
                if (_marking == value)
                    return;
                _marking = value;
                Changed(nameof(Marking));
            }
        }

        public string AltMarking
        {
            get { return _altMarking; }
            set
            {
                if (_altMarking == value)
                    return;
                _altMarking = value;
                Changed(nameof(AltMarking));
            }
        }

        public string ArticleNumber
        {
            get { return _articleNumber; }
            set
            {
                if (_articleNumber == value)
                    return;
                _articleNumber = value;
                Changed(nameof(ArticleNumber));
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                    return;
                _color = value;
                Changed(nameof(Color));
            }
        }

        /// <summary>
        /// Lengths are stored as text, so no numeric or unit check applies here.
        /// </summary>
        public string LengthA
        {
            get { return _lengthA; }
            set
            {
                if (_lengthA == value)
                    return;
                _lengthA = value;
                Changed(nameof(LengthA));
            }
        }

        public string LengthB
        {
            get { return _lengthB; }
            set
            {
                if (_lengthB == value)
                    return;
                _lengthB = value;
                Changed(nameof(LengthB));
            }
        }

        public string LockType
        {
            get { return _lockType; }
            set
            {
                if (_lockType == value)
                    return;
                _lockType = value;
                Changed(nameof(LockType));
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes == value)
                    return;
                _notes = value;
                Changed(nameof(Notes));
            }
        }

        public int CylQuantity
        {
            get { return _cylQuantity; }
            set
            {
                if (_cylQuantity == value)
                    return;
                // The value is stored as given; no other property is recalculated from it.
                _cylQuantity = value;
                Changed(nameof(CylQuantity));
            }
        }

        public CylinderType Type
        {
            get { return _type; }
            set
            {
                // Enum equality compares underlying numbers, so an integer cast to the enum that
                // names no member is stored like any other value.
                if (_type == value)
                    return;
                _type = value;
                Changed(nameof(Type));
            }
        }

        public CylinderStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                Changed(nameof(Status));
            }
        }

        public CylinderCreationMode CreationMode
        {
            get { return _creationMode; }
            set
            {
                if (_creationMode == value)
                    return;
                _creationMode = value;
                Changed(nameof(CreationMode));
            }
        }

        public bool GroupSIDWrong
        {
            get { return _groupSIDWrong; }
            set
            {
                // Stored flag only: no code in this class reads it or acts on it.
                if (_groupSIDWrong == value)
                    return;
                _groupSIDWrong = value;
                Changed(nameof(GroupSIDWrong));
            }
        }

        public bool UpdateAccessesOnImport
        {
            get { return _updateAccessesOnImport; }
            set
            {
                // Stored flag only, like GroupSIDWrong; setting it has no effect here beyond
                // Changed.
                if (_updateAccessesOnImport == value)
                    return;
                _updateAccessesOnImport = value;
                Changed(nameof(UpdateAccessesOnImport));
            }
        }

        public byte ASICVersion
        {
            get { return _asicVersion; }
            set
            {
                // Byte equality: a value equal to the current one returns early.
                if (_asicVersion == value)
                    return;
                _asicVersion = value;
                Changed(nameof(ASICVersion));
            }
        }

        public CLIQAPIFCode CLIQFCode
        {
            get { return _cliqfCode; }
            set
            {
                if (_cliqfCode == value)
                    return;
                _cliqfCode = value;
                Changed(nameof(CLIQFCode));
            }
        }

        public int BRISANIAGroupA
        {
            get { return _brisaniaGroupA; }
            set
            {
                // The A and B group numbers are separate fields, so setting one side never changes
                // the other.
                if (_brisaniaGroupA == value)
                    return;
                _brisaniaGroupA = value;
                Changed(nameof(BRISANIAGroupA));
            }
        }

        public int BRISANIAGroupB
        {
            get { return _brisaniaGroupB; }
            set
            {
                if (_brisaniaGroupB == value)
                    return;
                _brisaniaGroupB = value;
                Changed(nameof(BRISANIAGroupB));
            }
        }

        public int CLIQGroupA
        {
            get { return _cliqGroupA; }
            set
            {
                if (_cliqGroupA == value)
                    return;
                _cliqGroupA = value;
                Changed(nameof(CLIQGroupA));
            }
        }

        public int CLIQGroupB
        {
            get { return _cliqGroupB; }
            set
            {
                if (_cliqGroupB == value)
                    return;
                _cliqGroupB = value;
                Changed(nameof(CLIQGroupB));
            }
        }

        public int CLIQUIDA
        {
            get { return _cliquida; }
            set
            {
                // UIDs are plain ints per side. The A value is never checked against the B value.
                if (_cliquida == value)
                    return;
                _cliquida = value;
                Changed(nameof(CLIQUIDA));
            }
        }

        public int CLIQUIDB
        {
            get { return _cliquidb; }
            set
            {
                if (_cliquidb == value)
                    return;
                _cliquidb = value;
                Changed(nameof(CLIQUIDB));
            }
        }

        public CLIQAPIProgrammingMode ProgrammedModeA
        {
            get { return _programmedModeA; }
            set
            {
                // Programming modes are kept per side, the same way as the groups and UIDs.
                if (_programmedModeA == value)
                    return;
                _programmedModeA = value;
                Changed(nameof(ProgrammedModeA));
            }
        }

        public CLIQAPIProgrammingMode ProgrammedModeB
        {
            get { return _programmedModeB; }
            set
            {
                if (_programmedModeB == value)
                    return;
                _programmedModeB = value;
                Changed(nameof(ProgrammedModeB));
            }
        }

        public CLIQAPICOptions COptionsA
        {
            get { return _cOptionsA; }
            set
            {
                // Uses the equality operator that CLIQAPICOptions defines, or reference equality
                // if it defines none. With reference equality, a new instance holding the same
                // bytes still counts as a change.
                if (_cOptionsA == value)
                    return;
                _cOptionsA = value;
                Changed(nameof(COptionsA));
            }
        }

        public CLIQAPICOptions COptionsB
        {
            get { return _cOptionsB; }
            set
            {
                if (_cOptionsB == value)
                    return;
                _cOptionsB = value;
                Changed(nameof(COptionsB));
            }
        }

        public FirmwareVersion FirmwareVersionA
        {
            get { return _firmwareVersionA; }
            set
            {
                // Same equality rule as the C-options: a defined operator if there is one,
                // otherwise reference equality.
                if (_firmwareVersionA == value)
                    return;
                _firmwareVersionA = value;
                Changed(nameof(FirmwareVersionA));
            }
        }

        public FirmwareVersion FirmwareVersionB
        {
            get { return _firmwareVersionB; }
            set
            {
                if (_firmwareVersionB == value)
                    return;
                _firmwareVersionB = value;
                Changed(nameof(FirmwareVersionB));
            }
        }

        public CylinderListSizes ListSizesA
        {
            get { return _listSizesA; }
            set
            {
                // Same rule for list sizes: a different instance with the same sizes counts as a
                // change under reference equality.
                if (_listSizesA == value)
                    return;
                _listSizesA = value;
                Changed(nameof(ListSizesA));
            }
        }

        public CylinderListSizes ListSizesB
        {
            get { return _listSizesB; }
            set
            {
                if (_listSizesB == value)
                    return;
                _listSizesB = value;
                Changed(nameof(ListSizesB));
            }
        }

        public JobElementStatus JobElementStatus
        {
            get { return _jobElementStatus; }
            set
            {
                // Enum equality: writing the current status again calls no Changed.
                if (_jobElementStatus == value)
                    return;
                _jobElementStatus = value;
                Changed(nameof(JobElementStatus));
            }
        }

        public DateTime LastAuditTrailSavingDateTime
        {
            get { return _lastAuditTrailSavingDateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind is
                // not stored and calls no Changed.
                if (_lastAuditTrailSavingDateTime == value)
                    return;
                _lastAuditTrailSavingDateTime = value;
                Changed(nameof(LastAuditTrailSavingDateTime));
            }
        }

        /// <summary>
        /// Create a copy of this object
        /// </summary>
        public Cylinder CloneEntity()
        {
            // Every setter in the initializer checks against the new object's defaults. The copy
            // therefore calls Changed once per property that differs from them, such as a
            // non-empty Name or a nonzero Position, but not for empty strings or zero numbers. The
            // C-options, firmware and list-size values are taken from this instance as they are,
            // so if their types are classes, the copy and the original refer to the same objects.
            return new Cylinder()
            {
                IDSystem = IDSystem,
                ID = ID,
                IDExternal = IDExternal,
                IDCylinderGroup = IDCylinderGroup,
                Position = Position,
                AccessesIndex = AccessesIndex,
                Name = Name,
                SecondName = SecondName,
                Marking = Marking,
                AltMarking = AltMarking,
                ArticleNumber = ArticleNumber,
                Color = Color,
                LengthA = LengthA,
                LengthB = LengthB,
                LockType = LockType,
                Notes = Notes,
                CylQuantity = CylQuantity,
                Type = Type,
                Status = Status,
                CreationMode = CreationMode,
                GroupSIDWrong = GroupSIDWrong,
                UpdateAccessesOnImport = UpdateAccessesOnImport,
                ASICVersion = ASICVersion,
                CLIQFCode = CLIQFCode,
                BRISANIAGroupA = BRISANIAGroupA,
                BRISANIAGroupB = BRISANIAGroupB,
                CLIQGroupA = CLIQGroupA,
                CLIQGroupB = CLIQGroupB,
                CLIQUIDA = CLIQUIDA,
                CLIQUIDB = CLIQUIDB,
                ProgrammedModeA = ProgrammedModeA,
                ProgrammedModeB = ProgrammedModeB,
                COptionsA = COptionsA,
                COptionsB = COptionsB,
                FirmwareVersionA = FirmwareVersionA,
                FirmwareVersionB = FirmwareVersionB,
                ListSizesA = ListSizesA,
                ListSizesB = ListSizesB,
                JobElementStatus = JobElementStatus,
                LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime,
            };
        }
    }
}
