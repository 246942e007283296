/*
 * Records one access-change event as change-tracked properties, keyed by an EventItemID built from
 * an element type and an element id. The constructor sets that composite ID, and every property
 * setter calls the base Changed method only when the new value differs from its backing field.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using System;

namespace ElvoTor.DataModel.Events
{
    /// <summary>
    /// Event recording that the access of an element to another element changed on a lockchart side.
    /// </summary>
    public class EventAccessChangeInformation : SystemIndexedEntity<EventItemID>
    {
        /// <summary>
        /// The composite key pairs the element type with its id, because the same numeric id can
        /// belong to a key and to a cylinder.
        /// </summary>
        public EventAccessChangeInformation(EventElementType elementType, int idElement)
        {
            // Setting ID here means every instance carries its composite key before any property
            // is assigned; there is no parameterless constructor, so the type and id must be known
            // at creation.
            ID = new EventItemID(elementType, idElement);
        }

        #region Properties

        private int _IDEvent;
        public int IDEvent
        {
            get { return _IDEvent; }
            set
            {
                // Equal values return early, so reassigning the same IDEvent does not call
                // Changed.
                if (_IDEvent == value)
                    return;
                _IDEvent = value;
                Changed(nameof(IDEvent));
            }
        }

        /// <summary>
        /// Not nullable, so an event whose time was never set reads DateTime.MinValue.
        /// </summary>
        private DateTime _AccessChangeDateTime;
        public DateTime AccessChangeDateTime
        {
            get { return _AccessChangeDateTime; }
            set
            {
                if (_AccessChangeDateTime == value)
                    return;
                _AccessChangeDateTime = value;
                Changed(nameof(AccessChangeDateTime));
            }
        }

        private int _IDCKey;
        public int IDCKey
        {
            get { return _IDCKey; }
            set
            {
                if (_IDCKey == value)
                    return;
                _IDCKey = value;
                Changed(nameof(IDCKey));
            }
        }

        private EventAccessChangedElementType _ElementChangedType;
        public EventAccessChangedElementType ElementChangedType
        {
            get { return _ElementChangedType; }
            set
            {
                if (_ElementChangedType == value)
                    return;
                _ElementChangedType = value;
                Changed(nameof(ElementChangedType));
            }
        }

        /// <summary>
        /// This id is stored separately from ElementChangedType, and nothing in this class checks
        /// that the two agree.
        /// </summary>
        private int _IDElementChanged;
        public int IDElementChanged
        {
            get { return _IDElementChanged; }
            set
            {
                if (_IDElementChanged == value)
                    return;
                _IDElementChanged = value;
                Changed(nameof(IDElementChanged));
            }
        }

        private LockchartAccessSide _ChangedSide;
        public LockchartAccessSide ChangedSide
        {
            get { return _ChangedSide; }
            set
            {
                // Enum values compare by their underlying value, so only a different side calls
                // Changed.
                if (_ChangedSide == value)
                    return;
                _ChangedSide = value;
                Changed(nameof(ChangedSide));
            }
        }

        private EventAccessChangeType _ChangeType;
        public EventAccessChangeType ChangeType
        {
            get { return _ChangeType; }
            set
            {
                if (_ChangeType == value)
                    return;
                _ChangeType = value;
                Changed(nameof(ChangeType));
            }
        }

        #endregion
    }
}
