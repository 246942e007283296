/*
 * Part of ControllerActions that reports a confirmed controller lock to the controllers service
 * and starts a controller software check. Both methods are async void, so callers get no task to
 * await and regain control at the first await.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Context;
using ElvoTor.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        public async void NotifyLockControllerGateway()
        {
            // Sends the configured AA code, narrowed to a byte, together with the number of the
            // system currently selected in ProgramContext.
            await ServiceLocator.Current.GetService<IControllersService>().LockControllerConfirmedAsync((byte)ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber);
        }

        private async void ProcessControllerVersionAsync()
        {
            // Delegates to UpdateControllerSoftwareIfNeeded with its flag argument set to false.
            await UpdateControllerSoftwareIfNeeded(false);
        }
    }
}
