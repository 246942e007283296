using ElvoTor.Types.Cylinders;
using System;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Represents a cylinder in the cylinder list; edits are written through to the cylinder.
    /// </summary>
    public class CylinderListItemCylinderAdapter : CylinderListItemAdapter
    {
        private readonly Cylinder _cylinder;

        public CylinderListItemCylinderAdapter(Cylinder cylinder)
            : this(cylinder, CylinderListItemType.Cylinder)
        {
        }

        protected CylinderListItemCylinderAdapter(Cylinder cylinder, CylinderListItemType itemType)
        {
            _cylinder = cylinder;
            IDSystem = cylinder.IDSystem;
            ID = new CylinderListItemID(itemType, cylinder.ID);
        }

        /// <summary>
        /// Returns the underlying Cylinder
        /// </summary>
        public Cylinder UnderlyingCylinder { get { return _cylinder; } }

        /// <summary>
        /// Returns or sets the name of the cylinder
        /// </summary>
        public override string Name
        {
            get { return _cylinder.Name; }
            set
            {
                if (_cylinder.Name == value)
                    return;
                _cylinder.Name = value;
                Changed(nameof(Name));
            }
        }

        /// <summary>
        /// Returns or sets the marking of the cylinder
        /// </summary>
        public override string Marking
        {
            get { return _cylinder.Marking; }
            set
            {
                if (_cylinder.Marking == value)
                    return;
                _cylinder.Marking = value;
                Changed(nameof(Marking));
            }
        }

        /// <summary>
        /// Returns the status of the cylinder
        /// </summary>
        public override CylinderStatus Status { get { return _cylinder.Status; } }
        /// <summary>
        /// Returns the type of the cylinder (its sides)
        /// </summary>
        public override CylinderListItemTypeType Type { get { return (CylinderListItemTypeType)Enum.Parse(typeof(CylinderListItemTypeType), _cylinder.Type.ToString()); } }
        /// <summary>
        /// Returns the position of the cylinder
        /// </summary>
        public override int Position { get { return _cylinder.Position; } }
        /// <summary>
        /// Returns the index of the cylinder's row in the access tables
        /// </summary>
        public override int AccessesIndex { get { return _cylinder.AccessesIndex; } }
    }
}
