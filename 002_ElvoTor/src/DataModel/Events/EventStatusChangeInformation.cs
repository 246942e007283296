/*
 * Records one status-change event as change-tracked properties, keyed by an EventItemID built from
 * an element type and an element id. The constructor sets that composite ID, and each setter calls
 * the base Changed method only when the new value differs from its backing field.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Events;
using System;

namespace ElvoTor.DataModel.Events
{
    /// <summary>
    /// Event recording that the status of a key or cylinder changed, who changed it and why.
    /// </summary>
    public class EventStatusChangeInformation : SystemIndexedEntity<EventItemID>
    {
        /// <summary>
        /// The composite key pairs the element type with its id, because the same numeric id can
        /// belong to a key and to a cylinder.
        /// </summary>
        public EventStatusChangeInformation(EventElementType elementType, int idElement)
        {
            // There is no parameterless constructor, so every instance gets its composite key at
            // creation, before any property is set.
            ID = new EventItemID(elementType, idElement);
        }

        #region Properties

        private int _IDEvent;
        public int IDEvent
        {
            get { return _IDEvent; }
            set
            {
                if (_IDEvent == value)
                    return;
                _IDEvent = value;
                Changed(nameof(IDEvent));
            }
        }

        /// <summary>
        /// Not nullable, so an unset change time reads DateTime.MinValue.
        /// </summary>
        private DateTime _StatusChangeDateTime;
        public DateTime StatusChangeDateTime
        {
            get { return _StatusChangeDateTime; }
            set
            {
                if (_StatusChangeDateTime == value)
                    return;
                _StatusChangeDateTime = value;
                Changed(nameof(StatusChangeDateTime));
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

        /// <summary>
        /// Stored as a raw byte rather than an enum, so any value from 0 to 255 is accepted with no
        /// range check here.
        /// </summary>
        private byte _ElementStatus;
        public byte ElementStatus
        {
            get { return _ElementStatus; }
            set
            {
                if (_ElementStatus == value)
                    return;
                _ElementStatus = value;
                Changed(nameof(ElementStatus));
            }
        }

        private int _IDKeyHolder;
        public int IDKeyHolder
        {
            get { return _IDKeyHolder; }
            set
            {
                if (_IDKeyHolder == value)
                    return;
                _IDKeyHolder = value;
                Changed(nameof(IDKeyHolder));
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null; assigning null afterwards counts as a change
        /// and stores null.
        /// </summary>
        private string _Comments = "";
        public string Comments
        {
            get { return _Comments; }
            set
            {
                if (_Comments == value)
                    return;
                _Comments = value;
                Changed(nameof(Comments));
            }
        }

        #endregion
    }
}
