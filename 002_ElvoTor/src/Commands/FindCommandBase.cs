using System;
using System.Windows.Input;

using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed.Search;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Base of the commands that search a text in a fixed document viewer.
    /// </summary>
    public abstract class FindCommandBase : ICommand
    {
        protected FindCommandBase(FixedDocumentViewerBase viewer, TextSearchOptions textSearchOptions)
        {
            Viewer = viewer;
            TextSearchOptions = textSearchOptions;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// The viewer searched.
        /// </summary>
        protected FixedDocumentViewerBase Viewer { get; private set; }

        /// <summary>
        /// The options of the search.
        /// </summary>
        protected TextSearchOptions TextSearchOptions { get; private set; }

        public virtual bool CanExecute(object parameter)
        {
            return Viewer != null;
        }

        public abstract void Execute(object parameter);

        /// <summary>
        /// Reports a search that found nothing.
        /// </summary>
        protected abstract void HandleNotFoundResult();

        /// <summary>
        /// Hands a search result on: a search that found nothing is reported.
        /// </summary>
        protected void HandlerSearchResult(SearchResult searchResult)
        {
            if (searchResult == null || searchResult == SearchResult.NotFound)
                HandleNotFoundResult();
        }
    }
}
