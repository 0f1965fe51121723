/*
 * Runs the background mail loop for XP. Each pass first waits on the single-user check, then
 * checks a database queue for a pause request. If there is none, it sends mail for SMTP accounts
 * whose sync period has passed and fetches mail for incoming accounts that are due, stamping
 * autosyncd on the accounts it handles. Start replaces the session's progress callback so that
 * only toolbar updates reach this task's queue status. Errors lead to pauses of two or ten minutes
 * instead of ending the loop; the loop stops on cancellation or on an exception outside the
 * per-pass handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using _elmeVik;
using _ixsaZo.Helpers;
using _ixsaZo.Objects;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;

namespace _synoNor;

public class MailTaskXP: BaseTask
    {
        /// <summary>
        /// Created once per task with the XP destination and id -1, then reused on every pass.
        /// </summary>
        private readonly VelravexMailer velravexMailer;
        /// <summary>
        /// Queue status id under which toolbar progress is reported.
        /// </summary>
        private int taskProcessId;
        /// <summary>
        /// Records whether the paused message has already been written, so pausing and resuming are
        /// each logged only once per change.
        /// </summary>
        private bool inupdatemessagelogged;

        public MailTaskXP(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities)  : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
            MinimalVersion = 22;
            var mailProcessor = new MailProcessorXP(sqlBase, instance);
            velravexMailer = new VelravexMailer(sqlBase, VelravexVersions.XP, -1, Instance, mailProcessor);
            taskProcessId = 101;
        }

        /// <summary>
        /// On a practice database it only logs and returns. The method contains no await, so the
        /// loop blocks the calling thread until cancellation is requested.
        /// </summary>
        public override async Task Start(CancellationToken cancellationToken, int serverId, VelravexVersions destination, string environment)
        {
            try
            {
            if (!Instance.PracticeDB)
            {
                    Logger.Info($"Ophalen e-mail taak voor XP starten.");
                    this.serverId = serverId;
                    this.environment = environment;
                    this.destination = destination;
                    // Replaces the session's progress callback: only toolbar updates are
                    // forwarded, to this task's queue status row under the label Mail.
                    Instance.InformProgress = (processId, progressBar, progress, caption) =>
                        {
                            if (progressBar == ProgressBarType.Toolbar)
                            {
                                UpdateQueueStatus(taskProcessId, caption, progress, "Mail");
                            }
                        };
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        WaitIfSingleUser(null);
                        // A pause request and a failed check both count as being in update; either
                        // way the pass is skipped with a two-minute wait.
                        var inupdate = CheckSqlQueState(environment);

                        if (!inupdate)
                        {
                            try
                            {
                                Instance.InformProgress?.Invoke(serverId, ProgressBarType.Toolbar, 0, $"start verzenden");

                                // Loads the sending accounts, then the receiving accounts. Any
                                // error from the second call ends up in errors and prevents the
                                // fetch step below.
                                var smptAccounts = velravexMailer.GetSmptAccounts("", true);
                                string errors = null;
                                var accounts = velravexMailer.GetMailAccounts(ref errors, true);

                                if (smptAccounts.Count > 0)
                                {
                                    // Only accounts whose last sync plus their sync period lies in
                                    // the past are handled, grouped by server and account so each
                                    // group is sent in one call. For example, an account synced at
                                    // 10:00 with a 15-minute period becomes due after 10:15.
                                    foreach (var accounts1 in smptAccounts.Where(x=> x.LastAutoSync.AddMinutes(x.SyncPeriod)< DateTime.Now ).GroupBy(x=> new { x.MailServer, x.Account }) ) 
                                    {
                                        Console.WriteLine("");
                                        var resultMessage = velravexMailer.SendMail(serverId, environment, $"mailaccountids={string.Join(",", accounts1.Select(x => x.MailAccountId))}", cancellationToken);
                                        Logger.Info($"{resultMessage}");
                                        Console.WriteLine(resultMessage);
                                        // Sending accounts that are absent from the receiving
                                        // accounts, as judged by SmptComparer, get autosyncd
                                        // stamped here, because the fetch loop below never visits
                                        // them.
                                        var exlist = smptAccounts.Except(accounts, new SmptComparer());
                                        if (exlist.Count() > 0)
                                        {
                                            sqlBase.ExecuteQuery($"update ilmailaccount set autosyncd = GetDate() where mailaccountid in ({string.Join(",",exlist.Select(x=>x.MailAccountId))})", out string databaseErrors, "mail checked", true);
                                        }
                                        resultMessage = null;
                                    }
                                }

                                // The fetch step runs only when loading the receiving accounts
                                // reported no error.
                                if (string.IsNullOrEmpty(errors))
                                {
                                    Instance.InformProgress?.Invoke(serverId, ProgressBarType.Toolbar, 50, $"Start ophalen");
                                    var doMessage = true;
                                    // Each due account is fetched on its own and its autosyncd is
                                    // stamped straight after, even if the fetch reported an error.
                                    // The first error ends the loop, and the remaining accounts
                                    // wait for a later pass.
                                    foreach (var account in accounts.Where(x =>
                                                 x.LastAutoSync.AddMinutes(x.SyncPeriod) < DateTime.Now))
                                    {
                                        if (doMessage)
                                        {
                                            // This header is printed once, before the first due
                                            // account, and lists every receiving account, not only
                                            // the due ones.
                                            Console.Write($"ophalen voor {string.Join(", ", accounts.Select(x => x.Account))}");
                                            doMessage = false;
                                        }

                                        string errormessage = null;
                                        var resultMessage = velravexMailer.GetMailForAccounts(serverId, $"mailaccounts={account.MailAccountId}",
                                            environment, ref errormessage, cancellationToken);
                                        Logger.Info($"{resultMessage}");
                                        sqlBase.ExecuteQuery($"update ilmailaccount set autosyncd = GetDate() where mailaccountid = {account.MailAccountId}", out var sqlerrrors, "mail checked", true);
                                        resultMessage = null;
                                        if (!string.IsNullOrEmpty(errormessage) || !string.IsNullOrEmpty(sqlerrrors))
                                        {
                                            errors = errormessage + sqlerrrors;
                                            break;
                                        }
                                    }

                                    if (string.IsNullOrEmpty(errors))
                                    {
                                        Instance.InformProgress?.Invoke(serverId, ProgressBarType.Toolbar, 100, $"Ophalen gereed.");
                                    }
                                    else
                                    {
                                        Instance.InformProgress?.Invoke(serverId, ProgressBarType.Toolbar, 0, $"Er is een fout opgetreden");
                                    }
                                }

                                // Any error from loading or fetching closes the connection and
                                // waits two minutes before the next pass.
                                if (!string.IsNullOrEmpty(errors) )
                                {
                                    Logger.Error($"Fout opgetreden in ophalen e-mail voor XP taak: {errors}");
                                    sqlBase.CloseConnection();
                                    Thread.Sleep(new TimeSpan(0, 2, 0));
                                }
                            }
                            catch (Exception e)
                            {
                                // An exception during a pass closes the connection and pauses the
                                // task for ten minutes, checked in one-minute sleeps, before the
                                // loop carries on.
                                sqlBase.CloseConnection();
                                Logger.Error(e, $"Fout opgetreden in ophalen e-mail voor XP taak, pauzeer task : {e.Message}");
                                var pausedSince = DateTime.Now;
                                Logger.Info("e-mail Task gepauzeerd i.v.m. errors");
                                while (pausedSince.AddMinutes(10) > DateTime.Now)
                                    Thread.Sleep(new TimeSpan(0, 1, 0));
                            }
                            finally
                            {
                                // Progress 1000 with the caption "start" is reported after every
                                // pass, whatever its outcome.
                                Instance.InformProgress?.Invoke(serverId, ProgressBarType.Toolbar, 1000, $"start");
                            }
                        }
                        else
                        {
                            Thread.Sleep(new TimeSpan(0, 2, 0));
                        }

                        // Two-second gap between passes. Cancellation is only checked at the top
                        // of the loop, so any sleep already under way runs to its end.
                        Thread.Sleep(2000);
                    }
                    
                    Logger.Info($"Ophalen e-mail voor XP taak stoppen.");
                }
                else
                {
                    Console.WriteLine($"Zworktaak {environment} Niet in oefendatabase");
                    Logger.Info($"VelravexTaak {environment} Niet in oefendatabase");
                }
            }
            catch (Exception e)
            {
                // An exception outside the per-pass handler, such as one from the single-user
                // wait, ends the task after it is logged.
                Logger.Error(e, $"Fout opgetreden in ophalen e-mail voor XP taak, taak gestopt: {e.Message}");
            }
        }

        /// <summary>
        /// Returns true when gequeue holds any row with aanroep 'pauzeer2serve', when the query
        /// reports an error, or when it throws; it returns false only for a clean count of zero.
        /// </summary>
        private bool CheckSqlQueState(string environment)
        {
            bool inupdate;
            try
            {
                inupdate = sqlBase.RetrieveScalar<int>("SELECT count( q.queueId) FROM gequeue q WHERE q.aanroep = 'pauzeer2serve' ", out var errors, 0, "While Loop check", true) >
                           0;
                // On a query error the connection is closed and the thread sleeps 200 seconds
                // before the pass is skipped.
                if (!string.IsNullOrEmpty(errors))
                {
                    Logger.Error($"Fout opgetreden in ophalen controle voor XP taak: {errors}");
                    inupdate = true;
                    sqlBase.CloseConnection();
                    Thread.Sleep(200000);
                }

                // Messages start with the type name minus "XP", so MailTaskXP gives MailTask. They
                // are written only when the state changes.
                if (inupdate && !inupdatemessagelogged)
                {
                    Console.WriteLine($"{GetType().Name.Replace("XP","")} {environment} Tijdelijk uitgeschakeld, zalviTor staat in update.");
                    Logger.Info($"{GetType().Name.Replace("XP","")} {environment}, Tijdelijk uitgeschakeld, zalviTor staat in update.");
                    inupdatemessagelogged = true;
                }
                else if (!inupdate && inupdatemessagelogged)
                {
                    Console.WriteLine($"{GetType().Name.Replace("XP","")} Weer actief.");
                    Logger.Info($"{GetType().Name.Replace("XP","")} Weer actief.");
                    inupdatemessagelogged = false;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "occured while checking Database and queue status");
                inupdate = true;
            }

            return inupdate;
        }
    }
