using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Shows the card of a list element, through the actions of its kind. The element stands in
    /// the ShowCardParameter that the card reads.
    /// </summary>
    public class ShowCardCommand : CmdBase
    {
        public ShowCardCommand()
        {
            _CanExecuteMethod = element => element != null;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        private void ExecuteExecuteMethod(object element)
        {
            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new ShowCardParameter(element));

            if (element is RemoteListItemControllerAdapter)
                ServiceLocator.Current.GetService<IControllerActions>().ShowCard();
            else if (element is RemoteListItemRemotePDAdapter)
                ServiceLocator.Current.GetService<IRemotePDActions>().ShowCard();
        }
    }
}
