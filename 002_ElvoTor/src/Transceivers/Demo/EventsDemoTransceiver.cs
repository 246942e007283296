/*
 * Keeps events in memory for demo mode. Status change and access change events each go into their
 * own list and can be listed by element, while import creation events only receive an ID. All
 * three create methods share one ID counter, so within one instance the IDs it hands out never
 * repeat across the three kinds.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Events class.
    /// </summary>
    public class EventsDemoTransceiver : EventsTransceiver, IEventsTransceiver
    {
        private List<EventStatusChangeInformation> mStatusChangeInformation = new List<EventStatusChangeInformation>();
        private List<EventAccessChangeInformation> mAccessChangeInformation = new List<EventAccessChangeInformation>();

        /// <summary>
        /// Shared by all three create methods. Example: starting at 1, a status event with IDEvent
        /// 0 gets 1 and the counter moves to 2. An access event arriving with IDEvent 5 keeps 5 and
        /// the counter becomes 6. The next event with IDEvent 0, of any kind, gets 6.
        /// </summary>
        private int mIdCounter = 1;

        public EventsDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// Assigns an ID the same way as the other create methods and still moves the counter, but
        /// stores nothing, so no method here can return this event later.
        /// </summary>
        public EventImportCreationInformation CreateImportCreationEvent(EventImportCreationInformation eventInfo)
        {
            if (eventInfo.IDEvent == 0)
            {
                eventInfo.IDEvent = mIdCounter;
                mIdCounter++;
            }
            else
            {
                mIdCounter = Math.Max(mIdCounter, eventInfo.IDEvent + 1);
            }

            return eventInfo;
        }

        public EventStatusChangeInformation CreateStatusChangeEvent(EventStatusChangeInformation eventInfo)
        {
            if (eventInfo.IDEvent == 0)
            {
                eventInfo.IDEvent = mIdCounter;
                mIdCounter++;
            }
            else
            {
                mIdCounter = Math.Max(mIdCounter, eventInfo.IDEvent + 1);
            }

            mStatusChangeInformation.Add(eventInfo);

            return eventInfo;
        }

        /// <summary>
        /// Returns the status events whose ID names the given element type and element ID, in the
        /// order they were created. The result is a new collection, so changes to it do not reach
        /// the stored list.
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            ObservableCollection<EventStatusChangeInformation> result = new ObservableCollection<EventStatusChangeInformation>();

            int statusChangeInformationCount = mStatusChangeInformation.Count;

            for (int i = 0; i < statusChangeInformationCount; i++)
            {
                if (mStatusChangeInformation[i].ID.ElementType == elementType)
                {
                    if (mStatusChangeInformation[i].ID.IDElement == idElement)
                    {
                        result.Add(mStatusChangeInformation[i]);
                    }
                }
            }

            return result;
        }

        public EventAccessChangeInformation CreateAccessChangeEvent(EventAccessChangeInformation eventInfo)
        {
            if (eventInfo.IDEvent == 0)
            {
                eventInfo.IDEvent = mIdCounter;
                mIdCounter++;
            }
            else
            {
                mIdCounter = Math.Max(mIdCounter, eventInfo.IDEvent + 1);
            }

            mAccessChangeInformation.Add(eventInfo);

            return eventInfo;
        }

        /// <summary>
        /// Same filter as GetStatusChangeEventsByElement, applied to the access change events.
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            ObservableCollection<EventAccessChangeInformation> result = new ObservableCollection<EventAccessChangeInformation>();

            int accessChangeInformationCount = mAccessChangeInformation.Count;

            for (int i = 0; i < accessChangeInformationCount; i++)
            {
                if (mAccessChangeInformation[i].ID.ElementType == elementType)
                {
                    if (mAccessChangeInformation[i].ID.IDElement == idElement)
                    {
                        result.Add(mAccessChangeInformation[i]);
                    }
                }
            }

            return result;
        }
    }

    // @endcond

}
