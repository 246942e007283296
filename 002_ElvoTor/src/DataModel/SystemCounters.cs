/*
 * Holds the counters of one system: the next ID to hand out for each kind of record, plus the next
 * cylinder accesses index. Like SystemData, it derives from IndexedEntity rather than
 * SystemIndexedEntity, and its own ID is the system's ID, exposed again as IDSystem. Every counter
 * is a plain int that starts at 0 in a new instance. The setters accept any int, including smaller
 * or negative values, and call Changed only when the stored value differs.
 */
using ElvoTor.DataModel.Base;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Next free IDs and accesses index of one system (ID is the system's ID).
    /// </summary>
    public class SystemCounters : IndexedEntity<int>
    {
        /// <summary>
        /// Each field holds the next value to use, which is 0 until assigned, because C# zeroes int
        /// fields.
        /// </summary>
        private int _nextIDCKey;
        private int _nextIDCylinder;
        private int _nextIDCylinderGroup;
        private int _nextIDCylinderFirmwareUpgradeSession;
        /// <summary>
        /// Named as an index rather than an ID, but it follows the same store-and-notify pattern as
        /// the ID counters.
        /// </summary>
        private int _nextCylinderAccessesIndex;
        private int _nextIDElectronicKey;
        private int _nextIDHandIn;
        private int _nextIDHandOut;
        private int _nextIDJob;
        private int _nextIDKeyLine;
        private int _nextIDMechanicalKey;
        private int _nextIDPerson;
        private int _nextIDRemotePD;
        private int _nextIDScheduleTemplate;
        private int _nextIDUser;

        /// <summary>
        /// Adds nothing to the base constructor, so every counter stays 0.
        /// </summary>
        public SystemCounters() : base()
        {
        }

        public int NextIDCKey
        {
            get { return _nextIDCKey; }
            set
            {
                // Every setter follows this pattern: an equal value returns before the field is
                // written, so reassigning the current number raises no Changed.
                if (_nextIDCKey == value)
                    return;
                _nextIDCKey = value;
                Changed(nameof(NextIDCKey));
            }
        }

        public int NextIDCylinder
        {
            get { return _nextIDCylinder; }
            set
            {
                if (_nextIDCylinder == value)
                    return;
                _nextIDCylinder = value;
                Changed(nameof(NextIDCylinder));
            }
        }

        public int NextIDCylinderGroup
        {
            get { return _nextIDCylinderGroup; }
            set
            {
                if (_nextIDCylinderGroup == value)
                    return;
                _nextIDCylinderGroup = value;
                Changed(nameof(NextIDCylinderGroup));
            }
        }

        /// <summary>
        /// Each property pairs with one field and raises Changed under its own nameof name, so
        /// renaming a property keeps its notification in step. The counters are independent, and
        /// setting one never touches another.
        /// </summary>
        public int NextIDCylinderFirmwareUpgradeSession
        {
            get { return _nextIDCylinderFirmwareUpgradeSession; }
            set
            {
                if (_nextIDCylinderFirmwareUpgradeSession == value)
                    return;
                _nextIDCylinderFirmwareUpgradeSession = value;
                Changed(nameof(NextIDCylinderFirmwareUpgradeSession));
            }
        }

        public int NextCylinderAccessesIndex
        {
            get { return _nextCylinderAccessesIndex; }
            set
            {
                if (_nextCylinderAccessesIndex == value)
                    return;
                _nextCylinderAccessesIndex = value;
                Changed(nameof(NextCylinderAccessesIndex));
            }
        }

        public int NextIDElectronicKey
        {
            get { return _nextIDElectronicKey; }
            set
            {
                if (_nextIDElectronicKey == value)
                    return;
                _nextIDElectronicKey = value;
                Changed(nameof(NextIDElectronicKey));
            }
        }

        public int NextIDHandIn
        {
            get { return _nextIDHandIn; }
            set
            {
                if (_nextIDHandIn == value)
                    return;
                _nextIDHandIn = value;
                Changed(nameof(NextIDHandIn));
            }
        }

        public int NextIDHandOut
        {
            get { return _nextIDHandOut; }
            set
            {
                if (_nextIDHandOut == value)
                    return;
                _nextIDHandOut = value;
                Changed(nameof(NextIDHandOut));
            }
        }

        public int NextIDJob
        {
            get { return _nextIDJob; }
            set
            {
                if (_nextIDJob == value)
                    return;
                _nextIDJob = value;
                Changed(nameof(NextIDJob));
            }
        }

        public int NextIDKeyLine
        {
            get { return _nextIDKeyLine; }
            set
            {
                if (_nextIDKeyLine == value)
                    return;
                _nextIDKeyLine = value;
                Changed(nameof(NextIDKeyLine));
            }
        }

        public int NextIDMechanicalKey
        {
            get { return _nextIDMechanicalKey; }
            set
            {
                if (_nextIDMechanicalKey == value)
                    return;
                _nextIDMechanicalKey = value;
                Changed(nameof(NextIDMechanicalKey));
            }
        }

        public int NextIDPerson
        {
            get { return _nextIDPerson; }
            set
            {
                if (_nextIDPerson == value)
                    return;
                _nextIDPerson = value;
                Changed(nameof(NextIDPerson));
            }
        }

        public int NextIDRemotePD
        {
            get { return _nextIDRemotePD; }
            set
            {
                if (_nextIDRemotePD == value)
                    return;
                _nextIDRemotePD = value;
                Changed(nameof(NextIDRemotePD));
            }
        }

        public int NextIDScheduleTemplate
        {
            get { return _nextIDScheduleTemplate; }
            set
            {
                if (_nextIDScheduleTemplate == value)
                    return;
                _nextIDScheduleTemplate = value;
                Changed(nameof(NextIDScheduleTemplate));
            }
        }

        public int NextIDUser
        {
            get { return _nextIDUser; }
            set
            {
                if (_nextIDUser == value)
                    return;
                _nextIDUser = value;
                Changed(nameof(NextIDUser));
            }
        }

        /// <summary>
        /// The system the counters belong to (their ID).
        /// </summary>
        public int IDSystem
        {
            // Reading and writing both go through ID, so the two names can never hold different
            // values. A set runs whatever ID's setter does, and IDSystem itself never calls
            // Changed.
            get { return ID; }
            set { ID = value; }
        }
    }
}
