/*
 * Reads the service configuration and starts background tasks for every configured database
 * environment. It stops them again on request. OnStart enumerates StartProcessing, an iterator
 * that validates each environment and yields progress lines; OnStart writes each line to the
 * Windows event log and the logger. For each valid environment a session is prepared, an optional
 * user task sets ServerId through a callback, and each named task runs with its own database
 * objects. All started tasks share one CancellationTokenSource and one task list. StopProcessing
 * cancels that source and waits for the tasks. GetConfigItem depends on config, which only
 * StartProcessing assigns, so it must not be called before enumeration has begun.
 */
using _elmeVik;

using _priviVel;

using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;

using _ralveTia;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _synoNor
{
    public class _2WorkService : _selraLio.Interfaces.I2WorkService
    {
        #region private fields
        /// <summary>
        /// Shared by every task started in one run, across all environments; null until the first
        /// environment reaches task start, and replaced only when it is null or already cancelled.
        /// </summary>
        System.Threading.CancellationTokenSource CancellationSource;
        /// <summary>
        /// Every Task started by StartProcessing is added here so StopProcessing can wait on all of
        /// them together.
        /// </summary>
        List<Task> tasks;
        private readonly System.Windows.Forms.Timer startTimer;
        private readonly EventLog eventLog1;
        /// <summary>
        /// Assigned at the start of StartProcessing, either from a machine-named file or from the
        /// executable's own configuration; GetConfigItem and all per-environment lookups read it.
        /// </summary>
        Configuration config;
        #endregion

        #region interface I2WorkService

        /// <summary>
        /// Win32 call to report service state to the service control manager; SetLastError lets the
        /// Win32 error code be read after a failed call.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetServiceStatus(IntPtr handle, ref ServiceStatus serviceStatus);

        /// <summary>
        /// Starts each environment at 0 and is set to a non-zero id by the callback handed to the
        /// user task; tasks started later receive the value current at their start.
        /// </summary>
        public int ServerId { get; private set; }

        public string GetConfigItem(string name)
        {
            // Returns null when the key is absent, so callers must handle a missing setting. Keys compare
            // without case as on .NET (Mono's settings collection is case-sensitive): ServiceConfig writes them in lower case.
            return (config.AppSettings.Settings[name] ?? config.AppSettings.Settings.Cast<KeyValueConfigurationElement>().FirstOrDefault(s => string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase)))?.Value;
        }
        #endregion

        private readonly string version = "2605018";

        private readonly string buildNr = "1700";

        #region properties
        public List<string> RecentLog { get; } = new List<string>();


        #endregion

        #region Constructors
        public _2WorkService()
        {
            eventLog1 = new EventLog { Source = "2WorkService", Log = "" };
        }
        #endregion
        /// <summary>
        /// Routes a message to the logger only; an error is written at Warn level, not Error, and
        /// anything else at Info.
        /// </summary>
        public void EventLogger(bool error, string message)
        {
            if (error)
            {
                Logger.Warn(message);
            }
            else
            {
                Logger.Info(message);
            }
        }

        #region Service callbacks
        public void OnStart(string[] args)
        {
            try
            {
                // The start message carries the version field so the event log shows which build
                // is running.
                eventLog1.WriteEntry($"2Serve ({version}) wordt gestart.");
                Logger.Info($"2Serve ({version}) wordt gestart.");

                // StartProcessing is lazy, so nothing in it runs until this loop pulls lines. An
                // exception thrown partway through ends the loop and is handled by the catch
                // below.
                foreach (string result in StartProcessing(args))
                {
                    // A yielded result can hold several messages joined with "\r\n", so it is
                    // split so that each message becomes its own event log entry.
                    string[] parts = result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in parts)
                    {
                        if (!string.IsNullOrWhiteSpace(part))
                        {
                            // Severity is taken from the text itself: any line containing "fout",
                            // in any case, is logged as an error. For example "\tFout: Archief:
                            // ..." becomes an Error entry and "\tArchief: ..." an Information
                            // entry.
                            EventLogEntryType logEntryType = part.Contains("fout", StringComparison.OrdinalIgnoreCase) ? EventLogEntryType.Error : EventLogEntryType.Information;
                            eventLog1.WriteEntry(part, logEntryType);
                            if (logEntryType == EventLogEntryType.Error)
                            {
                                Logger.Error(part);
                            }
                            else
                            {
                                Logger.Info(part);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the enumeration goes to the event log as an error, but to the
                // logger only at Info level.
                eventLog1.WriteEntry(ex.Message, EventLogEntryType.Error);
                Logger.Info(ex.Message);
            }
        }
        public void OnStop()
        {
            eventLog1.WriteEntry("Alle gestarte taken annuleren.");
            // StopProcessing returns false only when the wait times out, so the warning entry
            // marks tasks still running after the limit.
            if (StopProcessing())
            {
                eventLog1.WriteEntry("Alle gestarte taken zijn gestopt.");
            }
            else
            {
                eventLog1.WriteEntry($"Tijdslimiet verlopen voordat alle gestarte taken gestopt zijn.", EventLogEntryType.Warning);
            }
        }
        #endregion
        /// <summary>
        /// Returns true when nothing was started (no token source yet) or when every task ended
        /// within the wait; returns false only on timeout.
        /// </summary>
        public bool StopProcessing()
        {
            if (CancellationSource != null)
            {
                eventLog1.WriteEntry("Alle gestarte taken annuleren.");
                Logger.Info("Alle gestarte taken annuleren.");
                // Cancellation only signals the shared token; each task must observe the token
                // itself for the wait below to finish in time.
                CancellationSource.Cancel();
                bool stopped;
                try
                {
                    // Waits at most 8000 ms, which is 8 seconds, for all tasks in the shared list,
                    // including tasks of every environment.
                    stopped = Task.WaitAll(tasks.ToArray(), 8000);
                }
                catch (AggregateException)
                {
                    // WaitAll throws AggregateException when a task ended faulted or cancelled,
                    // which means all tasks have completed, so this counts as stopped.
                    stopped = true;
                }
                if (stopped)
                {
                    Logger.Info("Alle gestarte taken zijn gestopt.");
                }
                else
                {
                    Logger.Info("Tijdslimiet verlopen voordat alle gestarte taken gestopt zijn.");
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Iterator that yields readable status lines while it configures each environment; because
        /// it is lazy, the caller must enumerate it to the end for every environment to start.
        /// Lines holding "fout" are treated as errors by OnStart.
        /// </summary>
        public IEnumerable<string> StartProcessing(string[] args)
        {
            DateTime started = DateTime.Now;
            // Set only once here and never reset per environment, so after one failure the summary
            // of that and every later environment gets the "Fout: " prefix.
            bool success = true;
            yield return "versie : " + version + " / " + buildNr;

            // A configuration file named after the machine in the current directory takes
            // precedence. For machine SRV01 the file SRV01.config is used; otherwise the
            // executable's own configuration is opened.
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config")))
            {
                yield return Environment.MachineName + ".Config wordt gebruikt als config";
                ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config") };
                config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            }
            else
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string startTask = string.Empty;
            // Holds error and summary text for the environment in progress. Text left behind
            // because Installation.Initialize failed is only yielded when the next environment
            // starts.
            string result = "";
            // Each connection string is one environment, named by its entry name; the entry named
            // LocalSqlServer, which .NET Framework supplies by default from machine configuration,
            // is left out.
            var environments = config.ConnectionStrings.ConnectionStrings.Cast<ConnectionStringSettings>().Where(conn => conn.Name != "LocalSqlServer");
            foreach (ConnectionStringSettings env in environments)
            {
                if (!result.IsBlank())
                {
                    yield return result;
                }
                startTask = string.Empty;
                yield return env.Name + "-" + version + " wordt gestart";
                // The connection string is echoed with its password masked. For example
                // "Server=x;Password=abc;Database=y" is shown as
                // "Server=x;Password=*****;Database=y", and the same holds for "pwd".
                yield return "\t" + Regex.Replace(env.ConnectionString, @"(?i)\b(password|pwd)\s*=[^;]*", "$1=*****");
                ISqlBase SqlBase = new SqlBase(env.ConnectionString);
                // The logger is pointed at the database of the environment now being started, so
                // it is switched once per environment.
                Logger.SetDatabase(env.ConnectionString);
                SqlBase.Owner = "2workService " + env.Name;
                // Whether the table a2database exists decides if the connection is a valid
                // environment; if not, the environment is reported and skipped without starting
                // anything.
                if (!SqlBase.CheckTableExists("a2database"))
                {
                    yield return "\t fout:De omgeving " + env.Name + " is geen geldige 2Work database.";
                    Logger.Error("De omgeving " + env.Name + " is geen geldige 2Work database.");
                    success = false;
                }
                else
                {
                    Utilities _utility = null;
                    // The zworkid value is read here. It is needed later to fetch the password and
                    // is stored in the init dictionary and in each task session.
                    int velravexId = SqlBase.RetrieveScalar<int>("SELECT zworkid FROM a2database", out string error);
                    if (!error.IsBlank())
                    {
                        yield return "\t" + error;
                        Logger.Error(error);
                        success = false;
                    }
                    else
                    {

                        VelraVexSession _Instance = VelraVexSession.CreateInstance(SqlBase, true);
                        _utility = Utilities.CreateInstance(SqlBase, _Instance, true);
                        // SqlBase, the session and Utilities hold references to each other, so
                        // these assignments must happen before any of them is used further.
                        SqlBase.Utility = _utility;
                        SqlBase.Instance = _Instance;
                        _Instance.Destination = _selraLio.Enums.VelravexVersions.runtime;
                        _Instance.Owner = "2workService " + env.Name;
                        _Instance.Version = version;
                        _Instance.Environment = env.Name;
                        // Any value other than "nee", in any case, marks a practice database. "Ja"
                        // lowers to "ja", which differs from "nee", so it gives true; a missing
                        // key falls back to "nee", which gives false.
                        _Instance.PracticeDB = (config.AppSettings.Settings[env.Name + ".oefendatabase"]?.Value?.ToLower() ?? "nee") != "nee";
                        // Parses "key=value" pairs of the connection string into a dictionary with
                        // lower-case keys, used to get the database name. A repeated key, such as
                        // two Database parts, makes ToDictionary throw, which ends the whole
                        // enumeration.
                        Dictionary<string, string> connectionSettings = env.ConnectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('=')).ToDictionary(k => k[0].ToLower(), v => v[1]);
                        _Instance.DataBase = connectionSettings.GetAs<string>("database");

                        string clientDir = AppDomain.CurrentDomain.BaseDirectory;
                        string[] allsettings = config.AppSettings.Settings.AllKeys;
                        // The "init" dictionary collects the settings and outcomes of this
                        // environment; TaskStatusManager receives it at the end or when the
                        // environment is rejected.
                        Dictionary<string, object> initDict = _Instance.GetRegisteredDictionary("init");
                        initDict.Set("Name", env.Name);
                        initDict.Set("dbconnection", env.ConnectionString);
                        initDict.Set("version", version);
                        initDict.Set("oefendatabase", _Instance.PracticeDB);
                        initDict.Set("sendmaildirect", config.AppSettings.Settings[env.Name + ".sendmaildirect"]?.Value ?? "");
                        initDict.Set("removeservermail", config.AppSettings.Settings[env.Name + ".removeservermail"]?.Value ?? "ja");
                        initDict.Set("within2work", config.AppSettings.Settings[env.Name + ".within2work"]?.Value ?? "missing");
                        // The first two characters of the database version are read as a number. A
                        // version starting with "21" gives 21, so the environment is reported, its
                        // status is stored and it is skipped.
                        if (SqlBase.DBVersion.Substring(0, 2).ToInt() < 22)
                        {
                            yield return "\t fout:De versie van deze omgeving " + SqlBase.DBVersion + " wordt niet ondersteund door 2Serve";
                            initDict.Set("status", "\t fout:De versie van deze omgeving " + SqlBase.DBVersion + " wordt niet ondersteund door 2Serve");
                            TaskStatusManager.UpdateStatus(env.Name, initDict);
                            continue;
                        }
                        // Drive mappings are keys made of the environment name, a dot and exactly
                        // one character. For environment Prod, "Prod.P" maps drive P, while
                        // "Prod.bestanden" is not a mapping.
                        IEnumerable<string> mappings = config.AppSettings.Settings.AllKeys.Where(x => x.StartsWith(env.Name + ".") && x.Replace(env.Name + ".", "").Length == 1);
                        foreach (string mapping in mappings)
                        {
                            string drive = mapping.Replace(env.Name + ".", "");
                            string subst = config.AppSettings.Settings[mapping].Value;
                            // Only mappings whose target folder exists reach the session's
                            // SystemDictionary; unreachable ones are kept in initDict only, with a
                            // note appended.
                            if (Directory.Exists(subst))
                            {
                                initDict.Set("mapping_" + drive, subst);
                                _Instance.SystemDictionary.Set("mapping_" + drive, subst);
                                yield return "\tmapping voor " + drive + ": " + subst + " is ingesteld";
                            }
                            else
                            {
                                initDict.Set("mapping_" + drive, subst + " kan niet bereikt worden");
                                yield return "\tmapping voor " + drive + ": " + subst + " kan niet bereikt worden";
                            }
                        }
                        // The ".bestanden" setting is required here. If it is missing, the path
                        // is reported below as not reachable.
                        initDict.Set("bestanden", _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".bestanden"]?.Value));
                        initDict.Set("zworkid", velravexId);
                        // On failure the "bestanden" entry is replaced with "fout:" text. The
                        // defaults for archief, installation folder and berichten below combine
                        // this entry, so after a failure they are built from that replaced text.
                        if (!Directory.Exists(initDict.GetAs<string>("bestanden")))
                        {
                            success = false;
                            yield return "\tFout: Bestanden: " + initDict.GetAs<string>("bestanden") + " bestanden pad niet bereikbaar.";
                            initDict.Set("bestanden", "fout:" + initDict.GetAs<string>("bestanden") + " bestanden pad niet bereikbaar.");
                            // Assigns rather than appends, so this message always becomes the
                            // first line of result for the environment.
                            result = "Bestanden: " + initDict.GetAs<string>("bestanden") + " bestanden pad niet bereikbaar.";
                        }
                        else
                        {
                            yield return "\tBestanden: " + initDict.GetAs<string>("bestanden");
                        }
                        string archief = string.Empty;
                        string versionDir = string.Empty;
                        string downloadFolder = string.Empty;
                        string internalFolder = string.Empty;
                        // Each optional folder setting falls back to a subfolder of the files
                        // folder. Without ".archief", for example, the archive becomes the
                        // bestanden path plus "archief".
                        if (allsettings.Contains(env.Name + ".archief", StringComparer.OrdinalIgnoreCase))
                        {
                            archief = _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".archief"].Value);
                        }
                        else
                        {
                            archief = Path.Combine(initDict.GetAs<string>("bestanden"), "archief");
                        }
                        initDict.Set("archief", archief);
                        if (!Directory.Exists(initDict.GetAs<string>("archief")))
                        {
                            success = false;
                            yield return "\tFout: Archief: " + initDict.GetAs<string>("archief") + " bestanden pad niet bereikbaar.";
                            initDict.Set("archief", "fout:" + archief + " bestanden pad niet bereikbaar.");
                            result += (String.IsNullOrEmpty(result) ? "" : "\r\n") + "Archief: " + initDict.GetAs<string>("archief") + " bestanden pad niet bereikbaar.";
                        }
                        else
                        {
                            yield return "\tArchief: " + initDict.GetAs<string>("archief");
                        }
                        // This key check compares with case, unlike the other checks nearby, which
                        // ignore case.
                        if (allsettings.Contains(env.Name + ".intern"))
                        {
                            initDict.Set("intern", config.AppSettings.Settings[env.Name + ".intern"].Value);
                        }
                        else
                        {
                            initDict.Set("intern", "");
                        }

                        // Presence is checked against "installatieDir" but the value is read with
                        // "installatiedir"; the lookup relies on the settings collection matching
                        // keys without case.
                        if (allsettings.Contains(env.Name + ".installatieDir", StringComparer.OrdinalIgnoreCase))
                        {
                            versionDir = _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".installatiedir"].Value);
                        }
                        else
                        {
                            versionDir = Path.Combine(initDict.GetAs<string>("bestanden"), "versie");
                        }
                        initDict.Set("installatieDir", versionDir);
                        if (allsettings.Contains(env.Name + ".downloadmap", StringComparer.OrdinalIgnoreCase))
                        {
                            downloadFolder = _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".downloadmap"].Value);
                        }
                        else
                        {
                            // Without a ".downloadmap" setting the download folder sits under the
                            // installation folder, not directly under bestanden.
                            downloadFolder = Path.Combine(versionDir, "transfer");
                        }
                        initDict.Set("downloadmap", downloadFolder);
                        // The internal folder has no default; when the setting is absent it stays
                        // empty and is not stored in initDict.
                        if (allsettings.Contains(env.Name + ".internemap", StringComparer.OrdinalIgnoreCase))
                        {
                            internalFolder = _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".internemap"].Value);
                            initDict.Set("internemap", internalFolder);
                        }
                        string berichten = _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".berichten"]?.Value);
                        // A missing or empty ".berichten" setting falls back to the bestanden path
                        // plus "berichten".
                        if (string.IsNullOrEmpty(berichten))
                        {
                            berichten = Path.Combine(initDict.GetAs<string>("bestanden"), "berichten");
                        }
                        initDict.Set("berichten", berichten);
                        if (!Directory.Exists(initDict.GetAs<string>("berichten")))
                        {
                            success = false;
                            yield return "\tFout: Berichten: " + initDict.GetAs<string>("berichten") + " bestanden pad niet bereikbaar.";
                            initDict.Set("berichten", "Fout: " + berichten + " bestanden pad niet bereikbaar.");
                            result += (String.IsNullOrEmpty(result) ? "" : "\r\n") + "Berichten: " + initDict.GetAs<string>("berichten") + " bestanden pad niet bereikbaar.";
                        }
                        else
                        {
                            yield return "\tBerichten: " + initDict.GetAs<string>("berichten");
                        }
                        _Instance.PracticeDB = (config.AppSettings.Settings[env.Name + ".oefendatabase"]?.Value?.ToLower() ?? "nee") != "nee";
                        if (_Instance.PracticeDB)
                        {
                            yield return "\tDit is een oefendatabase";
                        }

                        // A non-empty return value is an error text; on success it provides the
                        // layout, eval manager and user task that the main session uses below.
                        string resultLine = Installation.Initialize(args, _Instance.Destination, _Instance, _utility, SqlBase, out IZWorkLayout velraVexLayout, out IEvalManager evalManager, out IUserTask userTask);
                        // On failure no tasks start for this environment, its summary is not
                        // yielded now, and TaskStatusManager is not updated for it.
                        if (!string.IsNullOrEmpty(resultLine))
                        {
                            eventLog1.WriteEntry("de omgeving " + env.Name + " " + resultLine, EventLogEntryType.Error);
                            Logger.Error("de omgeving " + env.Name + " " + resultLine);
                            result += (String.IsNullOrEmpty(result) ? "" : "\r\n") + "\tde omgeving " + env.Name + " " + resultLine;
                        }
                        else
                        {
                            evalManager.Owner = "2workService" + env.Name;
                            velraVexLayout.Owner = "2workService" + env.Name;
                            try
                            {
                                userTask.Service = this;
                                IPortal portal = null;
                                _Instance.Parents.Add(0, portal);
                                Logger.Info("starting to Process");

                                Logger.Info("bestandenmap " + _Instance.SystemDictionary.GetAs<string>("bestandenmap"));
                                _Instance.SystemDictionary.Set("omgeving", env.Name);
                                // Reset per environment so that the wait below can detect the id
                                // reported by this environment's user task.
                                ServerId = 0;
                                _Instance.SystemDictionary.Set("whoami", ServerId);
                                _Instance.SystemDictionary.Set("ZwkPassWord", _utility.GetPasswordXP(velravexId)); // gebruik van zworkpasswordxp is login en in 2serve geen preference van de gebruiker
                                _Instance.SystemDictionary.Set("bestanden", _Instance.SystemDictionary.GetAs<string>("bestandenmap")); // deze is gelijk aan 'bestanden'
                                _Instance.SystemDictionary.Set("archief", archief);
                                _Instance.SystemDictionary.Set("VersieDir", versionDir);
                                _Instance.SystemDictionary.Set("berichten", berichten);
                                _Instance.SystemDictionary.Set("downloadmap", downloadFolder);

                                _Instance.SystemDictionary.Set("werkdatum", _Instance.WorkDate);
                                // The token source and task list are shared by all environments in
                                // one run, so they are only recreated after a cancel or on first
                                // use.
                                if (CancellationSource == null || CancellationSource.IsCancellationRequested)
                                {
                                    CancellationSource = new System.Threading.CancellationTokenSource();
                                    tasks = new List<Task>();
                                }


                                Logger.Trace("Taken starten");
                                string tsks = GetConfigItem(env.Name + ".Tasks");
                                // Without a ".Tasks" setting, only the queue task starts on a
                                // practice database. On a normal database the velravex task starts as
                                // well.
                                if (string.IsNullOrEmpty(tsks))
                                     tsks = "queuetaskxp" + (_Instance.PracticeDB ? "" : ", velravextask");
                                initDict.Set("tasks", tsks);
                                List<string> startedTasks = new List<string>();
                                // Task names are lower-cased, split on commas and trimmed. For
                                // example "QueueTaskXP, VelravexTask" becomes ["queuetaskxp",
                                // "velravextask"].
                                List<string> allTasks = tsks.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
                                // The user task runs when a mail or queue task is named; it is the
                                // only code here that can set ServerId, by calling the callback
                                // with its id.
                                if (allTasks.Contains("mailtask", StringComparer.OrdinalIgnoreCase) || allTasks.Contains("mailtaskxp", StringComparer.OrdinalIgnoreCase) ||
                                        allTasks.Contains("queuetask", StringComparer.OrdinalIgnoreCase) || allTasks.Contains("queuetaskxp", StringComparer.OrdinalIgnoreCase))
                                {
                                    tasks.Add(Task.Run(() => userTask.Start(CancellationSource.Token, new Action<int>(u => ServerId = u))));
                                    // wait for the previous task to start.
                                    int maxMillisecondsTowait = 15;
                                    // The loop checks up to 15 times with 10 seconds of sleep
                                    // each, so it waits at most about 150 seconds for ServerId to
                                    // become non-zero. Without a mail or queue task it does not
                                    // run and ServerId stays 0.
                                    while (ServerId == 0 && maxMillisecondsTowait-- > 0)
                                        Thread.Sleep(10000); // wait for the warm up process !!
                                }
                                Logger.Debug($"GebruikerId = {ServerId}");
                                _Instance.UserId = ServerId;
                                _Instance.UserName = Environment.MachineName;
                                SqlFunctions sqlFunctions = new SqlFunctions(SqlBase, null, null, null, null, _Instance, _utility);
                                // Takes the part after "=" of the "server" entry in the connection
                                // string. If no such entry exists, First throws, and the catch
                                // below records the error for this environment.
                                string serverName = SqlBase.ConnectionString.Split(';').Select(el => el.Split('=')).First(q => q[0].ToLower() == "server").Last();
                                if (!string.IsNullOrEmpty(serverName))
                                {
                                    // Lock rows held under this server id are removed before the
                                    // tasks start.
                                    SqlBase.ExecuteQuery($"DELETE FROM a3lock WHERE gebruikerid = {ServerId}", out string Error);
                                }
                                Logger.Info("Starting Tasks: " + GetConfigItem(env.Name + ".Tasks"));
                                foreach (string taskName in allTasks)
                                {
                                    startTask = taskName.Trim();
                                    // A task name without the "xp" suffix gets one, so "mailtask"
                                    // becomes "mailtaskxp" before the task class is looked up.
                                    if (!startTask.EndsWith("xp", StringComparison.OrdinalIgnoreCase))
                                    {
                                        startTask += "xp"; // Tijdelijk oude tasks opvangen.
                                    }
                                    Logger.Trace("Starting task " + startTask + " for environment " + env.Name);
                                    // Each task gets its own SqlBase, session and Utilities built
                                    // from the same connection string, so no task shares these
                                    // objects with the main session or with another task.
                                    ISqlBase SqlForTask = new SqlBase(env.ConnectionString);
                                    VelraVexSession InstanceForTask = VelraVexSession.CreateInstance(SqlForTask, true);
                                    Utilities UtilityForTask = Utilities.CreateInstance(SqlForTask, InstanceForTask, true);
                                    Logger.Trace("filling initDict");
                                    var initDictTask = InstanceForTask.GetRegisteredDictionary("init");
                                    initDictTask.Set("environment", env.Name);
                                    InstanceForTask.TaskName = startTask;
                                    InstanceForTask.Destination = VelravexVersions.runtime;
                                    InstanceForTask.Environment = env.Name;
                                    InstanceForTask.Version = version;
                                    InstanceForTask.Owner = taskName + " " + env.Name;
                                    InstanceForTask.DataBase = connectionSettings.GetAs<string>("database");
                                    InstanceForTask.Parents.Add(0, portal);
                                    initDictTask.Set("dbconnection", env.ConnectionString);
                                    initDictTask.Set("sendmaildirect", config.AppSettings.Settings[env.Name + ".sendmaildirect"]?.Value ?? "");
                                    initDictTask.Set("removeservermail", config.AppSettings.Settings[env.Name + ".removeservermail"]?.Value ?? "ja");
                                    initDictTask.Set("bestanden", _utility.MapToUncPath(config.AppSettings.Settings[env.Name + ".bestanden"]?.Value));
                                    initDictTask.Set("intern", config.AppSettings.Settings[env.Name + ".intern"]?.Value ?? "");
                                    initDictTask.Set("within2work", config.AppSettings.Settings[env.Name + ".within2work"]?.Value ?? "missing");

                                    string resultLineTask = Installation.Initialize(args, InstanceForTask.Destination, InstanceForTask, UtilityForTask, SqlForTask, out IZWorkLayout velraVexLayoutTask, out IEvalManager evalManagerTask, out IUserTask userTaskTask);
                                    // All mapping_ entries are copied from initDict, including
                                    // those marked as not reachable, which the main session did
                                    // not receive.
                                    foreach (var keyValue in initDict.Where(x => x.Key.StartsWith("mapping_")))
                                    {
                                        InstanceForTask.SystemDictionary.Set(keyValue.Key, keyValue.Value);
                                    }
                                    InstanceForTask.SystemDictionary.Set("omgeving", env.Name);
                                    InstanceForTask.SystemDictionary.Set("whoami", ServerId);
                                    InstanceForTask.SystemDictionary.Set("ZwkPassWord", UtilityForTask.GetPasswordXP(velravexId));
                                    InstanceForTask.SystemDictionary.Set("bestanden", InstanceForTask.SystemDictionary.GetAs<string>("bestandenmap"));
                                    InstanceForTask.SystemDictionary.Set("archief", archief);
                                    InstanceForTask.SystemDictionary.Set("VersieDir", versionDir);
                                    InstanceForTask.SystemDictionary.Set("berichten", berichten);
                                    InstanceForTask.SystemDictionary.Set("downloadmap", downloadFolder);
                                    InstanceForTask.SystemDictionary.Set("internemap", internalFolder);
                                    InstanceForTask.SystemDictionary.Set("sendmaildirect", config.AppSettings.Settings[env.Name + ".sendmaildirect"]?.Value ?? "");
                                    Logger.Info("checking database for '" + startTask + "' for environment " + env.Name);

                                    // The id is read through the main environment's SqlBase, with
                                    // 0 as the fallback value.
                                    InstanceForTask.VelravexId = SqlBase.RetrieveScalar<int>("SELECT zworkid FROM a2database", 0);
                                    InstanceForTask.PracticeDB = _Instance.PracticeDB;
                                    InstanceForTask.SystemDictionary.Set("werkdatum", InstanceForTask.WorkDate);
                                    UtilityForTask.Owner = taskName + " " + env.Name;

                                    SqlForTask.Owner = taskName + " " + env.Name;
                                    SqlForTask.Utility = UtilityForTask;
                                    SqlForTask.Instance = InstanceForTask;
                                    evalManagerTask.Owner = taskName + " " + env.Name;
                                    evalManagerTask.AnalyseAllEvalClasses();
                                    velraVexLayoutTask.Owner = taskName + " " + env.Name;
                                    evalManagerTask.VelravexLayout = velraVexLayoutTask;
                                    _selraLio.Objects.BaseTask task = _selraLio.Objects.BaseTask.FindTask(startTask, this, SqlForTask, velraVexLayoutTask, evalManagerTask, InstanceForTask, UtilityForTask);
                                    // A task is started only when its CheckVersion accepts the
                                    // database; otherwise a message naming the minimal version
                                    // goes to the log, to result and to a "status_" entry.
                                    if (task.CheckVersion())
                                    {
                                        // Messages the task raises are written to this service's
                                        // event log.
                                        task.LogMessageEvent += (s, e) => { eventLog1.WriteEntry(e); };

                                        // Copies ServerId to a local so the task gets the id as it
                                        // is now, not a later value a callback might set.
                                        int serverId = ServerId;
                                        tasks.Add(Task.Run(() => task.Start(CancellationSource.Token, serverId, InstanceForTask.Destination, env.Name)));
                                        startedTasks.Add(taskName);
                                    }
                                    else
                                    {
                                        // Trim('X','P') removes those letters from both ends of
                                        // the type name, so a class named "MailTaskXP" is reported
                                        // as "MailTask".
                                        Logger.Warn($"{task.GetType().Name.Trim('X', 'P')} kan niet gebruikt worden op een database van voor {task.MinimalVersion}");
                                        result += (result.IsBlank() ? "" : "\r\n") + $"\t{task.GetType().Name.Trim('X', 'P')} kan niet gebruikt worden op een database van voor {task.MinimalVersion}";
                                        initDict.Set("status_" + task.GetType().Name.Trim('X', 'P'), $"{task.GetType().Name.Trim('X', 'P')} kan niet gebruikt worden op een database van voor {task.MinimalVersion}");
                                    }
                                }
                                string logLevel = Logger.GetLevel(true);
                                initDict.Set("logLevel", logLevel);
                                // Empty result means no path or version errors: the summary lists
                                // the started tasks or says none started.
                                if (string.IsNullOrEmpty(result))
                                {
                                    if (startedTasks.Count == 0)
                                    {
                                        Logger.Warn("geen taken voor omgeving " + env.Name + " gestart");
                                        result = "\tgeen taken voor omgeving " + env.Name + " gestart";
                                        initDict.Set("status", "geen taken voor omgeving " + env.Name + " gestart");
                                    }
                                    else
                                    {
                                        Logger.Info(string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart");
                                        result = "\t" + string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart";
                                        initDict.Set("status", string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart");
                                    }
                                }
                                else
                                {
                                    // With earlier errors and no started tasks, the "none started"
                                    // line is appended. When some tasks did start, result is
                                    // replaced by a "started with errors" line and the earlier
                                    // error text is dropped.
                                    if (startedTasks.Count == 0)
                                    {
                                        Logger.Warn("geen taken voor omgeving " + env.Name + " gestart");
                                        result += "\r\n\tgeen taken voor omgeving " + env.Name + " gestart";
                                        initDict.Set("status", "geen taken voor omgeving " + env.Name + " gestart");
                                    }
                                    else
                                    {
                                        Logger.Warn(string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart met fouten");
                                        result = "\t" + string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart met fouten";
                                        initDict.Set("status", string.Join(", ", startedTasks) + " voor omgeving " + env.Name + " is/zijn gestart met fouten");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Replaces result, so an exception hides earlier error text;
                                // startTask names the task being started when the exception was
                                // thrown, or is empty if it was thrown before the task loop.
                                result = "fout bij " + env.Name + " - " + startTask + " : " + ex.Message;
                                initDict.Set("status", "fout bij " + env.Name + " - " + startTask + " : " + ex.Message);
                                eventLog1.WriteEntry(result, EventLogEntryType.Error);
                                success = false;
                                Logger.Error(ex, "Exception occurred");
                            }
                            yield return (success ? "" : "Fout: ") + result;
                            // Cleared after yielding so the next environment starts with no
                            // leftover text.
                            result = string.Empty;
                            TaskStatusManager.UpdateStatus(env.Name, initDict);
                        }
                    }
                }
            }
            // Written only once the caller has enumerated past the last environment.
            eventLog1.WriteEntry("Current folder : " + Environment.CurrentDirectory);
        }
    }
}
