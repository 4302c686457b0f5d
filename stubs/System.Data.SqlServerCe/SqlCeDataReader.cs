// Stands in for System.Data.SqlServerCe.SqlCeDataReader (SQL Server Compact): reads the rows of a
// query, handed to Mono.Data.Sqlite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Wraps a Mono.Data.Sqlite reader and passes Read, the typed getters by column ordinal, and
    /// Dispose straight through to it.
    /// </summary>
    public class SqlCeDataReader : IDisposable
    {
        private SqliteDataReader m_reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        public bool Read()
        {
            return m_reader.Read();
        }

        public Int64 GetInt64(int ordinal)
        {
            return m_reader.GetInt64(ordinal);
        }

        public int GetInt32(int ordinal)
        {
            return m_reader.GetInt32(ordinal);
        }

        public bool GetBoolean(int ordinal)
        {
            return m_reader.GetBoolean(ordinal);
        }

        public float GetFloat(int ordinal)
        {
            return m_reader.GetFloat(ordinal);
        }

        public DateTime GetDateTime(int ordinal)
        {
            return m_reader.GetDateTime(ordinal);
        }

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }
}
