/*
 * Selectable entry that links a cylinder, identified by IDSystem and IDElement, with one of its
 * access sides. The Cylinder is fetched on demand and cached until IDElement changes.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.SubModel.Cylinders
{
    public class KeyLostAffectedCylinderItem : SystemIndexedEntity<int>
    {
        private int _IDElement;
        private bool _Selected;

        private Cylinder _Cylinder;
        private LockchartAccessSide _CylinderSide;

        public KeyLostAffectedCylinderItem() : base()
        {
        }

        public int IDElement
        {
            get => _IDElement;
            set
            {
                if (_IDElement == value)
                {
                    return;
                }
                _IDElement = value;
                // Drops the cached cylinder so the next Cylinder read looks up the new element.
                _Cylinder = null;
                Changed("IDElement");
            }
        }

        public Cylinder Cylinder
        {
            get
            {
                // An IDElement of zero means no cylinder, so null is returned without a lookup.
                if (_IDElement == 0)
                {
                    return null;
                }
                if (_Cylinder == null)
                {
                    // The lookup uses IDSystem as it is at that moment. The result is kept until
                    // IDElement changes.
                    _Cylinder = new CylinderLazyFinder().Get(IDSystem, IDElement);
                }
                return _Cylinder;
            }
        }
        public bool Selected
        {
            get => _Selected;
            set
            {
                if (_Selected == value)
                {
                    return;
                }
                _Selected = value;
                Changed("Selected");
            }
        }

        public LockchartAccessSide CylinderSide
        {
            get => _CylinderSide; set
            {
                if (_CylinderSide == value)
                {
                    return;
                }
                _CylinderSide = value;
                Changed("CylinderSide");
            }
        }

        /// <summary>
        /// Copies the identifiers, the selection and the side, but not the cached cylinder. The
        /// clone does its own lookup on first access.
        /// </summary>
        public KeyLostAffectedCylinderItem CloneEntity()
        {
            // The object initializer goes through the setters, so the new item calls Changed for
            // each value that differs from its default.
            return new KeyLostAffectedCylinderItem
            {
                IDSystem = IDSystem,
                ID = ID,
                IDElement = IDElement,
                Selected = Selected,
                CylinderSide = CylinderSide
            };
        }
    }
}
