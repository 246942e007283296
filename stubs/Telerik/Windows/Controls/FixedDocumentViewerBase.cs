// Stand-in for Telerik's fixed document viewer base (Telerik UI for WPF is served by no registry
// here), built on WPF's DocumentViewer: it searches the text of a FixedDocument's pages and goes to
// the page where the text is found.
namespace Telerik.Windows.Controls
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Telerik.Windows.Documents.Fixed.Search;

    /// <summary>
    /// A viewer of fixed (paged) documents with text search.
    /// </summary>
    public class FixedDocumentViewerBase : DocumentViewer
    {
        #region Fields

        private int lastPageIndex = -1;
        private int lastIndex = -1;

        #endregion

        #region Methods

        /// <summary>
        /// Finds the next match after the last one found, from the first page on.
        /// </summary>
        public SearchResult Find(string text, TextSearchOptions options)
        {
            return Search(text, options, true);
        }

        /// <summary>
        /// Finds the match before the last one found, from the last page back.
        /// </summary>
        public SearchResult FindPrevious(string text, TextSearchOptions options)
        {
            return Search(text, options, false);
        }

        private SearchResult Search(string text, TextSearchOptions options, bool forward)
        {
            var document = Document as FixedDocument;
            if (document == null || string.IsNullOrEmpty(text))
                return SearchResult.NotFound;

            string pattern = Regex.Escape(text);
            if (options != null && options.WholeWordsOnly)
                pattern = @"\b" + pattern + @"\b";
            var regex = new Regex(pattern, options != null && options.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);

            int pageCount = document.Pages.Count;
            int page = lastPageIndex < 0 ? (forward ? 0 : pageCount - 1) : lastPageIndex;
            for (; page >= 0 && page < pageCount; page += forward ? 1 : -1)
            {
                var matches = regex.Matches(PageText(document.Pages[page])).Cast<Match>();
                bool samePage = page == lastPageIndex;
                var match = forward
                    ? matches.FirstOrDefault(m => !samePage || m.Index > lastIndex)
                    : matches.LastOrDefault(m => !samePage || m.Index < lastIndex);
                if (match != null)
                {
                    lastPageIndex = page;
                    lastIndex = match.Index;
                    GoToPage(page + 1);
                    return new SearchResult(page, match.Index, match.Value);
                }
            }

            lastPageIndex = -1;
            lastIndex = -1;
            return SearchResult.NotFound;
        }

        private static string PageText(PageContent pageContent)
        {
            var page = pageContent.GetPageRoot(false);
            if (page == null)
                return string.Empty;

            return string.Join(Environment.NewLine, page.Children.Cast<object>().Select(ElementText).Where(t => t != null));
        }

        private static string ElementText(object element)
        {
            if (element is Glyphs glyphs)
                return glyphs.UnicodeString;
            if (element is TextBlock textBlock)
                return textBlock.Text;
            if (element is Panel panel)
                return string.Join(Environment.NewLine, panel.Children.Cast<object>().Select(ElementText).Where(t => t != null));

            return null;
        }

        #endregion
    }
}
