/*
 * Records that the key with the ID in IDKey was revalidated at a given time, together with a
 * NotificationStatus. Each setter stores the new value and calls Changed with the property's name.
 * When the value equals the current one, the setter returns early, so reassigning an unchanged
 * value reports nothing.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Notice that the controller revalidated an electronic key.
    /// </summary>
    public class RevalidatedKeyNotification : SystemIndexedEntity<int>
    {
        private int _idKey;
        private DateTime _dateOfRevalidation;
        private NotificationStatus _status;

        public RevalidatedKeyNotification() : base()
        {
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

        public DateTime DateOfRevalidation
        {
            get { return _dateOfRevalidation; }
            set
            {
                // DateTime == compares ticks only, so a value that differs just in Kind counts as
                // unchanged and raises no Changed.
                if (_dateOfRevalidation == value)
                    return;
                _dateOfRevalidation = value;
                Changed(nameof(DateOfRevalidation));
            }
        }

        public NotificationStatus Status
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
    }
}
