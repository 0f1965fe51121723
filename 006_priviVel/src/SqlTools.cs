/*
 * Runs SQL work for the evaluation layer through one shared sqlBase connection. Init sets and
 * tests its connection string, and every later method uses that same object. The action runners
 * execute statement lists either in order or up to eight at once, report through the Instance
 * progress callbacks, and raise one exception that lists every failed statement. The query methods
 * wrap result tables in VelraVexTable, with optional OFFSET/FETCH paging, in-memory merging of
 * UNION parts, and a row-count wrapper. The remaining methods drive the Backup, Restore, Shrink
 * and Create helpers, zip and copy backup files, and record the server version read from backup
 * headers.
 */
using _selraLio.Eval;
using _selraLio.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using _elmeVik;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Sql;
using static _ralveTia.SqlBaseUtility;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;

namespace _priviVel
{
    /// <summary>
    /// Methods marked EvalMethod carry the name given in the attribute, which often differs from
    /// the C# name: ExecuteNonQuery is listed as SqlExecuteAction, for example. Search for both
    /// names when renaming.
    /// </summary>
    [EvalClass]
    public class SqlTools : EvalBaseClass
    {
        public string Name { get; private set; }
        public string Version { get; private set; }

        SqlVersionInfo VersionInfo { get; set; }

        /// <summary>
        /// Fixed at 13, so every VersionInt &gt;= 12 check below is true and the OFFSET/FETCH
        /// branches are the ones that run. VersionInfo, read in Init, does not change this value.
        /// </summary>
        private readonly int VersionInt = 13;


        public SqlTools(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility)
        {

        }


