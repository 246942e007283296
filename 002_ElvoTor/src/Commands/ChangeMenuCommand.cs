using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Main;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Shows in the main window the menu whose caption is given.
    /// </summary>
    public class ChangeMenuCommand : CmdBase
    {
        public ChangeMenuCommand()
        {
            _CanExecuteMethod = param => param is string;
            _ExecuteMethod = param => MessageManager.Send(new ChangeMenuMessage((string)param));
        }
    }
}
