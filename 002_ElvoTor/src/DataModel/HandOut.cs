/*
 * Describes one key handed out: which key and key type, to which person of which type, by which
 * user, when it went out and came back, a text, and the hand-in that closed it. Every setter
 * compares first and returns early on an equal value; otherwise it stores the field and then calls
 * Changed with the property name, so Changed sees the new value. No member here reads another, so
 * the properties may be set in any order.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.HandOutIn;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Hand-out of a key to a person; IDHandIn names the hand-in that closed it, 0 while open.
    /// </summary>
    public class HandOut : SystemIndexedEntity<int>
    {
        /// <summary>
        /// Enum fields start at the 0 value of their type until set.
        /// </summary>
        private HandOutKeyType _keyType;
        private int _idKey;
        private int _idPerson;
        private HandOutPersonType _personType;
        private int _idUser;
        /// <summary>
        /// DateTime fields start as DateTime.MinValue, the default of the struct, not as the
        /// current time.
        /// </summary>
        private DateTime _handOutDateTime;
        private DateTime _handInDateTime;
        private DateTime _creationDateTime;
        /// <summary>
        /// Empty by default, so the text of a fresh hand-out is never null.
        /// </summary>
        private string _handOutText = "";
        /// <summary>
        /// 0 on a new object; the setter stores any int, so keeping 0 for an open hand-out is left
        /// to the callers.
        /// </summary>
        private int _idHandIn;

        public HandOut() : base()
        {
        }

        public HandOutKeyType KeyType
        {
            get { return _keyType; }
            set
            {
                if (_keyType == value)
                    return;
                _keyType = value;
                Changed(nameof(KeyType));
            }
        }

        public int IDKey
        {
            get { return _idKey; }
            set
            {
                if (_idKey == value)
                    return;
                _idKey = value;
                Changed(nameof(IDKey));
            }
        }

        public int IDPerson
        {
            get { return _idPerson; }
            set
            {
                if (_idPerson == value)
                    return;
                _idPerson = value;
                Changed(nameof(IDPerson));
            }
        }

        public HandOutPersonType PersonType
        {
            get { return _personType; }
            set
            {
                if (_personType == value)
                    return;
                _personType = value;
                Changed(nameof(PersonType));
            }
        }

        public int IDUser
        {
            get { return _idUser; }
            set
            {
                if (_idUser == value)
                    return;
                _idUser = value;
                Changed(nameof(IDUser));
            }
        }

        public DateTime HandOutDateTime
        {
            get { return _handOutDateTime; }
            set
            {
                if (_handOutDateTime == value)
                    return;
                _handOutDateTime = value;
                Changed(nameof(HandOutDateTime));
            }
        }

        /// <summary>
        /// Not nullable: a hand-out that has not come back still holds a DateTime, MinValue unless
        /// one is assigned.
        /// </summary>
        public DateTime HandInDateTime
        {
            get { return _handInDateTime; }
            set
            {
                if (_handInDateTime == value)
                    return;
                _handInDateTime = value;
                Changed(nameof(HandInDateTime));
            }
        }

        public DateTime CreationDateTime
        {
            get { return _creationDateTime; }
            set
            {
                if (_creationDateTime == value)
                    return;
                _creationDateTime = value;
                Changed(nameof(CreationDateTime));
            }
        }

        public string HandOutText
        {
            get { return _handOutText; }
            set
            {
                if (_handOutText == value)
                    return;
                _handOutText = value;
                Changed(nameof(HandOutText));
            }
        }

        /// <summary>
        /// Compared by value, so setting the same hand-in id twice calls Changed only once.
        /// </summary>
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
    }
}
