/*
 * Fetches a hand-out record by system id and record id. Records of the current system come from
 * the hand-outs service, and records of any other system come from the hand-outs transceiver.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Context;

namespace ElvoTor.Utils.LazyFinders
{
    public class HandOutLazyFinder
    {
        /// <summary>
        /// These static fields are filled from the service locator on first access and then reused
        /// by every instance.
        /// </summary>
        private static IHandOutsService _HandOutService;
        private static IHandOutsTransceiver _HandOutTransceiver;

        private static IHandOutsService HandOutService
        {
            get
            {
                if (_HandOutService == null)
                {
                    _HandOutService = ServiceLocator.Current.GetService<IHandOutsService>();
                }

                return _HandOutService;
            }
        }

        private static IHandOutsTransceiver HandOutTransceiver
        {
            get
            {
                if (_HandOutTransceiver == null)
                {
                    _HandOutTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                }

                return _HandOutTransceiver;
            }
        }

        public HandOutLazyFinder()
        {
            
        }

        public HandOut Get(int idSystem, int id)
        {
            // The source is chosen by comparing against the current system's ID. With current ID
            // 7, Get(7, 2) reads locally and Get(8, 2) reads through the transceiver.
            if (idSystem == ProgramContext.Current.System.CurrentSystem.ID)
            {
                return HandOutService.GetHandOutByID(idSystem, id);
            }

            return HandOutTransceiver.GetHandOutByID(idSystem, id);
        }
    }

}
