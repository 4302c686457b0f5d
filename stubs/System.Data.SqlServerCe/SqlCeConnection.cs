// Stands in for System.Data.SqlServerCe.SqlCeConnection (SQL Server Compact): a connection on a
// database file ("Data Source=<file>"), handed to Mono.Data.Sqlite on the same file.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        internal SqliteConnection m_connection;

        public SqlCeConnection(String connectionString)
        {
            // SQL Server Compact does not create a missing database file on Open
            m_connection = new SqliteConnection(connectionString + ";FailIfMissing=True");
        }

        public void Open()
        {
            m_connection.Open();
        }

        public void Close()
        {
            m_connection.Close();
        }
    }
}
