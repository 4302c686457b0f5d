/*
 * Keeps one status record for each event type. The constructor adds the single Overheat entry, and
 * its m_status starts at Normal because Normal is the enum's zero value.
 */
using System.Collections.Generic;

namespace GalvoRix
{
    public class EventInfo
    {
        public class EventStatusInfo
        {
            public EventStatus m_status;
        }
        public Dictionary<EventType, EventStatusInfo> m_eventStatus = new Dictionary<EventType, EventStatusInfo>();
        public enum EventType
        {
            Overheat
        }
        public enum EventStatus
        {
            Normal,
            Triggering
        }

        public EventInfo()
        {
            m_eventStatus.Add(EventType.Overheat, new EventStatusInfo());
        }
    }
}
