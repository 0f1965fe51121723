/*
 * Polls for due supervision accounts and, for each one, opens a report row, runs a fixed sequence
 * of KeiFunctions steps and closes the report with their combined output. Start loops until
 * cancellation. It skips all work while CheckForUpdateProcess reports a pause or update state, and
 * it waits two seconds between rounds. Each step's output goes through ReportStatus, which logs it
 * and decides whether the next round prints a sleep message. A per-account countdown limits the
 * form refresh to every fifth processed round, and a retry counter shared by all accounts ends the
 * task after six failures in a row.
 */
using _calviTra.Utilities;
using _ixsaZo.EvalModules;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Kei;
using _selraLio.Objects;
using _ralveTia;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace _synoNor
{
    public class ToezichtTaskXP : BaseTask
    {

        /// <summary>
        /// Runs every processing step. It is created once in the constructor and gets the
        /// environment name when Start begins.
        /// </summary>
        KeiFunctions toezichtProcess;
        /// <summary>
        /// Queue process id under which the InformProgress callback reports main progress.
        /// </summary>
        int taskProcessId;
        /// <summary>
        /// Set while a pause or update state has been logged, so that CheckForUpdateProcess logs
        /// each change of state only once.
        /// </summary>
        private bool inupdatemessagelogged;

        public ToezichtTaskXP(ISqlBase sqlBase, IZWorkLayout velraVexLayout, _selraLio.Interfaces.IEvalManager evalManager, VelraVexSession instance, _selraLio.Utilities utilities)
            : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
            MinimalVersion = 23;

            toezichtProcess = new KeiFunctions(sqlBase, velraVexLayout, null, evalManager, null, instance, utilities);
            taskProcessId = 101;
        }

        public async override Task Start(CancellationToken cancellationToken, int serverId, VelravexVersions destination, string environment)
        {

            this.serverId = serverId;
            this.environment = environment;
            this.destination = destination;

            try
            {

                Console.WriteLine(this.environment + ", Ophalen Toezicht taak starten.");
                _elmeVik.Logger.Info($"{this.environment}, Ophalen Toezicht taak starten.");
                // False after a step reported output. It only decides whether "going to sleep" is
                // printed, because the loop waits two seconds on every round either way.
                bool sleep = false;
                // Shared by all accounts and reset by any successful account, so it counts
                // consecutive failures across accounts.
                int retry = 0;
                // Rounds left per account before its forms are refreshed again.
                var delays = new System.Collections.Generic.Dictionary<int, int>();

                // Only the main bar is forwarded to the queue status, under taskProcessId. The
                // processId argument is ignored, so the calls below that pass serverId still land
                // on process 101.
                Instance.InformProgress = (int? processId, ProgressBarType progressBar, int progress, string caption) => {

                    if (progressBar == ProgressBarType.Main)
                    {
                        UpdateQueueStatus(taskProcessId, caption, progress, "toezicht");
                    }
                }
                ;
                toezichtProcess.EnvironmentName = this.environment;

                while (!cancellationToken.IsCancellationRequested)
                {
                    WaitIfSingleUser();

                    if (!CheckForUpdateProcess())
                    {
                        var syncaccounts = sqlBase.RetrieveData("Select * from ilsysteemCertificaat where toezicht = 1  and werkt = 11 and automatisch > 0");
                        // An account is due when its last sync plus automatisch minutes has
                        // passed; a missing autosyncd counts as one day ago. Example: autosyncd
                        // 10:00 with automatisch 30 makes it due from 10:30 on.
                        foreach (var toProcess in syncaccounts.Where(x => x.GetAs("autosyncd", DateTime.Now.AddDays(-1)).AddMinutes(x.GetAs("automatisch", 0))  <= DateTime.Now))
                        {
                            var resultTxt = ("klaar");
                            var totalResult = new StringBuilder();
                            // A missing entry leaves delay at 0, so an account's first processed
                            // round always includes the form refresh.
                            delays.TryGetValue(toProcess.GetAs("systeemcertificaatid", 0), out int delay);
                            try
                            {
                                var environmentName = "Acceptatie";
                                var testEnvironment = Instance.DbIs2Show == 1;
                                var pkio = toezichtProcess.GetPkiosByID(toProcess.GetAs("systeemcertificaatid", 0)).Rows[0];
                                var wusSettings = KeiUtility.GetKeiSettings(pkio, testEnvironment, environmentName);

                                // The report id returned by OUTPUT is passed to every step below
                                // through its argument string.
                                var reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                        $" VALUES(201, 0, {("Toezicht voor " + wusSettings.WusEnvironmentName).Quote()},getdate(),{wusSettings.BedrijfId},0,{Environment.MachineName.Quote()}, {Instance.UserId},{wusSettings.SystemCertificateId},{wusSettings.WusEnvironment}, 0, '')", out var error);

                                Instance.InformProgress?.Invoke(serverId, ProgressBarType.Main, 0, "start");

                                var result = toezichtProcess.GetAndProcessKeiCases(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);

                                result = toezichtProcess.SendWusForms(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                // This step returns a value string, and only its result entry is
                                // appended.
                                totalResult.AppendLine(result.ToValueDictionary().GetAs<string>("result"));

                                result = toezichtProcess.GetKeiNotifications(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}&getcases=false");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);

                                result = toezichtProcess.ProcessNotifications(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);

                                result = toezichtProcess.SendKeiAttachments(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);

                                result = toezichtProcess.RefreshKeiForms(serverId, this.environment, $"ids=*&systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);


                                result = toezichtProcess.RetrieveMissingAttachments(serverId, this.environment, $"ids=*&systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                sleep = ReportStatus(sleep, result);
                                totalResult.AppendLine(result);

                                // After a refresh the stored value is 4, then 3, 2, 1 and 0, so
                                // the refresh runs again on the fifth processed round for this
                                // account.
                                if (delay <= 0)
                                {
                                    result = toezichtProcess.RefreshToezichtForms(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                    sleep = ReportStatus(sleep, result);
                                    totalResult.AppendLine(result);

                                    // Notifications are processed a second time only when the
                                    // refresh reported something other than a "geen" result.
                                    if (!result.StartsWith("geen", StringComparison.OrdinalIgnoreCase))
                                    {
                                        result = toezichtProcess.ProcessNotifications(serverId, this.environment, $"systeemcertificaat={toProcess.GetAs("systeemcertificaatid", 0)}&reportid={reportId}");
                                        sleep = ReportStatus(sleep, result);
                                        totalResult.AppendLine(result);
                                    }
                                    delay = 5;
                                }

                                // This line is reached only on success, so a failed round keeps
                                // the old countdown.
                                delays[toProcess.GetAs("systeemcertificaatid", 0)] = delay - 1;
                                // Also reached only on success. A failed account keeps its old
                                // autosyncd, stays due and is tried again on the next two-second
                                // round.
                                sqlBase.ExecuteQuery($"update ilsysteemCertificaat set autosyncd = GetDate() where systeemcertificaatid = {toProcess.GetAs("systeemcertificaatid", 0)}");
                                retry = 0;

                                sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, m1={totalResult.ToString().Quote()} where verslagid={reportId}");

                            }
                            catch (Exception ex)
                            {
                                // The exception is swallowed here, so the loop goes on to the next
                                // account. The sixth consecutive failure rethrows into the outer
                                // catch, which ends the task.
                                _elmeVik.Logger.Error(ex, $"{environment}, Fout opgetreden in ophalen toezicht gegevens, {ex.Message}");
                                retry++;
                                resultTxt = "Fout opgetreden in ophalen toezicht gegevens: " + ex.Message;
                                if (retry > 5)
                                {
                                    throw;
                                }
                            }
                            finally
                            {
                                // Runs after success or failure and reports 1000 with either
                                // "klaar" or the error text.
                                Instance.InformProgress?.Invoke(serverId, ProgressBarType.Main, 1000, resultTxt);
                            }
                        }

                    }

                    if (!sleep)
                    {
                        Console.Write("going to sleep");
                        sleep = true;
                    }

                    // Blocks the thread for two seconds on every round, whether or not any account
                    // was processed.
                    Thread.Sleep(2000);
                }
                _elmeVik.Logger.Info($"{environment}, Ophalen toezicht taak wordt gestopt.");
            }
            catch (Exception ex)
            {
                // Reached only by the rethrow after repeated failures. The task then stops without
                // rethrowing.
                _elmeVik.Logger.Error(ex, $"{environment}, Fout opgetreden in ophalen toezicht taak, taak gestopt: {ex.Message}");
            }

        }

        private bool CheckForUpdateProcess()
        {
            // Short-circuits, so the queue query runs only when OnPause is false. The stacktracing
            // flag in a2database also counts as an update state.
            bool result = sqlBase.OnPause || sqlBase.RetrieveScalar<int>("SELECT count( q.queueId) FROM gequeue q WHERE q.aanroep = 'pauzeer2serve'", 0, "queue check queue Pauze") > 0;
            result = result || sqlBase.RetrieveScalar<int>("select stacktracing from a2database") > 0;
            // Logs only on the change into the paused state, and the message depends on whether
            // OnPause or a database flag caused it.
            if (result && !inupdatemessagelogged)
            {
                if (sqlBase.OnPause)
                {
                    LogMessage(this, GetType().Name.Replace("XP", "") + " " + environment + ", Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                    Console.WriteLine(GetType().Name.Replace("XP", "") + " " + environment + " Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                    _elmeVik.Logger.Info($"{GetType().Name.Replace("XP", "")} {environment}, Tijdelijk uitgeschakeld, zalviTor wordt gerestored.");
                    inupdatemessagelogged = true;

                    // Adds an extra two-second wait the first time OnPause is seen, on top of the
                    // loop's own sleep.
                    Thread.Sleep(2000);
                }
                else
                {
                    LogMessage(this, GetType().Name.Replace("XP", "") + " " + environment + ", Tijdelijk uitgeschakeld, zalviTor staat in update.");
                    Console.WriteLine(GetType().Name.Replace("XP", "") + " " + environment + " Tijdelijk uitgeschakeld, zalviTor staat in update.");
                    _elmeVik.Logger.Info($"{GetType().Name.Replace("XP", "")} {environment}, Tijdelijk uitgeschakeld, zalviTor staat in update.");
                }
                inupdatemessagelogged = true;
            }
            else if (result == false && inupdatemessagelogged)
            {
                // Logs once when the pause or update state clears, then resets the flag so the
                // next pause is logged again.
                LogMessage(this, GetType().Name.Replace("XP", "") + " Weer actief. (1)");
                Console.WriteLine(GetType().Name.Replace("XP", "") + " Weer actief. (1)");
                _elmeVik.Logger.Info($"{GetType().Name.Replace("XP", "")} Weer actief.");
                inupdatemessagelogged = false;
            }
            return result;
        }
        /// <summary>
        /// Takes the step's result entry, with the raw string passed as default, and returns false
        /// when it holds text that is not a "geen" result. Otherwise it returns the sleep value it
        /// was given.
        /// </summary>
        private bool ReportStatus(bool sleep, string result)
        {
            var res = result.ToValueDictionary();
            result = res.GetAs("result", result);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // The "fout" test comes first, so a result that holds "fout" is logged as a
                // warning even when it starts with "geen".
                if (result.Contains("fout", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine();
                    Console.WriteLine(result);
                    _elmeVik.Logger.Warn($"{result}");
                    sleep = false;
                }
                else if (!result.StartsWith("geen", StringComparison.OrdinalIgnoreCase))
                {
                    // Any other non-empty result that does not start with "geen" is logged as
                    // info.
                    Console.WriteLine();
                    Console.WriteLine(result);
                    _elmeVik.Logger.Info($"{result}");
                    sleep = false;
                }
            }
            else
            {
                // Empty results print only a dot, leaving sleep unchanged.
                Console.Write(".");

            }

            return sleep;
        }

    }
}
