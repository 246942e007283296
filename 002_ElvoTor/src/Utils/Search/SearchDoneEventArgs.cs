namespace ElvoTor.Utils.Search
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Handed to the view model when a search is done, with the rows that match.
    /// </summary>
    public class SearchDoneEventArgs<T> : EventArgs
    {
        #region Constructor
        public SearchDoneEventArgs(string searchText, ObservableCollection<T> filteredData)
        {
            SearchText = searchText;
            FilteredData = filteredData;
        }
        #endregion

        #region Public Properties
        public string SearchText { get; private set; }

        public ObservableCollection<T> FilteredData { get; private set; }
        #endregion
    }
}
