/*
 * Declares access to the controller of a system: GetControllerBySystem returns a single
 * Controller, while the delete removes all controllers of that system.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Remote controllers of a system.
    /// </summary>
    public interface IControllersTransceiver
    {
        Controller GetControllerBySystem(int idSystem);
        void CreateController(Controller controller);
        void UpdateController(Controller controller);
        void DeleteControllersBySystem(int idSystem);
    }
}
