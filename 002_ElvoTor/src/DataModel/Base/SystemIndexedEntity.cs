/*
 * Extends IndexedEntity with an int IDSystem next to ID. IDSystem starts at zero and calls Changed
 * only when it takes a new value.
 */
using System;

namespace ElvoTor.DataModel.Base
{
    public class SystemIndexedEntity<TIDType> : IndexedEntity<TIDType>, Interfaces.ISystemIndexedEntity<TIDType> where TIDType : IComparable
    {
        private int _IDSystem = 0;

        public SystemIndexedEntity()
            : base()
        {
        }

        public int IDSystem
        {
            get
            {
                return _IDSystem;
            }
            set
            {
                // Setting the same value returns early, so Changed is not called.
                if (_IDSystem == value)
                {
                    return;
                }
                _IDSystem = value;
                Changed("IDSystem");
            }
        }

    }
}
