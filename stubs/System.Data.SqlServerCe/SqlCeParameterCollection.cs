// Stands in for System.Data.SqlServerCe.SqlCeParameterCollection (SQL Server Compact): a command's
// parameters, handed to Mono.Data.Sqlite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameterCollection
    {
        private SqliteParameterCollection m_parameters;

        internal SqlCeParameterCollection(SqliteParameterCollection parameters)
        {
            m_parameters = parameters;
        }

        public void AddWithValue(String parameterName, Object value)
        {
            m_parameters.AddWithValue(parameterName, value);
        }
    }
}
