/*
 * Gives Entity a comparable ID of any type and calls Changed only when the ID actually changes.
 */
using System;

namespace ElvoTor.DataModel.Base
{
    public class IndexedEntity<TIDType> : Entity, Interfaces.IIndexedEntity<TIDType> where TIDType : IComparable
    {
        private TIDType _ID = default(TIDType);

        /// <summary>
        /// Konstruktor bazne klase
        /// </summary>
        public IndexedEntity()
            : base()
        {
        }

        public TIDType ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // A null current ID skips the equality test, so the new value is always stored and
                // reported.
                if (_ID != null)
                {
                    if (_ID.Equals(value))
                    {
                        return;
                    }
                }
                _ID = value;
                Changed("ID");
            }
        }
    }
}
