/*
 * Notification entity recording which key a controller task concerned, the job type, when it ran
 * and its notification status. Each setter stores the value and calls Changed only when it
 * differs, so writing the same value again calls no Changed.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Notifications;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Notice that the controller executed a job on an electronic key.
    /// </summary>
    public class ControllerTaskReceivedNotification : SystemIndexedEntity<int>
    {
        /// <summary>
        /// A fresh notification holds 0 here until IDKey is set. No key lookup happens in this
        /// class.
        /// </summary>
        private int _idKey;
        private JobType _jobType;
        private DateTime _dateOfExecution;
        private NotificationStatus _status;

        public ControllerTaskReceivedNotification() : base()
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

        public JobType JobType
        {
            get { return _jobType; }
            set
            {
                // Enum equality compares the underlying numbers.
                if (_jobType == value)
                    return;
                _jobType = value;
                Changed(nameof(JobType));
            }
        }

        public DateTime DateOfExecution
        {
            get { return _dateOfExecution; }
            set
            {
                // DateTime equality ignores Kind, so a value that differs only in Kind is not
                // stored.
                if (_dateOfExecution == value)
                    return;
                _dateOfExecution = value;
                Changed(nameof(DateOfExecution));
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
