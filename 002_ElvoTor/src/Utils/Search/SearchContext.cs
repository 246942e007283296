namespace ElvoTor.Utils.Search
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Searches a list of rows for a text: a row matches when one of its public properties, shown
    /// as text, holds the searched text, whatever its case.
    /// </summary>
    public class SearchContext<T>
    {
        #region Private Fields
        private readonly Action<BeforeSearchEventArgs<T>> beforeSearch;

        private readonly Action<SearchDoneEventArgs<T>> searchDone;

        private readonly Action<ResetSearchEventArgs<T>> resetSearch;

        private ObservableCollection<T> sourceData;
        #endregion

        #region Constructor
        public SearchContext(Action<BeforeSearchEventArgs<T>> beforeSearch, Action<SearchDoneEventArgs<T>> searchDone, Action<ResetSearchEventArgs<T>> resetSearch)
        {
            this.beforeSearch = beforeSearch;
            this.searchDone = searchDone;
            this.resetSearch = resetSearch;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the rows that later searches run on.
        /// </summary>
        public void SetSourceData(IEnumerable<T> data)
        {
            sourceData = data == null ? null : data as ObservableCollection<T> ?? new ObservableCollection<T>(data);
        }

        /// <summary>
        /// An empty text first resets the search. The view model then sees the rows to search
        /// (and may replace them) and gets the rows that match.
        /// </summary>
        public void Search(string text)
        {
            if (string.IsNullOrEmpty(text))
                resetSearch(new ResetSearchEventArgs<T>());

            var before = new BeforeSearchEventArgs<T>(text, sourceData);
            beforeSearch(before);

            var filtered = new ObservableCollection<T>();
            if (before.SourceData != null)
            {
                foreach (T item in before.SourceData.ToList())
                {
                    if (string.IsNullOrEmpty(text) || Matches(item, text))
                        filtered.Add(item);
                }
            }

            searchDone(new SearchDoneEventArgs<T>(text, filtered));
        }
        #endregion

        #region Private Methods
        private static bool Matches(T item, string text)
        {
            if (item == null)
                return false;

            foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || !property.CanRead)
                    continue;

                if (property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    continue;

                if (!property.PropertyType.IsValueType && property.PropertyType != typeof(string))
                    continue;

                object value = property.GetValue(item, null);
                if (value != null && value.ToString().IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    return true;
            }

            return false;
        }
        #endregion
    }
}
