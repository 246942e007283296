using ElvoTor.Types.Notifications;
using System;

namespace ElvoTor.DataModel.Lists.OverdueKeyNotificationList
{
    /// <summary>
    /// Row of the list of overdue keys: the key, its holder and its last hand-out.
    /// </summary>
    public class OverdueKeyNotificationListAdapter
    {
        public OverdueKeyNotificationListAdapter()
        {
            KeyName = "";
            KeyMark = "";
            KeyHolderName = "";
            KeyHolderEmail = "";
            KeyHolderPhone = "";
        }

        /// <summary>
        /// Returns or sets the ID of the key
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Returns or sets the system of the key
        /// </summary>
        public int IDSystem { get; set; }
        /// <summary>
        /// Returns or sets the kind of key
        /// </summary>
        public NotificationKeyType KeyType { get; set; }
        /// <summary>
        /// Returns or sets the name of the key
        /// </summary>
        public string KeyName { get; set; }
        /// <summary>
        /// Returns or sets the marking of the key
        /// </summary>
        public string KeyMark { get; set; }
        /// <summary>
        /// Returns or sets the complete name of the key holder
        /// </summary>
        public string KeyHolderName { get; set; }
        /// <summary>
        /// Returns or sets the e-mail address of the key holder
        /// </summary>
        public string KeyHolderEmail { get; set; }
        /// <summary>
        /// Returns or sets the phone number of the key holder
        /// </summary>
        public string KeyHolderPhone { get; set; }
        /// <summary>
        /// Returns or sets when the key was handed out
        /// </summary>
        public DateTime HandOutDateTime { get; set; }
        /// <summary>
        /// Returns or sets when the key had to be handed in
        /// </summary>
        public DateTime HandInDateTime { get; set; }
    }
}
