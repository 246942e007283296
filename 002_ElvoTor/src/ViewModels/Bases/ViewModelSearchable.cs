namespace ElvoTor.ViewModels.Bases
{
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Search;

    /// <summary>
    /// Base of the list view models whose list is searched with the text of their search box.
    /// </summary>
    public abstract class ViewModelSearchable<T> : ViewModelColumnsFragment
    {
        #region Private Fields
        private string searchTextLabel = "";
        #endregion

        #region Constructor
        protected ViewModelSearchable(ColumnsSection columnsSection)
            : base(columnsSection)
        {
            SearchContext = new SearchContext<T>(OnBeforeSearch, OnSearchDone, e => OnResetSearch());
        }
        #endregion

        #region Public Properties
        public SearchContext<T> SearchContext { get; private set; }

        /// <summary>
        /// The text of the search box; setting it searches the list.
        /// </summary>
        public string SearchTextLabel
        {
            get
            {
                return searchTextLabel;
            }
            set
            {
                searchTextLabel = value ?? "";
                Changed("SearchTextLabel");
                SearchContext.Search(searchTextLabel);
            }
        }
        #endregion

        #region Public Methods
        public abstract void OnBeforeSearch(BeforeSearchEventArgs<T> e);

        public abstract void OnSearchDone(SearchDoneEventArgs<T> e);

        public abstract void OnResetSearch();
        #endregion
    }
}
