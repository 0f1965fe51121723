/*
 * Runs a database-driven job queue for one environment, built on two polling loops that move rows
 * of the gequeue table through states held in their voortgang column. The background monitor in
 * InformTask opens its own connection every second and picks up new rows with an empty voortgang.
 * It runs ping jobs itself and marks every other due row 'queued' unless the database is paused.
 * The loop in Start claims the oldest 'queued' row every two seconds, stamps it with a start time
 * and this machine's name, and runs it on its own thread. ExecuteTask runs a row as a raw query,
 * as a function looked up in a8visualbasic, or as a parsed call, then writes the outcome back:
 * user jobs end as 'klaar' or 'fout', while server jobs are logged and then deleted or rescheduled
 * with an empty voortgang.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Threading;
using System.IO;

using _selraLio;
using _selraLio.Enums;
using _selraLio.Interfaces;
using _selraLio.Objects;
using _selraLio.General;
using _elmeVik;
using _ixsaZo.Objects;
using _ixsaZo.Helpers;
using _priviVel;

using static _selraLio.ExtensionMethodsString;
using static _selraLio.ExtensionMethodsObject;
using static _selraLio.ExtensionMethodsLegacy;
using static _selraLio.ExtensionMethodsDictionary;

namespace _synoNor
{
    public class QueueTaskXP : QueueTaskGeneric
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first monitor pass always writes the hourly "still
        /// active" line; it is also reset whenever the monitor picks up a row, so that line only
        /// appears after 60 minutes with neither.
        /// </summary>
        DateTime lastActive;
        /// <summary>
        /// Sets the lowest supported version to 22 and builds the XP mail processor, mailer and
        /// document generator from the same database access and session that the base class
        /// receives.
        /// </summary>
        public QueueTaskXP(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities) : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
            MinimalVersion = 22; // huidige laagste versie in deze service

            IMailProcessor mailProcessor = new MailProcessorXP(sqlBase, instance);
            velravexMailer = new VelravexMailer(sqlBase, VelravexVersions.XP, -1, Instance, mailProcessor);
            documentGenerator = new _dalsaVio.DocumentGenerator(sqlBase, Instance);
        }

        /// <summary>
        /// Stores serverId, environment and destination before starting the monitor, because both
        /// loops and ExecuteTask read these fields; then runs the claiming loop until the token is
        /// cancelled.
        /// </summary>
        public override async Task Start(CancellationToken cancellationToken, int serverId, VelravexVersions destination, string environment)
        {

            this.serverId = serverId;
            this.environment = environment;
            this.destination = destination;

            // Only progress reports for the queue progress bar reach the queue row's status;
            // reports for any other bar type are dropped.
            Instance.InformProgress = (processId, progressBar, progress, caption) =>
            {
                if (progressBar == ProgressBarType.Queue)
                {
                    UpdateQueueStatus(processId, caption, progress, "queue");
                }
            };

            // Rewrites toserve on every ilwerkplek row whose value starts with this machine's name
            // and a space, so it reads "<machine> versie <version>" for the current session
            // version; the returned value is not used further.
            var runningInfo = sqlBase.ExecuteQuery($"update ilwerkplek set toserve={$"{System.Environment.MachineName} versie {Instance.Version}".Quote()} where toserve like '{System.Environment.MachineName} %'");

            TaskStatusManager.UpdateStatus("QueueTaskXP", environment, "Started", $"Destination: {destination}, Environment: {environment}");
            // The returned task is discarded, so exceptions escaping InformTask are not observed
            // here; the monitor stops only through the same cancellation token.
            _ = Task.Run(() => InformTask(cancellationToken));

            // Flips between "-" and "|" on each poll that reaches the database and is written into
            // the status text, so a watcher can see the loop turning even when no job is found.
            string indicator = "-";
            // Names the job being run so the outer catch can report it; "nieuwe taak" marks a
            // failure before any row was picked, and null is restored once a run has finished.
            string lastProcess = null;
            while (!cancellationToken.IsCancellationRequested)
            {
                lastProcess = "nieuwe taak";
                try
                {
                    WaitIfSingleUser();
                    if (!sqlBase.OnPause)
                    {
                        string sql = null;
                        // Takes at most one due row that the monitor has marked 'queued' and that
                        // is either unassigned or assigned to this machine. Its serverid must be 1
                        // or 4, and a null serverid counts as 2, so such rows are skipped.
                        // Ordering by queueid runs the oldest row first, and ping rows are left to
                        // the monitor.
                        var taskList = sqlBase.RetrieveObjects<QueueRecord>($"SELECT TOP 1 q.* FROM gequeue q WHERE moment <= GETDATE()  AND voortgang = 'queued' and  (isnull(serviceserver, '') = '' or serviceserver = {System.Environment.MachineName.Trim().Quote()}) and isnull(serverid, 2 ) in (1,4) and  isnull(uittevoeren,'') <> 'ping' ORDER BY queueid", out sql, false, "Check For processing");
                        QueueRecord queueTask = taskList?.FirstOrDefault();
 
                        indicator = indicator == "-" ? "|" : "-";

                        if (queueTask != null)
                        {
                            lastProcess = $"{queueTask.definition} {queueTask.UitTeVoeren}";

                            List<SqlParameter> p = new List<SqlParameter>
                            {
                                new SqlParameter("@progress", $"Gestart om {Instance.WorkDate.Werkmoment():HH:mm}"),
                                new SqlParameter("@serverid", serverId),
                                new SqlParameter("@servername", System.Environment.MachineName),
                                new SqlParameter("@taskId", queueTask.Id),
                            };
                            // Claims the row before running it: replacing 'queued' with the start
                            // time takes the row out of the filter above, so the next poll does
                            // not pick it again. serviceServer records which machine took it.
                            sqlBase.ExecuteQuery("UPDATE gequeue SET voortgang = @progress, voortgang2 = '', serviceServer = @servername WHERE queueid = @taskId", p, "Mark start processing", false);
                            try
                            {
                                // start in dit/this tehread
                                ExecuteTask(queueTask, environment);
                            }
                            catch (System.Exception e)
                            {
                                // The row is not updated here, so a run that throws before its own
                                // write-back keeps the start-time progress set above.
                                Logger.Info($"{environment}, Fout opgetreden in Uitvoeren GeQueue taak {queueTask.UitTeVoeren}, error: {e.Message}");
                            }

                        }
                        lastProcess = null;
                    }
                    // This pause sits inside the try, so a poll that throws goes straight to the
                    // status update without waiting two seconds.
                    Thread.Sleep(2000);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("Fout opgetreden in Uitvoeren GeQueue taak, taak " + lastProcess + " gestopt: " + e.Message);
                    Logger.Error($"{environment}, Fout opgetreden in Uitvoeren GeQueue taak, taak { lastProcess} gestopt: {e.Message}");
                }
                // Written after every iteration, whether a job ran, none was found, or an
                // exception was caught.
                TaskStatusManager.UpdateStatus("QueueTaskXP", environment, $"Running: indicator={indicator}", $"Destination: {destination}, Environment: {environment}");
            }
            TaskStatusManager.UpdateStatus("QueueTaskXP", environment, "Stopped", $"Destination: {destination}, Environment: {environment}");
            Logger.Info($"{environment}, Uitvoeren GeQueue taak stoppen.");
        }
        /// <summary>
        /// Keeps one connection object that is opened at the start of each pass and closed in
        /// finally, so no connection is held during the one-second sleep; the object is disposed
        /// only after cancellation.
        /// </summary>
        private async Task InformTask(CancellationToken cancellationToken)
        {
            var connection = sqlBase.CreateConnection(sqlBase.ConnectionString, true);
            // Closed right after creation so that every pass can begin with Open().
            connection.Close();
            bool writtenAlert = false;
            while (!cancellationToken.IsCancellationRequested)
            {
                int attempts = 0;
                try
                {
                    connection.Open();
                    WaitIfSingleUser();

                    // The database counts as paused when the database access object reports a
                    // pause, when any queue row has the aanroep 'pauzeer2serve', or when
                    // a2database has a positive stacktracing value. Later checks are skipped once
                    // an earlier one is true.
                    bool singleUser = sqlBase.OnPause
                        || GetScalar<int>(connection, "SELECT count( q.queueId) FROM gequeue q WHERE q.aanroep = 'pauzeer2serve'", 0, "queue check queue Pauze") > 0
                        || GetScalar<int>(connection, "select stacktracing from a2database") > 0;
                    // writtenAlert makes the pause and resume messages appear once per change of
                    // state instead of on every pass: it is set on the first paused pass and
                    // cleared on the first pass after the pause ends.
                    if (singleUser && !writtenAlert)
                    {
                        if (sqlBase.OnPause)
                        {
                            LogMessage(this, $"QueueTask {environment}, Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                            Console.WriteLine($"queueTask {environment} Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                            Logger.Info($"QueueTask {environment}, Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                            writtenAlert = true;
                            Thread.Sleep(2000);
                        }
                        else
                        {
                            LogMessage(this, $"QueueTask {environment}, Tijdelijk uitgeschakeld, zalviTor staat in update.");
                            Console.WriteLine($"queueTask {environment} Tijdelijk uitgeschakeld, zalviTor staat in update.");
                            Logger.Info($"QueueTask {environment}, Tijdelijk uitgeschakeld, zalviTor staat in update.");
                        }
                        writtenAlert = true;
                    }
                    else if (!singleUser && writtenAlert)
                    {
                        LogMessage(this, "QueueTask Weer actief.");
                        Console.WriteLine("QueueTask Weer actief.");
                        Logger.Info("QueueTask Weer actief.");
                        writtenAlert = false;
                    }

                    if (!sqlBase.OnPause)
                    {
                        WaitIfSingleUser();
                        if (lastActive.AddMinutes(60) < DateTime.Now)
                        {
                            Logger.Info($"QueueTask {environment}, still active.");
                            lastActive = DateTime.Now;
                        }

                        // Unlike the filter in Start, this one selects rows whose voortgang is
                        // empty or null, meaning new or rescheduled rows that have not been routed
                        // yet. The serviceserver and serverid filters are the same, and the oldest
                        // row comes first.
                        var taskList = GetObjects<QueueRecord>(connection, $"SELECT TOP 1 q.* FROM gequeue q  WHERE moment <= GETDATE()  AND ISNULL(voortgang, '') = '' and  (isnull(serviceserver, '') = '' or serviceserver = {System.Environment.MachineName.Trim().Quote()})  and isnull(q.serverid,2) in (1,4) ORDER BY queueid");

                        var queueTask = taskList?.FirstOrDefault();
                        if (queueTask != null)
                        {
                            // Turns a null UitTeVoeren into an empty string so that the ping test
                            // below can call Equals on it.
                            queueTask.UitTeVoeren = queueTask.UitTeVoeren ?? "";

                            lastActive = DateTime.Now;
                            // Starts with two parameters. A third, @progress, is added only by the
                            // ping branch or for a non-ping row while the database is not paused,
                            // and that count decides below whether the row is rewritten.
                            List<SqlParameter> p = new List<SqlParameter>
                            {
                                new SqlParameter("@serverid", serverId),
                                new SqlParameter("@taskId", queueTask.Id),
                            };
                            // A row is a ping when UitTeVoeren is "ping" in any case, when Aanroep
                            // starts with "ping", or when its function id is 66. Pings run here on
                            // the monitor thread and are never handed to Start.
                            if (queueTask.UitTeVoeren.Equals("ping", StringComparison.InvariantCultureIgnoreCase) || (queueTask.Aanroep?.StartsWith("ping", StringComparison.OrdinalIgnoreCase) ?? false) || queueTask.FunctionId == 66)
                            {
                                var serv = CheckRequestedServer(queueTask.Aanroep);
                                // A ping that names another server is left to that server for its
                                // first 10 seconds. For example, a row stamped 12:00:00 naming
                                // another machine is skipped until 12:00:10, after which this
                                // machine answers it as well. continue still runs finally, which
                                // closes the connection, but it skips the sleep at the end of the
                                // pass.
                                bool recentlyAdded = queueTask.Moment.AddSeconds(10) > DateTime.Now;
                                if (!serv.IsBlank() && !serv.Equals(System.Environment.MachineName.Trim(), StringComparison.OrdinalIgnoreCase) && recentlyAdded) continue;

                                // While paused, the ping is still answered, but with progress and
                                // Aanroep set to "uit", so ExecuteTask runs with that value
                                // instead of the original call.
                                if (singleUser)
                                {
                                    queueTask.Aanroep = "uit";
                                    p.Add(new SqlParameter("@progress", "uit"));
                                }
                                else
                                {
                                    p.Add(new SqlParameter("@progress", $"Gestart om {Instance.WorkDate.Werkmoment():HH:mm}"));
                                }
                                try
                                {
                                    // voortgang2 'gestart' marks a ping started by the monitor
                                    // itself; after ExecuteTask, continue moves to the next pass
                                    // without the rewrite below.
                                    string sql = "UPDATE gequeue SET voortgang = @Progress, voortgang2 = 'gestart' WHERE queueid = @taskId";
                                    var command = sqlBase.NewCommand(sql, connection, p);
                                    command.ExecuteNonQuery();
                                    ExecuteTask(queueTask, environment);
                                    continue;
                                }
                                catch (System.Exception e)
                                {
                                    // After a failure the code falls through to the update below.
                                    // p then holds three parameters, so the row is rewritten with
                                    // the ping's progress value and voortgang2 is cleared.
                                    Console.WriteLine($"Fout opgetreden in Uitvoeren GeQueue taak {queueTask.UitTeVoeren}, error: {e.Message}");
                                    Logger.Info($"{environment}, Fout opgetreden in Uitvoeren GeQueue taak {queueTask.UitTeVoeren}, error: {e.Message}");
                                }
                            }
                            else if (!singleUser)
                            {
                                // Hands a normal row to the loop in Start by marking it 'queued'.
                                // While paused nothing is added, so the row keeps its empty
                                // voortgang and is seen again on a later pass.
                                p.Add(new SqlParameter("@progress", "queued"));
                            }
                            // Three parameters mean @serverid, @taskId and a @progress were set.
                            // With only two, which happens for a normal row while paused, the row
                            // is left untouched.
                            if (p.Count == 3)
                            {
                                string sql = "UPDATE gequeue SET voortgang = @progress, voortgang2 = '' WHERE queueid = @taskId";
                                var command = sqlBase.NewCommand(sql, connection, p);
                                command.ExecuteNonQuery();
                            }
                        }
                        queueTask = null;
                        attempts = 0;
                    }
                }
                catch (System.Exception exception)
                {
                    ++attempts;
                    Logger.Error($"{environment}, Fout opgetreden in Uitvoeren GeQueue monitoring taak : " + exception.Message);
                    if (attempts > 10)
                    {
                        Logger.Error($"{environment}, Fout opgetreden in Uitvoeren GeQueue monitoring taak, aantal pogingen overschreden.");
                        System.Environment.Exit(1);
                    }
                    Thread.Sleep(1000);
                }
                finally
                {
                    connection.Close();
                }
                Thread.Sleep(1000);
            }
            connection.Dispose();
        }
        /// <summary>
        /// Returns the server a ping asks for, or an empty string when none is named. A
        /// function-style call is split by EvalManager and its parameter part is read as a value
        /// dictionary, while a plain parameter string is read directly; in both cases only the
        /// "server" key counts.
        /// </summary>
        private string CheckRequestedServer(string aanroep)
        {
            var result = string.Empty;
            if (aanroep.IsfunctionCall())
            {
                var commandset = EvalManager.AnalyseCommand(aanroep);
                var paramstring = commandset.FirstOrDefault(x => x.Key == MethodElements.parameter).Value;
                if (paramstring is object && paramstring.ToValueDictionary().TryGetAs<string>("server", out var match)) result = match;
                else result = string.Empty;
            }
            else if (!string.IsNullOrEmpty(aanroep) && IsParamString(aanroep))
            {
                var values = aanroep.ToValueDictionary();
                if (values.ContainsKey("server"))
                {
                    result = values.GetAs<string>("server");
                }
            }
            return result;
        }

        /// <summary>
        /// The job's files (Ask2Service's blobs, in gequeueblob) written to a folder of this service's own:
        /// "&amp;files=" with their paths here, as the call reads them; "" for a job without.
        /// </summary>
        private string JobFiles(int queueId)
        {
            var blobs = sqlBase.RetrieveData($"select bestandsnaam, blob from gequeueblob where queueid = {queueId} order by queueblobid");
            if (!(blobs?.Count > 0))
                return "";
            // Gives each job its own folder under the temp path, keyed by environment and queue
            // id, so jobs never share a folder; CreateDirectory also succeeds when the folder
            // already exists.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "2serve", environment, queueId.ToString())).FullName;
            return "&files=" + string.Join(",", blobs.Select(blob =>
            {
                // Keeps only the part after the last backslash or slash, so "docs\report.pdf" is
                // written as report.pdf. For example, queue 17 with blobs "a/x.pdf" and "y.txt"
                // yields "&files=<temp>/2serve/<env>/17/x.pdf,<temp>/2serve/<env>/17/y.txt". Two
                // blobs with the same final name are written to one file, the later overwriting
                // the earlier, and both paths are still listed.
                string file = Path.Combine(folder, blob.GetAs<string>("bestandsnaam").Split('\\', '/').Last());
                File.WriteAllBytes(file, (byte[])blob["blob"]);
                return file;
            }));
        }

        /// <summary>
        /// Runs one claimed row for either loop and records its outcome. The row is tried in order
        /// as a raw query, as a function chosen by FunctionId, or as a call parsed from Aanroep;
        /// result and worked then decide the log level and the final write-back.
        /// </summary>
        private void ExecuteTask(QueueRecord queueTask, string environment)
        {
            object result = null;
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {destination}_{environment}| {queueTask.definition} {queueTask.UitTeVoeren}");
            Logger.Info($"{destination}_{environment}| {queueTask.definition} {queueTask.UitTeVoeren}");

            bool worked = true;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Picks the text that may be a query. When Aanroep is a parameter string holding a
            // "params" key, that key's value is used; otherwise Aanroep is used unchanged.
            var requestedQuery = !string.IsNullOrEmpty(queueTask.Aanroep) && IsParamString(queueTask.Aanroep) ? queueTask.Aanroep.ToValueDictionary().ContainsKey("params") ? queueTask.Aanroep.ToValueDictionary().GetAs<string>("params") : queueTask.Aanroep : queueTask.Aanroep;
            if (!string.IsNullOrEmpty(requestedQuery) && IsQuery(requestedQuery))
            {
                Console.WriteLine("Uitvoeren query:\r\n" + requestedQuery);
                Logger.Info("Uitvoeren query:\r\n" + requestedQuery);
                // worked is not changed on this route; a failing query shows only in the "FOUT:"
                // prefix of result, which the log step below matches without regard to case.
                sqlBase.ExecuteQuery(requestedQuery, out string error, "");
                result = String.IsNullOrEmpty(error) ? "Opdracht uitgevoerd" : "FOUT:" + error;
            }
            else if (queueTask.FunctionId > 0) //uitvoeren uit info
            {
                string dbResult = null;
                // Function id 9999 skips the lookup and builds the record from UitTeVoeren; any
                // other id is looked up in a8visualbasic by vbid, and only the first row is used.
                var functionRecord = queueTask.FunctionId == 9999
                    ? new Dictionary<string, object> { { "definitie", queueTask.UitTeVoeren }, { "aansturing", queueTask.UitTeVoeren + "(aansturing)" } }
                    : sqlBase.RetrieveData($"select ceedefinitie as definitie, maginoefen, aansturing from a8visualbasic where vbid = {queueTask.FunctionId}", out dbResult, "GetFunctionInfo", true)?.FirstOrDefault();
                if (functionRecord != null)
                {
                    // In a practice database only functions with a nonzero maginoefen may run; a
                    // zero blocks the call and marks the run as failed.
                    if (Instance.PracticeDB && functionRecord.GetAs<int>("maginoefen") == 0)
                    {
                        if (Debugger.IsAttached) Debugger.Break();
                        Console.WriteLine("Mag niet in Oefendatabase:\r\n" + functionRecord.GetAs<string>("definitie"));
                        Logger.Info("Mag niet in oefendatabase:\r\n" + functionRecord.GetAs<string>("definitie"));
                        worked = false;
                        result = "fout: Mag niet in oefendatabase:\r\n" + functionRecord.GetAs<string>("definitie");
                    }
                    else
                    {
                        // The function receives Aanroep followed by any "&files=" list from
                        // JobFiles. The queue id and environment are inserted in front of it
                        // below, giving [id, environment, aanroep+files].
                        List<object> parameters = new List<object> { queueTask.Aanroep + JobFiles(queueTask.Id) };
                        var requestedFunction = functionRecord.GetAs<string>("definitie");
                        // Cuts the definition at its first '(' so that only the name is called:
                        // "Export(aansturing)" becomes "Export", and a definition without '(' is
                        // used whole.
                        var functionName = requestedFunction.Substring(0, requestedFunction.Contains('(') ? requestedFunction.IndexOf("(") : requestedFunction.Length);
                        try
                        {
                            parameters.Insert(0, environment);
                            parameters.Insert(0, queueTask.Id);
                            var callResult = EvalCall(functionName, parameters, serverId, queueTask.Id); // background job, work at will!

                            // Set to "" before the call result is checked, so a non-string call
                            // result is recorded as an empty result with worked still true.
                            result = "";
                            if (callResult is string resultString)
                            {

                                // A string starting with "fout:" or "error:", in any case, marks
                                // the run as failed; any other string marks it as worked.
                                if (resultString.StartsWith("fout:", StringComparison.OrdinalIgnoreCase) || resultString.StartsWith("error:", StringComparison.OrdinalIgnoreCase)) worked = false;
                                else worked = true;


                                if (!string.IsNullOrEmpty(resultString))
                                {
                                    // Because result was just set to "", no line break is added
                                    // and result ends up equal to resultString.
                                    result = $"{result}{(string.IsNullOrEmpty((string)result) ? "" : "\r\n")}{resultString}";
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            Logger.Error(e, $"{environment}, Error executing {queueTask.Aanroep} - {queueTask.instruction}");
                            result = $"Error executing {queueTask.Aanroep} - {queueTask.instruction}: {e.Message} \r\n {e.StackTrace}";
                            worked = false;
                        }
                    }
                }
                else
                {
                    result = $"fout: functieId {queueTask.FunctionId} bestaat niet => {queueTask.Aanroep} - {queueTask.instruction ?? ""}";
                }
            }
            else
            {
                try
                {
                    var uitTeVoeren = string.Empty;

                    uitTeVoeren = queueTask.Aanroep;


                    // EvalManager splits Aanroep into elements keyed by MethodElements; the
                    // function name element selects the method, and the remaining elements become
                    // its arguments.
                    var commandset = EvalManager.AnalyseCommand(uitTeVoeren);
                    var methode = commandset.FirstOrDefault(x => x.Key == MethodElements.functionName).Value;
                    if (methode is object)
                    {
                        //check wel bekend zijn in de functietabel
                        string newDb = null;
                        // LIKE with a trailing % matches the name as a prefix, so "Export" also
                        // matches longer definitions that start with it; only the first returned
                        // row is used.
                        var match = sqlBase.RetrieveData($"select ceedefinitie as definitie, maginoefen, aansturing from a8visualbasic where ceedefinitie like {(methode + "%").Quote()}", out newDb, "GetFunctionInfo", true)?.FirstOrDefault();

                        // In the databases named testdb23 and testdb, a method missing from
                        // a8visualbasic is still allowed, through a record that permits use in a
                        // practice database.
                        if (match == null && (Instance.DataBase.Equals("testdb23", StringComparison.OrdinalIgnoreCase) || Instance.DataBase.Equals("testdb", StringComparison.OrdinalIgnoreCase)))
                        {
                            Console.WriteLine($"{methode} bestaat nog niet in a8visualbasic tabel!");
                            match = new Dictionary<string, object> { { "maginoefen", 1 } };
                        }
                        if (match != null)
                        {
                            if (!Instance.PracticeDB || match.GetAs<int>("maginoefen") == 1)
                            {
                                // Arguments keep the order of the parsed elements, with the queue
                                // id and environment in front; a call with two parameter elements
                                // becomes [id, environment, p1, p2].
                                List<object> parameters = commandset.Where(x => x.Key != MethodElements.functionName).Select(x => x.Value).ToList<object>();
                                parameters.Insert(0, environment);
                                parameters.Insert(0, queueTask.Id);
                                // The call result is stored exactly as returned, string or not,
                                // and worked stays true on this path.
                                result = EvalCall(methode, parameters, serverId, queueTask.Id); // background job, work at will!
                            }
                            else
                            {
                                Console.WriteLine("Mag niet in oefendatabase:\r\n" + uitTeVoeren);
                                Logger.Info("Mag niet in oefendatabase:\r\n" + uitTeVoeren);
                                worked = false;
                                result = "fout: Mag niet in oefendatabase:\r\n" + uitTeVoeren;
                            }
                        }
                        else
                        {
                            // Only a console line is written when the method is not found, and
                            // result stays null for the logging and write-back below.
                            Console.WriteLine($"Fout: functie {queueTask.Aanroep} niet gevonden in a8visualbasic");
                        }
                    }
                    else
                    {
                        Logger.Trace($"{environment}, geen methode ontvangen");
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Error(e, $"{environment}, Error executing {queueTask.Aanroep} - {queueTask.instruction}");
                    result = $"Error executing {queueTask.Aanroep} - {queueTask.instruction}: {e.Message} \r\n {e.StackTrace}";
                    worked = false;
                }
            }
            // A string result starting with "fout" or "error", in any case, is logged as a
            // warning; anything else, including null, goes to the info log.
            if (result is string logresult && (logresult.StartsWith("fout", StringComparison.OrdinalIgnoreCase) || logresult.StartsWith("error", StringComparison.OrdinalIgnoreCase)))
            {
                Logger.Warn((string)result);
            }
            else
            {
                Logger.Info(result?.ToString());
            }

            Console.WriteLine(result);
            sw.Stop();
            TimeSpan ts = sw.Elapsed;
            // Formats hours, minutes, seconds and hundredths; 65,347 ms elapsed gives
            // "00:01:05.34", because 347 ms / 10 = 34.
            string elapsedTime = System.String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                ts.Hours, ts.Minutes, ts.Seconds,
                ts.Milliseconds / 10);
            Console.WriteLine("RunTime " + elapsedTime);

            // A row without a positive GebruikerId is handled as a server job, which is logged and
            // then removed or rescheduled; a row with a user id gets a final 'klaar' or 'fout'
            // state instead.
            if (queueTask.GebruikerId <= 0)
            {
                // Copies the function id, queue id, user id and call from the gequeue row itself,
                // together with the success flag, this machine's name and the result text.
                sqlBase.ExecuteQuery($@"insert into udservicelog(functieid, queueid, door, op, resultaat, computer, server, aanroep, antwoord) 
                  select functieid, queueid, gebruikerid, getdate(), {(worked ? 1 : 0)}, '', {System.Environment.MachineName.Trim().Quote()}, aanroep, {result.Quote()} from gequeue where queueid = {queueTask.Id}");
                //logging server tasks
                sqlBase.ExecuteQuery(@"with ss as (select servicelogid, rank() over (partition by functieid, aanroep, door order by op desc) as rij from udservicelog) 
                       delete from udservicelog where servicelogid in (select servicelogid from ss where rij >5)");
                // The statement above keeps only the five newest log rows per function id, call
                // and user, deleting rows ranked above 5 by op in descending order; equal op
                // values share a rank, so ties can keep more than five.
                Console.WriteLine("server task, so handle it here");
                // Eenheden Unknown marks a one-off job, and its row is deleted after the run.
                if (queueTask.Eenheden == EenheidEnum.Unknown)
                {
                    sqlBase.ExecuteQuery($"DELETE FROM gequeue WHERE queueid = {queueTask.Id}");

                }
                else
                {
                    //bijwerken gequeue bij veelvoudig uitvoeren
                    DateTime newmoment = queueTask.Moment;
                    var now = DateTime.Now;
                    if (queueTask.OpEen == OpEenEnum.Nachtmonitoring && int.Parse(now.ToString("HHmm")) > 2000)
                    {
                        now = now.AddDays(1);
                    }
                    now = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
                    // Moves the old moment forward by Duur units until it passes the current time,
                    // so missed runs are skipped rather than caught up. For example, an
                    // every-15-minutes job (unit 1) due at 08:00 and finished at 08:50 steps
                    // through 08:15, 08:30 and 08:45 to 09:00. The loop ends only then, so it
                    // relies on a positive Duur and a unit from 1 to 5.
                    do
                    {
                        switch ((int)queueTask.Eenheden)
                        {
                            case 1: //elke x minuten
                                newmoment = newmoment.AddMinutes(queueTask.Duur);
                                break;
                            case 2: //elke x uur
                                newmoment = newmoment.AddHours(queueTask.Duur);
                                break;
                            case 3: //elke x dag
                                newmoment = newmoment.AddDays(queueTask.Duur);
                                break;
                            case 4: //elke x week
                                newmoment = newmoment.AddDays(queueTask.Duur * 7);
                                break;
                            case 5: //elke x maand
                                newmoment = newmoment.AddMonths(queueTask.Duur);
                                break;
                        }
                    }
                    while (newmoment <= DateTime.Now);
                    // Resetting voortgang to empty returns the row to the monitor, which routes it
                    // again once moment is due; keren counts the runs, and voortgang2 keeps the
                    // latest result.
                    sqlBase.ExecuteQuery($@"UPDATE gequeue SET voortgang='', percentage = 0, voortgang2 = {result.Quote()}, moment={newmoment.Quote(null, 1)},op={Instance.WorkDate.Werkmoment().Quote(null, 1)},keren=keren+1
                                            WHERE queueid={queueTask.Id}");
                }
            }
            else
            {
                // These parameters are used only by the failure update; the success update builds
                // its SQL text inline.
                List<SqlParameter> p = new List<SqlParameter>
                {
                    new SqlParameter("@progress", result?.ToString()),
                    new SqlParameter("@modified", DateTime.Now),
                    new SqlParameter("@times", queueTask.Keren+1),
                    new SqlParameter("@queueid", queueTask.Id)
                };
                Console.WriteLine($"db {Instance.DataBase} update queue {queueTask.Id}");
                if (worked)
                {

                    Console.WriteLine($"UPDATE gequeue SET voortgang = 'klaar', voortgang2 = {result.Quote()}, op = getdate(), keren = {queueTask.Keren} WHERE queueid = {queueTask.Id}");
                    // A successful user job gets 'klaar', the result and the current time; any
                    // error from this update is only written to the console.
                    int rowsAffected = sqlBase.ExecuteQuery($"UPDATE gequeue SET voortgang = 'klaar', voortgang2 = {result.Quote()}, op = getdate(), keren = {queueTask.Keren} WHERE queueid = {queueTask.Id}", out string error);
                    Console.WriteLine(error);
                }
                else
                {
                    Console.WriteLine($"UPDATE gequeue SET voortgang = 'fout', voortgang2 = {result.Quote()}, op = getdate(), keren = {queueTask.Keren} WHERE queueid = {queueTask.Id}");

                    string updateError = null;
                    // A failed user job gets 'fout', the result, the current time and a run count
                    // of Keren + 1.
                    sqlBase.ExecuteQuery("UPDATE gequeue SET voortgang = 'fout', voortgang2 = @progress, op = @modified, keren = @times WHERE queueid = @queueid", p, out updateError);
                }
            }
        }
    }
}    // end namespace _synoNor
