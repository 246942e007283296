/*
 * Describes a group of electronic keys within one key line: its external id, position, name,
 * notes, status, F code, two group numbers, a wrong-SID flag and a count of its keys. All setters
 * follow one pattern: return when the value is equal, else store it and call Changed with the
 * property name. The class holds only values; nothing here looks up the key line or the keys, and
 * the count is not derived from any collection.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Group of electronic keys of one key line that share their accesses.
    /// </summary>
    public class KeyGroup : SystemIndexedEntity<int>
    {
        /// <summary>
        /// Strings start empty and the int, bool and enum fields at their defaults, so a new group
        /// has IDKeyLine 0, GroupPosition 0 and GroupSIDWrong false.
        /// </summary>
        private string _idExternal = "";
        private int _idKeyLine;
        private int _groupPosition;
        private string _name = "";
        private string _notes = "";
        private KeyStatus _status;
        private CLIQAPIFCode _cliqfCode;
        private int _brisaniaGroup;
        private int _cliqGroup;
        private bool _groupSIDWrong;
        private int _electronicKeyQty;

        public KeyGroup() : base()
        {
        }

        public string IDExternal
        {
            get { return _idExternal; }
            set
            {
                if (_idExternal == value)
                    return;
                _idExternal = value;
                Changed(nameof(IDExternal));
            }
        }

        /// <summary>
        /// A plain id; the setter accepts any value, 0 included, without checking that such a key
        /// line exists.
        /// </summary>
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

        public int GroupPosition
        {
            get { return _groupPosition; }
            set
            {
                if (_groupPosition == value)
                    return;
                _groupPosition = value;
                Changed(nameof(GroupPosition));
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

        public CLIQAPIFCode CLIQFCode
        {
            get { return _cliqfCode; }
            set
            {
                // Compared with ==, so whether the early return fires depends on how CLIQAPIFCode
                // defines equality.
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

        /// <summary>
        /// Only a stored flag; setting it triggers no other change in this class.
        /// </summary>
        public bool GroupSIDWrong
        {
            get { return _groupSIDWrong; }
            set
            {
                if (_groupSIDWrong == value)
                    return;
                _groupSIDWrong = value;
                Changed(nameof(GroupSIDWrong));
            }
        }

        /// <summary>
        /// Set from outside like the other fields; in this class nothing updates it when keys are
        /// added or removed.
        /// </summary>
        public int ElectronicKeyQty
        {
            get { return _electronicKeyQty; }
            set
            {
                if (_electronicKeyQty == value)
                    return;
                _electronicKeyQty = value;
                Changed(nameof(ElectronicKeyQty));
            }
        }
    }
}
