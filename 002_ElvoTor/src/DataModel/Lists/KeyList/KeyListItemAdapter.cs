using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Persons;
using System;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Represents a row of the key list (key line, key group, mechanical or electronic key) in a
    /// common shape; each subclass reads its values from the element it wraps.
    /// </summary>
    public class KeyListItemAdapter : SystemIndexedEntity<KeyListItemID>
    {
        private ListNodeState _nodeState = ListNodeState.None;

        public KeyListItemAdapter()
        {
        }

        /// <summary>
        /// Returns or sets if the row is a node that is opened, closed or no node.
        /// </summary>
        public ListNodeState NodeState
        {
            get { return _nodeState; }
            set
            {
                if (_nodeState == value)
                    return;
                _nodeState = value;
                Changed(nameof(NodeState));
            }
        }

        private string _Name = "";
        /// <summary>
        /// Returns or sets the name of the element.
        /// </summary>
        public virtual string Name { get { return _Name; } set { _Name = value; } }
        private string _Marking = "";
        /// <summary>
        /// Returns or sets the marking of the element.
        /// </summary>
        public virtual string Marking { get { return _Marking; } set { _Marking = value; } }
        /// <summary>
        /// Returns the alternative marking of the element.
        /// </summary>
        public virtual string AltMarking { get { return ""; } }
        /// <summary>
        /// Returns or sets the status of the element.
        /// </summary>
        public virtual KeyStatus Status { get; set; }
        /// <summary>
        /// Returns the device type of an electronic key.
        /// </summary>
        public virtual KeyDeviceType DeviceType { get { return default(KeyDeviceType); } }
        /// <summary>
        /// Returns the article number of the element.
        /// </summary>
        public virtual string ArticleNumber { get { return ""; } }

        /// <summary>
        /// Returns the person holding the key, null if none.
        /// </summary>
        protected virtual Person KeyHolder { get { return null; } }
        /// <summary>
        /// Returns the last hand-out of the key, null if none.
        /// </summary>
        protected virtual HandOut HandOut { get { return null; } }

        /// <summary>
        /// Returns the first name of the key holder, empty without one.
        /// </summary>
        public string KeyHolderFirstName { get { return KeyHolder != null ? KeyHolder.FirstName : ""; } }
        /// <summary>
        /// Returns the last name of the key holder, empty without one.
        /// </summary>
        public string KeyHolderLastName { get { return KeyHolder != null ? KeyHolder.LastName : ""; } }
        /// <summary>
        /// Returns the complete name of the key holder, empty without one.
        /// </summary>
        public string KeyHolderFullName { get { return KeyHolder != null ? new PersonUtils().GetPersonCompleteName(KeyHolder) : ""; } }
        /// <summary>
        /// Returns the date of the last hand-out, null without one.
        /// </summary>
        public DateTime? HandOutDateTime { get { return HandOut != null ? HandOut.HandOutDateTime : (DateTime?)null; } }
        /// <summary>
        /// Returns the hand-in date of the last hand-out, null without one.
        /// </summary>
        public DateTime? HandInDateTime { get { return HandOut != null ? HandOut.HandInDateTime : (DateTime?)null; } }

        /// <summary>
        /// Returns the last DST update of an electronic key.
        /// </summary>
        public virtual DateTime? LastDSTUpdate { get { return null; } }
        /// <summary>
        /// Returns the validity mode of an electronic key.
        /// </summary>
        public virtual KeyValidityMode? ValidityMode { get { return null; } }
        /// <summary>
        /// Returns the start of validity of an electronic key.
        /// </summary>
        public virtual DateTime? ValidityFrom { get { return null; } }
        /// <summary>
        /// Returns the end of validity of an electronic key.
        /// </summary>
        public virtual DateTime? ValidityTo { get { return null; } }
        /// <summary>
        /// Returns the last remote update of an electronic key.
        /// </summary>
        public virtual DateTime? LastRemoteUpdate { get { return null; } }
        /// <summary>
        /// Returns up to when an electronic key is revalidated.
        /// </summary>
        public virtual DateTime? RevalidationTo { get { return null; } }
    }
}
