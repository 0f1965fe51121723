using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace _ralveTia.Database
{
    /// <summary>
    /// Makes the connections, commands and data adapters of one database engine for SqlBase.
    /// </summary>
    public interface IDatabaseConnector
    {
        /// <summary>
        /// An open connection; the same one again on the same thread unless force asks for a new one.
        /// </summary>
        DbConnection NewConnection(string connectionString, bool force = false);
        DbCommand NewCommand(string query);
        DbDataAdapter NewDataAdapter(DbCommand command);
        /// <summary>
        /// The callers' SqlParameters as parameters of this engine's commands.
        /// </summary>
        Array NewParameters(List<SqlParameter> parameters);
        void CloseAll();
        /// <summary>
        /// Query giving one row with the columns of SqlVersionInfo (Version, Level, Edition, Creation).
        /// </summary>
        string GetVersionInfoQuery();
        bool IsAvailable(string connectionString);
        /// <summary>
        /// Writes rows into columns of table (the rows' columns in that order), all or nothing,
        /// keeping the identity values and nulls given (SqlBase.BulkInsert).
        /// </summary>
        void BulkCopy(DbConnection connection, string table, IList<string> columns, DataTable rows);
    }
}
