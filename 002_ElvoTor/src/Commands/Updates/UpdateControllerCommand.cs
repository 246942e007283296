using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands.Updates
{
    /// <summary>
    /// Saves a changed controller through its service.
    /// </summary>
    public class UpdateControllerCommand
    {
        /// <summary>
        /// Saves the controller.
        /// </summary>
        public void Execute(Controller controller)
        {
            ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);
        }
    }
}
