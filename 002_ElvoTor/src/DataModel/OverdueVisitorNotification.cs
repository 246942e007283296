using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Notice that a visitor's validity has ended. The ID is the visitor's person ID;
    /// IDNotification is the notice's own number.
    /// </summary>
    public class OverdueVisitorNotification : SystemIndexedEntity<int>
    {
        private int _idNotification;
        private NotificationStatus _status;

        public OverdueVisitorNotification() : base()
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

        /// <summary>
        /// The visitor the notice is about, found by ID.
        /// </summary>
        public Person Visitor
        {
            get { return new PersonLazyFinder().Get(IDSystem, ID); }
        }
    }
}
