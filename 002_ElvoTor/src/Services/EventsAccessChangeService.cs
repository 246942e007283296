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
    /// Caches the access-change events of one element at a time, identified by element type and ID,
    /// and passes creates and deletes to the events transceiver.
    /// </summary>
    public class EventsAccessChangeService : DataServiceBase<EventAccessChangeInformation, EventItemID>,
        IEventsAccessChangeService
    {
        /// <summary>
        /// The Transceiver
        /// </summary>
        IEventsTransceiver _transceiver;

        /// <summary>
        /// The currently loaded element type
        /// </summary>
        Types.Events.EventElementType _loadedElementType;

        /// <summary>
        /// The currently loaded element ID
        /// </summary>
        int _loadedElementId;

        public EventsAccessChangeService() : base(ListEntityType.EventsStatusChanged)
        {
            
        }


        #region Properties

        /// <summary>
        /// Gets the transceiver
        /// </summary>
        private IEventsTransceiver Transceiver
        {
            // The transceiver is resolved on first use rather than in the constructor, so the
            // service can be built before the locator has it.
            get { return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IEventsTransceiver>()); }
        }





        #endregion
        #region Methods



        /// <summary>
        /// Gets the events for the element
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetEventsByElement(int idSystem, Types.Events.EventElementType elementType, int idElement)
        {
            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedElementType != elementType || _loadedElementId != idElement)
            {
                // The cached list belongs to another element, so it is emptied and the loaded flag
                // dropped; otherwise the load below would return early with stale entries.
                ClearEntities();
                DataLoaded = false;
                LoadEventsAccessChangeByElement(idSystem, elementType, idElement);
            }

            // Set only when the load succeeded, so a later call for the same element after a
            // failed load tries the reload again.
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
        public EventAccessChangeInformation CreateEvent(EventAccessChangeInformation eventInfo)
        {
            // The message text comes from the culture service by numeric key, so it follows the
            // user's language.
            LogManager.LogTechnical(CultureService.GetTranslation(999873));

            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedElementType != eventInfo.ID.ElementType || _loadedElementId != eventInfo.ID.IDElement)
            {
                // Switching the tracked element before the database call means a reload below
                // fetches the new element's list, which already includes the created event.
                ClearEntities();
                _loadedElementType = eventInfo.ID.ElementType;
                _loadedElementId = eventInfo.ID.IDElement;
                DataLoaded = false;
            }

            // Create the event in the database
            eventInfo = Transceiver.CreateAccessChangeEvent(eventInfo);

            // When the list was not loaded, a full load picks up the new event from the database;
            // adding it too would list it twice.
            if (!DataLoaded)
            {
                // Load the whole list
                LoadEventsAccessChangeByElement(eventInfo.IDSystem, eventInfo.ID.ElementType, eventInfo.ID.IDElement);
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
        public void DeleteEventsByElement(int idSystem, Types.Events.EventElementType elementType, int idElement)
        {
            // The cache is cleared only when it holds exactly this element; events of other
            // elements stay cached.
            LogManager.LogTechnical(CultureService.GetTranslation(999957));

            // Is the event being displayed as part of a list?
            if (_loadedElementType == elementType)
            {
                if (_loadedElementId == idElement)
                {
                    _loadedElementType = Types.Events.EventElementType.None;
                    _loadedElementId = 0;
                    ClearEntities();
                    DataLoaded = false;
                }
            }

            // The database delete runs after the cache reset, so if it throws the cache is already
            // empty and reloads on next access.
            Transceiver.DeleteAccessChangeEventsByElement(idSystem, elementType, idElement);
        }






        /// <summary>
        /// Deletes all events that contain changes in cylinders for the given key line
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idKeyLine"></param>
        public void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000306));

            // Cached events of a non-cylinder element are dropped wholesale, since they cannot be
            // filtered here; cylinder events are filtered in place instead.
            if (_loadedElementType != Types.Events.EventElementType.Cylinder)
            {
                _loadedElementType = Types.Events.EventElementType.None;
                _loadedElementId = 0;
                ClearEntities();
                DataLoaded = false;
            }
            else
            {
                // Walks backwards so RemoveAt does not shift the entries still to be checked.
                for (var i = Entities.Count - 1; i >= 0; i--)
                {
                    var eventInfo = Entities[i];

                    // Only changes whose changed element is a key line with this ID are removed;
                    // other events of the cylinder stay.
                    if (eventInfo.ElementChangedType == EventAccessChangedElementType.KeyLine)
                    {
                        if (eventInfo.IDElementChanged == idKeyLine)
                        {
                            Entities.RemoveAt(i);
                        }
                    }
                }
            }

            // Delete the changes in the database
            Transceiver.DeleteChangesInCylindersByKeyLines(idSystem, idKeyLine);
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
        public EventAccessChangeInformation CreateDemoEvent(EventAccessChangeInformation eventInfo)
        {
            // Create the event in the database
            eventInfo = Transceiver.CreateAccessChangeEvent(eventInfo);

            // Just add the event to the list
            AddEntity(eventInfo);

            return eventInfo;
        }
        #endregion






        #region Private

        /// <summary>
        /// Loads the Events for an element
        /// </summary>
        private void LoadEventsAccessChangeByElement(int idSystem, Types.Events.EventElementType elementType, int idEvent)
        {
            // An already loaded list is never refetched here; callers reset DataLoaded first to
            // force a reload.
            if(DataLoaded)
            {
                return;
            }


            // On any failure the list keeps whatever was added so far and DataLoaded stays false,
            // so the next request tries again.
            try
            {
                LoadingData = true;
                var eventsInfo = Transceiver.GetAccessChangeEventsByElement(idSystem, elementType, idEvent);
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
                // The tracked element is forgotten on failure, so the next request for it does not
                // count as already loaded. The error goes on to the caller.
                _loadedElementType = Types.Events.EventElementType.None;
                _loadedElementId = 0;
                throw;
            }
            finally
            {
                // Runs on success and failure so the loading indicator never stays set.
                LoadingData = false;
            }
        }

        #endregion








    }
}
