using ElvoTor.DataModel.Base;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Represents a row of the cylinder list (cylinder, cylinder group or grouped cylinder) in a
    /// common shape; each subclass reads its values from the element it wraps.
    /// </summary>
    public class CylinderListItemAdapter : SystemIndexedEntity<CylinderListItemID>
    {
        /// <summary>
        /// Names of the grid properties the cylinder list announces changes of.
        /// </summary>
        public enum NotifyGrid
        {
            CylinderListItem,
            SelectedGridItems
        }

        private ListNodeState _nodeState = ListNodeState.None;

        public CylinderListItemAdapter()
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
        /// Returns the status of a cylinder.
        /// </summary>
        public virtual CylinderStatus Status { get { return default(CylinderStatus); } }
        /// <summary>
        /// Returns the type shown for the row.
        /// </summary>
        public virtual CylinderListItemTypeType Type { get { return CylinderListItemTypeType.None; } }
        /// <summary>
        /// Returns the position of the element in the list.
        /// </summary>
        public virtual int Position { get { return 0; } }
        /// <summary>
        /// Returns the index of the element's row in the access tables.
        /// </summary>
        public virtual int AccessesIndex { get { return 0; } }
    }
}
