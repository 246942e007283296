/*
 * Fetches a hand-in record by system id and record id. The local hand-ins service is used for the
 * current system, and the hand-ins transceiver for any other system.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Context;

namespace ElvoTor.Utils.LazyFinders
{
    public class HandInLazyFinder
    {
        /// <summary>
        /// Both dependencies are static and resolved lazily, so each is taken from the service
        /// locator once and shared by every instance.
        /// </summary>
        private static IHandInsService _HandInService;
        private static IHandInsTransceiver _HandInTransceiver;

        private static IHandInsService HandInService
        {
            get
            {
                if (_HandInService == null)
                {
                    _HandInService = ServiceLocator.Current.GetService<IHandInsService>();
                }

                return _HandInService;
            }
        }

        private static IHandInsTransceiver HandInTransceiver
        {
            get
            {
                if (_HandInTransceiver == null)
                {
                    _HandInTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();
                }

                return _HandInTransceiver;
            }
        }

        public HandInLazyFinder()
        {
            
        }

        public HandIn Get(int idSystem, int id)
        {
            // For example, with current system ID 3, Get(3, 10) goes to the service and Get(5, 10)
            // goes to the transceiver.
            if (idSystem == ProgramContext.Current.System.CurrentSystem.ID)
            {
                return HandInService.GetHandInByID(idSystem, id);
            }

            return HandInTransceiver.GetHandInByID(idSystem, id);
        }
    }

}
