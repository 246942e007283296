using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Controller class in demo mode: keeps the controller of each
    /// system in memory; a system whose controller is not set up yet has a blank one.
    /// </summary>
    public class ControllersDemoTransceiver : ControllersTransceiver, IControllersTransceiver
    {
        private readonly DemoRows<Controller, int> mRows = new DemoRows<Controller, int>();

        public ControllersDemoTransceiver() : base()
        {

        }

        public Controller GetControllerBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem).FirstOrDefault() ?? mRows.Save(new Controller() { IDSystem = idSystem });
        }

        public void CreateController(Controller controller)
        {
            mRows.DeleteBySystem(controller.IDSystem);
            mRows.Save(controller);
        }

        public void UpdateController(Controller controller)
        {
            CreateController(controller);
        }

        public void DeleteControllersBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
