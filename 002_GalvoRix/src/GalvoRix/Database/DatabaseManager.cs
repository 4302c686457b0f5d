/*
 * Keeps one SQL Server Compact connection to database.sdf and serializes every use of it with a
 * single lock, so work from different threads never overlaps on the connection. Events go in as
 * parameterized inserts. They come back a page at a time in descending ID order, with the paging
 * done in code rather than in SQL. Failures are logged through AsyncLogWriter.logCatch rather than
 * thrown. Only Connect reports a failure to its caller, by returning false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using MelveTix;

namespace GalvoRix.Database
{
    public class DatabaseManager
    {
        private static String DATABASE_FILE_NAME = "database.sdf";
        private SqlCeConnection m_connection = null;
        /// <summary>
        /// Guards m_connection; every method holds it for its whole database work.
        /// </summary>
        private readonly object m_lockConnection = new object();

        public bool Connect(String folder)
        {
            lock (m_lockConnection)
            {
                try
                {
                    // The folder is concatenated directly, so it must end in a separator:
                    // "C:\data\" gives "C:\data\database.sdf", but "C:\data" gives
                    // "C:\datadatabase.sdf".
                    m_connection = new SqlCeConnection("Data Source=" + folder + DATABASE_FILE_NAME);
                    m_connection.Open();
                    return true;
                }
                catch (Exception ex)
                {
                    // The error is only logged; the caller learns of it from the false result.
                    AsyncLogWriter.logCatch(this, ex);
                    return false;
                }
            }
        }

        public void AddEventTableRow(EventTableRow row)
        {
            lock (m_lockConnection)
            {
                try
                {
                    // Column names come from EventTable constants, while every value goes through
                    // a parameter. The eight columns and the eight parameters must stay in the
                    // same order.
                    String sql = "INSERT INTO " + EventTable.TABLE_NAME + " (" +
                        EventTable.CAM_IDX + ", " + EventTable.EVENT_TYPE + ", " + EventTable.USE_TEMP_C_UNIT + ", " +
                        EventTable.DETECTED_TEMP + ", " + EventTable.TRIGGER_RANGE_MIN + ", " + EventTable.TRIGGER_RANGE_HIGH + ", " +
                        EventTable.EMS + ", " + EventTable.EVENT_DATE_TIME + ") VALUES (" +
                        "@camIdx, @eventType, @useTempCUnit, @detectedTemp, @triggerRangeMin, @triggerRangeHigh, @ems, @eventDateTime)";
                    using (SqlCeCommand command = new SqlCeCommand(sql, m_connection))
                    {
                        command.Parameters.AddWithValue("@camIdx", row.m_camIdx);
                        // The enum is stored as its int value, which GetEventTableRow casts back.
                        command.Parameters.AddWithValue("@eventType", (int)row.m_eventType);
                        command.Parameters.AddWithValue("@useTempCUnit", row.m_useTempCUnit);
                        command.Parameters.AddWithValue("@detectedTemp", row.m_detectedTemp);
                        command.Parameters.AddWithValue("@triggerRangeMin", row.m_triggerRangeMin);
                        command.Parameters.AddWithValue("@triggerRangeHigh", row.m_triggerRangeHigh);
                        command.Parameters.AddWithValue("@ems", row.m_ems);
                        command.Parameters.AddWithValue("@eventDateTime", row.m_eventDateTime);
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // A failed insert is logged and dropped, and the caller gets no signal.
                    AsyncLogWriter.logCatch(this, ex);
                }
            }
        }

        /**
         * The window of count events that starts pageIdx * count from the newest,
         * newest first when newestFirst is true, oldest first when false
         */
        public List<EventTableRow> GetEventTableRow(int pageIdx, int count, bool newestFirst)
        {
            List<EventTableRow> rowList = new List<EventTableRow>();
            lock (m_lockConnection)
            {
                try
                {
                    String sql = "SELECT " +
                        EventTable.ID + ", " + EventTable.CAM_IDX + ", " + EventTable.EVENT_TYPE + ", " + EventTable.USE_TEMP_C_UNIT + ", " +
                        EventTable.DETECTED_TEMP + ", " + EventTable.TRIGGER_RANGE_MIN + ", " + EventTable.TRIGGER_RANGE_HIGH + ", " +
                        EventTable.EMS + ", " + EventTable.EVENT_DATE_TIME +
                        " FROM " + EventTable.TABLE_NAME + " ORDER BY " + EventTable.ID + " DESC";
                    using (SqlCeCommand command = new SqlCeCommand(sql, m_connection))
                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        // Paging works by reading and discarding rows: pageIdx 2 with count 10
                        // skips the 20 highest IDs and returns the next 10. A negative product
                        // skips nothing.
                        int skip = pageIdx * count;
                        // Count is tested before Read, so reading stops once the page is full. A
                        // count of 0 or less returns an empty list without reading any row.
                        while ((rowList.Count < count) && reader.Read())
                        {
                            if (skip > 0)
                            {
                                skip--;
                                continue;
                            }
                            EventTableRow row = new EventTableRow();
                            // Ordinals follow the SELECT column order, and each getter needs the
                            // stored type, such as Int64 for the ID. A mismatch throws into the
                            // catch below.
                            row.m_id = reader.GetInt64(0);
                            row.m_camIdx = reader.GetInt32(1);
                            row.m_eventType = (EventInfo.EventType)reader.GetInt32(2);
                            row.m_useTempCUnit = reader.GetBoolean(3);
                            row.m_detectedTemp = reader.GetFloat(4);
                            row.m_triggerRangeMin = reader.GetFloat(5);
                            row.m_triggerRangeHigh = reader.GetFloat(6);
                            row.m_ems = reader.GetFloat(7);
                            row.m_eventDateTime = reader.GetDateTime(8);
                            rowList.Add(row);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rows read before the failure stay in rowList and are still returned.
                    AsyncLogWriter.logCatch(this, ex);
                }
            }
            if (!newestFirst)
            {
                // Only the selected page is reversed, so the rows chosen are the same for both
                // orders.
                rowList.Reverse();
            }
            return rowList;
        }

        public void Close()
        {
            lock (m_lockConnection)
            {
                if (m_connection != null)
                {
                    // The field keeps the closed connection; Connect replaces it with a new one.
                    m_connection.Close();
                }
            }
        }
    }
}
