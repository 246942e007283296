/*
 * Declares storage of three kinds of events for a system: import/creation, status change and
 * access change. Import/creation events are listed per system and deleted singly or per system.
 * Status change and access change events can also be read and deleted per element, which is named
 * by an EventElementType together with the element's ID. Each create returns an object of the type
 * it takes.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Import/creation, status change and access change events of a system.
    /// </summary>
    public interface IEventsTransceiver
    {
        EventImportCreationInformation CreateImportCreationEvent(EventImportCreationInformation eventInfo);
        ObservableCollection<EventImportCreationInformation> GetImportCreationEventsBySystem(int idSystem);
        void DeleteImportCreationEvent(EventImportCreationInformation eventInfo);
        void DeleteImportCreationEventsBySystem(int idSystem);
        EventStatusChangeInformation CreateStatusChangeEvent(EventStatusChangeInformation eventInfo);
        /// <summary>
        /// An element is named by the pair of elementType and idElement within a system, so
        /// idElement alone does not select it and the type must match too.
        /// </summary>
        ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);
        ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsBySystem(int idSystem);
        void DeleteStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);
        void DeleteStatusChangeEventsBySystem(int idSystem);
        EventAccessChangeInformation CreateAccessChangeEvent(EventAccessChangeInformation eventInfo);
        ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);
        ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsBySystem(int idSystem);
        void DeleteAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);
        void DeleteAccessChangeEventsBySystem(int idSystem);
        /// <summary>
        /// Deletes by key line within a system; it is the only member here keyed neither by event
        /// kind nor by element.
        /// </summary>
        void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine);
    }
}
