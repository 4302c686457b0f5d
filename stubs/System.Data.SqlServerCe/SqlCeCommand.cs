// Stands in for System.Data.SqlServerCe.SqlCeCommand (SQL Server Compact): a command with parameters
// on a SqlCeConnection, handed to Mono.Data.Sqlite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Builds SqliteCommand on the connection's SQLite connection; readers and parameters wrap
    /// SQLite's, not SQL Server Compact's.
    /// </summary>
    public class SqlCeCommand : IDisposable
    {
        private SqliteCommand m_command;
        private SqlCeParameterCollection m_parameters;

        public SqlCeCommand(String commandText, SqlCeConnection connection)
        {
            m_command = new SqliteCommand(commandText, connection.m_connection);
            m_parameters = new SqlCeParameterCollection(m_command.Parameters);
        }

        public SqlCeParameterCollection Parameters
        {
            get { return m_parameters; }
        }

        public int ExecuteNonQuery()
        {
            return m_command.ExecuteNonQuery();
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(m_command.ExecuteReader());
        }

        public void Dispose()
        {
            m_command.Dispose();
        }
    }
}
