using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace _ralveTia.Database
{
    /// <summary>
    /// SQL Server through System.Data.SqlClient.
    /// </summary>
    public class SQLServerConnector : DatabaseConnector
    {
        protected override DbConnection CreateConnection(string connectionString) => new SqlConnection(connectionString);

        public override DbCommand NewCommand(string query) => new SqlCommand(query);

        public override DbDataAdapter NewDataAdapter(DbCommand command) => new SqlDataAdapter((SqlCommand)command);

        public override Array NewParameters(List<SqlParameter> parameters) => parameters.ToArray();

        public override void BulkCopy(DbConnection connection, string table, IList<string> columns, DataTable rows)
        {
            SqlTransaction tran = ((SqlConnection)connection).BeginTransaction("bulkCopy");
            SqlBulkCopy bulk = new SqlBulkCopy((SqlConnection)connection, SqlBulkCopyOptions.KeepIdentity | SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.KeepNulls, tran);
            bulk.DestinationTableName = table;              //Destinationtable
            bulk.BatchSize = 20000;
            for (int i = 0; i < columns.Count; i++)
            {
                bulk.ColumnMappings.Add(rows.Columns[i].ColumnName.Trim(), columns[i]);
            }
            try
            {
                bulk.WriteToServer(rows);
                tran.Commit();
            }
            catch (Exception)
            {
                tran.Rollback();
                throw;
            }
        }

        // Creation: when the instance was installed (its NT AUTHORITY\SYSTEM login was made).
        public override string GetVersionInfoQuery() =>
            @"SELECT CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128)) AS Version,
                     CAST(SERVERPROPERTY('ProductLevel') AS nvarchar(128)) AS Level,
                     CAST(SERVERPROPERTY('Edition') AS nvarchar(128)) AS Edition,
                     (SELECT CONVERT(nvarchar(30), create_date, 120) FROM sys.server_principals WHERE sid = 0x010100000000000512000000) AS Creation";
    }
}
