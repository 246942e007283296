/*
 * Provides the shared search setup for a view model with two searchable lists. Each list has its
 * own columns section and SearchContext, and a derived class supplies the callbacks for both
 * element types. A single search text drives both contexts.
 */
namespace ElvoTor.ViewModels.Bases
{
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Search;

    /// <summary>
    /// Base of the lockchart view model: one search text searches both its lists, the keys
    /// (T1) and the cylinders (T2).
    /// </summary>
    public abstract class ViewModelSearchableLockchart<T1, T2> : ViewModelFragment
    {
        #region Private Fields
        private string searchTextLabel = "";
        #endregion

        #region Constructor
        protected ViewModelSearchableLockchart(ColumnsSection columnsSection1, ColumnsSection columnsSection2)
        {
            ColumnsSection1 = columnsSection1;
            ColumnsSection2 = columnsSection2;
            // Both contexts take the same overloaded method names, and the compiler picks the T1
            // or T2 overload from each context's expected callback types, so a derived class must
            // implement all six.
            SearchContext1 = new SearchContext<T1>(OnBeforeSearch, OnSearchDone, OnResetSearch);
            SearchContext2 = new SearchContext<T2>(OnBeforeSearch, OnSearchDone, OnResetSearch);
        }
        #endregion

        #region Public Properties
        public ColumnsSection ColumnsSection1 { get; private set; }

        public ColumnsSection ColumnsSection2 { get; private set; }

        public SearchContext<T1> SearchContext1 { get; private set; }

        public SearchContext<T2> SearchContext2 { get; private set; }

        /// <summary>
        /// The text of the search box; setting it searches both lists.
        /// </summary>
        public string SearchTextLabel
        {
            get
            {
                return searchTextLabel;
            }
            set
            {
                // Null becomes an empty string, so Search never receives null; setting the same
                // text again still runs both searches.
                searchTextLabel = value ?? "";
                Changed("SearchTextLabel");
                // The change is announced first, and then list 1 is searched before list 2.
                SearchContext1.Search(searchTextLabel);
                SearchContext2.Search(searchTextLabel);
            }
        }
        #endregion

        #region Public Methods
        public abstract void OnBeforeSearch(BeforeSearchEventArgs<T1> e);

        public abstract void OnBeforeSearch(BeforeSearchEventArgs<T2> e);

        public abstract void OnSearchDone(SearchDoneEventArgs<T1> e);

        public abstract void OnSearchDone(SearchDoneEventArgs<T2> e);

        public abstract void OnResetSearch(ResetSearchEventArgs<T1> e);

        public abstract void OnResetSearch(ResetSearchEventArgs<T2> e);
        #endregion
    }
}
