/*
 * Declares the contract of a database access object whose connection string, debug and logging
 * flags, pause flag and owner are settable on the instance rather than passed per call. Most
 * operations come as overload families that take either SQL text or a prepared DbCommand, with or
 * without SqlParameter lists, and that either return error text through an out parameter or not.
 * Most also take a location string and a debugBreak flag. Results come back as counts, booleans,
 * DataTables, DataSets, DataRows, dictionaries, typed objects or scalars. The DbTransaction that
 * StartTransaction returns is the input of the transaction-taking ExecuteQuery overload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using _selraLio.General;
using _selraLio.Sql;
using _selraLio.SqlObjects;

namespace _selraLio.Interfaces;

public interface ISqlBase
{
    /// <summary>
    /// A settable flag on the instance, apart from the debugBreak argument that most members take
    /// per call and that defaults to true on most of them.
    /// </summary>
    bool DebugBreak { get; set; }
    string Rdbms { get; }
    string DBVersion { get; }
    DateTime LicenceDatabaseCreationDate(string storedprocedure, string licentiedatabase);
    string ConnectionString { get; set; }
    /// <summary>
    /// Takes several query strings and returns a single DataTable; its timeOut default of 40 is the
    /// same default the other timeOut-taking members use.
    /// </summary>
    DataTable ExecuteQueryUnion(List<string> queries, int timeOut = 40, string location = "", bool debugBreak = true);
    /// <summary>
    /// Both arguments are optional, so CreateConnection() with no arguments is a valid call;
    /// returning the abstract DbConnection keeps callers free of the concrete provider type.
    /// </summary>
    DbConnection CreateConnection(string connectionString = null, bool force = false);
    /// <summary>
    /// A command of this engine on the given connection, its text adapted as SqlBase's own, with
    /// the callers' SqlParameters; for code that opens its own connection (BaseTask).
    /// </summary>
    DbCommand NewCommand(string query, DbConnection connection, List<SqlParameter> parameters = null);
    /// <summary>
    /// Accepts any DbCommand, such as one from NewCommand, and hands back the abstract
    /// DbDataAdapter, so a caller holding its own connection can fill DataSets or DataTables
    /// without naming a provider.
    /// </summary>
    DbDataAdapter NewDataAdapter(DbCommand command);
    /// <summary>
    /// The four overloads differ in whether the batch is text or DbCommand objects and whether
    /// failure text comes back through errorDescription; in the overloads without it the bool
    /// result is the only outcome the caller receives.
    /// </summary>
    bool ExecuteQueriesSafely(List<DbCommand> queries, out string errorDescription, string location = "", bool debugBreak = true);
    bool ExecuteQueriesSafely(List<DbCommand> queries, string location = "", bool debugBreak = true);
    bool ExecuteQueriesSafely(List<string> queries, out string errorDescription, string location = "", bool debugBreak = true);
    bool ExecuteQueriesSafely(List<string> queries, string location = "", bool debugBreak = true);
    bool ExecuteQueries(List<DbCommand> queries, out string errorDescription, string location = "", bool debugBreak = true);
    bool ExecuteQueries(List<DbCommand> queries, string location = "", bool debugBreak = true);
    bool ExecuteQueries(List<string> queries, out string errorDescription, string location = "", bool debugBreak = true);
    bool ExecuteQueries(List<string> queries, string location = "", bool debugBreak = true);
    int ExecuteQuery(string query, string location = "", bool debugBreak = true);
    int ExecuteQuery(DbCommand query, out string errorDescription, string location = "", bool debugBreak = true);
    /// <summary>
    /// The callbacks take an int and a SqlError; SqlError is the System.Data.SqlClient type, so
    /// this overload ties error reporting to that provider even though the command is a general
    /// DbCommand.
    /// </summary>
    int ExecuteQuery(DbCommand query, Action<int> action, Action<SqlError> excep, out string errorDescription, string location = "", bool debugBreak = true);
    int ExecuteQuery(string query, out string errorDescription, string location = "", bool debugBreak = true);
    int ExecuteQuery(string query, Action<int> action, Action<SqlError> excep, out string errorDescription, string location = "", bool debugBreak = true);
    int ExecuteQuery(string sqlQuery, List<SqlParameter> parameters, string location = "", bool debugBreak = true);
    int ExecuteQuery(string sqlQuery, List<SqlParameter> parameters, out string errors, string location = "", bool debugBreak = true);
    /// <summary>
    /// CallerMemberName makes the compiler fill location with the calling member's name when the
    /// argument is omitted; debugBreak defaults to false here, unlike the true default of the other
    /// execute members.
    /// </summary>
    int ExecuteStoredProcedure(string procedureName, List<SqlParameter> parameters, out string errors, [CallerMemberName] string location = "", bool debugBreak = false);
    string ExecuteScripts(string query, string location = "", bool debugBreak = true);
    /// <summary>
    /// Has the database check (prepare) query in catalog without running it; returns the error
    /// text, or "" when the query is sound.
    /// </summary>
    string PrepareCommand(string query, string catalog = "", int timeOut = 40);
    SqlVersionInfo GetVersionInfo();
    bool HasRecords(string query);
    bool IsAvailable();
    DataTable ObjectsToTable<T>(List<T> list);
    /// <summary>
    /// Each overload returns a list of string-keyed dictionaries holding object values; they differ
    /// in taking a DbCommand, text with SqlParameters, or plain text, and in whether error text
    /// comes back.
    /// </summary>
    List<Dictionary<string, object>> RetrieveData(DbCommand command, out string errorDescription, string location = "", bool debugBreak = true);
    List<Dictionary<string, object>> RetrieveData(string query, List<SqlParameter> parameters, out string errorDescription, string location = "", bool debugBreak = true);
    List<Dictionary<string, object>> RetrieveData(string query, List<SqlParameter> parameters, string location = "", bool debugBreak = true);
    List<Dictionary<string, object>> RetrieveData(string query, string location = "", bool debugBreak = true);
    List<Dictionary<string, object>> RetrieveData(string query, out string errorDescription, string location = "", bool debugBreak = true);
    DataSet RetrieveDataSet(DbCommand command, out string errorDescription, string location = "", bool debugBreak = true);
    DataSet RetrieveDataSet(string query, out string errorDescription, string location = "", bool debugBreak = true);
    DataSet RetrieveDataSet(string query, string location = "", bool debugBreak = true);
    /// <summary>
    /// The Task-returning members take a CancellationToken and have neither an out error text nor a
    /// debugBreak flag.
    /// </summary>
    Task<DataTable> RetrieveDataTableAsync(DbCommand command, CancellationToken cancellationToken, string location = "");
    Task<DataTable> RetrieveDataTableAsync(string query, CancellationToken cancellationToken, string location = "");
    Task<DataTable> GetDataTableAsync(string command, CancellationToken cancellationToken, string tableName = null);
    Task<DataTable> GetDataTableAsync(DbCommand command, CancellationToken cancellationToken, string tableName = null);
    DataRow RetrieveDataRow(string query, out string error, int timeOut = 40, string location = "", bool debugBreak = true);
    DataTable RetrieveDataTable(DbCommand command, out string errorDescription, int timeOut = 40, string location = "", bool debugBreak = true);
    DataTable RetrieveDataTable(string query, int timeOut = 40, string location = "", bool debugBreak = true);
    DataTable RetrieveDataTable(string query, out string errorDescription, int timeOut = 40, string location = "", bool debugBreak = true);
    DataTable RetrieveDataTable(string sqlQuery, List<SqlParameter> parameters, out string errors, int timeOut = 40, string location = "", bool debugBreak = true);
    DataTable RetrieveDataTable(DbCommand sqlCommand, List<SqlParameter> parameters, out string errors, int timeOut = 40, string location = "", bool debugBreak = true);
    /// <summary>
    /// The non-generic form receives the element type as a Type and returns plain objects; the
    /// new() constraint on the generic forms requires T to have a public parameterless constructor.
    /// </summary>
    List<object> RetrieveObjects(Type t, DbCommand command, out string errorDescription, bool getSub = false, string location = "", bool debugBreak = true);
    List<T> RetrieveObjects<T>(DbCommand command, out string errorDescription, bool getSub = false, string location = "", bool debugBreak = true) where T : new();
    List<T> RetrieveObjects<T>(string query, List<SqlParameter> parameters, string location = "", bool debugBreak = true) where T : new();
    List<T> RetrieveObjects<T>(string query, List<SqlParameter> parameters, out string errorDescription, string location = "", bool debugBreak = true) where T : new();
    List<T> RetrieveObjects<T>(DbCommand command, bool getSub = false, string location = "", bool debugBreak = true) where T : new();
    List<T> RetrieveObjects<T>(string query, out string errorDescription, bool getSub = false, string location = "", bool debugBreak = true) where T : new();
    List<T> RetrieveObjects<T>(string query, bool getSub = false, string location = "", bool debugBreak = true) where T : new();
    /// <summary>
    /// ifEmpty defaults to default(T), so for T of int it is 0 and for a reference type it is null
    /// unless the caller passes another value.
    /// </summary>
    T RetrieveScalar<T>(string query, out string errorDescription, T ifEmpty = default(T), string location = "", bool debugBreak = true);
    T RetrieveScalar<T>(string query, T ifEmpty = default(T), string location = "", bool debugBreak = true);
    T RetrieveScalar<T>(string query, List<SqlParameter> parameters, T ifEmpty = default(T), string location = "", bool debugBreak = true);
    T RetrieveScalar<T>(string query, List<SqlParameter> parameters, out string error, T ifEmpty = default(T), string location = "", bool debugBreak = true);
    /// <summary>
    /// Unlike the other Task-returning members, this one takes no CancellationToken and no
    /// location.
    /// </summary>
    Task<T> RetrieveScalarAsync<T>(string query, List<SqlParameter> parameters, T ifEmpty = default(T), bool debugBreak = true);
    List<DatabaseObject> GetDatabaseObjects(int tableObjectType, List<string> catalogs, string OnlyWithName = "");
    List<DatabaseField> GetDatabaseFields(string catalogName, string tableName = "");
    string SqlEncode(string input);
    IEnumerable<T> TableToObjects<T>(DataTable table) where T : new();
    bool TestConnection(string sqlInstance);
    void UploadStream(string name, string query, Stream stream, string connectionString = null);
    bool SufficientRights();
    void UpdatePrimKeyTable(string table, string key);
    /// <summary>
    /// Overloaded by table identity as an int tableId or a string table name; LowestFrom defaults
    /// to 0 in both.
    /// </summary>
    int GetPrimaryKey(int tableId, int LowestFrom = 0);
    int GetPrimaryKey(string table, int LowestFrom = 0);
    void CloseConnection();
    string BuildCompareQuery(string statementOne, string statementTwo, string one = "1", string two = "2");
    void SetBreak(Dictionary<string, string> breakStatements);
    void StopBreak();

    bool IsLogging { get; set; }
    bool IsBreaking { get; set; }
    Utilities Utility { get; set; }

    /// <summary>
    /// AddBreak's two strings match the string-to-string shape of the dictionary SetBreak takes,
    /// and RemoveBreak takes a single string.
    /// </summary>
    void AddBreak(string text, string v);
    void RemoveBreak(string text);
    int BulkInsert(string query, out string error, bool debugBreak = true);
    List<string> GetCreateIndexStatements(int tabelId = 0, string targetdb = "");
    void DropDependencies(string tableName);
    void RestoreDependencies(string tableName);
    DataTable GetViewDependancies(string tableName, string AscOrDesc);

    //transaction calls
    DbTransaction StartTransaction();
    /// <summary>
    /// Returns void, so this overload offers a caller no count and reports failure text only
    /// through errorDescription.
    /// </summary>
    void ExecuteQuery(DbTransaction transaction, string sqlQuery, out string errorDescription, string location = "", bool debugBreak = true);

    /// <summary>
    /// Unlike the other ExecuteStoredProcedure overload, this one takes its parameters as a
    /// string-keyed dictionary and returns nothing, with no out error text.
    /// </summary>
    void ExecuteStoredProcedure(string procedureName, Dictionary<string, object> parameter);

    void UpdateRecord(string database, string tableName, string keyFieldName, Dictionary<string, object> message);

    VelraVexSession Instance { get; set; }

    bool OnPause { get; set; }
    string Owner { get; set; }
    bool CheckTableExists(string tableName);
    bool CheckViewExists(string viewName);
    bool CheckProcedureExists(string procedureName);
    bool CheckFunctionExists(string functionName);
    List<string> GetFieldNames(string tableName);
}
