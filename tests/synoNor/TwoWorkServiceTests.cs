using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using _ralveTia;
using _selraLio;
using _synoNor;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Tests.synoNor
{
    /// <summary>
    /// 2Serve's body against the test database: _2WorkService.StartProcessing on a
    /// [MachineName].config written by the test (one environment, QueueTaskXP), and the queue task
    /// it starts taking jobs from gequeue. Tests of other parts that write that file are in the
    /// same collection.
    /// </summary>
    [Collection("MachineName.config")]
    public class TwoWorkServiceTests : IDisposable
    {
        private const string Env = "synonortest";
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string configFile = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config");
        private readonly byte[] savedConfig;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "synonor-" + Guid.NewGuid().ToString("N"));
        private readonly _2WorkService service = new _2WorkService();
        private readonly List<string> lines;

        public TwoWorkServiceTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            Directory.CreateDirectory(Path.Combine(folder, "archief"));
            // the keys in lower case, as ServiceConfig writes them
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings><clear />" +
                $"<add name=\"{Env}\" connectionString=\"{TestDatabase.ConnectionString}\" /></connectionStrings><appSettings>" +
                $"<add key=\"{Env}.bestanden\" value=\"{folder}\" /><add key=\"{Env}.tasks\" value=\"QueueTaskXP\" />" +
                "</appSettings></configuration>");

            Prepare2Serve(sqlBase);
            sqlBase.ExecuteQuery("delete from gequeue where uittevoeren = 'synonortest'");

            lines = service.StartProcessing(new string[0]).ToList();
        }

        /// <summary>What 2Serve's start needs of the logging and the test database (also for 013's task as 2Serve starts it).</summary>
        internal static void Prepare2Serve(SqlBase sqlBase)
        {
            // 2Serve runs with its NLog.config (010_synoNor/host), whose rule "databaseRule" the service's
            // start asks for (Logger.GetLevel(true)); the tests run with another program's NLog.config, or none.
            _elmeVik.Logger.Trace(nameof(TwoWorkServiceTests));
            LoggingConfiguration logging = LogManager.Configuration ?? new LoggingConfiguration();
            if (logging.FindRuleByName("databaseRule") == null)
            {
                LoggingRule rule = new LoggingRule("databaseRule") { LoggerNamePattern = "*" };
                rule.EnableLoggingForLevels(NLog.LogLevel.Error, NLog.LogLevel.Fatal);
                rule.Targets.Add(new NullTarget("db"));
                logging.LoggingRules.Add(rule);
                LogManager.Configuration = logging;
            }

            // a 2Work database: its id and version (also in the installation's row, a1database), administration 1
            if (sqlBase.RetrieveScalar<int>("select count(*) from a2database", 0) == 0)
            {
                sqlBase.ExecuteQuery("insert into a2database (zworkid, databaseversie) values (4711, 2301)");
            }
            sqlBase.ExecuteQuery("update a2database set databaseversie = 2301 where coalesce(databaseversie, 0) < 2300");
            sqlBase.ExecuteQuery("insert into a1database (databaseid, databaseversie) values (1, 2301) " +
                "on conflict (databaseid) do update set databaseversie = 2301 where coalesce(a1database.databaseversie, 0) < 2300");
            sqlBase.ExecuteQuery("insert into iladministratie (administratieid, administratie) values (1, 'zalvitor') on conflict do nothing");
        }

        public void Dispose()
        {
            service.StopProcessing();
            sqlBase.ExecuteQuery("delete from gequeue where uittevoeren = 'synonortest'");
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StartProcessing_ChecksTheEnvironmentBuildsItsSessionAndStartsItsTasks()
        {
            Assert.Contains(lines, l => l == $"{Env}-2605018 wordt gestart");
            Assert.Contains(lines, l => l == $"\tBestanden: {folder}");
            Assert.Contains(lines, l => l == $"\tArchief: {Path.Combine(folder, "archief")}");
            // no berichten folder: reported as a "fout" line, and the tasks start with errors
            Assert.Contains(lines, l => l == $"\tFout: Berichten: {Path.Combine(folder, "berichten")} bestanden pad niet bereikbaar.");
            Assert.Equal($"Fout: \tqueuetaskxp voor omgeving {Env} is/zijn gestart met fouten", lines.Last());
            // the queue task brings the user task with it: the service runs as the user of this computer's name
            Assert.NotEqual(0, service.ServerId);
            Assert.Equal(sqlBase.RetrieveScalar<int>($"select gebruikerid from ilgebruiker where aanmeldnaam = {Environment.MachineName.Quote()}", 0), service.ServerId);
        }

        [Fact]
        public void Initialize_WithoutAWithin2workSettingFallsBackToTheFileCheck()
        {
            var instance = _selraLio.General.VelraVexSession.CreateInstance(sqlBase, true);
            instance.GetRegisteredDictionary("init").Set("dbconnection", TestDatabase.ConnectionString);

            string result = Installation.Initialize(new string[0], _selraLio.Enums.VelravexVersions.runtime, instance, Utilities.CreateInstance(sqlBase, instance, true), sqlBase, out _, out _, out _);

            Assert.Equal("", result);
            Assert.Equal(File.Exists("test2work.txt") ? 1 : 0, instance.Within2work);
        }

        [Fact]
        public void QueueTask_RunsTheQueuedEvalMethodAndMarksTheJobDone()
        {
            string bank = Directory.CreateDirectory(Path.Combine(folder, "bank")).FullName;
            sqlBase.ExecuteQuery("insert into a8visualbasic (vbid, ceedefinitie, maginoefen) values (9001, 'ImportBankHandler(taskId, omgeving, instellingen)', 1) on conflict do nothing");
            int queueId = Queue($"ImportBankHandler(files={bank})", 0);

            Dictionary<string, object> job = WaitForJob(queueId);

            Assert.Equal("klaar", job["voortgang"]);
            Assert.Equal("Geen bankafschriften gevonden.", job["voortgang2"]);
        }

        [Fact]
        public void QueueTask_MarksAJobWhoseCallFailsAsFailed()
        {
            sqlBase.ExecuteQuery("insert into a8visualbasic (vbid, ceedefinitie, maginoefen) values (9002, 'ExportBank(taskId, omgeving, instellingen)', 1) on conflict do nothing");
            int queueId = Queue("where=", 9002);

            Dictionary<string, object> job = WaitForJob(queueId);

            Assert.Equal("fout", job["voortgang"]);
            Assert.Equal("fout: Geen selectiecriteria opgegeven.", job["voortgang2"]);
        }

        [Fact]
        public void QueueTask_ImportsTheStatementFilesThatTheDesktopQueuedForTheBankImport()
        {
            const string ibans = "'NL81RABO0309876543', 'NL30ABNA0512345678'";
            sqlBase.ExecuteQuery($"delete from adboekregel where afschriftid in (select afschriftid from adbank where rekening in ({ibans}))");
            sqlBase.ExecuteQuery($"delete from adbank where rekening in ({ibans})");
            // as the desktop's QueueImportBankHandler queues them (Ask2Service): the files' bytes in gequeueblob under
            // their paths on the desktop, before the job of function 65 that names them
            int queueId = sqlBase.RetrieveScalar<int>("select nextval(pg_get_serial_sequence('gequeue', 'queueid'))::int", 0);
            string[] blobs = { @"C:\Users\bh\Downloads\rabo.mt940", @"C:\Users\bh\Downloads\abna.camt053.xml" };
            foreach (string blob in blobs)
            {
                byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taltaTix", "Data", blob.Split('\\').Last()));
                sqlBase.ExecuteQuery("insert into gequeueblob (queueid, bestandsnaam, blob) values (@id, @bestandsnaam, @blob)",
                    new List<SqlParameter> { new SqlParameter("@id", queueId), new SqlParameter("@bestandsnaam", blob), new SqlParameter("@blob", bytes) }, out string error);
            }
            sqlBase.ExecuteQuery("insert into gequeue (queueid, gebruikerid, serverid, functieid, uittevoeren, aanroep, voortgang, moment) " +
                $"values ({queueId}, 1, 1, 65, 'synonortest', {$"functieid=65&wacht=0&respons=0&blobs={string.Join(";", blobs)}".Quote().Quote()}, '', now() - interval '1 second')");

            Dictionary<string, object> job = WaitForJob(queueId);

            Assert.Equal("1 bankafschriften ingelezen.", job["voortgang2"]);
            // each file's two day statements
            Assert.Equal(4, sqlBase.RetrieveScalar<int>($"select count(*) from adbank where rekening in ({ibans})", 0));
        }

        // A job of user 1 for the service (serverid 1), put in gequeue as the desktop puts it: not yet seen (voortgang '').
        private int Queue(string aanroep, int functionId) =>
            sqlBase.RetrieveScalar<int>("insert into gequeue (gebruikerid, serverid, functieid, uittevoeren, aanroep, voortgang, moment) " +
                $"values (1, 1, {functionId}, 'synonortest', {aanroep.Quote()}, '', now() - interval '1 second') returning queueid", 0);

        private Dictionary<string, object> WaitForJob(int queueId)
        {
            for (int i = 0; i < 60; i++)
            {
                Dictionary<string, object> job = sqlBase.RetrieveData($"select voortgang, voortgang2 from gequeue where queueid = {queueId}").Single();
                if ((string)job["voortgang"] == "klaar" || (string)job["voortgang"] == "fout")
                {
                    return job;
                }
                Thread.Sleep(500);
            }
            throw new TimeoutException($"job {queueId} not done");
        }
    }
}
