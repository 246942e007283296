using ElvoTor.DataModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// The rows of one table of the demo mode, kept in memory: a row is found by its system and
    /// its ID, and a row saved again replaces the one stored under them.
    /// </summary>
    public class DemoRows<TEntity, TIDType> where TEntity : SystemIndexedEntity<TIDType> where TIDType : IComparable
    {
        private readonly List<TEntity> _rows = new List<TEntity>();

        /// <summary>
        /// Stores the row in place of the one with its system and ID.
        /// </summary>
        public TEntity Save(TEntity row)
        {
            Delete(row.IDSystem, row.ID);
            _rows.Add(row);
            return row;
        }

        /// <summary>
        /// Deletes the row with the system and ID.
        /// </summary>
        public void Delete(int idSystem, TIDType id)
        {
            _rows.RemoveAll(r => r.IDSystem == idSystem && r.ID.CompareTo(id) == 0);
        }

        /// <summary>
        /// Deletes the rows of the system.
        /// </summary>
        public void DeleteBySystem(int idSystem)
        {
            _rows.RemoveAll(r => r.IDSystem == idSystem);
        }

        /// <summary>
        /// The row with the system and ID, or null.
        /// </summary>
        public TEntity Get(int idSystem, TIDType id)
        {
            return _rows.FirstOrDefault(r => r.IDSystem == idSystem && r.ID.CompareTo(id) == 0);
        }

        /// <summary>
        /// The rows of the system that match, in the order they were saved.
        /// </summary>
        public ObservableCollection<TEntity> GetBySystem(int idSystem, Func<TEntity, bool> match = null)
        {
            return new ObservableCollection<TEntity>(_rows.Where(r => r.IDSystem == idSystem && (match == null || match(r))));
        }
    }

    // @endcond
}
