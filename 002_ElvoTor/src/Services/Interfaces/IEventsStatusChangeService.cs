/*
 * Declares a status-change event contract with the same shape as the access-change one: list and
 * delete by system, EventElementType and element id, normal and demo create calls that return the
 * event, and a reset.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsStatusChangeService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<EventStatusChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement);
        EventStatusChangeInformation CreateEvent(EventStatusChangeInformation eventInfo);
        void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement);
        void Reset(int idSystem);
        EventStatusChangeInformation CreateDemoEvent(EventStatusChangeInformation eventInfo);
    }
}
