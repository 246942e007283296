namespace ElvoTor.Utils.Search
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Handed to the view model before a search runs: it may replace the rows searched, or set
    /// them to null to search none.
    /// </summary>
    public class BeforeSearchEventArgs<T> : EventArgs
    {
        #region Constructor
        public BeforeSearchEventArgs(string searchText, ObservableCollection<T> sourceData)
        {
            SearchText = searchText;
            SourceData = sourceData;
        }
        #endregion

        #region Public Properties
        public string SearchText { get; private set; }

        /// <summary>
        /// True when the search text is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(SearchText); }
        }

        public ObservableCollection<T> SourceData { get; set; }
        #endregion
    }
}
