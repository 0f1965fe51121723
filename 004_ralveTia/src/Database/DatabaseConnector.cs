using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading;

namespace _ralveTia.Database
{
    /// <summary>
    /// Keeps one open connection per thread and connection string: SqlBase never opens or closes
    /// the connections it gets, and a #temp table lives as long as its connection.
    /// </summary>
    public abstract class DatabaseConnector : IDatabaseConnector
    {
        private readonly ConcurrentDictionary<string, DbConnection> connections = new ConcurrentDictionary<string, DbConnection>();

        protected abstract DbConnection CreateConnection(string connectionString);

        public DbConnection NewConnection(string connectionString, bool force = false)
        {
            if (force)
            {
                return Open(connectionString);
            }
            string key = Thread.CurrentThread.ManagedThreadId + "|" + connectionString;
            if (connections.TryGetValue(key, out DbConnection connection) && connection.State == ConnectionState.Open)
            {
                return connection;
            }
            connection?.Dispose();
            return connections[key] = Open(connectionString);
        }

        private DbConnection Open(string connectionString)
        {
            DbConnection connection = CreateConnection(connectionString);
            connection.Open();
            return connection;
        }

        public void CloseAll()
        {
            foreach (string key in connections.Keys)
            {
                if (connections.TryRemove(key, out DbConnection connection))
                {
                    try
                    {
                        connection.Dispose();
                    }
                    catch (Exception)
                    {
                        // Also called from SqlBase's finalizer, where nothing may be thrown.
                    }
                }
            }
        }

        public bool IsAvailable(string connectionString)
        {
            try
            {
                using (DbConnection connection = Open(connectionString))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public abstract DbCommand NewCommand(string query);
        public abstract DbDataAdapter NewDataAdapter(DbCommand command);
        public abstract Array NewParameters(List<SqlParameter> parameters);
        public abstract string GetVersionInfoQuery();
        public abstract void BulkCopy(DbConnection connection, string table, IList<string> columns, DataTable rows);
    }
}
