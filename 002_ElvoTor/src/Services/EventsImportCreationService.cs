/*
 * Caches one system's import and creation event records from IEventsTransceiver, each identified
 * by an EventItemID made of element type and element ID. Every public method except Reset and
 * CreateDemoEvent first calls LoadEventsBySystem, which reads from the transceiver only while
 * DataLoaded is false, and Reset clears that flag. Create and delete write to the transceiver and
 * update Entities in the same call.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using ElvoTor.Types.UI;
using ElvoTor.Types.Events;

namespace ElvoTor.Services
{
    public class EventsImportCreationService : DataServiceBase<EventImportCreationInformation, EventItemID>, IEventsImportCreationService
    {
        /// <summary>
        /// Resolved from the service locator on first use and reused after that.
        /// </summary>
        private IEventsTransceiver m_EventsTransceiver;

        // EventsTransceiver property
        //################################

        private IEventsTransceiver EventsTransceiver
        {
            get
            {
                if (m_EventsTransceiver == null) m_EventsTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
                return m_EventsTransceiver;
            }
        }

        // Constructor
        //################################

        public EventsImportCreationService() : base(ListEntityType.EventsImportCreation)
        {
            // Empty
        }

        // IEventsImportCreationService
        //################################

        public ObservableCollection<EventImportCreationInformation> GetEventsBySystem(Int32 idSystem)
        {
            LoadEventsBySystem(idSystem);
            return Entities;
        }

        public EventImportCreationInformation GetEventByID(Int32 idSystem, EventElementType elementType, Int32 idElement)
        {
            LoadEventsBySystem(idSystem);

            // Linear scan; the first item whose ID matches both element type and element ID is
            // returned, or null if none does.
            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                EventImportCreationInformation item = Entities[i];

                // Check if the evet is the one we are looking for
                if (item.ID.ElementType != elementType) continue;
                if (item.ID.IDElement != idElement) continue;

                return item;
            }

            return null;
        }

        public EventImportCreationInformation CreateEvent(EventImportCreationInformation eventInfo)
        {
            // Loads first so a later load does not wipe the added item; the object returned by the
            // transceiver, not eventInfo, is what gets cached and returned.
            LoadEventsBySystem(eventInfo.IDSystem);

            // Create Event in Database
            EventImportCreationInformation result = EventsTransceiver.CreateImportCreationEvent(eventInfo);

            // Add the new event to the internal collection
            AddEntity(result);

            // Return the created event
            return result;
        }

        public void DeleteEvent(Int32 idSystem, EventElementType elementType, Int32 idElement)
        {
            LoadEventsBySystem(idSystem);

            // Search for the event we are looking for
            EventImportCreationInformation eventInfo = null;
            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                EventImportCreationInformation item = Entities[i];

                if (item.ID.ElementType != elementType) continue;
                if (item.ID.IDElement != idElement) continue;

                eventInfo = item;
                break;
            }

            // When no cached event matches, nothing is done and the transceiver is not called.
            if (eventInfo == null) return;

            // The cache entry is removed before the storage delete; if the transceiver throws, the
            // event is gone from Entities but still stored.
            RemoveEntity(eventInfo);
            EventsTransceiver.DeleteImportCreationEvent(eventInfo);
        }

        

        public void Reset(Int32 idSystem, Boolean forceReload)
        {
            DataLoaded = false;

            // With forceReload the load runs now and empties Entities itself; otherwise Entities
            // is emptied and the next public call reloads.
            if (forceReload)
            {
                LoadEventsBySystem(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        /// <summary>
        /// Unlike CreateEvent, nothing is loaded first; if no data is loaded yet, the next load
        /// empties Entities and refills it from the transceiver.
        /// </summary>
        public EventImportCreationInformation CreateDemoEvent(EventImportCreationInformation eventInfo)
        {

            // Create Event in Database
            EventImportCreationInformation result = EventsTransceiver.CreateImportCreationEvent(eventInfo);

            // Add the new event to the internal collection
            AddEntity(result);

            // Return the created event
            return result;
        }

        #region Private methods

        private void LoadEventsBySystem(Int32 idSystem)
        {
            // Later calls with another idSystem are served from the current cache until Reset.
            if (DataLoaded) return;

            try
            {
                LoadingData = true;

                // Get data from Transceiver
                ObservableCollection<EventImportCreationInformation> events = EventsTransceiver.GetImportCreationEventsBySystem(idSystem);

                // Store them in the internal collection
                Int32 count = events.Count;
                LogManager.LogTechnical("EventsImportCreationService.LoadEventsBySystem: Retrived" + count);
                ClearEntities();
                for (Int32 i = 0; i < count; i++)
                {
                    AddEntity(events[i]);
                }

                // Set only after all events are added; LoadingData is cleared in finally whether
                // or not the transceiver call succeeds.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion
    }
}
