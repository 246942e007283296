// Stand-in for Telerik's document text search options (Telerik UI for WPF is served by no registry
// here).
namespace Telerik.Windows.Documents.Fixed.Search
{
    /// <summary>
    /// How a document viewer matches the searched text.
    /// </summary>
    public class TextSearchOptions
    {
        public bool CaseSensitive { get; set; }

        public bool WholeWordsOnly { get; set; }
    }
}
