/*
 * Runs SQL against a database chosen by the connection string and returns results as row counts,
 * DataTables, DataSets, lists of dictionaries, scalars or objects mapped through PropertyColumn.
 * Setting ConnectionString picks the connector object; almost every helper then takes a connection
 * from CreateConnection, binds its command to it and executes. Most helpers catch failures, log
 * through Logger, may call Debugger.Break when both DebugBreak and the per-call debugBreak are
 * true, may insert a row into udquerylog when IsLogging is set, add an ErrorItem to
 * Instance.ErrorLog and return null, 0, false or a negative number instead of throwing. After some
 * successful reads and writes, CheckBreakStatements re-runs the registered watch queries and
 * breaks when their output changes. The same state also backs paged bulk copies with index drop
 * and restore, schema lookups, comparison-query generation and key allocation through the a8tabel
 * and a8teller counters.
 */
using _elmeVik;
using _selraLio;
using _selraLio.Attributes;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using _selraLio.Sql;
using _selraLio.SqlObjects;
using _ralveTia.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _ralveTia
{
    public class SqlBase : ISqlBase
    {
        /// <summary>
        /// Backing field for ConnectionString; while it is null or empty the getter throws, so
        /// every helper that needs a connection fails before reaching the database.
        /// </summary>
        private string conString;
        /// <summary>
        /// Maps each watch query to the semicolon-separated CSV text of its last result;
        /// CheckBreakStatements compares against these values and overwrites them.
        /// </summary>
        private Dictionary<string, string> BreakStatements;
        /// <summary>
        /// Set only by the constructor and written to the formulier column of the udquerylog error
        /// rows; it is separate from the public Owner property.
        /// </summary>
        private string owner;
        /// <summary>
        /// Written to the gebruikerid column of udquerylog error rows; the success log in
        /// ExecuteQuery(DbCommand) writes 0 instead.
        /// </summary>
        private int userId;
        public string Rdbms  => "sqlserver";
        /// <summary>
        /// Keeps a reference to the caller's dictionary rather than a copy, so StopBreak clears it
        /// and CheckBreakStatements writes new results into it. Passing null turns breaking off,
        /// and AddBreak, StopBreak and RemoveBreak then need a non-null dictionary from a later
        /// SetBreak call.
        /// </summary>
        public void SetBreak(Dictionary<string, string> breakStatements)
        {
            BreakStatements = breakStatements;
            IsBreaking = (BreakStatements != null) && (BreakStatements.Count > 0);
        }

        public void StopBreak()
        {
            // Clearing in place keeps the same dictionary object, so a later AddBreak can reuse
            // it.
            BreakStatements.Clear();
            IsBreaking = false;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same query text is registered twice.
        /// ExpectedResult is compared with the ';'-separated CSV of the query result; any other
        /// value causes a break on the first check, after which the real result is stored.
        /// </summary>
        public void AddBreak(string text, string ExpectedResult)
        {
            BreakStatements.Add(text, ExpectedResult);
            IsBreaking = true;
        }

        public void RemoveBreak(string text)
        {
            // A query that was never registered is ignored, so this call does nothing when the
            // text is missing.
            if (BreakStatements.ContainsKey(text))
            {
                BreakStatements.Remove(text);
            }
            // Breaking is switched off only when the last watch query has been removed.
            if (!BreakStatements.Any())
            {
                IsBreaking = false;
            }
        }

        /// <summary>
        /// Supplies ErrorLog, TableDefinitions, LicenceDb and the DataDb and DesignDb name
        /// prefixes. It must be set before the error paths and the dependency or key methods run;
        /// only ExecuteQuery(DbCommand) reaches ErrorLog through a null-conditional.
        /// </summary>
        public VelraVexSession Instance { get; set; }
        /// <summary>
        /// Used only by RetrieveDataTableAsync, which shows an alert through it when the read
        /// fails.
        /// </summary>
        public Utilities Utility { get; set; }
        /// <summary>
        /// When true, failing helpers insert the statement and error text into udquerylog.
        /// ExecuteQuery(DbCommand) also logs successful statements and turns the flag off around
        /// its own insert so that insert does not log itself.
        /// </summary>
        public bool IsLogging { get; set; }
        public bool OnPause { get; set; } = false;
        /// <summary>
        /// Set by the break methods and turned off for the duration of CheckBreakStatements. The
        /// watch queries run through RetrieveDataTable, which calls CheckBreakStatements again, and
        /// the flag stops that recursion.
        /// </summary>
        public bool IsBreaking { get; set; }
        /// <summary>
        /// Global switch for Debugger.Break in the error paths; it is combined with each call's
        /// debugBreak argument, and both must be true.
        /// </summary>
        public bool DebugBreak { get; set; }
        /// <summary>
        /// Starts as the SQL Server connector; the ConnectionString setter replaces it on every
        /// assignment.
        /// </summary>
        private IDatabaseConnector DatabaseConnector = new SQLServerConnector();
        /// <summary>
        /// Lock object for GetPrimaryKey(int). It only serializes callers that share this SqlBase
        /// instance.
        /// </summary>
        private object primaryKeyObject = new object();

        /// <summary>
        /// The connection string goes through the property setter, so even the default empty string
        /// is logged and selects the SQL Server connector. Reading ConnectionString still throws
        /// until a non-empty value is set. The owner argument fills the private owner field, not
        /// the Owner property.
        /// </summary>
        public SqlBase(string connectionString = "", int userId = 0, string owner = "c#")
        {
            ConnectionString = connectionString;
            BreakStatements = new Dictionary<string, string>();
            this.owner = owner;
            this.userId = userId;
        }

        /// <summary>
        /// The finalizer runs on the garbage collector's thread at an unspecified time and closes
        /// whatever the current connector holds.
        /// </summary>
        ~SqlBase()
        {
            DatabaseConnector.CloseAll();
        }

        public string ConnectionString
        {
            get
            {
                // Null and empty are both treated as not configured.
                if (!string.IsNullOrEmpty(conString))
                {
                    return conString;
                }
                else
                {
                    // Many helpers call CreateConnection before their try block, so this exception
                    // reaches the caller instead of being turned into an error return.
                    throw new Exception("ConnectionString not set for Core yet");
                }
            }
            set
            {
                // Only the masked form is logged. A null value is not accepted because the
                // Contains call below would throw.
                Logger.Info($"Open database with connectionstring: '{HidePassword(value)}'.");
                // The connector is chosen by a plain substring test: any string containing "5432"
                // gets a PostgreSQL connector built with that string, and every other string gets
                // a new SQL Server connector, which receives the string later through
                // NewConnection.
                if (value.Contains("5432"))
                {
                    Logger.Info("Switching to the PostgreSQL database connector.");
                    DatabaseConnector = new PostgreSQLConnector(value);
                }
                else
                {
                    DatabaseConnector = new SQLServerConnector();
                }
                conString = value;
            }
        }

        /// <summary>
        /// Parses the string with DbConnectionStringBuilder, whose keys are case-insensitive, so
        /// "Password=" and "PWD=" are both replaced by five asterisks. The rebuilt string is
        /// returned. A string the builder cannot parse raises ArgumentException, and the log line
        /// then shows an empty value instead.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                foreach (string key in new[] { "password", "pwd" })
                {
                    if (builder.ContainsKey(key))
                    {
                        builder[key] = "*****";
                    }
                }
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Independent of the owner field; the udquerylog inserts read the field, not this
        /// property.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// An explicit connectionString overrides the configured one. force is passed to the
        /// connector unchanged; BulkInsert, PrepareCommand and ExecuteQueriesSafely pass true. Most
        /// callers here do not close the connection they get back; CloseConnection and the
        /// finalizer call the connector's CloseAll.
        /// </summary>
        public DbConnection CreateConnection(string connectionString = null, bool force = false)
        {
            return DatabaseConnector.NewConnection(connectionString ?? ConnectionString, force);
        }

        /// <summary>
        /// The connector turns the SqlParameter list into its own parameter objects. A null list
        /// adds no parameters.
        /// </summary>
        public DbCommand NewCommand(string query, DbConnection connection, List<SqlParameter> parameters = null)
        {
            DbCommand command = DatabaseConnector.NewCommand(query);
            command.Connection = connection;
            if (parameters != null)
            {
                command.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
            }
            return command;
        }

        public DbDataAdapter NewDataAdapter(DbCommand command) => DatabaseConnector.NewDataAdapter(command);

        /// <summary>
        /// Finds the row whose name column equals Instance.LicenceDb, using an ordinal,
        /// case-sensitive Equals. The date part comes from asking the server to cast the Created
        /// value's text to a date. The time part comes from SecsToTime applied to the dbid column.
        /// Both parts are joined as text and parsed with the current culture. Example: dbid 125
        /// gives "02:05:00", which is appended to the short date string.
        /// </summary>
        public DateTime LicenceDatabaseCreationDate(string storedprocedure, string licentiedatabase)
        {
            DbCommand query = DatabaseConnector.NewCommand(storedprocedure);
            Dictionary<string, object> x = RetrieveData(storedprocedure, "LicenceDatabaseCreationDate", true).FirstOrDefault(x => x.GetAs<string>("name").Equals(Instance.LicenceDb));
            DateTime licDate = RetrieveScalar<DateTime>("select cast('" + x.GetAs<object>("Created")?.ToString() + "' as date)", default, "LicenceDatabaseCreationDate");
            string tijd = SecsToTime(x.GetAs<int>("dbid"));
            TimeSpan xxx = TimeSpan.FromSeconds(x.GetAs<int>("dbid")*1000);
            return DateTime.Parse(licDate.ToShortDateString() + " " + tijd);
        }

        /// <summary>
        /// Treats the input as seconds, converts it to milliseconds and splits off whole minutes
        /// only above 60000 ms, then hours only above 60 minutes. Example: 125 becomes 125000 ms,
        /// which gives m 2 and a remainder of 5000, so the result is "02:05:00". 4000 becomes
        /// 4000000 ms, which gives m 66 and a remainder of 40000, then h 1 and m 6, so the result
        /// is "01:06:40". Inputs above 2147483 overflow the int multiplication.
        /// </summary>
        private string SecsToTime(int seconds)
        {
            string pt = string.Empty;
            int m = 0;
            int h = 0;
            int remain = 0;
            int sec = seconds * 1000;
            if (sec > 60000)
            {
                m = Math.DivRem(sec, 60000, out sec);
            }
            else
            {
                m = 0;
            }
            if (m > 60)
            {
                h = Math.DivRem(m, 60, out m);
            }
            // Without hours the layout is minutes:seconds:00; with hours it is
            // hours:minutes:seconds.
            if (h == 0)
            {
                pt = m.ToString().PadLeft(2, '0') + ":" + Math.DivRem(sec, 1000, out remain).ToString("00") + ":00";
            }
            else
            {
                pt = h.ToString().PadLeft(2, '0') + ":" + m.ToString().PadLeft(2, '0') + ":" + Math.DivRem(sec, 1000, out remain).ToString("00");
            }
            pt = pt.Replace(",", ".");
            return pt;
        }



        /// <summary>
        /// The connector supplies a query that fits its database kind. RetrieveObjects returns an
        /// empty list on error, so the result is null both when the query fails and when it returns
        /// no rows.
        /// </summary>
        public SqlVersionInfo GetVersionInfo()
        {
            List<SqlVersionInfo> versions = RetrieveObjects<SqlVersionInfo>(DatabaseConnector.GetVersionInfoQuery(), out _, false, "GetVersionInfo");
            return versions?.FirstOrDefault();
        }

        public bool IsAvailable()
        {
            return DatabaseConnector.IsAvailable(ConnectionString);
        }

        /// <summary>
        /// Text starting with "BULKINSERT " (any case) is handed to BulkInsert. In that case
        /// location and debugBreak are not passed on, and the Nnull rewrite below does not apply.
        /// </summary>
        public int ExecuteQuery(string query, [CallerMemberName] string location = "", bool debugBreak = true)
        {

            if (query.StartsWith("BULKINSERT ", StringComparison.OrdinalIgnoreCase))
            {
                return BulkInsert(query, out _);
            }
            // Only this overload rewrites "Nnull" to "null", case-insensitively, anywhere in the
            // text; for example values(N'a', Nnull) becomes values(N'a', null).
            if (query.Contains("Nnull", StringComparison.InvariantCultureIgnoreCase))
            {
                query = query.ReplaceCaseInsensitive("Nnull", "null");
            }
            return ExecuteQuery(DatabaseConnector.NewCommand(query), out _, location, debugBreak);
        }

        public int ExecuteQuery(string query, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            // Blank input never reaches the database: the method returns 0 and sets a fixed,
            // non-empty error text. Unlike the overload above, it does not apply the Nnull
            // rewrite.
            if (!query.IsBlank())
            {
                if (query.StartsWith("BULKINSERT ", StringComparison.OrdinalIgnoreCase))
                {
                    return BulkInsert(query, out errorDescription, debugBreak);
                }
                else
                {
                    return ExecuteQuery(DatabaseConnector.NewCommand(query), out errorDescription, location, debugBreak);
                }
            }
            else
            {
                errorDescription = "Geen sql opgegeven.";
                return 0;
            }
        }

        /// <summary>
        /// CreateConnection runs before the try block, so an unset ConnectionString throws to the
        /// caller. CommandTimeout 0 lets the command run with no time limit. On success the return
        /// value is the ADO.NET row count; on failure it is the negated absolute HResult, so
        /// callers test for a negative number.
        /// </summary>
        public int ExecuteQuery(DbCommand query, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            int result = 0;
            errorDescription = "";
            DbConnection conn = CreateConnection();
            query.Connection = conn;
            query.CommandTimeout = 0;
            try
            {
                // A script is split into batches only at GO lines delimited by CRLF on both sides.
                // A script using bare LF newlines is sent as one batch.
                if (query.CommandText.Contains("\r\nGO\r\n"))
                {
                    // The batches run in order on the same command object. result holds the row
                    // count of the last batch only, and CommandText is left holding that last
                    // batch, which is also what the log and error texts below record.
                    string[] parts = query.CommandText.Split(new string[] { "\r\nGO\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in parts)
                    {
                        query.CommandText = part;
                        result = query.ExecuteNonQuery();
                    }
                }
                else
                {
                    result = query.ExecuteNonQuery();
                }
                // IsLogging is turned off around the nested insert so that insert does not log
                // itself, then turned back on.
                if (IsLogging)
                {
                    IsLogging = false;
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, sqlquery) values(0, getdate(), {query.CommandText.Quote()})", "ExecuteQuery");
                    IsLogging = true;
                }
                // Watch queries are checked only after a successful statement.
                CheckBreakStatements();
                return result;
            }
            catch (Exception ex)
            {
                Logger.Warn("error occured in ExecuteQuery for " + location);
                Logger.Error(ex, "SqlException: " + ex.Message + " in " + query.CommandText);
                errorDescription = ex.Message;
                if (IsLogging)
                {
                    IsLogging = false;
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {query.CommandText.Quote()}, {errorDescription.Quote()})", "ExecuteQuery");
                    IsLogging = true;
                }
                Instance?.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + query.CommandText, Severity = "error" });
                // Example: HResult -5 and HResult 5 both give -5. ExecuteNonQuery can also return
                // -1 for statements that report no row count, so a negative value alone does not
                // distinguish that case from an error.
                return Math.Abs(ex.HResult) * -1;
            }
        }

        /// <summary>
        /// Each watch query is run with a 40-second timeout and rendered as ';'-separated CSV. When
        /// the text differs from the stored value, the debugger breaks and the new text is stored,
        /// so the next break happens only after a further change.
        /// </summary>
        private void CheckBreakStatements()
        {
            if (IsBreaking)
            {
                IsBreaking = false;
                // The loop iterates over a snapshot because it overwrites dictionary values inside
                // the loop.
                foreach(KeyValuePair<string, string> b in BreakStatements.ToList())
                {
                    string x = RetrieveDataTable(b.Key, 40, "CheckBreakStatements").ToCsv(";");
                    if (x != b.Value)
                    {
                        Debugger.Break();
                        BreakStatements[b.Key] = x;
                    }
                }
                IsBreaking = true;
            }    
        }

        /// <summary>
        /// Expects text such as "BULKINSERT into tbl (c1, c2) select a, b from src". The text must
        /// contain " from ", " select ", " into " and a parenthesized column list, otherwise the
        /// Substring calls throw before any error handling. Returns the counted number of source
        /// rows, or -1 on failure with error set.
        /// </summary>
        public int BulkInsert(string query, out string error, bool debugBreak = true)
        {
            int returnValue;
            int startFrom = 0;
            int batch = 1000000;
            List<string> columnMapping = new List<string>();

            // The whole statement is lower-cased and its line breaks become spaces, so the
            // extracted table and column names are lower case as well.
            string fullQuery = query.ToLower().Replace("\r", " ").Replace("\n", " ");
            // Everything from the first " from " onward is reused below to count the source rows.
            string fromClause = fullQuery.Substring(fullQuery.IndexOf(" from "));
            string selectClause = fullQuery.Substring(fullQuery.IndexOf(" select ")).TrimEnd('\n', '\r', '\t', ';');
            // OFFSET ... FETCH paging needs an ORDER BY, so when there is none the text Between
            // finds between "select" and the first comma is used as the sort key, with "distinct"
            // removed.
            if (!selectClause.Contains("order by", StringComparison.OrdinalIgnoreCase))
            {
                selectClause = selectClause + " ORDER BY " + selectClause.Between("select", ",").ToLower().Replace("distinct", "");
            }
            // The row count is taken once, before copying; it determines how many pages are
            // fetched. A count of 0 skips the copy and returns 0.
            returnValue = RetrieveScalar<int>("SELECT isnull(COUNT(*),0) AS numrows " + fromClause, out error);
            if (!string.IsNullOrEmpty(error))
            {
                return -1;
            }
            else
            {
                if (returnValue > 0)
                {
                    // Two forced connections are used: one pages through the source, the other
                    // receives the bulk copy.
                    DbConnection conSelect = CreateConnection(null, true);
                    DbConnection conInsert = CreateConnection(null, true);
                    // The destination column names are the text between the first '(' and ')',
                    // with brackets removed. The table name is the text between " into " (6
                    // characters) and that '('. Example: "bulkinsert into dbo.t ([a],[b]) select
                    // ..." gives table "dbo.t" and columns "a" and "b".
                    string[] columnList = fullQuery.Between("(", ")").Replace("[", "").Replace("]", "").Split(',');
                    string tableInsert = fullQuery.Substring(fullQuery.IndexOf(" into ") + 6, fullQuery.IndexOf("(") - fullQuery.IndexOf(" into ") - 6).Trim();

                    //remove dependencies need to be restored after retrieving the data
                    DropDependencies(tableInsert);

                    // startFrom advances in steps of one million rows. Example: 2,500,000 counted
                    // rows are fetched at offsets 0, 1,000,000 and 2,000,000, so three selects are
                    // run.
                    while (startFrom < returnValue)
                    {
                        string selectCommand = string.Format("{0} OFFSET {1} ROWS FETCH NEXT {2} ROWS ONLY;", selectClause, startFrom, batch);
                        startFrom += batch;

                        using (DbDataAdapter selectAdapter = NewDataAdapter(NewCommand(selectCommand, conSelect)))
                        {
                            DataTable dataSelect = new DataTable();
                            selectAdapter.Fill(dataSelect);
                            if (dataSelect.Rows.Count > 0)
                            {
                                // Set up the column mappings by name.
                                int counter = 0;
                                columnMapping = new List<string>();
                                foreach (DataColumn colSelect in dataSelect.Columns)
                                {
                                    // The mapping is purely positional: the i-th source column
                                    // goes to the i-th destination name. The source must not
                                    // return more columns than the list names, otherwise the index
                                    // throws. The text is used only in the error message.
                                    columnMapping.Add(counter.ToString() + ": " + colSelect.ColumnName.Trim() + "->" + columnList[counter].Trim() + Environment.NewLine + " ");
                                    counter++;
                                }
                                try
                                {
                                    // Only as many destination names as the page has columns are
                                    // passed to the connector's bulk copy.
                                    DatabaseConnector.BulkCopy(conInsert, tableInsert, columnList.Take(counter).Select(c => c.Trim()).ToList(), dataSelect);
                                }
                                catch (Exception e)
                                {
                                    error = e.Message + "met " + string.Join(", ", columnMapping);
                                    if (DebugBreak & debugBreak)
                                    {
                                        Debugger.Break();
                                    }
                                    // On a bulk-copy failure the dependencies are restored before
                                    // returning -1, so the target keeps its key and indexes.
                                    Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = error, Severity = "error" });
                                    RestoreDependencies(tableInsert);
                                    return -1;
                                }
                            }
                            // Clearing the rows releases the page before the next one is fetched.
                            dataSelect.Clear();
                        }
                    }
                    conInsert.Close();
                    conSelect.Close();

                    // The key and indexes are rebuilt once, after all pages have been copied.
                    RestoreDependencies(tableInsert);

                }
                return returnValue;
            }
        }

        /// <summary>
        /// Works only for tables listed in Instance.TableDefinitions, matched with ordinal string
        /// equality; any other name returns without doing anything. The primary key constraint is
        /// dropped first, then every named non-key index from the table's catalog. Each statement's
        /// error only overwrites the local error variable, so failures are not reported to the
        /// caller.
        /// </summary>
        public void DropDependencies(string tableName)
        {
            TableDefinition? tableToBeAffected = Instance.TableDefinitions.FirstOrDefault(t => t.Table == tableName);
            string error = string.Empty;

            if (tableToBeAffected == null)
            {
                return;
            }
            // First drop the Primary Key
            string keyName = RetrieveScalar<string>("SELECT name FROM sys.key_constraints WHERE type = 'PK' AND OBJECT_NAME(parent_object_id) = N'" + SqlEncode(tableName) + "'", default(string));
            // The constraint name comes from sys.key_constraints, looked up with the quote-escaped
            // table name.
            ExecuteQuery($"ALTER TABLE {tableToBeAffected.Table} DROP CONSTRAINT {keyName} ;", out error);
            // Then drop any index
            DataTable indexTable = RetrieveDataTable("select s.name as schema_name, i.name, i.is_primary_key * 1 as primarykey, i.is_unique * 1 as [unique] from " + tableToBeAffected.Catalog + ".sys.tables t " +
                            " inner join " + tableToBeAffected.Catalog + ".sys.schemas s on t.schema_id = s.schema_id" +
                            " inner join " + tableToBeAffected.Catalog + ".sys.indexes i on i.object_id = t.object_id " +
                            " where  i.is_primary_key = 0 and i.name is not null and t.name = " + tableName.Quote() + " order by i.name");
            foreach (DataRow row in indexTable.Rows)
            {
                string naam = row.GetAs<string>("name");
                // The index is addressed through the DataDb prefix when the definition's DataBase
                // is "data", and through DesignDb otherwise.
                ExecuteQuery($"DROP INDEX {naam} ON " + (tableToBeAffected.DataBase == "data" ? Instance.DataDb : Instance.DesignDb) + tableName, out error);
            }
        }

        /// <summary>
        /// Counterpart of DropDependencies for the same TableDefinitions entry. The key is re-added
        /// as an unnamed PRIMARY KEY on KeyField. The indexes are rebuilt from the design metadata
        /// through GetCreateIndexStatements, not from whatever was dropped, so they come back named
        /// "myi" plus their indexid. Statement errors are only kept in the local err.
        /// </summary>
        public void RestoreDependencies(string tableName)
        {
            // get the definitions for the the table
            TableDefinition? tab = Instance.TableDefinitions.FirstOrDefault(t => t.Table == tableName);
            string err = string.Empty;
            if (tab == null)
            {
                return;
            }

            // Restore the primary key
            ExecuteQuery($"ALTER TABLE {tab.Table} ADD PRIMARY KEY (" + tab.KeyField + ");", out err);

            // Create any indexes again
            foreach (string st in GetCreateIndexStatements(tab.TableId))
            {
                ExecuteQuery(st, out err);
            }
        }

        /// <summary>
        /// Only the downward query is executed. It starts from three fixed view ids in DesignDb
        /// a8view and recursively adds data views whose naam appears in the sqlserver text of a
        /// view already found. Each step requires a lower serie, which bounds the recursion.
        /// AscOrDesc is appended as raw SQL after ORDER BY serie, so it must be ASC, DESC or empty.
        /// </summary>
        public DataTable GetViewDependancies(string tableName, string AscOrDesc)
        {
            string dependancyUp = "WITH TreeCTE (viewid, serie, naam, sqlserver) AS (SELECT viewid, serie, naam, sqlserver FROM " + Instance.DesignDb + "a8view where charindex('adprognose', sqlserver ) > 0 " +
" UNION ALL SELECT cte.viewid, cte.serie, cte.naam, cte.sqlserver FROM " + Instance.DesignDb + "a8view AS CTE JOIN TreeCTE AS Tre ON charindex(Tre.naam, CTE.sqlserver) > 0 and cte.serie > tre.serie)" +
" SELECT viewid, serie, naam, sqlserver FROM TreeCTE)";

            string dependancyDown = "WITH TreeCTE (viewid, serie, naam, sqlserver) AS (SELECT viewid, serie, naam, sqlserver FROM " + Instance.DesignDb + "a8view where viewid in (781, 2012, 784) UNION ALL" +
" SELECT cte.viewid, cte.serie, cte.naam, cte.sqlserver FROM " + Instance.DesignDb + "a8view AS CTE JOIN TreeCTE AS Tre ON charindex(CTE.naam, TRE.sqlserver) > 0 and cte.serie < tre.serie and [database]='data')" +
" SELECT viewid, serie, naam, sqlserver FROM TreeCTE ORDER BY serie " + AscOrDesc;

            return RetrieveDataTable(dependancyDown, 40, "GetViewDependancies");
        }

        /// <summary>
        /// tabelId 0 reads the indexes of every table. targetdb is prepended directly to the table
        /// name, so it must include its own separator. A failed read returns an empty list.
        /// </summary>
        public List<string> GetCreateIndexStatements(int tabelId = 0, string targetdb = "")
        {
            // Get any indexes
            List<string> create = new List<string>();
            string additionalClause = string.Empty;

            if (tabelId != 0)
            {
                additionalClause = string.Format(" where vi.tabelid={0}", tabelId);
            }
            DataTable indexes = RetrieveDataTable("select vi.indexid, indexnummer, uniek, geclusterd, velden, t.tabel from " + Instance.DesignDb + "a8index vi inner join " + Instance.DesignDb + "a8tabel t on vi.tabelid=t.tabelid " +
                            $" {additionalClause} order by vi.indexnummer", out _);
            if (indexes != null)
            {
                foreach (DataRow indexrow in indexes.Rows)
                {
                    // Example: uniek 1, geclusterd 0, indexid 7, tabel "klant", velden "naam" and
                    // an empty targetdb give "CREATE UNIQUE   INDEX myi7 ON klant (naam)"; the
                    // extra spaces are harmless. The (int) casts unbox, so those columns must come
                    // back as int or the cast throws.
                    string tCreate = string.Format("CREATE {0} {1} INDEX myi{2} ON {3}{4} ({5})", (int)indexrow["uniek"] == 1 ? "UNIQUE " : "",
                                        (int)indexrow["geclusterd"] == 1 ? "CLUSTERED " : "", (int)indexrow["indexid"], targetdb, indexrow.GetAs<string>("tabel"), indexrow["velden"]);

                    // Statements that come out identical are added only once.
                    if (!create.Contains(tCreate))
                    {
                        create.Add(tCreate);
                    }
                }
            }
            return create;
        }

        /// <summary>
        /// Wraps query in a T-SQL cursor that fetches each row's single column into an
        /// NVARCHAR(MAX) variable and runs it with EXECUTE, in row order, all within one batch sent
        /// through ExecuteQuery. query must therefore return exactly one text column. Returns "" on
        /// success, or the error text.
        /// </summary>
        public string ExecuteScripts(string query, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("declare @script NVARCHAR(MAX)");
            queryBuilder.AppendLine("DECLARE cursorname CURSOR FOR " + query);
            queryBuilder.AppendLine("OPEN cursorname");
            queryBuilder.AppendLine("FETCH NEXT FROM cursorname INTO @script");
            queryBuilder.AppendLine("WHILE @@FETCH_STATUS = 0 BEGIN");
            queryBuilder.AppendLine("   EXECUTE ( @script)");
            queryBuilder.AppendLine("   FETCH NEXT FROM cursorname  INTO  @script");
            queryBuilder.AppendLine("END");
            queryBuilder.AppendLine("CLOSE cursorname");
            queryBuilder.AppendLine("DEALLOCATE cursorname");
            ExecuteQuery(queryBuilder.ToString(), out string error, location, debugBreak);
            return error;
        }

        /// <summary>
        /// Returns "" when the server accepts the statement, otherwise the exception message. When
        /// catalog is given and differs from the default connection's database, ignoring case, a
        /// forced connection is switched to it. Only that connection is disposed in the finally
        /// block.
        /// </summary>
        public string PrepareCommand(string query, string catalog = "", int timeOut = 40)
        {
            // SchemaOnly has the server compile the query and describe its result without running it.
            DbConnection own = null;
            try
            {
                DbCommand command = DatabaseConnector.NewCommand(query);
                command.CommandTimeout = timeOut;
                command.Connection = CreateConnection();
                if (!string.IsNullOrWhiteSpace(catalog) && !catalog.Equals(command.Connection.Database, StringComparison.OrdinalIgnoreCase))
                {
                    own = CreateConnection(null, true);
                    own.ChangeDatabase(catalog);
                    command.Connection = own;
                }
                using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                own?.Dispose();
            }
        }

        public int ExecuteQuery(string query, Action<int> action, Action<SqlError> excep, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true) => ExecuteQuery(DatabaseConnector.NewCommand(query), action, excep, out errorDescription, location, debugBreak);
        /// <summary>
        /// On a SqlConnection, the server's informational messages are routed while the statement
        /// runs. Messages with severity above 10 go to excep. Lower-severity messages whose first
        /// space-separated word is an integer pass that number to action; for example "42 rows
        /// done" calls action(42), while "done" is ignored. Other connection types get no handler.
        /// Errors return 0, so 0 also stands for failure.
        /// </summary>
        public int ExecuteQuery(DbCommand query, Action<int> action, Action<SqlError> excep, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            errorDescription = "";
            DbConnection conn = CreateConnection();

            if (conn is SqlConnection connection)
            {
                connection.InfoMessage += (object sender, SqlInfoMessageEventArgs e) =>
                {
                    foreach (SqlError error in e.Errors)
                    {
                        if (error.Class > 10)
                        {
                            excep(error);
                        }
                        else
                        {
                            string first = error.Message;
                            string[] strs = first.Split(' ');
                            if (strs.Any())
                            {
                                if (int.TryParse(strs[0], out int p))
                                {
                                    action(p);
                                }
                            }
                        }
                    }
                };
            }
            // No CommandTimeout is set here, so the command keeps whatever timeout it already has.
            query.Connection = conn;
            try
            {
                return query.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.Error("error occured in executeQuery with actions for " + location);
                Logger.Error(ex, "error ExecuteQuery with Actions");
                errorDescription = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {query.CommandText.Quote()}, {errorDescription.Quote()})", "ExecuteQuery");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + query.CommandText + " ExecuteQuery with Actions", Severity = "error" });
                return 0;
            }
        }

        /// <summary>
        /// Discards the error text and forwards to the overload below.
        /// </summary>
        public int ExecuteQuery(string sqlQuery, List<SqlParameter> parameters, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return ExecuteQuery(sqlQuery, parameters, out _, location, debugBreak);
        }

        /// <summary>
        /// Unlike ExecuteQuery(DbCommand), this overload neither splits on GO nor checks watch
        /// queries, and it returns 0 on error. parameters is passed to the connector without the
        /// null check that NewCommand does.
        /// </summary>
        public int ExecuteQuery(string sqlQuery, List<SqlParameter> parameters, out string errors, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            try
            {
                DbCommand query = DatabaseConnector.NewCommand(sqlQuery);
                DbConnection conn = CreateConnection();
                query.Connection = conn;
                query.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
                int result = query.ExecuteNonQuery();
                errors = "";
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("error occured in ExecuteQuery for " + location);
                Logger.Error(ex);
                errors = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {sqlQuery.Quote()}, {errors.Quote()})", "ExecuteQuery");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + sqlQuery, Severity = "error" });
                return 0;
            }
        }


        public bool ExecuteQueriesSafely(List<string> queries, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return ExecuteQueriesSafely(queries, out _, location, debugBreak);
        }
        /// <summary>
        /// Null and empty strings are dropped before each remaining entry is wrapped in a connector
        /// command.
        /// </summary>
        public bool ExecuteQueriesSafely(List<string> queries, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true) => ExecuteQueriesSafely(queries.Where(x => !string.IsNullOrEmpty(x)).Select(DatabaseConnector.NewCommand).ToList(), out errorDescription, location, debugBreak);
        public bool ExecuteQueriesSafely(List<DbCommand> queries, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return ExecuteQueriesSafely(queries, out _, location, debugBreak);
        }

        /// <summary>
        /// Runs every command on one forced connection inside one transaction. All commands commit
        /// together; the first exception rolls all of them back and returns false with its message.
        /// The caller's command objects have their Connection and Transaction overwritten. An empty
        /// list returns true without opening a connection.
        /// </summary>
        public bool ExecuteQueriesSafely(List<DbCommand> queries, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            errorDescription = "";
            if (queries.Count == 0)
            {
                return true;
            }
            DbConnection conn = CreateConnection(null, true);
            using (DbTransaction transaction = conn.BeginTransaction())
            {
                string currentQuery = "";
                try
                {
                    foreach (DbCommand query in queries)
                    {
                        try
                        {
                            query.Connection = conn;
                            query.Transaction = transaction;
                            _ = query.ExecuteNonQuery();
                        }
                        catch (SqlException)
                        {
                            // The failing text is kept only for SqlException; the error
                            // description below uses just the exception message.
                            currentQuery = query.CommandText;
                            throw;
                        }
                    }
                    // Commit is reached only when every command has run without an exception.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    errorDescription = ex.Message;
                    conn.Close();
                    if (DebugBreak & debugBreak)
                    {
                        Debugger.Break();
                    }
                    if (IsLogging)
                    {
                        ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {string.Join("\r\n", queries.Select(x => x.CommandText).Quote())}, {errorDescription.Quote()})", "ExecuteQueriesSafely");
                    }
                    Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: executeQueries Safely " + ex.Message, Severity = "error" });
                    return false;
                }
            }
            // The connection is closed on both the success path and the rollback path.
            conn.Close();
            return true;
        }
        public bool ExecuteQueries(List<string> queries, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return ExecuteQueries(queries, out _, location, debugBreak);
        }
        /// <summary>
        /// Null and empty strings are dropped before each remaining entry is wrapped in a connector
        /// command.
        /// </summary>
        public bool ExecuteQueries(List<string> queries, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true) => ExecuteQueries(queries.Where(x => !string.IsNullOrEmpty(x)).Select(DatabaseConnector.NewCommand).ToList(), out errorDescription, location, debugBreak);
        public bool ExecuteQueries(List<DbCommand> queries, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return ExecuteQueries(queries, out _, location, debugBreak);
        }
        /// <summary>
        /// Runs the commands in order on one connection without a transaction. The first failure
        /// stops the loop and returns false, and earlier commands stay applied. An empty list
        /// returns true without creating a connection.
        /// </summary>
        public bool ExecuteQueries(List<DbCommand> queries, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            errorDescription = "";
            if (queries.Count == 0)
            {
                return true;
            }
            DbConnection conn = CreateConnection();
            string currentQuery = "";
            try
            {
                foreach (DbCommand query in queries)
                {
                    try
                    {
                        query.Connection = conn;
                        _ = query.ExecuteNonQuery();
                    }
                    catch (SqlException)
                    {
                        currentQuery = query.CommandText;
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // currentQuery is filled only for SqlException, so other exceptions produce text
                // such as " => message" with nothing before the arrow.
                errorDescription = currentQuery + " => " + ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {string.Join("\r\n", queries.Select(x => x.CommandText).Quote())}, {errorDescription.Quote()})", "ExecuteQueries");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + currentQuery, Severity = "error" });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Procedure parameters come from the SqlParameter list through the connector. Results and
        /// errors follow ExecuteQuery(DbCommand): a row count, or a negative HResult on failure.
        /// debugBreak defaults to false here.
        /// </summary>
        public int ExecuteStoredProcedure(string procedureName, List<SqlParameter> parameters, out string errors, [CallerMemberName] string location = "", bool debugBreak = false)
        {
            DbCommand query = DatabaseConnector.NewCommand(procedureName);
            query.Connection = CreateConnection();
            query.CommandType = CommandType.StoredProcedure;
            query.CommandTimeout = 60;
            if (parameters != null)
            {
                query.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
            }
            return ExecuteQuery(query, out errors, location, debugBreak);
        }

        public DataTable RetrieveDataTable(string query, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveDataTable(DatabaseConnector.NewCommand(query), out _, timeOut, location, debugBreak);
        }
        /// <summary>
        /// Returns the first row, or null when the query fails or returns nothing; error tells
        /// those two cases apart.
        /// </summary>
        public DataRow RetrieveDataRow(string query, out string error, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            
            DataTable t = RetrieveDataTable(DatabaseConnector.NewCommand(query), out error, timeOut, location, debugBreak);
            if (t?.Rows.Count > 0)
            {
                return t.Rows[0];
            }
            else
            {
                return null;
            }
        }
        public DataTable RetrieveDataTable(string query, out string errorDescription, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveDataTable(DatabaseConnector.NewCommand(query), out errorDescription, timeOut, location, debugBreak);
        }

        public DataSet RetrieveDataSet(string query, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveDataSet(DatabaseConnector.NewCommand(query), out _, location, debugBreak);
        }
        public DataSet RetrieveDataSet(string query, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveDataSet(DatabaseConnector.NewCommand(query), out errorDescription, location, debugBreak);
        }
        /// <summary>
        /// Each result set of the command becomes one table in the DataSet. On error the method
        /// returns null. No timeout is set, and watch queries are not checked.
        /// </summary>
        public DataSet RetrieveDataSet(DbCommand command, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            try
            {
                errorDescription = "";
                DataSet result;
                DbConnection conn = CreateConnection();
                command.Connection = conn;
                result = new DataSet();
                DbDataAdapter adapter = DatabaseConnector.NewDataAdapter(command);
                adapter.Fill(result);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("error occured in RetrieveDateSet for " + location);
                Logger.Error(ex);
                errorDescription = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {command.CommandText.Quote()}, {errorDescription.Quote()})", "RetrieveDataSet");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + command.CommandText, Severity = "error" });
                return null;
            }
        }

        public async Task<DataTable> RetrieveDataTableAsync(string query, CancellationToken cancellationToken, [CallerMemberName] string location = "")
        {
            return await RetrieveDataTableAsync(DatabaseConnector.NewCommand(query), cancellationToken, location);
        }

        /// <summary>
        /// Binds a new connection first, because the DbCommand overload expects one that is already
        /// set.
        /// </summary>
        public async Task<DataTable> GetDataTableAsync(string command, CancellationToken cancellationToken, String tableName = null)
        {
            DbCommand dbCommand = DatabaseConnector.NewCommand(command);
            dbCommand.Connection = CreateConnection();
            return await GetDataTableAsync(dbCommand, cancellationToken, tableName);
        }

        /// <summary>
        /// Uses the connection already on the command and checks the token only once, before the
        /// reader opens. A cancelled token makes the await throw a cancellation exception. A reader
        /// exception is stored in the completion source, the reader is closed in finally, and the
        /// exception is then rethrown by the final await. The table is named tableName, or the
        /// command text when tableName is null.
        /// </summary>
        public async Task<DataTable> GetDataTableAsync(DbCommand command, CancellationToken cancellationToken, String tableName = null)
        {
            TaskCompletionSource<DataTable> taskCompletionSource = new TaskCompletionSource<DataTable>();

            DataTable resultTable = new DataTable(tableName ?? command.CommandText);

            DbDataReader dataReader = null;

            if (cancellationToken.IsCancellationRequested)
            {
                taskCompletionSource.SetCanceled();
                await taskCompletionSource.Task;
            }

            try
            {
                dataReader = await command.ExecuteReaderAsync();

                resultTable.Load(dataReader);

                taskCompletionSource.SetResult(resultTable);
            }
            catch (Exception exception)
            {
                taskCompletionSource.SetException(exception);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// The body contains no await, so the whole read runs on the calling thread before the
        /// returned task completes. Cancellation is checked after the reader opens, after each
        /// column and after each row, and returns null rather than throwing. Errors show an alert
        /// through Utility and return null without an ErrorLog entry.
        /// </summary>
        public async Task<DataTable> RetrieveDataTableAsync(DbCommand command, CancellationToken cancellationToken, [CallerMemberName] string location = "")
        {
            DbConnection conn = CreateConnection();
            command.Connection = conn;

            DataTable tableResult = new DataTable();
            try
            {
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                    //Fill the columns

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // The columns take their names and CLR types from the reader, so GetValues
                        // can fill each row array in column order.
                        tableResult.Columns.Add(reader.GetName(i), reader.GetFieldType(i));

                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }
                    }

                    //Fill with data.

                    while (reader.Read())
                    {
                        object[] values = new object[tableResult.Columns.Count];

                        reader.GetValues(values);
                        tableResult.Rows.Add(values);

                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }
                    }
                    reader.Close();
                }
                return tableResult;
            }
            catch (Exception ex)
            {
                Logger.Error("error occured in RetrieveDataTableAsync for " + location);
                Logger.Error(ex);
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {command.CommandText.Quote()}, {ex.Message.Quote()})", "RetrieveDataTableAsync");
                }
                Utility.AlertShow("error: " + ex.Message, "", "", "error");
                return null;
            }

        }
        /// <summary>
        /// Fills a DataSet and returns its first table. A command that produces no result set
        /// leaves the DataSet empty, so Tables[0] throws; that is caught and treated as an error,
        /// returning null. On success the watch queries are checked.
        /// </summary>
        public DataTable RetrieveDataTable(DbCommand command, out string errorDescription, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            try
            {
                errorDescription = "";
                DataSet result;
                DbConnection conn = CreateConnection();
                command.Connection = conn;
                command.CommandTimeout = timeOut;
                result = new DataSet();
                DbDataAdapter adapter = DatabaseConnector.NewDataAdapter(command);
                adapter.Fill(result);
                CheckBreakStatements();
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                Logger.Trace(command.CommandText);
                Logger.Error("error " + ex.Message + " occured in RetrieveDataTable for " + location);
                Logger.Error(ex);
                errorDescription = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {command.CommandText.Quote()}, {errorDescription.Quote()})", "RetrieveDataTable");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + command.CommandText, Severity = "error" });
                return null;
            }
        }

        /// <summary>
        /// Each row becomes a dictionary keyed by lower-cased column name. Database nulls stay as
        /// DBNull.Value. An empty result gives an empty list, and an error gives null.
        /// </summary>
        public List<Dictionary<string, object>> RetrieveData(string query, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveData(DatabaseConnector.NewCommand(query), out _, location, debugBreak);
        }
        public List<Dictionary<string, object>> RetrieveData(string query, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveData(DatabaseConnector.NewCommand(query), out errorDescription, location, debugBreak);
        }

        public List<Dictionary<string, object>> RetrieveData(string query, List<SqlParameter> parameters, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DbCommand command = DatabaseConnector.NewCommand(query);
            command.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
            return RetrieveData(command, out _, location, debugBreak);
        }
        public List<Dictionary<string, object>> RetrieveData(string query, List<SqlParameter> parameters, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DbCommand command = DatabaseConnector.NewCommand(query);
            command.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
            return RetrieveData(command, out errorDescription, location, debugBreak);
        }
        /// <summary>
        /// Each row's dictionary compares keys ignoring case with the current culture, so "Naam"
        /// and "naam" are treated as the same key.
        /// </summary>
        public List<Dictionary<string, object>> RetrieveData(DbCommand command, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DbConnection conn = CreateConnection();
            command.Connection = conn;
            errorDescription = "";
            List<Dictionary<string, object>> returnValue = new List<Dictionary<string, object>>();
            try
            {
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> result = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // A repeated column name keeps its first value; for example "select
                            // Id, Naam, id" yields only id and naam, with id taken from the first
                            // column.
                            if (!result.ContainsKey(reader.GetName(i).ToLower()))
                            {
                                result.Add(reader.GetName(i).ToLower(), reader.GetValue(i));
                            }
                        }
                        returnValue.Add(result);
                    }
                    reader.Close();
                }
                CheckBreakStatements();
            }
            catch (Exception ex)
            {
                Logger.Trace(command.CommandText);
                Logger.Error(ex, "error occured in retrieveData for " + location);
                errorDescription = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                } 
                // Errors whose message contains "timeout" are not written to udquerylog, although
                // they are still logged, put in ErrorLog and returned as null.
                if (IsLogging && !ex.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {command.CommandText.Quote()}, {errorDescription.Quote()})", "RetrieveData");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + command.CommandText, Severity = "error" });
                return null;
            }
            return returnValue;
        }

        /// <summary>
        /// Starts one task per non-empty query, each calling RetrieveDataTable, and waits for all
        /// of them. RetrieveDataTable turns its own failures into null, so those tasks complete
        /// normally. Exceptions that escape it, for example from an unset ConnectionString, surface
        /// as one Exception combining all messages. Empty and null results are skipped, and the
        /// rest are merged.
        /// </summary>
        public DataTable ExecuteQueryUnion(List<string> queries, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            List<Task<DataTable>> tasks = new List<Task<DataTable>>();

            foreach (string myquery in queries.Where(x => !string.IsNullOrEmpty(x)))
            {
                Task<DataTable> task = new Task<DataTable>(() => RetrieveDataTable(myquery, out _, timeOut, location, debugBreak));
                tasks.Add(task);
                task.Start();
            }
            try
            {
                Task[] taskArray = tasks.ToArray();
                Task.WaitAll(taskArray);
            }
            catch (AggregateException ae)
            {
                string errors = ae.Message;
                errors += Environment.NewLine;
                if (ae.InnerExceptions != null)
                {
                    foreach (Exception ex in ae.InnerExceptions)
                    {
                        errors += ex.Message;
                        errors += Environment.NewLine;
                    }
                }
                throw new Exception(errors);
            }
            DataTable result = new DataTable();
            foreach (Task<DataTable> task in tasks)
            {
                if (task.Result?.Rows.Count > 0)
                {
                    // Merge with MissingSchemaAction.Add builds the union of columns by name.
                    // Example: (id, naam) merged with (id, bedrag) gives id, naam and bedrag, with
                    // DBNull where a source lacked a column.
                    result.Merge(task.Result, true, MissingSchemaAction.Add);
                }
            }
            return result;
        }
        public T RetrieveScalar<T>(string query, List<SqlParameter> parameters, T ifEmpty = default, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveScalar(query, parameters, out _, ifEmpty, location, debugBreak);
        }
        /// <summary>
        /// Returns ifEmpty when the query fails, returns no rows or its first value is DBNull.
        /// Strings go through ToString and ChangeType. Any other T is a direct unboxing cast, so
        /// the column's CLR type must match T exactly: COUNT(*) returns int, so
        /// RetrieveScalar&lt;int&gt; works, but RetrieveScalar&lt;long&gt; on it throws
        /// InvalidCastException, which is not caught here.
        /// </summary>
        public T RetrieveScalar<T>(string query, List<SqlParameter> parameters, out string error, T ifEmpty = default, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            List<Dictionary<string, object>> result = RetrieveData(query, parameters, out error, location, debugBreak);
            if (result == null || result.Count == 0 || result.FirstOrDefault()?.FirstOrDefault().Value is DBNull)
            {
                return ifEmpty;
            }
            else if (typeof(T).ToString() == "System.String")
            {
                string newValue = result.First()?.FirstOrDefault().Value.ToString();
                return (T)Convert.ChangeType(newValue, typeof(T));
            }
            else
            {
                T newValue = (T)result.FirstOrDefault()?.FirstOrDefault().Value;
                return newValue != null ? newValue : ifEmpty;
            }
        }

        /// <summary>
        /// Opens its own connection from the connector instead of going through CreateConnection.
        /// GetFieldValue&lt;T&gt; converts the first column of the first row and throws on DBNull
        /// for non-nullable T. Any exception is swallowed and ifEmpty is returned. The debugger
        /// breaks only on the per-call debugBreak; the DebugBreak property is not consulted.
        /// </summary>
        public async Task<T> RetrieveScalarAsync<T>(string query, List<SqlParameter> parameters, T ifEmpty = default, bool debugBreak = true)
        {
            T result = ifEmpty;
            DbDataReader dataReader = null;

            try
            {
                DbConnection conn = DatabaseConnector.NewConnection(ConnectionString);
                using (DbCommand command = DatabaseConnector.NewCommand(query))
                {
                    command.Connection = conn;
                    // Clearing the parameters first means only the supplied list is sent with the
                    // command.
                    command.Parameters.Clear();
                    command.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
                    dataReader = await command.ExecuteReaderAsync();
                    if (dataReader.Read())
                    {
                        result = dataReader.GetFieldValue<T>(0);
                    }
                    return result;
                }
            }
            catch (Exception)
            {
                if (debugBreak)
                {
                    Debugger.Break();
                }
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return ifEmpty;
        }
        public T RetrieveScalar<T>(string query, T ifEmpty = default, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            return RetrieveScalar(query, out _, ifEmpty, location, debugBreak);
        }
        /// <summary>
        /// Same conversion rules as the parameterized overload above, using the unparameterized
        /// RetrieveData.
        /// </summary>
        public T RetrieveScalar<T>(string query, out string errorDescription, T ifEmpty = default, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            List<Dictionary<string, object>> result = RetrieveData(query, out errorDescription, location, debugBreak);
            if (result == null || result.Count == 0 || result.FirstOrDefault()?.FirstOrDefault().Value is DBNull)
            {
                return ifEmpty;
            }
            else if (typeof(T).ToString() == "System.String")
            {
                string newValue = result.First()?.FirstOrDefault().Value.ToString();
                return (T)Convert.ChangeType(newValue, typeof(T));
            }
            else
            {
                T newValue = (T)result.FirstOrDefault()?.FirstOrDefault().Value;
                return newValue != null ? newValue : ifEmpty;
            }
        }
        /// <summary>
        /// A failing query makes RetrieveDataTable return null, and AsEnumerable then throws
        /// ArgumentNullException, so this is usable only for queries that run.
        /// </summary>
        public bool HasRecords(string query) => RetrieveDataTable(query, out _).AsEnumerable().Any();

        public DataTable RetrieveDataTable(string sqlQuery, List<SqlParameter> parameters, out string errors, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DbCommand query = DatabaseConnector.NewCommand(sqlQuery);
            return RetrieveDataTable(query, parameters, out errors, timeOut, location, debugBreak);
        }

        /// <summary>
        /// Returns an empty table when there are no rows and null on error. Watch queries are not
        /// checked here.
        /// </summary>
        public DataTable RetrieveDataTable(DbCommand sqlCommand, List<SqlParameter> parameters, out string errors, int timeOut = 40, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DataTable dataResult = new DataTable();
            DbConnection conn = CreateConnection();
            try
            {
                sqlCommand.Connection = conn;
                sqlCommand.CommandTimeout = timeOut;
                sqlCommand.Parameters.AddRange(DatabaseConnector.NewParameters(parameters));
                DbDataAdapter sqlDataAdapter = DatabaseConnector.NewDataAdapter(sqlCommand);
                sqlDataAdapter.Fill(dataResult);
                sqlDataAdapter.Dispose();
            }
            catch (Exception ex)
            {
                errors = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {sqlCommand.CommandText.Quote()}, {errors.Quote()})", "RetrieveDataTable");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + sqlCommand.CommandText, Severity = "error" });
                return null;
            }
            errors = "";
            return dataResult;
        }

        public List<T> RetrieveObjects<T>(string query, bool getSub = false, [CallerMemberName] string location = "", bool debugBreak = true) where T : new()
        {
            return RetrieveObjects<T>(query, out _, getSub, location, debugBreak);
        }

        public List<T> RetrieveObjects<T>(string query, List<SqlParameter> parameters, [CallerMemberName] string location = "", bool debugBreak = true) where T : new()
        {
            return RetrieveObjects<T>(query, parameters, out _, location, debugBreak);
        }

        /// <summary>
        /// Reads with a 30-second timeout. Returns null when the read or the mapping fails, unlike
        /// the DbCommand overload below, which returns an empty list on a failed read.
        /// </summary>
        public List<T> RetrieveObjects<T>(string query, List<SqlParameter> parameters, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
            where T : new()
        {
            DataTable t = RetrieveDataTable(query, parameters, out errorDescription, timeOut: 30, location: location, debugBreak: debugBreak);
            if (!string.IsNullOrEmpty(errorDescription))
            {
                return null;
            }
            List<T> result;
            try
            {
                result = TableToObjects<T>(t).ToList();
            }
            catch (Exception ex)
            {
                errorDescription = ex.Message;
                if (DebugBreak & debugBreak)
                {
                    Debugger.Break();
                }
                if (IsLogging)
                {
                    ExecuteQuery($"insert into udquerylog(gebruikerid, moment, formulier, positie, sqlquery, fout) values({userId}, getdate(), {owner.Quote()}, {location.Quote()}, {query.Quote()}, {errorDescription.Quote()})", "RetrieveObjects");
                }
                Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "SqlException: " + ex.Message + " in " + query, Severity = "error" });
                return null;
            }
            return result;
        }

        public List<T> RetrieveObjects<T>(string query, out string errorDescription, bool getSub = false, [CallerMemberName] string location = "", bool debugBreak = true) where T : new()
        {
            return RetrieveObjects<T>(DatabaseConnector.NewCommand(query), out errorDescription, getSub, location, debugBreak);
        }

        public List<T> RetrieveObjects<T>(DbCommand command, bool getSub = false, [CallerMemberName] string location = "", bool debugBreak = true) where T : new()
        {
            return RetrieveObjects<T>(command, out _, getSub, location, debugBreak);
        }

        public List<T> RetrieveObjects<T>(DbCommand command, out string errorDescription, bool getSub = false, [CallerMemberName] string location = "", bool debugBreak = true)
            where T : new()
        {
            // A failed read yields an empty list, so the failure is visible only through
            // errorDescription.
            DataTable dt = RetrieveDataTable(command, out errorDescription, timeOut: 30, location: location, debugBreak: debugBreak);

            if (dt != null)
            {
                List<T> result = TableToObjects<T>(dt).ToList();

                Dictionary<string, PropertyColumn> typeProps = PropertyColumn.GetCollumns<T>();
                if (getSub)
                {
                    foreach (T obj in result)
                    {

                        foreach (PropertyColumn item in typeProps.Values)
                        {
                            RelationType relation = item.RelationType;
                            switch (relation)
                            {
                                case RelationType.none:
                                    break;
                                case RelationType.parent:
                                    break;
                                case RelationType.Child:
                                    break;
                            }
                        }
                    }
                }
                return result;
            }
            else
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Creates one instance of t per row and copies the cells whose column name has a matching
        /// PropertyColumn, passing the raw value with no DBNull or Int64 handling. A row whose copy
        /// throws is left out of the result without any message.
        /// </summary>
        public List<object> RetrieveObjects(Type t, DbCommand command, out string errorDescription, bool getSub = false, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            List<object> items = new();
            DataTable table = RetrieveDataTable(command, out errorDescription, timeOut: 30, location: location, debugBreak: debugBreak);
            Dictionary<string, PropertyColumn> typeProps = PropertyColumn.GetCollumns(t);
            DataColumnCollection columns = table.Columns;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                object item = Activator.CreateInstance(t);
                try
                {
                    foreach (DataColumn col in columns)
                    {
                        if (typeProps.ContainsKey(col.ColumnName))
                        {
                            typeProps[col.ColumnName].SetValue(item, table.Rows[i][col]);
                        }
                    }
                    items.Add(item);
                }
                catch (Exception)
                {
                }
            }
            if (getSub)
            {
                GetSub(items, typeProps.Values.ToList());
            }
            return items;
        }
        /// <summary>
        /// Runs lazily as an iterator; the callers here force it with ToList. Columns without a
        /// matching property are ignored, and DBNull cells set the property to null. A null table
        /// yields exactly one default-constructed T rather than an empty sequence.
        /// </summary>
        public IEnumerable<T> TableToObjects<T>(DataTable table) where T : new()
        {
            if (table != null)
            {
                Dictionary<string, PropertyColumn> typeProps = PropertyColumn.GetCollumns<T>();
                DataColumnCollection columns = table.Columns;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    T item = new T();
                    foreach (DataColumn col in columns)
                    {
                        try
                        {
                            if (typeProps.ContainsKey(col.ColumnName))
                            {
                                PropertyColumn prop = typeProps[col.ColumnName];
                                if (table.Rows[i][col] != null && table.Rows[i][col].GetType() != typeof(DBNull))
                                {
                                    // Values whose type name contains "int64", ignoring case, are
                                    // narrowed with Convert.ToInt32; for example a bigint 42
                                    // becomes 42, and values beyond the int range throw
                                    // OverflowException, which the catch below handles.
                                    if (table.Rows[i][col].GetType().Name.Contains("int64", StringComparison.OrdinalIgnoreCase))
                                    {
                                        prop.SetValue(item, Convert.ToInt32(table.Rows[i][col]));
                                    }
                                    else
                                    {
                                        prop.SetValue(item, table.Rows[i][col]);
                                    }
                                }
                                else
                                {
                                    prop.SetValue(item, null);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("oeps error converting formcomponent " + col.ColumnName);
                            Debugger.Break();
                            Instance.ErrorLog.Add(new ErrorItem { Section = "sqlBase", Message = "Exception: " + ex.Message + " while converting a table to an object", Severity = "error" });
                        }
                    }
                    yield return item;
                }
            }
            else
            {
                yield return new T();
            }

        }

        /// <summary>
        /// Builds one column per property that carries a ColumnAttribute, named by the attribute
        /// and typed by attr.Type or else by the property type. Then it adds one row per item.
        /// Property names are keyed ignoring case, so two properties differing only in case make
        /// Add throw; a repeated attribute name makes Columns.Add throw.
        /// </summary>
        public DataTable ObjectsToTable<T>(List<T> list)
        {
            DataTable tabel = new DataTable();
            Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            foreach (PropertyInfo prop in typeof(T).GetProperties())
            {
                if (prop.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault() is ColumnAttribute attr)
                {
                    tabel.Columns.Add(attr.Name, attr.Type ?? prop.PropertyType);
                    properties.Add(prop.Name, attr.Name);
                }
            }
            foreach (T item in list)
            {
                DataRow row = tabel.NewRow();
                foreach (string p in properties.Keys)
                {
                    row[properties[p]] = typeof(T).GetProperty(p).GetValue(item);
                }
                tabel.Rows.Add(row);
            }
            return tabel;
        }
        private void GetSub(List<object> items, List<PropertyColumn> typeProps)
        {
            foreach (object item in items)
            {
                foreach (PropertyColumn prop in typeProps)
                {
                    switch (prop.RelationType)
                    {
                        case RelationType.none:
                            break;
                        case RelationType.parent:
                            break;
                        case RelationType.Child:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a '...' literal; for example it's
        /// becomes it''s. A null input throws.
        /// </summary>
        public string SqlEncode(string input)
        {
            return input.Replace("'", "''");
        }

        /// <summary>
        /// Input containing '=' is taken as a full connection string. Any other input is taken as a
        /// server name and gets integrated security against master, with pooling off. Success means
        /// CreateConnection returned non-null. Afterwards ConnectionString is reset to empty, which
        /// loses any earlier value and leaves the getter throwing until it is set again; if
        /// CreateConnection throws, that reset is skipped.
        /// </summary>
        public bool TestConnection(string sqlInstance)
        {
            bool connected = false;
            if (sqlInstance.Contains("="))
            {
                ConnectionString = sqlInstance;
            }
            else
            {
                ConnectionString = "Data Source=" + sqlInstance + ";Database=master;Initial Catalog=master;Pooling=False;Persist Security Info=False;Integrated Security=SSPI;";
            }
            if (CreateConnection() != null)
            {
                connected = true;
            }
            ConnectionString = "";
            return connected;
        }

        /// <summary>
        /// Works only with a SQL Server connection, because of the SqlConnection cast. The stream
        /// is read from its current position into memory and sent as a VarBinary parameter named
        /// name, where size -1 means max. The returned row count is discarded.
        /// </summary>
        public void UploadStream(string name, string query, Stream stream, string connectionString = null)
        {
            DbConnection conn = CreateConnection(connectionString);
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            using (SqlCommand cmd = new SqlCommand(query, (SqlConnection)conn))
            {
                cmd.Parameters.Add(name, SqlDbType.VarBinary, -1).Value = ConvertStream(stream);
                int rows = cmd.ExecuteNonQuery();
            }
        }
        private byte[] ConvertStream(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Builds one sysobjects select per catalog, joined with union, and maps the result to
        /// DatabaseObject. tableObjectType 0 returns every kind; any other value filters on the
        /// computed objecttype. OnlyWithName "" means no name filter. An empty catalogs list
        /// produces invalid SQL, and RetrieveObjects then returns an empty list.
        /// </summary>
        public List<DatabaseObject> GetDatabaseObjects(int tableObjectType, List<string> catalogs, string OnlyWithName = "")
        {
            string unionQuery = string.Empty;
            string query;
            string whereClause = OnlyWithName == ""? "" : " and sysobjects.name = '" + SqlEncode(OnlyWithName) + "'";
            foreach (string catalog in catalogs)
            {
                // The CASE takes the first match: U gives 1; V, IF and TF give 2; FN and P give 3;
                // C and F give 4; PK gives 5; D gives 6; anything else gives 9. Types S and IT are
                // excluded. Catalog names are inserted into the SQL as written.
                unionQuery += (string.IsNullOrEmpty(unionQuery) ? "" : " union ") + @"SELECT  sysobjects.id, '" + catalog + @"' as [catalog], sysobjects.name as objectname, xtype, schema_Name(uid) AS rechtSchema ,
                 case when (xtype = 'U') then 1
                 when (xtype = 'V' OR xtype = 'IF'  OR xtype = 'TF') then 2
                 when xtype = 'FN' then 3
                 when (xtype = 'PK') then 5
                 when (xtype = 'D') then 6
                 when (xtype = 'P') then 3
                 when (xtype = 'C' OR xtype = 'F'  OR xtype = 'TF') then 4
                 else 9 end as objecttype
                FROM " + catalog + @".dbo.sysobjects where xtype not in ('S', 'IT')" + whereClause;
            }
            if (tableObjectType == 0)
            {
                query = "with dbobjects as ( " + unionQuery + ") select distinct * from dbobjects";
            }
            else
            {
                query = string.Format("with dbobjects as ( {0}) select distinct * from dbobjects where objecttype = {1}", unionQuery, tableObjectType);
            }
            return RetrieveObjects<DatabaseObject>(query);
        }
        /// <summary>
        /// Lists the INFORMATION_SCHEMA columns of catalogName, for one table or for all tables,
        /// and marks identity columns by left-joining sys.columns on table and column name.
        /// isidentity and length become 0 where there is no match or no character length. The
        /// elapsed milliseconds are logged.
        /// </summary>
        public List<DatabaseField> GetDatabaseFields(string catalogName, string tableName = "")
        {
            Stopwatch st = new();
            string identityPart = "";
            string wherePart = "";
            st.Start();
            if (!string.IsNullOrEmpty(tableName))
            {
                identityPart = " and o.name = " + tableName.Quote() + " ";
                wherePart = " where TABLE_NAME = " + tableName.Quote() + " ";
            }

            List<DatabaseField> tbl = RetrieveObjects<DatabaseField>(@"with idnt as (select o.name tabla, c.name columna, cast(c.is_identity as int) as ident 
                                                     from " + catalogName + @".sys.objects o 
                                                     inner join  " + catalogName + @".sys.columns c on o.object_id = c.object_id where c.is_identity = 1 " + identityPart + @")
                                                     select TABLE_CATALOG as [catalog],  table_name as [tablename],COLUMN_NAME as fieldname, [ordinal_position],
                                                     column_default, is_nullable, data_type, isnull(character_maximum_length,0) as length, isnull(idnt.ident,0) as isidentity
                                                     from " + catalogName + @".INFORMATION_SCHEMA.COLUMNS S
                                                     left join idnt on idnt.tabla=s.TABLE_NAME and idnt.columna=s.COLUMN_name " + wherePart, out _);
            st.Stop();
            Logger.Info($"GetDatabaseFields benodigde tijd {st.ElapsedMilliseconds}");
            return tbl;
        }
        /// <summary>
        /// Produces a statement that reports rows differing between two selects, treating the first
        /// column as the key. Columns whose name starts with "ref" are coalesced and output without
        /// that prefix. Every other column appears twice, suffixed with one and two, and is null
        /// where the values are equal. Returns "" when the TOP 0 probe fails. statementOne must
        /// split into at least two parts, otherwise parts[1] throws.
        /// </summary>
        public string BuildCompareQuery(string statementOne, string statementTwo, string one = "1", string two = "2")
        {
            StringBuilder compareStatement = new StringBuilder();
            StringBuilder whereClause = new StringBuilder();
            var fields = new List<string>();
            // The lower-cased first statement is split at select, from, where and order into at
            // most three pieces. The first two are used as the column list and the source of the
            // TOP 0 probe, which supplies only the column names.
            string[] parts = statementOne.ToLower().Split(new string[] { "select", "from ", "where ", "order " }, 3, StringSplitOptions.RemoveEmptyEntries);

            string dummyStatement = @"SELECT TOP 0 " + parts[0] + " FROM " + parts[1];
            DataTable dummyResult = RetrieveDataTable(dummyStatement, out _);
            if (dummyResult == null)
            {
                return "";
            }
            else
            {

                DataColumnCollection columns = dummyResult.Columns;
                compareStatement.AppendLine("WITH one AS ");
                compareStatement.AppendLine("(" + statementOne + "), ");
                compareStatement.AppendLine("two AS ");
                compareStatement.AppendLine("(" + statementTwo + ") ");
                string primkey = columns[0].ColumnName;
                compareStatement.AppendLine("SELECT coalesce(one." + primkey + ", two." + primkey + ") as " + primkey + ", ");
                compareStatement.AppendLine("case when one." + primkey + " is null then 'alleen in " + two + "' else 'verschil' end as verschil,");
                foreach (DataColumn c in columns)
                {
                    string columnName = c.ColumnName;
                    if (columnName == primkey)
                    {
                        continue;
                    }
                    if (columnName.StartsWith("ref"))
                    {
                        // Example: refklant becomes "coalesce(one.refklant, two.refklant) as
                        // klant".
                        fields.Add("coalesce(one." + columnName + ", two." + columnName + ") as " + columnName.Substring(3));
                    }
                    else
                    {
                        // Example with one "1" and two "2": column naam becomes naam1 and naam2,
                        // and the where clause gains " or one.naam <> two.naam".
                        fields.Add("case when one." + columnName + " = two." + columnName + " then null else one." + columnName + " end " + columnName + one + ", case when one." + columnName + " = two." + columnName + " then null else two." + columnName + " end " + columnName + two);
                        whereClause.AppendLine(" or one." + columnName + " <> two." + columnName + "   ");
                    }
                }
                compareStatement.AppendLine(string.Join(",", fields));
                // The first branch returns rows found only in two or rows with a differing value.
                // whereClause must follow this WHERE line directly so that its OR terms extend it.
                compareStatement.AppendLine("FROM two LEFT JOIN one ON two." + primkey + " = one." + primkey + " WHERE one." + primkey + " is null");
                compareStatement.AppendLine(whereClause.ToString());
                // The second branch adds rows whose key exists only in one.
                compareStatement.AppendLine(" union select one." + primkey + " as " + primkey + ", 'alleen in " + one + "' as verschil, ");
                compareStatement.AppendLine(string.Join(",", fields));
                compareStatement.AppendLine("FROM one LEFT JOIN two on two." + primkey + " = one." + primkey + " WHERE two." + primkey + " is null;");
                return compareStatement.ToString();
            }
        }

        public void CloseConnection()
        {
            DatabaseConnector.CloseAll();
        }

        /// <summary>
        /// The caller owns the returned transaction and must commit or roll it back.
        /// </summary>
        public DbTransaction StartTransaction()
        {
            var conn = CreateConnection();
            return conn.BeginTransaction();
        }

        /// <summary>
        /// Errors follow ExecuteQuery(DbCommand); the row count it returns is discarded.
        /// </summary>
        public void ExecuteQuery(DbTransaction transaction, string sqlQuery, out string errorDescription, [CallerMemberName] string location = "", bool debugBreak = true)
        {
            DbCommand query = DatabaseConnector.NewCommand(sqlQuery);
            query.Transaction = transaction;
            ExecuteQuery(query, out errorDescription, location, debugBreak);
        }

        public void ExecuteStoredProcedure(string procedureName, Dictionary<string, object> parameter)
        {
            DbCommand cmd = DatabaseConnector.NewCommand(procedureName);
            cmd.Connection = CreateConnection();
            cmd.CommandType = CommandType.StoredProcedure;

            // Create object array by type on Ado side

            DataTable tabel = new DataTable();
            tabel.Columns.Add("ParamKey", typeof(string));
            tabel.Columns.Add("ParamValue", typeof(object));
            foreach (KeyValuePair<string, object> p in parameter)
            {
                tabel.Rows.Add(new object[] { p.Key, p.Value });
            }

            // Add parameter on Ado Side
            SqlParameter param = new SqlParameter("@Parameters", tabel);
            param.SqlDbType = SqlDbType.Structured;
            param.TypeName = "KeyValueTableType";
            cmd.Parameters.AddRange(DatabaseConnector.NewParameters(new List<SqlParameter> { param }));

            _ = cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Takes the field names for tableName from a8veld and a8tabel, skips the key field, and
        /// sets each field that has a case-insensitive match in message. Null and DBNull values are
        /// skipped, so a field cannot be set to NULL this way. The key value is read from message
        /// as an int. Example: id 5, naam " x " and actief true give "naam = &lt;quoted x&gt;,
        /// actief = 1 where id = 5".
        /// </summary>
        public void UpdateRecord(string database, string tableName, string keyFieldName, Dictionary<string, object> message)
        {
            string sqlquery = "update " + database + tableName + " set ";
            List<string> veldlijst = RetrieveData("select veldnaam from a8veld v inner join a8tabel t on v.tabelid = t.tabelid where t.tabel=" + tableName.Quote()).Select(x => x.GetAs<string>("veldnaam")).ToList();
            foreach (string field in veldlijst.Where(x => !x.Equals(keyFieldName, StringComparison.OrdinalIgnoreCase)))
            {
                KeyValuePair<string, object> pair = message.FirstOrDefault(x => x.Key.Equals(field, StringComparison.OrdinalIgnoreCase));
                if (pair.Key != null)
                {
                    if (pair.Value is DateTime value)
                    {
                        sqlquery = sqlquery + pair.Key + " = " + value.Quote(null, 1) + ", ";
                    }
                    else if (pair.Value is string v)
                    {
                        sqlquery = sqlquery + pair.Key + " = " + v.Trim().Quote() + ", ";
                    }
                    else if (pair.Value is bool flag)
                    {
                        sqlquery += $"{pair.Key} = {(flag ? 1 : 0)}, ";
                    }
                    else if (pair.Value is not null and not DBNull)
                    {
                        // The invariant culture keeps decimal points, so 1.5 is written as 1.5
                        // whatever the current culture.
                        sqlquery += $"{pair.Key} = {Convert.ToString(pair.Value, CultureInfo.InvariantCulture)}, ";
                    }
                }
            }
            // Removes the trailing ", " left by the last field. When no field matched, the
            // statement ends in "set" and fails inside ExecuteQuery.
            sqlquery = sqlquery.Trim(',', ' ');
            sqlquery += $" where {keyFieldName} = {message.GetAs<int>(keyFieldName)} ";
            _ = ExecuteQuery(sqlquery);
        }

        public string DBVersion
        {
            get
            {
                // "00" marks a database without the a2database table. When the table exists but
                // has no row, the scalar falls back to null.
                if (!CheckTableExists("a2database"))
                {
                    return "00";
                }
                return RetrieveScalar<string>("select databaseversie from a2database");
            }
        }

        /// <summary>
        /// Counts matching rows in INFORMATION_SCHEMA.TABLES, which also lists views, across all
        /// schemas. The result is true only for exactly one match, so the same name in two schemas
        /// gives false.
        /// </summary>
        public bool CheckTableExists(string tableName)
        {
            string query = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName";
            // we need to use a SQL parameter, because the table name is from external input.
            List<SqlParameter> keyValues = new() { new SqlParameter("@TableName", tableName) };
            return RetrieveScalar<int>(query, keyValues) == 1;
        }
        public bool CheckViewExists(string viewName)
        {
            // Like CheckTableExists, true only when exactly one view of that name exists.
            string query = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.views WHERE TABLE_NAME = @TableName";

            List<SqlParameter> keyValues = new() { new SqlParameter("@TableName", viewName) };
            return RetrieveScalar<int>(query, keyValues) == 1;
        }
        public bool CheckFunctionExists(string viewName)
        {
            return CheckRoutineExists("Function", viewName);
        }
        public bool CheckProcedureExists(string viewName)
        {
            return CheckRoutineExists("Procedure", viewName);
        }
        /// <summary>
        /// type is upper-cased to match ROUTINE_TYPE values such as FUNCTION and PROCEDURE; the
        /// name is passed as a parameter.
        /// </summary>
        private bool CheckRoutineExists(string type, string routineName)
        {
            string query = "SELECT count(*) FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_TYPE = '" + type.ToUpper() + "'  AND ROUTINE_NAME = @routineName";
            List<SqlParameter> keyValues = new() { new SqlParameter("@routineName", routineName) };
            return RetrieveScalar<int>(query, keyValues) == 1;
        }


        /// <summary>
        /// Takes names from every schema's table of that name, in no defined order. The lower-case
        /// key "column_name" works because RetrieveData lower-cases its keys.
        /// </summary>
        public List<string> GetFieldNames(string tableName)
        {
            string query = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName";
            List<SqlParameter> keyValues = new() { new SqlParameter("@TableName", tableName) };

            return RetrieveData(query, keyValues).Select(x => x.GetAs<string>("column_name")).ToList();
        }

        public bool SufficientRights()
        {
            // Both checks must return exactly 1. A NULL result from either role function gives
            // false.
            int? sysadmin = RetrieveScalar<int?>("select IS_SRVROLEMEMBER('sysadmin')");
            int? dbowner = RetrieveScalar<int?>("select  IS_ROLEMEMBER ('db_owner')");
            if (!sysadmin.HasValue || !dbowner.HasValue)
            {
                return false;
            }
            else if (sysadmin.Value != 1 || dbowner.Value != 1)
            {
                return false;
            }
            return true;
        }

        public void UpdatePrimKeyTable(string table, string key)
        {
            // Sets laatste to the current maximum key. For an empty table that maximum is NULL, so
            // laatste becomes NULL.
            string query = "update a8tabel set laatste=(select max(" + key + ") from " + table + ") where tabel='" + SqlEncode(table) + "'";
            _ = ExecuteQuery(query);
        }

        /// <summary>
        /// Reads laatste + 1 and writes it back as the new counter value, using two separate
        /// statements. Unlike the tableId overload, it does not take primaryKeyObject.
        /// </summary>
        public int GetPrimaryKey(string table, int LowestFrom = 0)
        {
            int returnValue = RetrieveScalar<int>("SELECT laatste + 1 FROM a8tabel WHERE tabel = " + table.Quote(), out _, 0).NullDefaultInt(LowestFrom);
            _ = ExecuteQuery($"UPDATE a8tabel SET laatste={returnValue} WHERE tabel = {table.Quote()}");
            return returnValue;
        }
        /// <summary>
        /// Under primaryKeyObject, reads the counter from the DataDb a8teller. With LowestFrom 0 it
        /// returns the counter plus one and stores that value. Otherwise it searches the table for
        /// the first unused key above LowestFrom and raises the counter only when that key exceeds
        /// the stored value. A tableId missing from TableDefinitions throws, and the lock is
        /// released.
        /// </summary>
        public int GetPrimaryKey(int tableId, int LowestFrom = 0)
        {
            int returnValue = 0;
            string x = string.Empty;
            int start;
            lock (primaryKeyObject)
            {
                start = RetrieveScalar<int>(string.Format("select laatste from {0}a8teller where tabelid = {1}", Instance.DataDb, tableId), out x, 0).NullDefaultInt(0);
                if (LowestFrom == 0)
                {
                    returnValue = start + 1;
                    _ = ExecuteQuery(string.Format("UPDATE {0}a8teller Set laatste={1} where tabelid = {2}", Instance.DataDb, returnValue, tableId), out x);
                }
                else
                {
                    // get the KeyName
                    TableDefinition? t = Instance.TableDefinitions.FirstOrDefault(X => X.TableId == tableId);
                    if (t == null)
                    {
                        throw new Exception($"Could not find the definition of table with Id {tableId}");
                    }
                    // find first hole in datasequence
                    VelraVexTable table;
                    List<int> resultList;
                    int previous;
                    while (true)
                    {
                        // Keys above LowestFrom are read 50 at a time in ascending order, then
                        // scanned upward from LowestFrom + 1 for the first gap. Example:
                        // LowestFrom 10 with keys 11, 12 and 14 stops at 13. Since 13 is not 1 +
                        // 14, the search ends and 13 is returned.
                        table = new VelraVexTable(RetrieveDataTable(string.Format(
                            @"select top 50 {0} as keyid 
                             from {1}{2} where {3} > {4} 
                             order by {5}", t.KeyField, Instance.DesignDb, t.Table, t.KeyField, LowestFrom, t.KeyField)));

                        resultList = table.ToDistinctList<int>("keyid");
                        previous = LowestFrom + 1;
                        while (previous > 0)
                        {
                            if (!resultList.Contains(previous))
                            {
                                break;
                            }

                            previous++;
                        }
                        // The search moves to the next page only when the scan ran past the page's
                        // last key without finding a gap.
                        if (resultList.Count == 0 || previous != 1 + resultList.Last())
                        {
                            break;
                        }

                        LowestFrom = previous;
                    }
                    returnValue = previous;
                    if (returnValue > start)
                    {
                        ExecuteQuery(string.Format("UPDATE a8teller Set laatste={0} where tabelId = {1}", returnValue, tableId));
                    }
                }
            }

            return returnValue;
        }
    }
}
