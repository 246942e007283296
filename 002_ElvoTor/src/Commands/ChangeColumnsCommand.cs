/*
 * Saves a new column set for the current system and the authenticated user through the columns
 * service, then broadcasts the new columns in a ColumnsChangedMessage. It can execute whenever a
 * parameter is given, and the execute path repeats that check before casting the parameter to
 * ChangeColumnsCommandParams.
 */
using ElvoTor.AppFlow;
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    public class ChangeColumnsCommand : CmdBase
    {
        public ChangeColumnsCommand()
        {
            _CanExecuteMethod = ExecuteCanExecuteMethod;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        private bool ExecuteCanExecuteMethod(object param)
        {
            if (param == null)
            {
                return false;
            }

            return true;
        }

        private void ExecuteExecuteMethod(object param)
        {
            // Repeats the null check for callers that skip can-execute, so a null parameter
            // returns before the service is touched.
            if (!ExecuteCanExecuteMethod(param))
            {
                return;
            }

            ChangeColumnsCommandParams columnsParameters = (ChangeColumnsCommandParams)param;

            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();

            // Takes the system ID and the user ID from the global context, so both the current
            // system and the authenticated user must be set before this runs.
            columnsService.UpdateColumns(columnsParameters.Columns, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            // Send the message to update the columns
            MessageManager.Send<ColumnsChangedMessage>(new ColumnsChangedMessage(columnsParameters.Columns));
        }
    }
}