        /// <summary>
        /// Sets the connection string on the shared sqlBase before testing it, so the new string
        /// stays in place for later methods even when the test fails. On success VersionInfo is
        /// stored and returned wrapped in a ComObject. Any exception, including the one thrown when
        /// IsAvailable is false, is logged and null is returned instead of rethrown.
        /// </summary>
        [EvalMethod("SqlInit")]
        public ComObject Init(string conString)
        {
            try
            {
                sqlBase.ConnectionString = conString;
                if (!sqlBase.IsAvailable())
                    throw new Exception("No connection can be made with SqlServer");
                VersionInfo = sqlBase.GetVersionInfo();
                return new ComObject(utility, VersionInfo);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return null;
        }

        /// <summary>
        /// Runs one statement through sqlBase.ExecuteQuery and returns its integer result
        /// unchanged; exceptions are not caught here.
        /// </summary>
        [EvalMethod("SqlExecuteAction")]
        public int ExecuteNonQuery(string nonQuery)
        {
            return sqlBase.ExecuteQuery(nonQuery, "", true);
        }

        /// <summary>
        /// Runs each non-empty statement and returns lines of the form "Success: &lt;result&gt; -
        /// &lt;sql&gt;". If any statement fails, the method throws one exception whose message
        /// joins all error lines, and the success lines are not returned.
        /// </summary>
        [EvalMethod("SqlExecuteActions")]
        public List<string> ExecuteNonQueries(string[] nonQueries, bool parallel)
        {
            Logger.Info("CurrentVersion 2");
            // Null and empty entries are dropped first, so progress percentages and result indexes
            // count only the statements that will run.
            List<string> queries = nonQueries.Where(x => !string.IsNullOrEmpty(x)).ToList();
            List<string> results = new List<string>();
            // SetProgress supplies the cancellation token; without a handler
            // CancellationToken.None is used and the run cannot be cancelled.
            var ct = Instance.SetProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, 100, "Execute", true) ?? CancellationToken.None;
            if (parallel)
            {
                var tasks = new List<Task>();
                var fin = 0;
                // At most eight statements run at once. Results are appended in completion order,
                // not input order, which is why each line repeats its SQL text. A cancelled token
                // makes Parallel.ForEach throw OperationCanceledException out of this method.
                Parallel.ForEach(queries, new ParallelOptions() { MaxDegreeOfParallelism = 8, CancellationToken = ct }, (sql) =>
                {
                    try
                    {
                        int result = sqlBase.ExecuteQuery(sql, "", true);
                        lock (results)
                            results.Add(string.Format("Success: {0} - {1}", result, sql));
                        // The shared counter gives the percentage of finished statements: with 12
                        // statements the third completion reports 3/12*100 = 25. Failed statements
                        // do not advance it.
                        var done = Interlocked.Increment(ref fin);
                        Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, (int)(((double)done / queries.Count) * 100), sql);
                    }
                    catch (Exception e)
                    {
                        lock (results)
                            results.Add("Error:" + e.Message + " - " + sql);
                    }
                });
                try
                {
                    // Error entries are recognised by their "Error:" prefix, compared without
                    // regard to case.
                    var errors = results.Where(x => x.StartsWith("Error:", StringComparison.InvariantCultureIgnoreCase)).ToList();
                    if (errors.Count > 0)
                        throw new Exception(string.Join(Environment.NewLine, errors));
                }
                catch (AggregateException aggEx)
                {
                    throw new Exception(aggEx.InnerExceptions.Count + Environment.NewLine + string.Join(Environment.NewLine, aggEx.InnerExceptions.Select(x => x.Message).ToList()) + Environment.NewLine + aggEx.InnerExceptions.Count);
                }
            }
            else
            {
                // The token is checked before each statement. On cancellation a lowercase "error:
                // Cancelled" line is added and the loop stops, and because the error filter
                // ignores case, that line makes the method throw.
                for (int i = 0; i < queries.Count; i++)
                {
                    if (ct.IsCancellationRequested)
                    {
                        results.Add("error: Cancelled");
                        break;
                    }
                    // A placeholder is added first so that results[i] lines up with queries[i] and
                    // can be overwritten by either the success text or the error text.
                    results.Add("");
                    try
                    {
                        int result = sqlBase.ExecuteQuery(queries[i], "", true);
                        results[i] = string.Format("Success: {0} - {1}", result, queries[i]);
                        // Progress uses the index before completion, so with 4 statements the
                        // reports are 0, 25, 50 and 75; 100 is never sent from here.
                        Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, (int)(((double)i / queries.Count) * 100), results[i]);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                        Logger.Info("Error: " + e.Message + " - " + queries[i]);
                        // The failure is recorded and the loop continues, so every statement is
                        // attempted before the collected errors are thrown below.
                        results[i] = "Error: " + e.Message + " - " + queries[i];
                    }
                }
                var errors = results.Where(x => x.StartsWith("Error:", StringComparison.InvariantCultureIgnoreCase)).ToList();
                if (errors.Count > 0)
                    throw new Exception(string.Join(Environment.NewLine, errors));

            }
            Instance.ClearProgress?.Invoke(Task.CurrentId, ProgressBarType.All);
            return results;

        }


        /// <summary>
        /// Passes the statements as a list to sqlBase.ExecuteQueriesSafely and returns its boolean
        /// result.
        /// </summary>
        [EvalMethod("SqlExecuteActionsSafely")]
        public bool ExecuteNonQueriesSafely(string[] nonQueries)
        {
            return sqlBase.ExecuteQueriesSafely(nonQueries.ToList(), "");
        }

        /// <summary>
        /// Retrieves data from database based on a supplied sqlstatment
        /// </summary>
        /// <param name="query">the sqlstatment</param>
        /// <returns>Datatable</returns>
        [EvalMethod("SqlExecuteQuery")]
        public VelraVexTable ExecuteQuery(string query)
        {
            // The DataTable from sqlBase is wrapped directly, with no paging or rewriting of the
            // query.
            return new VelraVexTable(sqlBase.RetrieveDataTable(query));
        }


        /// <summary>
        /// Appends "OFFSET skip ROWS FETCH NEXT take ROWS ONLY" to the query text; for example,
        /// skip 20 and take 10 return rows 21 to 30. SQL Server accepts this clause only after
        /// ORDER BY, so the query passed in has to end with one. The unpaged fallback cannot run
        /// while VersionInt is 13.
        /// </summary>
        [EvalMethod("SqlExecuteQueryPaged")]
        public VelraVexTable ExecuteQueryPaged(string query, int skip, int take)
        {
            if (VersionInt >= 12)
                return new VelraVexTable(sqlBase.RetrieveDataTable($"{query} OFFSET {skip} ROWS FETCH NEXT {take} ROWS ONLY"));
            return new VelraVexTable(sqlBase.RetrieveDataTable(query));
        }

        /// <summary>
        /// Chooses one of three ways to load the query, as described at each branch. Any failure is
        /// logged and rethrown as an exception whose message is "ExecuteQBE", with an inner
        /// exception carrying the original message and stack trace.
        /// </summary>
        [EvalMethod("SqlExecuteQBE")]
        public VelraVexTable ExecuteQBE(string query, int skip, int take, int cbRecordCount, bool cbPaged)
        {
            try
            {

                VelraVexTable zwTable = null;

                // The lowercased copy is used to find keywords. The UNION pieces are cut from this
                // copy, so they are sent in lower case, while the ORDER BY text is cut from the
                // original query.
                string tempQuery = query.ToLower();
                // With cbPaged set and a UNION present, each SELECT is fetched separately and the
                // results are merged in memory; skip and take are not applied on this path.
                if (tempQuery.Contains("union") & cbPaged)
                {
                    List<string> queries = new List<string>();
                    var subQuery = tempQuery;
                    // Each pass cuts off the text before the next "union", then skips the keyword
                    // and a following "all". For "select a from t union all select a from u" the
                    // pieces are "select a from t " and "select a from u".
                    while (subQuery.Contains("union"))
                    {
                        var index = subQuery.IndexOf("union", StringComparison.InvariantCultureIgnoreCase);
                        var sub = subQuery.Substring(0, index);
                        queries.Add(sub);
                        subQuery = subQuery.Substring(index).Trim();
                        if (subQuery.StartsWith("union all", StringComparison.InvariantCultureIgnoreCase))
                            subQuery = subQuery.Substring(9);
                        else if (subQuery.StartsWith("union", StringComparison.InvariantCultureIgnoreCase))
                            subQuery = subQuery.Substring(5);
                    }
                    queries.Add(subQuery.Trim());
                    // All pieces are fetched through SqlExpanded.RetrieveDataTables using the
                    // shared sqlBase.
                    var dts = _ralveTia.SqlExpanded.RetrieveDataTables(queries.ToArray(), sqlBase);
                    var mergeTable = new DataTable();

                    // Empty tables are skipped. The others are merged with preserveChanges set,
                    // and any columns missing from the merged schema are added.
                    foreach (var dt in dts)
                    {
                        if (dt.Rows.Count > 0)
                            mergeTable.Merge(dt, true, MissingSchemaAction.Add);
                    }
                    // When every table is empty, the first table is returned instead of the empty
                    // merge table, so the caller still gets a column layout.
                    zwTable = new VelraVexTable(!dts.Any(x => x.Rows.Count > 0) && dts.Count > 0 ? dts.FirstOrDefault() : mergeTable);
                    if (tempQuery.Contains("order by"))
                    {
                        // Sorting happens in memory, using the text after the last "order by" in
                        // the original query; for example, "... order by a desc" passes " a desc"
                        // to OrderBy.
                        zwTable.OrderBy(query.Substring(tempQuery.LastIndexOf("order by", StringComparison.InvariantCultureIgnoreCase) + 8));
                    }
                }
                else if (VersionInt >= 12 && !cbPaged)
                {
                    // Without cbPaged the server does the paging with OFFSET/FETCH, which again
                    // needs the query to end in ORDER BY.
                    zwTable = new VelraVexTable(sqlBase.RetrieveDataTable($"{query} OFFSET {skip} ROWS FETCH NEXT {take} ROWS ONLY"));
                }
                else
                {
                    // Reached when cbPaged is set but the query has no "union"; the full result is
                    // loaded.
                    zwTable = new VelraVexTable(sqlBase.RetrieveDataTable(query));
                }
                return zwTable;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception("ExecuteQBE", new Exception(ex.Message + Environment.NewLine + ex.StackTrace));
            }
        }

        /// <summary>
        /// Counts rows by wrapping the query as a derived table. ORDER BY is removed first because
        /// SQL Server rejects it inside a derived table unless TOP or OFFSET is present.
        /// </summary>
        [EvalMethod("SqlExecuteCount")]
        public int ExecuteCount(string query)
        {
            // Only ORDER BY lists made of plain names (letters, digits, dots and brackets), each
            // with optional asc/desc, are removed. For example, "select * from t order by a desc,
            // b" becomes "select * from t "; an expression such as a function call ends the match
            // at that point.
            if (Regex.IsMatch(query, @"order\s+by", RegexOptions.IgnoreCase))
                query = Regex.Replace(query, @"order\s+by\s+[0-9a-z\.\[\]]+(\s+(asc|desc)\b)?(\s*,\s*[0-9a-z\.\[\]]+(\s+(asc|desc)\b)?)*", "", RegexOptions.IgnoreCase);

            // The wrapped query becomes "select count(*) as totalRows From (<query>)
            // tempTableName", and the totalRows value is cast straight to int, which matches the
            // int type that COUNT(*) returns.
            var recordCount = sqlBase.RetrieveData("select count(*) as totalRows From (" + query + ") tempTableName");
            var datarow = recordCount?.FirstOrDefault();
            return (int)datarow["totalRows"];

        }


        /// <summary>
        /// Runs every query on its own thread-pool task and returns the tables in input order; a
        /// null or empty query yields a null entry in its position.
        /// </summary>
        public List<VelraVexTable> ExecuteQueries(string[] queries)
        {
            List<Task<VelraVexTable>> tasks = new List<Task<VelraVexTable>>();

            foreach (var query in queries)
            {
                tasks.Add(Task.Run(() => string.IsNullOrEmpty(query) ? null : new VelraVexTable(sqlBase.RetrieveDataTable(query))));
            }
            try
            {
                Task[] t = tasks.ToArray();
                // WaitAll waits for every task and throws an AggregateException if any failed. Its
                // message and each inner message are joined into one new exception, so no partial
                // results are returned.
                Task.WaitAll(t);
            }
            catch (AggregateException ex)
            {
                var msg = ex.Message;
                msg += Environment.NewLine;
                if (ex.InnerExceptions != null)
                {
                    foreach (var innerEx in ex.InnerExceptions)
                    {
                        msg += innerEx.Message;
                        msg += Environment.NewLine;
                    }
                }
                throw new Exception(msg);
            }
            List<VelraVexTable> results = new List<VelraVexTable>();
            // Result is read only after WaitAll has completed without error, so it neither blocks
            // nor throws here.
            foreach (var thread in tasks)
            {
                results.Add(thread.Result);
            }
            return results;
        }

        /// <summary>
        /// Passes an empty connection string to Backup and forwards each reported percentage to the
        /// bottom progress bar.
        /// </summary>
        public bool BackupDatabase(string database, string output)
        {
            return Backup(database, output, i =>
            {
                Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "BackupProgress");
            }, "");
        }


        /// <summary>
        /// Backs up the session's catalogs to the folder in SystemDictionary["backupmapserver"] and
        /// throws once at the end if any backup failed. Every database is still attempted, because
        /// the results are combined with &amp;=.
        /// </summary>
        [EvalMethod("BackupEnvironment")]
        public void BackupEnvironment(string environment = "", bool herstel = true)
        {
            var sDate = string.Empty;
            int progressP = 0;
            Instance.SetProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, 100, "Backup", false);

            List<string> dbList = new List<string>();
            // Makes sure the client backup folder ends with a backslash, writing the corrected
            // value back into SystemDictionary so the file-name concatenations below work and
            // later readers see it too.
            if (!((string)Instance.SystemDictionary["backupmapclient"]).EndsWith("\\", StringComparison.InvariantCultureIgnoreCase))
                Instance.SystemDictionary["backupmapclient"] = string.Format("{0}\\", Instance.SystemDictionary["backupmapclient"]);

            // With no environment given, DataCatalog is backed up, plus DesignCatalog and
            // InternCatalog when the two catalogs differ and Within2work is 1. Any non-blank
            // environment backs up DataCatalog only; its text is not used otherwise.
            if (string.IsNullOrWhiteSpace(environment))
            {
                dbList.Add(Instance.DataCatalog);
                if (Instance.DataCatalog != Instance.DesignCatalog && Instance.Within2work == 1)
                {
                    dbList.Add(Instance.DesignCatalog);
                    dbList.Add(Instance.InternCatalog);
                }
            }
            else
            {
                dbList.Add(Instance.DataCatalog);
            }

            var backupName = string.Empty;
            var i = 1;
            var day = DateTime.Now.ToString("ddd");
            // With herstel, the name gets the abbreviated day name and a counter of at least two
            // digits, such as "_Mon01" or "_Mon02". Without it, the plain catalog name is used and
            // existing files are not checked.
            if (herstel)
            {
                var first = dbList.First();
                backupName = Instance.DataCatalog + string.Format("_{0}{1:0#}", day, i);
                // If the first file for today's weekday exists but was created on another date,
                // every "*_<day>*.bak" file in the client folder is deleted, so each weekday's set
                // is replaced once a week.
                if (File.Exists(string.Format("{0}{1}.bak", Instance.SystemDictionary["backupmapclient"], backupName)) && new FileInfo(string.Format("{0}{1}.bak", Instance.SystemDictionary["backupmapclient"], backupName)).CreationTime.Date != DateTime.Now.Date)
                {
                    var files = Directory.GetFiles((string)Instance.SystemDictionary["backupmapclient"], "*_" + day + "*.bak");
                    foreach (var file in files)
                    {
                        File.Delete(file);
                    }
                }

                // The counter climbs past existing files: with _Mon01 and _Mon02 present, i ends
                // at 3. Only DataCatalog names are checked, and they are checked in the client
                // folder while the backups are written to the server folder.
                while (File.Exists(string.Format("{0}{1}.bak", Instance.SystemDictionary["backupmapclient"], backupName)))
                {
                    i++;
                    backupName = Instance.DataCatalog + string.Format("_{0}{1:0#}", day, i);
                }
            }
            else
            {
                backupName = Instance.DataCatalog;
            }

            progressP = 25;
            var success = true;

            // Integer division spreads 75 points over the databases after the fixed 25. One
            // database gives 75; three give 25 each; two give 37 each, so the bar ends at 99.
            var progressPart = 75 / dbList.Count();
            Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, progressP, "BackupProgress");
            foreach (var db in dbList)
            {
                // Every database reuses the same counter i that was found for DataCatalog.
                backupName = db + (herstel ? string.Format("_{0}{1:0#}", day, i) : "");

                // The inner callback always reports 50 rather than Backup's own value; the bar
                // moves by progressPart only after each database finishes.
                success &= Backup(db, string.Format("{0}{1}.bak", Instance.SystemDictionary["backupmapserver"], backupName), p => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, 50, "BackupProgress"), "");
                Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, progressP += progressPart, "BackupProgress");
            }

            Instance.ClearProgress?.Invoke(Task.CurrentId, ProgressBarType.All);
            if (!success)
                throw new Exception("Exception at backup");
        }

        /// <summary>
        /// Backs up one database, optionally zips it with a password and copies the result, then
        /// returns the path of the final .bak or .zip. The backup is written to output, while
        /// zipping, deleting and the returned path use zipPad combined with output's file name.
        /// </summary>
        [EvalMethod("SqlBackupAdvanced")]
        public string BackupDatabaseAdvanced(string connectionString, string database, string output, string password, bool zip, string copyDir, string zipPad)
        {
            //Extension toevoegen
            if (!output.ToLower().EndsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                output += ".bak";

            //laat backuppen
            var backupSucces = Backup(database, output, i => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "BackupProgress"), connectionString);
            // A false result from Backup stops the method before any zipping or copying.
            if (!backupSucces)
                throw new Exception("Exception at backup");

            //Zippen indien gewenst
            var path = Path.GetDirectoryName(output);
            // Takes the file name without its extension; for example, output "db1.bak" gives
            // "db1", which builds "<zipPad>/db1.bak" and "<zipPad>/db1.zip".
            var bakFile = Path.GetFileNameWithoutExtension(output);
            var returnFile = "";
            if (zip)
            {
                Zip.ZipFiles(new string[] { zipPad + "/" + bakFile + ".bak" }, zipPad + "/" + bakFile + ".zip", password, null, i => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "Zipping.."), true);

                //verwijder bakbestand
                File.Delete(zipPad + "/" + bakFile + ".bak");
                // The .bak has been deleted after zipping, so only the archive remains and its
                // path is returned.
                returnFile = zipPad + "/" + bakFile + ".zip";
            }
            else
            {
                returnFile = zipPad + "/" + bakFile + ".bak";
            }
            // The copy keeps the same file name in copyDir, and File.Copy without overwrite throws
            // if a file with that name already exists there.
            var fileName = Path.GetFileName(returnFile);

            //Kopieren indien gewenst
            if (!string.IsNullOrEmpty(copyDir))
                File.Copy(returnFile, copyDir + "/" + fileName);


            return returnFile;
        }


        /// <summary>
        /// Uses the fixed progress id 502 instead of Task.CurrentId. Failure is reported through
        /// the return value and an alert instead of an exception.
        /// </summary>
        [EvalMethod("RestoreDatabase", "restore een database backup", "sqlServer=database Server naam&database=de naam van de database welke herstelt moet worden&sourceFile=Naam met padvermelding van het bak bestand")]
        public bool RestoreDatabase(string sqlServer, string database, string sourceFile)
        {
            int currentId = 502;
            var succes = true;

            Instance.SetProgress?.Invoke(currentId, ProgressBarType.Bottom, 100, "RestoreProgress", false);

            // A Windows Forms timer increments the bar every 100 ms alongside Restore's own
            // percentage reports; each tick restarts the timer, and ticks arrive through the
            // Windows Forms message loop.
            var time = new System.Windows.Forms.Timer();
            time.Interval = 100;
            time.Tick += (s, e) =>
            {
                Instance.IncrementProgress?.Invoke(currentId, ProgressBarType.Bottom, "");
                time.Start();
            };
            time.Start();
            time.Enabled = true;
            try
            {
                try
                {
                    succes = Restore(sqlServer, database, sourceFile, i => Instance.InformProgress?.Invoke(currentId, ProgressBarType.Bottom, i, ""));
                }
                catch (Exception err)
                {
                    succes = false;
                    Logger.Error(err, "Error Restore database");
                    utility.AlertShow("restore database is niet gelukt : " + err.Message);
                }
            }
            finally
            {
                // The timer is stopped and the bar cleared on every path, including after a caught
                // failure.
                time.Stop();
                Instance.ClearProgress?.Invoke(currentId, ProgressBarType.All);
            }

            return succes;
        }

        /// <summary>
        /// When zipPad names a .zip file, its entries are extracted next to the archive before
        /// Restore runs. A false result throws; otherwise the bar is cleared and true is returned.
        /// </summary>
        [EvalMethod("restoredatabaseadvanced")]
        public bool RestoreDatabaseAdvanced(string sqlServer, string database, string sourceFile, string connectionString, string zipPad = null)
        {
            Instance.SetProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, 100, "RestoreProgress", false);
            var backupSucces = false;

            if (!string.IsNullOrEmpty(zipPad))
            {
                if (Path.GetExtension(zipPad).ToLower() == ".zip")
                {
                    using (var stream = File.OpenRead(zipPad))
                    {
                        var _files = Zip.Unzip(stream);
                        foreach (var f in _files)
                        {
                            //f.Key = verbose path

                            string fileNameLocal = Path.Combine(Path.GetDirectoryName(zipPad), Path.GetFileName(f.Key));

                            // Only each entry's file name is kept, so entries from subfolders land
                            // flat in the archive's folder, and File.Create overwrites any earlier
                            // file with the same name.
                            string directoryPath = Path.GetDirectoryName(fileNameLocal);
                            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
                            {
                                Directory.CreateDirectory(directoryPath);
                            }

                            using (FileStream writeStream = File.Create(fileNameLocal))
                            {
                                // Each entry stream is rewound before copying and disposed once it
                                // has been written.
                                f.Value.Seek(0, SeekOrigin.Begin);
                                f.Value.CopyTo(writeStream);
                                f.Value.Dispose();
                            }
                        }
                    }
                }
            }
            Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, 10, "RestoreProgress");

            // Restore reads sourceFile directly; the names of the extracted files are not passed
            // on to it.
            backupSucces = Restore(sqlServer, database, sourceFile, i => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "RestoreProgress"));

            if (!backupSucces)
                throw new Exception("Exception at restore");

            Instance.ClearProgress?.Invoke(Task.CurrentId, ProgressBarType.All);
            return backupSucces;
        }

        /// <summary>
        /// Calls RestoreOverride with the given connection string and throws when it returns false,
        /// so this method only ever returns true.
        /// </summary>
        public bool RestoreDatabaseOverwrite(string database, string input, string connectionString)
        {
            var backupSucces = RestoreOverride(database, input, i => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "RestoreProgress"), connectionString);
            if (!backupSucces)
                throw new Exception("Exception at restore");

            return backupSucces;
        }

        [EvalMethod("SqlShrinkDatabase")]
        public string ShrinkDatabase(string database, string connectionString)
        {
            // The rights check runs first, and a failure throws with the sysadmin/db_owner message
            // before any shrink is attempted.
            var sufficientRights = sqlBase.SufficientRights();
            if (!sufficientRights) throw new Exception("Onvoldoende rechten om te shrinken. Gebruiker moet sysadmin of db_owner zijn van de database " + database);
            var shrinkSuccess = Shrink(database, i => Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Bottom, i, "ShrinkProgess"), connectionString);

            if (!shrinkSuccess) throw new Exception("Exception at shrink");

            string results = string.Empty;
            // A numeric database value is treated as a database id and resolved with DB_NAME for
            // the message; for example, "5" runs SELECT DB_NAME(5). Any other value is echoed as
            // given.
            if (int.TryParse(database, out int dbId))
            {
                var dbName = sqlBase.RetrieveScalar<string>("SELECT DB_NAME(" + database + ")");
                results = "Database " + dbName + " is geshrinkt";
            }
            else
            {
                results = "Database " + database + " is geshrinkt";
            }

            return results;
        }

        [EvalMethod("CreateDatabase")]
        public string CreateDatabase(string databaseName, string filePath, string connectionString)
        {
            // The same rights check as in ShrinkDatabase runs before Create, and a false result
            // from Create becomes an exception naming the database.
            var sufficientRights = sqlBase.SufficientRights();
            if (!sufficientRights) throw new Exception($"Onvoldoende rechten om te shrinken. Gebruiker moet sysadmin of db_owner zijn van de database {databaseName}" );
            var creationSuccess = Create(databaseName, filePath, connectionString);

            if (!creationSuccess) throw new Exception("Error creating database " + databaseName);

            return $"{databaseName} created";
        }

        /// <summary>
        /// For each comma-separated database id, reads the header of that database's backup file
        /// and stores a version label and the compatibility level in its a7klantdatabase row. Ids
        /// whose header cannot be read are skipped without an update.
        /// </summary>
        [EvalMethod]
        public void SetSqlVersionFromBak(string cursorIds)
        {
            var ids = cursorIds.Split(',');
            foreach (var id in ids)
            {
                //Velden inlezen
                var path = sqlBase.RetrieveScalar<string>("select case when NULLIF(backupbestand,'') is null then 'D:\\databases\\negentien\\backup\\' + databasenaam + '.bak' else backupbestand end as backupbestand FROM " + Instance.InternDb + "a7klantdatabase where databaseid = " + id.Quote());

                // The path comes from backupbestand, or, when that is null or empty, from a fixed
                // folder plus databasenaam and ".bak".
                DataTable dt = null;
                dt = sqlBase.RetrieveDataTable("	RESTORE HEADERONLY FROM DISK = N" + path.Quote() + "", out var sqlError, 40, "", false);
                // A null table or any reported SQL error skips this id, leaving its row unchanged.
                if (dt == null || !string.IsNullOrEmpty(sqlError))
                {
                    continue;
                }
                // Only the first header row is used, with 0 passed as the default for both
                // columns.
                int version = dt.Rows[0].GetAs("Databaseversion", 0);
                int compatibility = dt.Rows[0].GetAs("CompatibilityLevel",0);

                // DetermineSqlVersion turns the header's version number into a label, which is
                // written together with the compatibility level.
                var sqlVersion = DetermineSqlVersion(version);
                //Update alle velden in array
                sqlBase.ExecuteQuery($"Update  {Instance.InternDb}a7klantdatabase set KlantSqlVersie = {sqlVersion.Quote()}, compatibilityLevel = {compatibility} where databaseid = {id.Quote()} ");
            }
        }

        /// <summary>
        /// Maps a backup header's Databaseversion value to a label. Both 660 and 661 give the 2008
        /// R2 label, and any unlisted value gives "onbekend".
        /// </summary>
        private string DetermineSqlVersion(int dbVersion)
        {
            switch (dbVersion)
            {
                case 869:
                    return "SQL Server 2017";
                case 852:
                    return "SQL Server 2016";
                case 782:
                    return "SQL Server 2014";
                case 706:
                    return "SQL Server 2012";
                case 660:
                    return "SQL Server 2008 R2";
                case 661:
                    return "SQL Server 2008 R2";
                case 655:
                    return "SQL Server 2008";
                default:
                    return "onbekend";
            }
        }
    }
}
