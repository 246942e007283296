using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the status-change events of one element at a time, keyed by element type and ID,
    /// mirroring the access-change service.
    /// </summary>
    public class EventsStatusChangeService : DataServiceBase<EventStatusChangeInformation, EventItemID>,
        IEventsStatusChangeService
    {
        /// <summary>
        /// The Transceiver
        /// </summary>
        IEventsTransceiver _transceiver;

        /// <summary>
        /// The currently loaded element type
        /// </summary>
        private Types.Events.EventElementType _loadedElementType;

        /// <summary>
        /// The currently loaded element ID
        /// </summary>
        private int _loadedElementId;

        public EventsStatusChangeService() : base(ListEntityType.EventsStatusChanged)
        {
            
        }


        #region Properties

        /// <summary>
        /// Gets the transceiver
        /// </summary>
        private IEventsTransceiver Transceiver
        {
            get { return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IEventsTransceiver>()); }
        }





        #endregion
        #region Methods



        /// <summary>
        /// Gets the events for the element
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetEventsByElement(int idSystem, Types.Events.EventElementType elementType, int idElement)
        {
            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedElementType != elementType || _loadedElementId != idElement)
            {
                // Stale entries of the previous element are dropped and the flag cleared so the
                // load below is not skipped.
                ClearEntities();
                DataLoaded = false;
                LoadEventsStatusChangeByElement(idSystem, elementType, idElement);
            }

            // Stored only after a successful load, so repeat calls for the same element retry
            // a failed load.
            if (DataLoaded)
            {
                _loadedElementType = elementType;
                _loadedElementId = idElement;
            }

            return Entities;
        }


        /// <summary>
        /// Creates an event
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        public DataModel.Events.EventStatusChangeInformation CreateEvent(EventStatusChangeInformation eventInfo)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(999874));

            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedElementType != eventInfo.ID.ElementType || _loadedElementId != eventInfo.ID.IDElement)
            {
                // Tracking the new element first makes a reload below fetch its list, which
                // already holds the new event.
                ClearEntities();
                _loadedElementType = eventInfo.ID.ElementType;
                _loadedElementId = eventInfo.ID.IDElement;
                DataLoaded = false;
            }

            // Create the event in the database
            eventInfo = Transceiver.CreateStatusChangeEvent(eventInfo);

            // A full load already contains the created event, so it is added directly only when
            // the list is current.
            if (!DataLoaded)
            {
                // Load the whole list
                LoadEventsStatusChangeByElement(eventInfo.IDSystem, eventInfo.ID.ElementType, eventInfo.ID.IDElement);
            }
            else
            {
                // Only add the event to the list
                AddEntity(eventInfo);
            }

            return eventInfo;
        }

        /// <summary>
        /// Deletes all events for the given element
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="elementType"></param>
        /// <param name="idElement"></param>
        public void DeleteEventsByElement (int idSystem, Types.Events.EventElementType elementType, int idElement)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000382));

            // Is the event being displayed as part of a list?
            if (_loadedElementType == elementType)
            {
                // Only a cache holding exactly this element is cleared; other cached lists stay
                // untouched.
                if (_loadedElementId == idElement)
                {
                    _loadedElementType = Types.Events.EventElementType.None;
                    _loadedElementId = 0;
                    ClearEntities();
                    DataLoaded = false;
                }
            }

            Transceiver.DeleteStatusChangeEventsByElement(idSystem, elementType, idElement);
        }







        /// <summary>
        /// Resets the service
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            // Clear service state
            _loadedElementType = Types.Events.EventElementType.None;
            _loadedElementId = 0;
            DataLoaded = false;

            ClearEntities();
        }

        /// <summary>
        /// Creates an event for demo purposes
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        public DataModel.Events.EventStatusChangeInformation CreateDemoEvent(EventStatusChangeInformation eventInfo)
        {
            // Create the event in the database
            eventInfo = Transceiver.CreateStatusChangeEvent(eventInfo);

            // Just add the event to the list
            AddEntity(eventInfo);

            return eventInfo;
        }
        #endregion






        #region Private

        /// <summary>
        /// Loads the Events for an element
        /// </summary>
        private void LoadEventsStatusChangeByElement(int idSystem, Types.Events.EventElementType elementType, int idEvent)
        {
            // Returns early when loaded; callers must clear DataLoaded to force a fetch.
            if (DataLoaded)
            {
                return;
            }

            // On failure the partial list remains, DataLoaded stays false so the next access
            // retries, and the error goes on to the caller.
            try
            {
                LoadingData = true;
                var eventsInfo = Transceiver.GetStatusChangeEventsByElement(idSystem, elementType, idEvent);
                var eventsCount = eventsInfo.Count;
                LogManager.LogTechnical(CultureService.GetTranslation(1000408) + eventsCount);

                // Extract the results
                ClearEntities();

                for (var i = 0; i < eventsCount; i++)
                {
                    AddEntity(eventsInfo[i]);
                }

                // Set service state
                _loadedElementType = elementType;
                _loadedElementId = idEvent;
                DataLoaded = true;
            }
            catch
            {
                _loadedElementType = Types.Events.EventElementType.None;
                _loadedElementId = 0;
                throw;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion








    }
}
