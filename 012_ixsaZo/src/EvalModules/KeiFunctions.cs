/*
 * Processes supervised system certificates: the rows of ilsysteemcertificaat with toezicht = 1, or
 * one chosen by id. For each certificate it builds Kei settings, prepares a trace folder,
 * registers the KeiService client and then fetches persons or cases. GetPkios and GetPkiosByID
 * supply the certificate rows that both eval methods loop over. GetAndProcessKeiCases fetches case
 * identifiers and drops the ones already known in wuszaak. It then fetches the remaining cases,
 * creates or updates their records, retrieves missing persons, links the cases to the certificate
 * and, when it opened the report row itself, closes it. Progress is reported through the Instance
 * callbacks, and each run is recorded in geverslag rows.
 */
using _dalsaVio;
using _elmeVik;
using _calviTra;
using _calviTra.Objects;
using _calviTra.Objects.Case;
using _calviTra.Services;
using _calviTra.Utilities;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Kei;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace _ixsaZo.EvalModules
{
    [EvalClass]
    public partial class KeiFunctions : EvalBaseClass
    {
        public string EnvironmentName { get; set; }
        bool isConnected = false;

        Dictionary<string, List<string>> missingObjects = new Dictionary<string, List<string>>();
        List<int> retryNotifications = new List<int>();

        /// <summary>
        /// Overwritten for each certificate row in both eval methods with that certificate's log
        /// folder after variable substitution, so it always holds the folder of the certificate
        /// currently being processed when it is handed to the Case calls.
        /// </summary>
        string tracePath = string.Empty;

        readonly Random rnd;
        DocumentManagement documentManagement;
        KeiDocument keiDocument;
        KeiMessageHelper keiMessageHelper;
        DocumentGenerator documentGenerator;

        public KeiFunctions(_selraLio.Interfaces.ISqlBase sqlBase, _selraLio.Interfaces.IZWorkLayout velravexLayout, _selraLio.Interfaces.IPortal parent, _selraLio.Interfaces.IEvalManager evalManager, _selraLio.Interfaces.IZWorkHandler velraVexHandler, _selraLio.General.VelraVexSession instance, _selraLio.Utilities utilities) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
            // Minute and second each lie in 0–59, so the seed lies in 0–3481; for example, at
            // 10:07:30 the seed is 7 × 30 = 210, and whenever the minute or the second is 0 the
            // seed is 0.
            rnd = new Random(Convert.ToInt32(DateTime.Now.Minute * DateTime.Now.Second));
            // The helpers are built from the same dependencies that the base class receives, so
            // they work against the same database and session as this module.
            documentManagement = new DocumentManagement(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities);
            keiDocument = new KeiDocument(sqlBase, instance);
            keiMessageHelper = new KeiMessageHelper(sqlBase, instance);
            documentGenerator = new DocumentGenerator(sqlBase, instance);
        }

        /// <summary>
        /// A bedrijfId of 0 leaves out the company filter and a status of 0 leaves out the werkt
        /// filter; for example, GetPkios(5, 11) appends " and c.administratieid = 5 and c.werkt =
        /// 11".
        /// </summary>
        DataTable GetPkios(int bedrijfId, int status = 0)
        {
            var dt = sqlBase.RetrieveDataTable(
                @"select c.systeemcertificaatid, c.naam, c.nummer, c.administratieid, tznotificatiesvanaf, logfolder " +
                " from ilsysteemcertificaat c where c.toezicht = 1 " +
                (bedrijfId != 0 ? $" and c.administratieid = {bedrijfId}" : "") +
                (status != 0 ? $" and c.werkt = {status}" : ""), out string err);

            // On a query error the message is only logged and dt is still returned as the call
            // produced it, which is why callers check for null as well as for zero rows.
            if (!string.IsNullOrEmpty(err))
            {
                Logger.Error("probleem bij fn GetPkios {0}", err);
            }
            return dt;
        }

        /// <summary>
        /// Selects a single certificate by id without the toezicht or werkt filters, so a
        /// certificate picked explicitly is processed even when it is not marked as working.
        /// </summary>
        public DataTable GetPkiosByID(int pkioId)
        {
            var dt = sqlBase.RetrieveDataTable(
                @"select c.systeemcertificaatid, c.naam, c.nummer, c.administratieid, tznotificatiesvanaf, logfolder " +
                $" from ilsysteemcertificaat c where c.systeemcertificaatid = {pkioId}", out string err);

            if (!string.IsNullOrEmpty(err))
            {
                Logger.Error("probleem bij fn GetPkios {0}", err);
            }
            return dt;
        }
        #region Eval Methodes

        /// <summary>
        /// Reads the keys ids, bedrijfid, systeemcertificaat and omgeving (default "Acceptatie")
        /// from the settings string. It returns "succes", a not-found message, or "fout: " followed
        /// by the first exception's message.
        /// </summary>
        [EvalMethod("GetAndProcessPersons")]
        public string GetAndProcessPersons(int taskId, string server, string settings)
        {
            var oSettings = _selraLio.ExtensionMethodsString.ToValueDictionary(settings);

            var ids = oSettings.GetAs<string>("ids");
            var bedrijfid = oSettings.GetAs<int>("bedrijfid");
            var pkioId = oSettings.GetAs<int>("systeemcertificaat");
            var environment = oSettings.GetAs<string>("omgeving", "Acceptatie");
            // The is2Show flag is passed to both the settings construction and the client
            // registration, so it affects every certificate in the run.
            var is2Show = Instance.DbIs2Show == 1;

            string err = string.Empty;

            DataTable dtPkio;
            // An explicit certificate id wins; otherwise the working certificates (werkt = 11) of
            // the company are used, or those of every company when bedrijfid is 0.
            if (pkioId > 0)
            {
                dtPkio = GetPkiosByID(pkioId);
            }
            else
            {
                dtPkio = GetPkios(bedrijfid, 11);
            }
                
            if (dtPkio == null ||dtPkio.Rows.Count == 0)
            {
                return "Geen werkend PKIo certificaat gevonden";
            }

            try
            {
                Instance.SetProgress?.Invoke(taskId, _selraLio.Enums.ProgressBarType.StatusStrip, dtPkio.Rows.Count + 1, "certificaat", true);
                foreach (DataRow dr in dtPkio.Rows)
                {
                    var kSettings = KeiUtility.GetKeiSettings(dr, is2Show, environment);

                    tracePath = kSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary, false, false);
                    // A blank log folder means no directory is created and tracePath stays blank.
                    if (!tracePath.IsBlank())
                    {
                        if (!Directory.Exists(tracePath))
                        {
                            Directory.CreateDirectory(tracePath);
                        }
                    }

                    // Opens one report row per certificate (procedure 201). OUTPUT returns the new
                    // verslagid, and the raw settings string is stored in t5; that id is passed to
                    // RetrieveMissingPersons.
                    var reportId = sqlBase.RetrieveScalar<int>(
                        "INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                        $" VALUES(201, 0, 'personen ophalen {kSettings.WusEnvironmentName}',getdate(),{kSettings.BedrijfId},0,{Environment.MachineName.Quote()}, " +
                        $" {Instance.UserId},{kSettings.SystemCertificateId},{kSettings.WusEnvironment}, 0, {settings.Quote()})", out err, 0, "");

                    Console.WriteLine("  Verslag: " + reportId);

                    // pas bij dit niveau de omgeving aan
                    KeiService.RegisterClient(kSettings, is2Show);

                    RetrieveMissingPersons(taskId, kSettings, reportId, ids);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole loop, so the certificates after the failing one are
                // not processed.
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Error(ex);
                return "fout: " + ex.Message;
            }

            return "succes";
        }

        /// <summary>
        /// Reads bedrijfid, systeemcertificaat, omgeving and an optional reportid. The result text
        /// holds one line per certificate with its case count, plus the output of
        /// RetrieveMissingPersons.
        /// </summary>
        [EvalMethod("GetAndProcessKeiCases")]
        public string GetAndProcessKeiCases(int progressId, string server, string settings)
        {
            var oSettings = _selraLio.ExtensionMethodsString.ToValueDictionary(settings);

            var bedrijfid = oSettings.GetAs<int>("bedrijfid");
            var systeemcertificaat = oSettings.GetAs<int>("systeemcertificaat");
            var environment = oSettings.GetAs<string>("omgeving", "Acceptatie");
            var is2Show = Instance.DbIs2Show == 1;

            string error = string.Empty;
            string signaalids = string.Empty;

            var notifications = new List<KeiObject>();
            int notificationCount = 0;

            // A reportid of -1 (the default) means this call opens its own report row when cases
            // arrive and closes it at the end; a supplied id is reused, and the final update is
            // skipped.
            var reportId = oSettings.GetAs<int>("reportid", -1);
            var isCreateNewReport = reportId == -1;
            string result = string.Empty;

            var sbLog = new StringBuilder();

            Instance.SetProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Main, 100,"", false);

            DataTable dtPkio;
            if (systeemcertificaat != 0)
            {
                dtPkio = GetPkiosByID(systeemcertificaat);
            }
            else
            {
                dtPkio = GetPkios(bedrijfid, 11);
            }

            if (dtPkio == null || dtPkio.Rows.Count == 0)
            {
                return "geen certificaat gevonden";
            }

            try
            {
                // The status strip is sized at five steps per certificate as an estimate; the loop
                // actually increments it twice per certificate plus once per received case.
                Instance.SetProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.StatusStrip, dtPkio.Rows.Count * 5, "", false);
                foreach (DataRow dr in dtPkio.Rows)
                {
                    var kSettings = KeiUtility.GetKeiSettings(dr, is2Show, environment);

                    tracePath = kSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary, false, false);
                    if (!tracePath.IsBlank())
                    {
                        if (!Directory.Exists(tracePath))
                        {
                            Directory.CreateDirectory(tracePath);
                        }
                    }

                    // zaken ophalen
                    Instance.IncrementProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.StatusStrip);
                    Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Main, 0, "zaken ophalen");

                    notifications = new List<KeiObject>();
                    try
                    {
                        KeiService.RegisterClient(kSettings, is2Show);

                        var allCases = Case.GetAllCases(kSettings.SystemCertificateId, tracePath, kSettings.ServiceId);
                        // Cases with status 1, 2 or 8 do not count as known, so they are fetched
                        // again. Except also removes duplicates: all = [A, B, B, C] with known =
                        // [B] gives [A, C].
                        var allKnownCases = sqlBase.RetrieveData("select identificatie from wuszaak where statusid not in ( 1,2,8)").Select(x => x.GetAs<string>("identificatie")).ToList();
                        var filteredcases = allCases.Except(allKnownCases);
                        // notifications is emptied before each fetch, so after an exception no
                        // cases are processed or linked for the current certificate.
                        notifications = Case.GetCases(filteredcases, kSettings.SystemCertificateId, tracePath, kSettings.ServiceId);

                    }
                    catch (KeiException kex)
                    {
                        // A KeiException is reported with its ExtraMessage in a separate error
                        // report, marked l2 = 2 and signaalids '4'. The loop then carries on with
                        // the next steps for this certificate, using an empty list.
                        var message = kSettings.Name + ": " + kex.ExtraMessage;
                        var errorReportId = sqlBase.RetrieveScalar<int>(
                                "INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                $" VALUES(201, 0, 'Zaken ophalen / vernieuwen {kSettings.WusEnvironmentName}',getdate(),{kSettings.BedrijfId},0,{Environment.MachineName.Quote()}, " +
                                $" {Instance.UserId},{kSettings.SystemCertificateId},{kSettings.WusEnvironment}, 0, {settings.Quote()})", out error, 0, "");
                        // This closes the report row inserted just above.
                        sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=2, l3=0, l8=0, m1={message.Quote()}, signaalids='4' where verslagid={errorReportId}");
                        Logger.Warn(message);
                        Logger.Error(kex,"Toezicht fout bij ophalen zaken");
                    }
                    catch (Exception ex)
                    {
                        // Other exceptions are handled the same way but use ex.Message; neither
                        // handler rethrows, so one failing certificate does not stop the others.
                        var message = kSettings.Name + ": " + ex.Message;
                        var errorReportId = sqlBase.RetrieveScalar<int>(
                                "INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                $" VALUES(201, 0, 'Zaken ophalen / vernieuwen {kSettings.WusEnvironmentName}',getdate(),{kSettings.BedrijfId},0,{Environment.MachineName.Quote()}, " +
                                $" {Instance.UserId},{kSettings.SystemCertificateId},{kSettings.WusEnvironment}, 0, {settings.Quote()})", out error, 0, "");
                        sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=2, l3=0, l8=0, m1={message.Quote()}, signaalids='4' where verslagid={errorReportId}");
                        Logger.Warn(message);
                        Logger.Error(ex, "Fout bij ophalen zaken");
                    }

                    Instance.IncrementProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.StatusStrip);
                    Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Main, 0, "zaken synchronisatie");

                    Logger.Info("GetAndProcessCases: Received {0} cases.", notifications.Count);
                    // The shared report row is opened only once, by the first certificate that
                    // returns cases, and later certificates write into that same row. If no
                    // certificate returns cases, reportId stays -1 and is passed on as such.
                    if (notifications.Count > 0 && reportId == -1)
                    {
                        reportId = sqlBase.RetrieveScalar<int>(
                            "INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                            $" VALUES(201, 0, 'Zaken ophalen / vernieuwen {kSettings.WusEnvironmentName}',getdate(),{kSettings.BedrijfId},0,{Environment.MachineName.Quote()}, " +
                            $" {Instance.UserId},{kSettings.SystemCertificateId},{kSettings.WusEnvironment}, 0, {settings.Quote()})", out error, 0, "");
                    }

                    var i = 0;
                    var updateCount = 0;
                    notificationCount = notifications.Count;
                    foreach (var notification in notifications)
                    {
                        try
                        {
                            // Notifications without data are skipped but still count toward
                            // progress.
                            if (notification.Data != null && notification.Data.Any())
                            {
                                // An "error" entry in the data marks the case in wuszaak with
                                // statusid 3 and logs the message instead of creating or updating
                                // the record.
                                if (!notification.Data.TryGetAs<string>("error", out var err))
                                {
                                    CreateOrUpdateWusObject(reportId, notification.Entity, notification.Data, updateCount);
                                }
                                else
                                {
                                    sqlBase.ExecuteQuery("update wuszaak set statusid = 3 where identificatie = " + notification.Identificatie.Quote() + " ");
                                    Logger.Warn(err);
                                    Console.Write(err);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one case is logged through LogException and the loop
                            // moves on; an exception from the logging itself is swallowed so it
                            // cannot end the run.
                            if (Debugger.IsAttached) Debugger.Break();
                            try
                            {
                               LogException("GetAndProcessCases", ex);
                            }
                            catch { }
                        }

                        i++;
                        Instance.IncrementProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.StatusStrip);
                        // notificationCount is at least 1 inside the loop, so the division is
                        // safe; for the 3rd of 8 cases, 100 × 3 / 8 gives 37 with integer
                        // division.
                        Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Main, 100 * i / notificationCount, "");
                    }

                    sbLog.AppendLine($"{notificationCount} zaken ontvangen voor {kSettings.Name}");

                    // Passing an empty ids string here, unlike in GetAndProcessPersons, leaves
                    // RetrieveMissingPersons to decide which persons to fetch, and its returned
                    // text is added to the log.
                    sbLog.AppendLine(RetrieveMissingPersons(progressId, kSettings, reportId, ""));

                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    // pkioId koppelen aan zaken
                    int itemCount = 1000;
                    // Links the cases in chunks of 1000 identifiers per UPDATE; for example, 2500
                    // cases give chunks starting at 0, 1000 and 2000 with 1000, 1000 and 500
                    // items, and no query runs when there are no cases.
                    for (int c = 0; c < notifications.Count; c += itemCount)
                    {
                        var batch = notifications.Skip(c).Take(itemCount).ToList();
                        string sNotifications = string.Join(",", batch.Select(x => x.Identificatie.Quote()));

                        var linkQuery = $"UPDATE wuszaak SET pkioid = {kSettings.SystemCertificateId} WHERE identificatie IN ({sNotifications})";
                        sqlBase.ExecuteQuery(linkQuery);
                    }
                    sw.Stop();
                    // Only the seconds component and the hundredths are printed, so 1.234 s shows
                    // as "01.23" and whole minutes do not appear.
                    Logger.Info($"pkioId bij {notifications.Count} zaken verwerkt in {sw.Elapsed.Seconds:D2}.{sw.Elapsed.Milliseconds / 10:D2} sec");
                    Console.WriteLine($"pkioId bij {notifications.Count} zaken verwerkt in {sw.Elapsed.Seconds:D2}.{sw.Elapsed.Milliseconds / 10:D2} sec");
                }

                result = sbLog.ToString();
            }
            catch (Exception ex)
            {
                // An exception here skips the remaining certificates; signaalids "2" and the
                // exception message then go into the final report.
                signaalids = "2";
                result = ex.Message;
            }
            finally
            {
                // Progress is cleared whether the loop finished or failed.
                Instance.ClearProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.All);
            }

            // signaal regels doortalen voor overzicht
            sqlBase.ExecuteQuery("exec rlzaaksignalen");

            // eindverslag opslaan
            if (isCreateNewReport)
            {
                // l2 = 1 marks the report as finished; after a successful run signaalids is still
                // empty, so the column is set to ''.
                sqlBase.ExecuteQuery("update geverslag set klaar=getdate(), l2=1, m1=" + result.Quote() + ", signaalids = '" + signaalids + "' where verslagid=" + reportId);
            }

            return result;
        }

        #endregion
    }
}
