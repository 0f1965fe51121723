/*
 * Fetches notifications from the Kei service for each PKIo certificate chosen by the settings
 * string and stores each one through CreateOrUpdateWusObject. Object details are then fetched for
 * most of them, and the outcome is recorded in a geverslag report row. GetKeiNotifications drives
 * the run: it loads certificates through GetPkioCerificates and registers a client per
 * certificate. It then gathers notifications either from the certificate's stored checkpoint
 * onward or from an explicit volgnummers list, and moves that checkpoint in ilsysteemcertificaat
 * forward. After each certificate it repairs form and message links, optionally checks cases,
 * retrieves missing persons and runs FixFileDownloads, which refreshes details of decisions whose
 * beschikking content starts with 'syste'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using _elmeVik;
using _zalviTorGeneral;
using _calviTra;
using _calviTra.Objects.Notification;
using _calviTra.Services;
using _calviTra.Utilities;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.Kei;
using Newtonsoft.Json;
using Timer = System.Timers.Timer;
using _calviTra.Objects;
using System.Text;
using System.Security.Cryptography;
using _ralveTia;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// The settings string is parsed into a key/value dictionary with the keys reportid,
        /// testomgeving, omgeving, getcases, bedrijfid, systeemcertificaat and volgnummers. Returns
        /// the warning text when no certificate is found, or "fout: " plus the Kei message when
        /// registering or fetching fails. Otherwise it returns the text built in sb: a count
        /// summary, or collected errors prefixed with "fout: ".
        /// </summary>
        public string GetKeiNotifications(int taskId, string server, string settings)
        {
            Console.Write(server + " - ophalen notificaties");
            Logger.Info(server + " - ophalen notificaties");
            string keistatus ="";
            var parameters = settings.ToValueDictionary();
            var reportId = parameters.GetAs<int>("reportid", -1);
            // reportId -1 means no report was passed in. noReport keeps that fact because reportId
            // is later overwritten by the id of a newly inserted report, and only such a report is
            // closed with counts further down.
            var noReport = reportId == -1;
            string err = string.Empty;
            // The server argument must match the connected database owner. A mismatch is only
            // logged and breaks into an attached debugger, so execution still continues.
            if (!sqlBase.Owner.EndsWith(server, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Info("wrong sqlbase link for this request");
                Console.WriteLine("wrong sqlbase link for this request");
                if (Debugger.IsAttached) Debugger.Break();
            }
            // Test mode defaults to true when Instance.Within2work equals 1, unless the settings
            // give testomgeving explicitly.
            bool alleTestomgeving = parameters.GetAs<bool>("testomgeving", Instance.Within2work == 1);
            string omgevingNaam = parameters.GetAs<string>("omgeving", "Acceptatie");
            var getCases = parameters.GetAs<bool>("getcases", true);
            var totaal = 0;
            var totaalerr = 0;
            var totaalWarn = 0;
            var bedrijfId = parameters.GetAs<int>("bedrijfid", 0);
            var systeemcertificaat = parameters.GetAs<int>("systeemcertificaat", 0);

            // When given, only the listed sequence numbers are fetched and the stored checkpoint
            // is left unchanged.
            var orders = parameters.GetAs<string>("volgnummers", null);


            var missingObjecten = new List<KeiObject>();
            // Maps the column definitions of wusnotificatie by lower-case field name; it is only
            // used to test whether an 'original' column exists. ToDictionary throws when two
            // definitions share a lower-case name.
            var fieldsTable = Instance.FieldDefinitions.Where(x => x.Table.ToLower() == "wusnotificatie").ToDictionary(k => k.Field.ToLower());
            // Maps each template identification with formstatus 40, whose start date is missing or
            // already passed, to its highest model version. The first column of each row is the
            // key and the last column the value.
            var typen = sqlBase.RetrieveData("select sjabloonIdentificatie, max( versiemodel) as modelversie from wussjabloon where formstatusid = 40 and (begindatum is null or begindatum < Getdate()) group by sjabloonidentificatie ", "", true).ToDictionary(k => (string)k.First().Value, v => v.Last().Value);
            StringBuilder sb = new StringBuilder();
            // missingObjects is cleared once per call, not per certificate, so a type and
            // identification already reported for one certificate is not reported again for a
            // later one.
            missingObjects.Clear();
            // In test mode, on a database where DbIs2Show is not 1, the checkpoint of every
            // certificate row is reset to the latest 'lastnumber' in the translate table before
            // any certificate is processed.
            if (alleTestomgeving && Instance.DbIs2Show != 1)
            {
                if (Debugger.IsAttached) Debugger.Break(); // dit is niet meer nodig
                var lastNumber = sqlBase.RetrieveScalar<string>("select top 1 wordtidentificatie from " + Instance.InternDb + "a7wustranslate where databaseNaam = 'zalvitor' and kenmerk = 'lastnumber' order by translateId desc");
                sqlBase.ExecuteQuery("update ilsysteemcertificaat set tznotificatiesvanaf = " + lastNumber + " ");
            }


            // A positive systeemcertificaat selects that single certificate; otherwise the
            // certificates of bedrijfId are used.
            DataTable pkios = GetPkioCerificates(systeemcertificaat, bedrijfId);

            if (pkios == null || pkios.Rows.Count == 0)
            {
                Logger.Warn("Geen werkend PKIo certificaat gevonden");
                keistatus = "Geen werkend PKIo certificaat gevonden";
            }

            else
            {
                try
                {

                    // progress is nullable and stays null when no SetProgress handler is set. The
                    // cancellation check inside the notification loop then never stops it.
                    var progress = Instance.SetProgress?.Invoke(taskId, ProgressBarType.Add, pkios.Rows.Count + 1, "certificaat");
                    foreach (DataRow pkio in pkios.Rows)
                    {

                        StringBuilder text = new StringBuilder();
                        missingObjecten.Clear();
                        var keiSettings = KeiUtility.GetKeiSettings(pkio, alleTestomgeving, omgevingNaam);
                        // The log folder is resolved through system variables and created when it
                        // is missing. The resolved value is stored as 'keilogging' whether or not
                        // it is blank.
                        tracePath = keiSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
                        if (!tracePath.IsBlank())
                        {
                            if (!Directory.Exists(tracePath))
                            {
                                Directory.CreateDirectory(tracePath);
                            }
                        }
                        Instance.SystemDictionary.Set("keilogging", keiSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary));
                        Instance.InformProgress?.Invoke(taskId, ProgressBarType.Add, 1, keiSettings.Kvk);
                        Console.Write(" >");
                        try
                        {
                            Logger.Trace("connect Toezicht");
                            // Registration comes before any fetch for this certificate, so every
                            // fetch below uses this certificate's settings.
                            KeiService.RegisterClient(keiSettings, alleTestomgeving);
                            Logger.Trace("start ophalen notificaties");
                            if (fieldsTable.ContainsKey("original"))
                            {
                                // Notifications of this certificate with a non-empty original,
                                // modified more than one day ago, are fetched again by sequence
                                // number ahead of the new ones.
                                var orginals = sqlBase.RetrieveData($"select n.* from wusnotificatie n inner join geverslag v on n.verslagid = v.verslagid where isnull(original, '') > '' and l4 = {keiSettings.SystemCertificateId} and dateAdd(D, 1, mutatiedatum) < GETDATE()").Select(x => x.GetAs<int>("volgnummer")).ToList();
                                if (orginals.Count > 0)
                                {
                                    missingObjecten.AddRange(Notification.GetNotifications(orginals, keiSettings.SystemCertificateId, tracePath, keiSettings.ServiceId, typen));
                                }
                            }
                            // Without an explicit list, fetching starts one past the stored last
                            // number; for example, LastNumber 500 starts at 501.
                            if (orders.IsBlank())
                                missingObjecten.AddRange(Notification.GetNotifications(null, keiSettings.LastNumber + 1, keiSettings.SystemCertificateId, tracePath, keiSettings.ServiceId, typen));
                            else
                            {
                                // Each comma-separated entry is converted with ToInt, so "12,15"
                                // yields 12 and 15.
                                var sequenceNumbers = orders.Split(',').Select(x => x.ToInt()).ToList();
                                missingObjecten.AddRange(Notification.GetNotifications(sequenceNumbers, keiSettings.SystemCertificateId, tracePath, keiSettings.ServiceId, typen));
                            }
                        }
                        catch (KeiException ex)
                        {
                            // A Kei failure while connecting or fetching ends the whole call at
                            // once, skipping the remaining certificates and the summary. The
                            // finally block below still clears progress. Status 4 goes into
                            // signaalids.
                            if (Debugger.IsAttached) Debugger.Break();
                            keistatus = "4";
                            var message = keiSettings.Name + ": " + ex.ExtraMessage;
                            // Only when no report was passed in is a report row inserted here and
                            // immediately closed, with l2 set to 2 and zero counts.
                            if (reportId == -1)
                            {
                                reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                                                       $" VALUES(201, 0, 'Notificaties {keiSettings.WusEnvironmentName}',getdate(),{keiSettings.BedrijfId},0,{System.Environment.MachineName.Quote()}, {Instance.UserId}," +
                                                                       $"{keiSettings.SystemCertificateId},{keiSettings.WusEnvironment}, 0, {settings.Quote()})", out err);
                                sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=2, l3=0, l8=0, m1={message.Quote()}, signaalids='{keistatus}' where verslagid={reportId}");
                            }
                            Logger.Warn(message);
                            Logger.Error(ex, "Fout bij ophalen notificaties");
                            return "fout: " + message;
                        }
                        // missingObjecten is cleared at the start of each certificate, so only
                        // this certificate's notifications are processed and counted.
                        if (missingObjecten != null && missingObjecten.Count > 0)
                        {
                            // The report row is inserted once, by the first certificate that
                            // yields notifications, and later certificates reuse it.
                            if (reportId == -1)
                            {
                                reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                $" VALUES(201, 0, 'Notificaties {keiSettings.WusEnvironmentName}',getdate(),{keiSettings.BedrijfId},0,{System.Environment.MachineName.Quote()}, {Instance.UserId}," +
                                $"{keiSettings.SystemCertificateId},{keiSettings.WusEnvironment}, 0, {settings.Quote()})", out err);
                            }
                            Console.WriteLine("  Verslag: " + reportId);
                            Logger.Trace("Verslag: " + reportId + " notificaties " + missingObjecten.Count);
                            Instance.SetProgress?.Invoke(taskId, ProgressBarType.Reset, missingObjecten.Count, "Notificaties");

                            text.AppendLine($"Ontvangen {missingObjecten.Count} notificaties op certificaat {keiSettings.Name}");
                            var tel = 0;
                            var werrors = 0;
                            var telle = 0;
                            var lengte = missingObjecten.Count;
                            string objects = string.Empty;
                            foreach (var obj in missingObjecten)
                            {
                                telle++;
                                // Progress is sent as a percentage of the batch; for 3
                                // notifications the values are 33, 66 and 100.
                                Instance.InformProgress?.Invoke(taskId, ProgressBarType.Reset, telle * 100 / lengte, $"notificaties ophalen");
                                try
                                {
                                    // Cancellation is checked before each item, so the item
                                    // already being processed finishes and the remaining ones are
                                    // skipped.
                                    if (progress.HasValue && progress.Value.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                    // Stores the notification first. Its volgnummer is then used
                                    // to read back the stored row, joined with its object and the
                                    // combo texts for event and object type.
                                    CreateOrUpdateWusObject(reportId, obj.Entity, obj.Data, obj.Data.GetAs<int>("volgnummer"));
                                    Console.Write(".");
                                    var newNotifications = sqlBase.RetrieveData("select n.notificatieid, n.volgnummer, n.datumwijziging, n.gebeurtenis, n.object, a4g.inhoud as gebeurtenistxt, a4t.inhoud as typetxt, o.* " +
                                             " from wusnotificatie n " +
                                             " join wusobject o on n.object = o.objectid " +
                                             " join a4combo a4g on n.gebeurtenis = a4g.cid and a4g.comboid = 'wusgebeurtenis' " +
                                             " join a4combo a4t on o.type = a4t.cid and a4t.comboid = 'wussoortobject' " +
                                             $" where n.volgnummer = {obj.Data.GetAs<int>("volgnummer")}").FirstOrDefault();
                                    if (newNotifications != null)
                                    {
                                        var check = true;
                                        // GetObjectDetails runs only when no item in this batch
                                        // whose identificatie equals the object's identificatie
                                        // has a gebeurtenis outside 3, 5 and 7. Otherwise check
                                        // stays true without a fetch.
                                        if (!missingObjecten.Any(x => x.Data.GetAs<string>("identificatie") == newNotifications.GetAs<string>("identificatie") && !new[] { 3, 5, 7 }.Contains(x.Data.GetAs<int>("gebeurtenis"))))
                                            check = GetObjectDetails(reportId, typen, keiSettings, ref objects, newNotifications);
                                        // A row whose detail fetch returned false keeps its
                                        // original value.
                                        if (check && fieldsTable.ContainsKey("original"))
                                        {
                                            sqlBase.ExecuteQuery($"update wusnotificatie set original = null where volgnummer = {obj.Data.GetAs<int>("volgnummer")}");
                                        }
                                    }
                                }
                                catch (KeiException nex)
                                {
                                    // Messages containing 'Geen toegang' or with code
                                    // 'Nietgevonden' only count as warnings in tel. Any other Kei
                                    // error counts in werrors, sets status 4 and adds the sequence
                                    // number to retryNotifications.
                                    if (nex.Meldingen.Any(x => x.Omschrijving.Contains("Geen toegang", StringComparison.InvariantCultureIgnoreCase)) || nex.Meldingen.Any(x => x.Code.Equals("Nietgevonden", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        tel++;
                                    }
                                    else
                                    {
                                        retryNotifications.Add(obj.Data.GetAs<int>("volgnummer"));
                                        keistatus = "4";
                                        var mess = string.Join(",", nex.Meldingen.Select(x => x.Identificatie + " " + x.Code + " : " + x.Omschrijving));
                                        var firstMelding = nex.Meldingen.First();
                                        // The object type is the first word of the first message's
                                        // description. A description without a space is used
                                        // whole.
                                        var objecttype = firstMelding.Omschrijving.Split(' ')[0];
                                        // Each object type and identification pair is logged and
                                        // added to the report text once per call; repeats still
                                        // count as errors.
                                        if (!(missingObjects.ContainsKey(objecttype) && missingObjects[objecttype].Contains(firstMelding.Identificatie)))
                                        {
                                            // When the last message has no identification, the
                                            // object's identificatie from the notification data is
                                            // put in front of the message text.
                                            if (nex.Meldingen.Last().Identificatie == null)
                                            {
                                                var dataObj = obj.Data["object"] as Dictionary<string, object>;
                                                mess = dataObj.GetAs<string>("identificatie") + mess;
                                            }
                                            if (!missingObjects.ContainsKey(objecttype)) { missingObjects.Add(objecttype, new List<string>()); }
                                            missingObjects[objecttype].Add(firstMelding.Identificatie);
                                            Console.WriteLine(mess);
                                            Logger.Warn(mess);
                                            Logger.Error(nex);
                                            text.Append(mess);
                                        }
                                        werrors++;
                                    }
                                }
                                catch (AggregateException agg)
                                {
                                    // An AggregateException stops processing the rest of this
                                    // certificate's notifications and sets status 2. Its first
                                    // inner exception is logged with the collected objects text
                                    // and appended to sb, which turns the final result into an
                                    // error.
                                    if (Debugger.IsAttached) Debugger.Break();
                                    keistatus = "2";
                                    if (agg.InnerExceptions != null && agg.InnerExceptions.Count > 0) LogException("GetAndProcessKeiNotifications", agg.InnerExceptions[0], objects);
                                    sb.Append((string.IsNullOrWhiteSpace(sb.ToString()) ? "" : "\n") + "AggregateException: " + agg.InnerExceptions[0].ToString());
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // Any other exception also sets status 2 and is appended to
                                    // sb, but the loop continues with the next notification.
                                    if (Debugger.IsAttached) Debugger.Break();
                                    keistatus = "2";
                                    LogException("GetAndProcessKeiNotifications", ex, objects);
                                    sb.Append((string.IsNullOrWhiteSpace(sb.ToString()) ? "" : "\n") + "Exception: " + ex.Message);
                                }
                            }
                            // The totals run across certificates: tel counts access and not-found
                            // warnings, werrors other Kei errors, and telle the items visited.
                            totaalWarn += tel;
                            totaalerr += werrors;
                            totaal += telle;

                            // Only a report created here is closed with counts, those of all
                            // certificates so far. l6 and l7 hold the first and last volgnummer of the batch.
                            if (noReport)
                            {
                                // signaalids receives the last status set during this call: 4
                                // after a Kei error, 2 after any other exception, and empty when
                                // neither occurred.
                                sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, l3={totaal}, l8={totaalerr}, l6={missingObjecten.FirstOrDefault()?.Data["volgnummer"] ?? 0}, l7={missingObjecten.LastOrDefault()?.Data["volgnummer"] ?? 0}, l10 = {totaalWarn}, m1={text.ToString().Quote()}, signaalids = '{keistatus}' where verslagid={reportId}");
                            }
                            try
                            {
                                // The checkpoint moves only on runs without volgnummers, to the
                                // sequence number of the last item in the batch regardless of
                                // failures in the loop; a batch of 501 to 520 stores 520. In test
                                // mode every certificate row gets that value, and it is also
                                // appended to the translate table, which the reset at the start of
                                // a later test-mode call reads back.
                                if (string.IsNullOrEmpty(orders) && missingObjecten.Count > 0)
                                {
                                    var lastVolgnummer = missingObjecten.LastOrDefault().Data.GetAs<int>("volgnummer");
                                    if (alleTestomgeving)
                                    {
                                        sqlBase.ExecuteQuery($"UPDATE ilsysteemcertificaat SET tznotificatiesvanaf = {lastVolgnummer}");
                                        sqlBase.ExecuteQuery("insert into " + Instance.InternDb + "a7wustranslate ( databaseNaam, kenmerk, wordtIdentificatie) values ('zalvitor', 'lastnumber', " + lastVolgnummer.Quote() + ")");
                                    }
                                    else
                                    {
                                        sqlBase.ExecuteQuery($"UPDATE ilsysteemcertificaat SET tznotificatiesvanaf = {lastVolgnummer} WHERE systeemcertificaatid = {keiSettings.SystemCertificateId}");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed checkpoint update is only logged, and processing
                                // continues with the follow-up steps.
                                LogException("GetKeiNotifications - update ilsysteemcertificaat", ex);
                            }
                        }
                        // Fills in missing template identifications of forms from matching
                        // wusraadpleeg rows. This runs after every certificate, with or without
                        // new notifications.
                        sqlBase.ExecuteQuery(" update f set sjabloonidentificatie = r.sjabloonidentificatie from wusformulier f inner join wusraadpleeg r on f.identificatie = r.identificatie where isnull(f.sjabloonidentificatie , '') = ''");
                        // Links each tkbericht without a reactieop to the tkbericht of the message
                        // it answers, by way of the inantwoordop chain in wusbericht.
                        sqlBase.ExecuteQuery("update b set b.reactieop = br.berichtid from tkbericht b join wusbericht wb on  wb.identificatie = b.messageid join wusbericht rb on wb.inantwoordop = rb.berichtid join tkbericht br on rb.identificatie = br.messageid where isnull( b.reactieop, 0) = 0");
                        // getcases defaults to true, so cases are checked unless the settings turn
                        // it off.
                        if (getCases)
                        {
                            CheckCases(taskId, keiSettings, reportId);
                        }

                        // midden in een slot (ophalen van cases).
                        RetrieveMissingPersons(taskId, keiSettings, reportId);
                        // Runs for every certificate with the same template map used for fetching
                        // notifications.
                        FixFileDownloads(taskId, keiSettings, reportId, typen);
                        // Traces every type and identification in missingObjects so far, including
                        // those collected for earlier certificates.
                        foreach (var key in missingObjects.Keys)
                        {
                            Logger.Trace(key);
                            foreach (var id in missingObjects[key])
                            {
                                Logger.Trace(id);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // An exception outside the per-item handlers, for example from reading
                    // certificate settings or from a follow-up step, ends the loop over
                    // certificates and is added to sb.
                    sb.Append((sb.Length == 0 ? "" : "\n") + ex.Message);
                }
                finally
                {
                    // Also runs on the early return after a Kei failure during connecting or
                    // fetching.
                    Instance.ClearProgress?.Invoke(taskId, ProgressBarType.Close);
                }
                // With no errors in sb the result is a count summary; for example, 0 notifications
                // over 2 certificates gives "geen notificaties voor 2 certificaten opgehaald".
                // Per-item Kei errors are not in sb, so they do not turn the result into an error.
                if (sb.Length == 0)
                {
                    sb.AppendLine($"{(totaal == 0 ? "geen" : totaal.ToString())} notificaties voor {pkios.Rows.Count} {(pkios.Rows.Count == 1 ? "certificaat" : "certificaten")} opgehaald");
                }
                else
                    sb.Insert(0, "fout: ");
                keistatus = sb.ToString();
            }
            return keistatus;
        }


        /// <summary>
        /// A positive systemCertificate takes precedence and bedrijfId is then ignored; otherwise
        /// GetPkios is called with the company id and the value 11.
        /// </summary>
        private DataTable GetPkioCerificates(int systemCertificate, int bedrijfId)
        {
            Logger.Trace("haal pkio certificaten op");
            DataTable pkios;
            if (systemCertificate > 0)
            {
                pkios = GetPkiosByID(systemCertificate);
            }
            else
            {
                pkios = GetPkios(bedrijfId, 11);
            }
            return pkios;
        }



        /// <summary>
        /// For each decision joined to a beschikking whose inhoud starts with 'syste', reads the
        /// stored notifications for the decision's identificatie. Object details are fetched for
        /// the last row only when every row has gebeurtenis 3, 5, 6 or 7. The objects text is
        /// passed by ref and shared across iterations. Kei errors other than 'Geen toegang' become
        /// warnings and other exceptions are logged as errors; in both cases the loop continues
        /// with the next decision.
        /// </summary>
        private void FixFileDownloads(int taskId, KeiSettings wusSettings, int reportId, Dictionary<string, object> sjablonen)
        {
            string objects = string.Empty;

            string sqlString = "select * from wusbeslissing b inner join wusbeschikking f on b.beschikking = f.beschikkingid where f.inhoud like 'syste%'";
            var beschikkingen = sqlBase.RetrieveData(sqlString);
            foreach (var beschikking in beschikkingen)
            {
                string id = beschikking.GetAs<string>("identificatie");
                try
                {
                    var notificaties = sqlBase.RetrieveData($"select n.*, wg.inhoud, so.inhoud, o.* from wusnotificatie n " +
                                                            $"inner join wusobject o on n.object = o.objectid " +
                                                            $"left join a4combo so on so.comboid = 'wussoortobject' and so.cid = o.type " +
                                                            $"inner join  a4combo wg on  wg.comboid = 'wusgebeurtenis' and n.gebeurtenis = wg.cid where identificatie = {id.Quote()}");
                    // An identificatie with no stored notifications is skipped, because All-style
                    // checks on an empty list would otherwise pass and Last would throw.
                    if (notificaties.Count > 0 && !notificaties.Any(x => !new[] { 3, 5, 6, 7 }.Contains(x.GetAs<int>("gebeurtenis"))))
                        GetObjectDetails(reportId, sjablonen, wusSettings, ref objects, notificaties.Last());
                }
                catch (KeiException nex)
                {
                    if (!nex.Meldingen.Any(x => x.Omschrijving.Contains("Geen toegang", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Logger.Warn("kan beschikking {identification} niet ophalen", id);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "fout bij vernieuwen beschikking {identification}", id);
                }
            }
        }
    }
}
