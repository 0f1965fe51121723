using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using _elmeVik;
using _ralveTia.Database;
using _selraLio.Interfaces;
using Npgsql;

namespace _ralveTia
{
    /// <summary>
    /// Backup, restore, shrink and create of a whole database. SQL Server does them in T-SQL and
    /// reports progress ("10 percent processed") through its info messages; PostgreSQL (a
    /// connection string with 5432, as SqlBase decides) through pg_dump, pg_restore, vacuum full
    /// and create database. An empty connection string means sqlBase's.
    /// </summary>
    public static class SqlBaseUtility
    {
        public static ISqlBase sqlBase;

        public static bool Backup(string database, string output, Action<int> progress, string connectionString)
        {
            connectionString = string.IsNullOrEmpty(connectionString) ? sqlBase.ConnectionString : connectionString;
            if (connectionString.Contains("5432"))
            {
                return RunPostgreSQL("pg_dump", $"--format=custom --file={Argument(output)}", connectionString, database, progress);
            }
            return ExecuteSqlServer("BACKUP DATABASE @database TO DISK = @output WITH INIT, STATS = 10", connectionString, progress,
                new SqlParameter("@database", database), new SqlParameter("@output", output));
        }

        public static bool Restore(string sqlServer, string database, string sourceFile, Action<int> progress)
        {
            return Restore(database, sourceFile, progress, $"Server={sqlServer};Database=master;Pooling=False;Integrated Security=SSPI;", false);
        }

        /// <summary>
        /// Restores over an existing database, closing its other connections first.
        /// </summary>
        public static bool RestoreOverride(string database, string input, Action<int> progress, string connectionString)
        {
            return Restore(database, input, progress, string.IsNullOrEmpty(connectionString) ? sqlBase.ConnectionString : connectionString, true);
        }

        private static bool Restore(string database, string file, Action<int> progress, string connectionString, bool overwrite)
        {
            if (connectionString.Contains("5432"))
            {
                if (!overwrite && !CreatePostgreSQL(database, connectionString, true))
                {
                    return false;
                }
                return RunPostgreSQL("pg_restore", $"--clean --if-exists --no-owner --dbname={Argument(database)} {Argument(file)}", connectionString, database, progress);
            }
            string restore = "RESTORE DATABASE @database FROM DISK = @file WITH " + (overwrite ? "REPLACE, " : "") + "STATS = 10";
            if (overwrite)
            {
                restore = "USE master; DECLARE @sql nvarchar(max) = N'ALTER DATABASE ' + QUOTENAME(@database) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE'; EXEC (@sql); "
                    + restore + "; SET @sql = N'ALTER DATABASE ' + QUOTENAME(@database) + N' SET MULTI_USER'; EXEC (@sql);";
            }
            return ExecuteSqlServer(restore, connectionString, progress, new SqlParameter("@database", database), new SqlParameter("@file", file));
        }

        /// <summary>
        /// database: its name or its number.
        /// </summary>
        public static bool Shrink(string database, Action<int> progress, string connectionString)
        {
            connectionString = string.IsNullOrEmpty(connectionString) ? sqlBase.ConnectionString : connectionString;
            if (connectionString.Contains("5432"))
            {
                SqlBase pg = new SqlBase(connectionString) { Instance = sqlBase?.Instance };
                if (int.TryParse(database, out int oid))
                {
                    database = pg.RetrieveScalar<string>("select db_name(@oid)", new List<SqlParameter> { new SqlParameter("@oid", oid) });
                }
                DbConnectionStringBuilder other = new DbConnectionStringBuilder { ConnectionString = connectionString };
                other.Remove("Initial Catalog");
                other["Database"] = database;
                pg.ConnectionString = other.ConnectionString;
                pg.ExecuteQuery("vacuum full", out string error);
                pg.CloseConnection();
                progress?.Invoke(100);
                return string.IsNullOrEmpty(error);
            }
            return ExecuteSqlServer("DECLARE @sql nvarchar(max) = N'DBCC SHRINKDATABASE (' + CASE WHEN @database NOT LIKE '%[^0-9]%' THEN @database ELSE QUOTENAME(@database) END + N')'; EXEC (@sql);",
                connectionString, progress, new SqlParameter("@database", database));
        }

