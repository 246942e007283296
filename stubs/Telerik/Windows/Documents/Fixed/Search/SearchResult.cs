// Stand-in for Telerik's document text search result (Telerik UI for WPF is served by no registry
// here).
namespace Telerik.Windows.Documents.Fixed.Search
{
    /// <summary>
    /// Where a searched text was found in a fixed document: page and index in that page's text.
    /// </summary>
    public class SearchResult
    {
        public static readonly SearchResult NotFound = new SearchResult(-1, -1, null);

        public SearchResult(int pageIndex, int index, string result)
        {
            PageIndex = pageIndex;
            Index = index;
            Result = result;
        }

        public int PageIndex { get; }

        public int Index { get; }

        public string Result { get; }
    }
}
