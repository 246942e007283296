/*
 * Declares an import and creation event contract: events are listed per system, fetched and
 * deleted singly by system id, EventElementType and element id, and created by calls that return
 * the event, with a demo variant; Reset takes a forceReload flag.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsImportCreationService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<EventImportCreationInformation> GetEventsBySystem(int idSystem);
        EventImportCreationInformation GetEventByID(int idSystem, EventElementType elementType, int idElement);
        EventImportCreationInformation CreateEvent(EventImportCreationInformation eventInfo);
        void DeleteEvent(int idSystem, EventElementType elementType, int idElement);
        void Reset(int idSystem, bool forceReload);
        EventImportCreationInformation CreateDemoEvent(EventImportCreationInformation eventInfo);
    }
}
