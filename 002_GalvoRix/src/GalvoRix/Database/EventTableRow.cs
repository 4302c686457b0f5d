/*
 * Plain data holder for one row of the Event table, with one auto-property per column named in
 * EventTable. Nothing here reads or writes the database. m_eventType is an EventInfo.EventType,
 * whose only value is Overheat.
 */
using System;
using System.Data.SqlServerCe;

namespace GalvoRix.Database
{
    public class EventTableRow
    {
        public Int64 m_id
        {
            get; set;
        }
        public int m_camIdx
        {
            get; set;
        }
        /**
         * Overheat
         */
        public EventInfo.EventType m_eventType
        {
            get; set;
        }
        /**
         * True - treat as Celcius , False - Treat as Fahrenheit
         */
        public Boolean m_useTempCUnit
        {
            get;set;
        }
        public float m_detectedTemp
        {
            get;set;
        }
        public float m_triggerRangeMin
        {
            get;set;
        }
        public float m_triggerRangeHigh
        {
            get;set;
        }
        public float m_ems
        {
            get; set;
        }
        public DateTime m_eventDateTime
        {
            get;set;
        }
        /// <summary>
        /// Builds a comma-separated name=value list for logging. Every field except m_id is
        /// included, and the floats and the DateTime are formatted with the current culture.
        /// </summary>
        public override String ToString()
        {
            return "m_camIdx=" + m_camIdx +
            ",m_eventType=" + m_eventType +
            ",m_useTempCUnit=" + m_useTempCUnit +
            ",m_detectedTemp=" + m_detectedTemp +
            ",m_triggerRangeMin=" + m_triggerRangeMin +
            ",m_triggerRangeHigh=" + m_triggerRangeHigh +
            ",m_ems=" + m_ems +
            ",m_eventDateTime=" + m_eventDateTime;
        }
    }
}
