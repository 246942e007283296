using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Notice that a employee's validity has ended. The ID is the employee's person ID;
    /// IDNotification is the notice's own number.
    /// </summary>
    public class OverdueEmployeeNotification : SystemIndexedEntity<int>
    {
        private int _idNotification;
        private NotificationStatus _status;

        public OverdueEmployeeNotification() : base()
        {
        }

        public int IDNotification
        {
            get { return _idNotification; }
            set
            {
                if (_idNotification == value)
                    return;
                _idNotification = value;
                Changed(nameof(IDNotification));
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
