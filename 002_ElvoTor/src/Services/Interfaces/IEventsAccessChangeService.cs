/*
 * Declares an access-change event contract: events are read and deleted per element, identified by
 * system id, EventElementType and element id, with create calls that return an
 * EventAccessChangeInformation, including a separate demo create.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsAccessChangeService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<EventAccessChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement);
        EventAccessChangeInformation CreateEvent(EventAccessChangeInformation eventInfo);
        void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement);
        void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine);
        void Reset(int idSystem);
        EventAccessChangeInformation CreateDemoEvent(EventAccessChangeInformation eventInfo);
    }
}
