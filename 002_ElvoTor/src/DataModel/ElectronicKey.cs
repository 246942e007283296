/*
 * Holds the stored state of one electronic key of a system as change-tracked properties, and finds
 * its holder and hand-out from stored ids. Every setter compares the new value with its backing
 * field and calls the base Changed method with the property name only when they differ, so
 * assigning an equal value does nothing. CloneEntity builds a new instance through those same
 * setters. KeyHolder and HandOut look up related entities from IDSystem and an id on every read
 * rather than keeping references.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Electronic key of a system: its CLIQ identity, holder, schedule and validity.
    /// </summary>
    public class ElectronicKey : SystemIndexedEntity<int>, IOverdueNotificationKey
    {
        /// <summary>
        /// The text fields start as empty strings rather than null, so Name, Marking and AltMarking
        /// read as empty text until they are set.
        /// </summary>
        private string _name = "";
        private string _marking = "";
        private string _altMarking = "";
        private int _idKeyLine;
        private int _idKeyGroup;
        /// <summary>
        /// The id fields default to zero; for _idKeyHolder and _idHandOut, zero or a negative value
        /// makes KeyHolder or HandOut return null without any lookup.
        /// </summary>
        private int _idKeyHolder;
        private int _idHandOut;
        private int _idHandIn;
        private KeyStatus _status;
        private KeyDeviceType _deviceType;
        private ASIC _asicVersion;
        /// <summary>
        /// Starts as a newly constructed FirmwareVersion instead of the type's default, so a new
        /// key already holds a firmware version value before anything is assigned.
        /// </summary>
        private FirmwareVersion _firmwareVersion = new FirmwareVersion();
        private CLIQAPIFCode _cliqfCode;
        private int _brisaniaGroup;
        private int _cliqGroup;
        private int _cliquid;
        private CLIQAPIProgrammingMode _programmedMode;
        private JobElementStatus _jobElementStatus;
        private bool _useSchedule;
        private KeyScheduleMode _scheduleMode;
        private object _scheduleData;
        private int _scheduleMaxSize;
        private KeyValidityMode _validityMode;
        /// <summary>
        /// Validity bounds and the DST dates are nullable, so null means not set; the non-nullable
        /// dates such as _endRevalidation and the Last... times start at DateTime.MinValue instead.
        /// </summary>
        private DateTime? _validityFrom;
        private DateTime? _validityTo;
        private bool _revalidable;
        private DateTime _endRevalidation;
        private bool _automaticAT;
        private DateTime? _dstSummer;
        private DateTime? _dstWinter;
        private DateTime _lastDSTUpdate;
        private DateTime _lastRemoteUpdate;
        private DateTime _lastAuditTrailSavingDateTime;

        /// <summary>
        /// Only the field initializers run here; because fields are not written through the
        /// setters, constructing a key never calls Changed.
        /// </summary>
        public ElectronicKey() : base()
        {
        }

        /// <summary>
        /// Strings compare with ==, which compares the characters ordinally, so only different text
        /// triggers Changed; assigning null over the initial empty string counts as a change and
        /// stores null.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                // The field is updated before Changed is called, so anything reacting to the call
                // reads the new value; the same order holds in every setter of this class.
                Changed(nameof(Name));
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

        public int IDKeyLine
        {
            get { return _idKeyLine; }
            set
            {
                if (_idKeyLine == value)
                    return;
                _idKeyLine = value;
                Changed(nameof(IDKeyLine));
            }
        }

        public int IDKeyGroup
        {
            get { return _idKeyGroup; }
            set
            {
                if (_idKeyGroup == value)
                    return;
                _idKeyGroup = value;
                Changed(nameof(IDKeyGroup));
            }
        }

        /// <summary>
        /// KeyHolder reads this id: only a value above zero leads to a person lookup.
        /// </summary>
        public int IDKeyHolder
        {
            get { return _idKeyHolder; }
            set
            {
                if (_idKeyHolder == value)
                    return;
                _idKeyHolder = value;
                Changed(nameof(IDKeyHolder));
            }
        }

        /// <summary>
        /// HandOut reads this id: only a value above zero leads to a hand-out lookup.
        /// </summary>
        public int IDHandOut
        {
            get { return _idHandOut; }
            set
            {
                if (_idHandOut == value)
                    return;
                _idHandOut = value;
                Changed(nameof(IDHandOut));
            }
        }

        public int IDHandIn
        {
            get { return _idHandIn; }
            set
            {
                if (_idHandIn == value)
                    return;
                _idHandIn = value;
                Changed(nameof(IDHandIn));
            }
        }

        public KeyStatus Status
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

        public KeyDeviceType DeviceType
        {
            get { return _deviceType; }
            set
            {
                if (_deviceType == value)
                    return;
                _deviceType = value;
                Changed(nameof(DeviceType));
            }
        }

        public ASIC ASICVersion
        {
            get { return _asicVersion; }
            set
            {
                if (_asicVersion == value)
                    return;
                _asicVersion = value;
                Changed(nameof(ASICVersion));
            }
        }

        /// <summary>
        /// The early return uses the == defined for FirmwareVersion, so whether an equal-looking
        /// value is ignored depends on that type's equality.
        /// </summary>
        public FirmwareVersion FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                if (_firmwareVersion == value)
                    return;
                _firmwareVersion = value;
                Changed(nameof(FirmwareVersion));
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

        public int BRISANIAGroup
        {
            get { return _brisaniaGroup; }
            set
            {
                if (_brisaniaGroup == value)
                    return;
                _brisaniaGroup = value;
                Changed(nameof(BRISANIAGroup));
            }
        }

        public int CLIQGroup
        {
            get { return _cliqGroup; }
            set
            {
                if (_cliqGroup == value)
                    return;
                _cliqGroup = value;
                Changed(nameof(CLIQGroup));
            }
        }

        public int CLIQUID
        {
            get { return _cliquid; }
            set
            {
                if (_cliquid == value)
                    return;
                _cliquid = value;
                Changed(nameof(CLIQUID));
            }
        }

        public CLIQAPIProgrammingMode ProgrammedMode
        {
            get { return _programmedMode; }
            set
            {
                if (_programmedMode == value)
                    return;
                _programmedMode = value;
                Changed(nameof(ProgrammedMode));
            }
        }

        public JobElementStatus JobElementStatus
        {
            get { return _jobElementStatus; }
            set
            {
                if (_jobElementStatus == value)
                    return;
                _jobElementStatus = value;
                Changed(nameof(JobElementStatus));
            }
        }

        public bool UseSchedule
        {
            get { return _useSchedule; }
            set
            {
                if (_useSchedule == value)
                    return;
                _useSchedule = value;
                Changed(nameof(UseSchedule));
            }
        }

        public KeyScheduleMode ScheduleMode
        {
            get { return _scheduleMode; }
            set
            {
                if (_scheduleMode == value)
                    return;
                _scheduleMode = value;
                Changed(nameof(ScheduleMode));
            }
        }

        /// <summary>
        /// Typed as object, so == here is reference equality: assigning a different instance with
        /// the same content still counts as a change and calls Changed.
        /// </summary>
        public object ScheduleData
        {
            get { return _scheduleData; }
            set
            {
                if (_scheduleData == value)
                    return;
                _scheduleData = value;
                Changed(nameof(ScheduleData));
            }
        }

        public int ScheduleMaxSize
        {
            get { return _scheduleMaxSize; }
            set
            {
                if (_scheduleMaxSize == value)
                    return;
                _scheduleMaxSize = value;
                Changed(nameof(ScheduleMaxSize));
            }
        }

        public KeyValidityMode ValidityMode
        {
            get { return _validityMode; }
            set
            {
                if (_validityMode == value)
                    return;
                _validityMode = value;
                Changed(nameof(ValidityMode));
            }
        }

        /// <summary>
        /// Nullable comparison treats two nulls as equal and null against a date as different, so
        /// clearing a set date or setting a cleared one both call Changed; ValidityTo, DSTSummer
        /// and DSTWinter behave the same way.
        /// </summary>
        public DateTime? ValidityFrom
        {
            get { return _validityFrom; }
            set
            {
                if (_validityFrom == value)
                    return;
                _validityFrom = value;
                Changed(nameof(ValidityFrom));
            }
        }

        public DateTime? ValidityTo
        {
            get { return _validityTo; }
            set
            {
                if (_validityTo == value)
                    return;
                _validityTo = value;
                Changed(nameof(ValidityTo));
            }
        }

        public bool Revalidable
        {
            get { return _revalidable; }
            set
            {
                if (_revalidable == value)
                    return;
                _revalidable = value;
                Changed(nameof(Revalidable));
            }
        }

        /// <summary>
        /// Not nullable, so a key with no end of revalidation reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime EndRevalidation
        {
            get { return _endRevalidation; }
            set
            {
                if (_endRevalidation == value)
                    return;
                _endRevalidation = value;
                Changed(nameof(EndRevalidation));
            }
        }

        public bool AutomaticAT
        {
            get { return _automaticAT; }
            set
            {
                if (_automaticAT == value)
                    return;
                _automaticAT = value;
                Changed(nameof(AutomaticAT));
            }
        }

        public DateTime? DSTSummer
        {
            get { return _dstSummer; }
            set
            {
                if (_dstSummer == value)
                    return;
                _dstSummer = value;
                Changed(nameof(DSTSummer));
            }
        }

        public DateTime? DSTWinter
        {
            get { return _dstWinter; }
            set
            {
                if (_dstWinter == value)
                    return;
                _dstWinter = value;
                Changed(nameof(DSTWinter));
            }
        }

        public DateTime LastDSTUpdate
        {
            get { return _lastDSTUpdate; }
            set
            {
                if (_lastDSTUpdate == value)
                    return;
                _lastDSTUpdate = value;
                Changed(nameof(LastDSTUpdate));
            }
        }

        public DateTime LastRemoteUpdate
        {
            get { return _lastRemoteUpdate; }
            set
            {
                if (_lastRemoteUpdate == value)
                    return;
                _lastRemoteUpdate = value;
                Changed(nameof(LastRemoteUpdate));
            }
        }

        public DateTime LastAuditTrailSavingDateTime
        {
            get { return _lastAuditTrailSavingDateTime; }
            set
            {
                if (_lastAuditTrailSavingDateTime == value)
                    return;
                _lastAuditTrailSavingDateTime = value;
                Changed(nameof(LastAuditTrailSavingDateTime));
            }
        }

        /// <summary>
        /// Create a copy of this object
        /// </summary>
        public ElectronicKey CloneEntity()
        {
            // The copy is built through the property setters, so on the new object every property
            // whose value differs from its initial value (for example a non-empty Name) calls
            // Changed during construction. ScheduleData is copied as the same object reference, so
            // the copy and the original share it. Any property added to this class must also be
            // listed here, or the copy keeps that property's initial value.
            return new ElectronicKey()
            {
                IDSystem = IDSystem,
                ID = ID,
                Name = Name,
                Marking = Marking,
                AltMarking = AltMarking,
                IDKeyLine = IDKeyLine,
                IDKeyGroup = IDKeyGroup,
                IDKeyHolder = IDKeyHolder,
                IDHandOut = IDHandOut,
                IDHandIn = IDHandIn,
                Status = Status,
                DeviceType = DeviceType,
                ASICVersion = ASICVersion,
                FirmwareVersion = FirmwareVersion,
                CLIQFCode = CLIQFCode,
                BRISANIAGroup = BRISANIAGroup,
                CLIQGroup = CLIQGroup,
                CLIQUID = CLIQUID,
                ProgrammedMode = ProgrammedMode,
                JobElementStatus = JobElementStatus,
                UseSchedule = UseSchedule,
                ScheduleMode = ScheduleMode,
                ScheduleData = ScheduleData,
                ScheduleMaxSize = ScheduleMaxSize,
                ValidityMode = ValidityMode,
                ValidityFrom = ValidityFrom,
                ValidityTo = ValidityTo,
                Revalidable = Revalidable,
                EndRevalidation = EndRevalidation,
                AutomaticAT = AutomaticAT,
                DSTSummer = DSTSummer,
                DSTWinter = DSTWinter,
                LastDSTUpdate = LastDSTUpdate,
                LastRemoteUpdate = LastRemoteUpdate,
                LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime,
            };
        }

        /// <summary>
        /// The person that holds the key, found by IDKeyHolder; null when there is none.
        /// </summary>
        public Person KeyHolder
        {
            // A new PersonLazyFinder is created on every read and asked for IDKeyHolder within
            // IDSystem; nothing is cached in this object, so each access repeats the lookup.
            // Example: IDKeyHolder 0 gives null at once, while IDKeyHolder 5 asks the finder for
            // person 5 of this key's system.
            get { return IDKeyHolder > 0 ? new PersonLazyFinder().Get(IDSystem, IDKeyHolder) : null; }
        }

        /// <summary>
        /// The open hand-out of the key, found by IDHandOut; null when there is none.
        /// </summary>
        public HandOut HandOut
        {
            // Same pattern as KeyHolder: a fresh HandOutLazyFinder is queried with IDSystem and
            // IDHandOut on every read, and an id of zero or less returns null without a query.
            get { return IDHandOut > 0 ? new HandOutLazyFinder().Get(IDSystem, IDHandOut) : null; }
        }

    }
}
