/*
 * Gives an event item an identity made of its element type and element ID, and orders these
 * identities by type first and then by ID, so that sorted collections group items by element type.
 */
using ElvoTor.Types.Events;
using System;

namespace ElvoTor.DataModel.Events
{
    public class EventItemID : IComparable
    {
        public EventItemID(EventElementType elementType, int idElement)
        {
            ElementType = elementType;
            IDElement = idElement;
        }

        #region Properties

        private EventElementType _ElementType;
        public EventElementType ElementType
        {
            get
            {
                return _ElementType;
            }
            set
            {
                _ElementType = value;
            }
        }

        private int _IDElement;
        public int IDElement
        {
            get
            {
                return _IDElement;
            }
            set
            {
                _IDElement = value;
            }
        }

        #endregion

        #region IComparable implementation
        public int CompareTo(object obj)
        {
            // A null argument counts as smaller, so every instance sorts after null.
            if (obj == null)
                return 1;

            // The cast throws InvalidCastException when the argument is of another type.
            EventItemID item = (EventItemID)obj;
            if (this.ElementType == item.ElementType && this.IDElement == item.IDElement)
                return 0;

            // With equal types the IDs decide, so ID 3 against ID 7 gives -1; otherwise the enum
            // values decide.
            if (this.ElementType == item.ElementType && this.IDElement < item.IDElement)
                return -1;
            else if (this.ElementType == item.ElementType)
                return 1;
            else if (this.ElementType < item.ElementType)
                return -1;
            else
                return 1;
        }
        #endregion
    }
}
