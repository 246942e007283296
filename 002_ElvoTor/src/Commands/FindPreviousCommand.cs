/*
 * Searches backward in a Telerik fixed-document viewer for the text passed as the command
 * parameter, using FindPrevious. Before each search it clears the find-result status by sending a
 * FindResultMessage with empty text. It then passes the result to the inherited
 * HandlerSearchResult. The overridden HandleNotFoundResult posts a localized top-of-page message.
 */
using System.Diagnostics;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;

using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed.Search;

namespace ElvoTor.Commands
{    
    internal sealed class FindPreviousCommand : FindCommandBase
	{
		public FindPreviousCommand(FixedDocumentViewerBase viewer, TextSearchOptions textSearchOptions) 
			: base(viewer, textSearchOptions)
        {
		}

		public override void Execute(object parameter)
        {
            string searchedText = parameter as string;

            // An empty string ends the command without clearing the status or searching.
            if (searchedText == "")
                return;

            IMessageManager messageRouter = ServiceLocator.Current.GetService<IMessageManager>();

            // Clearing first keeps an earlier not-found message from staying visible while the new
            // search runs.
            messageRouter.Process<FindResultMessage>(new FindResultMessage(""));

            SearchResult searchResult = Viewer.FindPrevious(searchedText, TextSearchOptions);
            
            HandlerSearchResult(searchResult);
        }

        protected override void HandleNotFoundResult()
        {
            IMessageManager messageRouter = ServiceLocator.Current.GetService<IMessageManager>();

            // The text comes from the language manager under the top-of-page key, in the same
            // message type used to clear the status.
            messageRouter.Process<FindResultMessage>(new FindResultMessage(
                ServiceLocator.Current.GetService<ILanguageManager>()["FindPreviousCommand_Reached_Top_Of_Page"]));
        }
    }
}
