/*
 * Holds the name of the Event table and the names of its columns, which match the properties of
 * EventTableRow. The fields are static but not readonly, so any code can reassign them.
 */
using System;
using System.Data.SqlServerCe;
namespace GalvoRix.Database
{
    public class EventTable
    {
        public static String TABLE_NAME = "Event";
        public static String ID = "Id";
        public static String CAM_IDX = "CamIdx";
        public static String EVENT_TYPE = "EventType";
        public static String USE_TEMP_C_UNIT = "UseTempCUnit";
        public static String DETECTED_TEMP = "DetectedTemp";
        public static String TRIGGER_RANGE_MIN = "TriggerRangeMin";
        public static String TRIGGER_RANGE_HIGH = "TriggerRangeHigh";
        public static String EMS = "Ems";
        public static String EVENT_DATE_TIME = "EventDateTime";
    }
}
