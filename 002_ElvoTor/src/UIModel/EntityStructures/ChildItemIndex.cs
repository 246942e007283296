using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.EntityStructures
{
    /// <summary>
    /// Index of items by parent key; the children of each parent are kept sorted by their child key.
    /// </summary>
    public class ChildItemIndex<TParentKey, TChildKey, TItem>
        where TChildKey : IComparable
    {
        #region Private Fields

        private Dictionary<TParentKey, SortedList<TChildKey, TItem>> _keys = new Dictionary<TParentKey, SortedList<TChildKey, TItem>>();
        private Dictionary<TParentKey, ObservableCollection<TItem>> _children = new Dictionary<TParentKey, ObservableCollection<TItem>>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the item under the parent, at the position of its child key.
        /// </summary>
        public void AddChildItem(TParentKey parentKey, TChildKey childKey, TItem item)
        {
            SortedList<TChildKey, TItem> keys = GetKeys(parentKey);
            keys.Add(childKey, item);
            GetChildren(parentKey).Insert(keys.IndexOfKey(childKey), item);
        }

        /// <summary>
        /// Removes the item held under the parent with the given child key, if there is one.
        /// </summary>
        public void RemoveChildren(TParentKey parentKey, TChildKey childKey)
        {
            SortedList<TChildKey, TItem> keys = GetKeys(parentKey);
            int index = keys.IndexOfKey(childKey);
            if (index < 0)
                return;

            keys.RemoveAt(index);
            GetChildren(parentKey).RemoveAt(index);
        }

        /// <summary>
        /// The children of the parent; the same collection is returned on every call, so later
        /// changes show through.
        /// </summary>
        public ObservableCollection<TItem> GetChildren(TParentKey parentKey)
        {
            if (!_children.TryGetValue(parentKey, out ObservableCollection<TItem> children))
            {
                children = new ObservableCollection<TItem>();
                _children.Add(parentKey, children);
            }
            return children;
        }

        /// <summary>
        /// The parent under which the item is held; the default key when it is held under none.
        /// </summary>
        public TParentKey GetParentOfChildren(TItem item)
        {
            foreach (KeyValuePair<TParentKey, ObservableCollection<TItem>> children in _children)
            {
                if (children.Value.Contains(item))
                    return children.Key;
            }
            return default(TParentKey);
        }

        public void Clear()
        {
            foreach (SortedList<TChildKey, TItem> keys in _keys.Values)
                keys.Clear();
            foreach (ObservableCollection<TItem> children in _children.Values)
                children.Clear();
        }

        #endregion

        #region Helper Methods

        private SortedList<TChildKey, TItem> GetKeys(TParentKey parentKey)
        {
            if (!_keys.TryGetValue(parentKey, out SortedList<TChildKey, TItem> keys))
            {
                keys = new SortedList<TChildKey, TItem>();
                _keys.Add(parentKey, keys);
            }
            return keys;
        }

        #endregion
    }
}
