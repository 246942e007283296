using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Notice that a handed-out key was not handed in on time. The ID names the key (its kind and
    /// ID); IDNotification is the notice's own number.
    /// </summary>
    public class OverdueKeyNotification : SystemIndexedEntity<OverdueKeyItemID>
    {
        private int _idNotification;
        private NotificationStatus _status;

        public OverdueKeyNotification(NotificationKeyType keyType, int idKey) : base()
        {
            ID = new OverdueKeyItemID(keyType, idKey);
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
        /// The key the notice is about, found by its kind and ID; null when T is not that kind.
        /// </summary>
        public T GetKey<T>() where T : class, IOverdueNotificationKey
        {
            switch (ID.KeyType)
            {
                case NotificationKeyType.ElectronicKey:
                    return new ElectronicKeyLazyFinder().Get(IDSystem, ID.IDKey) as T;
                case NotificationKeyType.MechanicalKey:
                    return new MechanicalKeyLazyFinder().Get(IDSystem, ID.IDKey) as T;
                case NotificationKeyType.CKey:
                    return new CKeyLazyFinder().Get(IDSystem, ID.IDKey) as T;
                default:
                    return null;
            }
        }
    }
}