        /// <summary>
        /// filePath: the folder of the SQL Server data and log files; PostgreSQL keeps its own.
        /// </summary>
        public static bool Create(string databaseName, string filePath, string connectionString)
        {
            connectionString = string.IsNullOrEmpty(connectionString) ? sqlBase.ConnectionString : connectionString;
            if (connectionString.Contains("5432"))
            {
                return CreatePostgreSQL(databaseName, connectionString, false);
            }
            string files = string.IsNullOrEmpty(filePath) ? "" :
                " + N' ON PRIMARY (NAME = ' + QUOTENAME(@database) + N', FILENAME = ' + QUOTENAME(@path + @database + N'.mdf', '''') + N') LOG ON (NAME = ' + QUOTENAME(@database + N'_log') + N', FILENAME = ' + QUOTENAME(@path + @database + N'_log.ldf', '''') + N')'";
            return ExecuteSqlServer("DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@database)" + files + "; EXEC (@sql);", connectionString, null,
                new SqlParameter("@database", databaseName), new SqlParameter("@path", string.IsNullOrEmpty(filePath) || filePath.EndsWith("\\") ? filePath ?? "" : filePath + "\\"));
        }

        private static bool ExecuteSqlServer(string query, string connectionString, Action<int> progress, params SqlParameter[] parameters)
        {
            SqlBase server = new SqlBase(connectionString) { Instance = sqlBase?.Instance };
            SqlCommand command = new SqlCommand(query);
            command.CommandTimeout = 0;
            command.Parameters.AddRange(parameters);
            bool failed = false;
            server.ExecuteQuery(command, p => progress?.Invoke(p), e =>
            {
                failed = true;
                Logger.Error($"SqlBaseUtility: {e.Message}");
            }, out string error);
            server.CloseConnection();
            return !failed && string.IsNullOrEmpty(error);
        }

        private static bool CreatePostgreSQL(string database, string connectionString, bool onlyIfMissing)
        {
            try
            {
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(PostgreSQLConnector.ToNpgsql(connectionString)) { Database = "postgres" };
                using (NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    using (NpgsqlCommand exists = new NpgsqlCommand("select count(*) from pg_database where datname = @database", connection))
                    {
                        exists.Parameters.AddWithValue("database", database);
                        if (onlyIfMissing && Convert.ToInt32(exists.ExecuteScalar()) > 0)
                        {
                            return true;
                        }
                    }
                    using (NpgsqlCommand create = new NpgsqlCommand("create database " + new NpgsqlCommandBuilder().QuoteIdentifier(database), connection))
                    {
                        create.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SqlBaseUtility: create database " + database);
                return false;
            }
        }

        private static bool RunPostgreSQL(string tool, string arguments, string connectionString, string database, Action<int> progress)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(PostgreSQLConnector.ToNpgsql(connectionString));
            ProcessStartInfo start = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["PGHOST"] = builder.Host;
            start.EnvironmentVariables["PGPORT"] = builder.Port.ToString();
            start.EnvironmentVariables["PGUSER"] = builder.Username;
            start.EnvironmentVariables["PGPASSWORD"] = builder.Password ?? "";
            start.EnvironmentVariables["PGDATABASE"] = string.IsNullOrEmpty(database) ? builder.Database : database;
            try
            {
                using (Process process = Process.Start(start))
                {
                    string errors = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Logger.Error($"SqlBaseUtility: {tool} {arguments}: {errors}");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SqlBaseUtility: " + tool);
                return false;
            }
            progress?.Invoke(100);
            return true;
        }

        private static string Argument(string value) => "\"" + value.Replace("\"", "\\\"") + "\"";
    }
}
