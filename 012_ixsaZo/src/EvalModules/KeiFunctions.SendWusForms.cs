/*
 * Sends every pending message row from berichtennaarkei out, either as a content message or as a
 * filled-in form, and records each outcome in the message, role, attachment, action and action-log
 * tables. The settings JSON picks the rows, the attachment mode, the certificate fallback and
 * whether a new report row is created. For each row, key/value action data supplies the case,
 * template, form and certificate values. Template FS109 rows go through SendMessage with their
 * attachments. Other rows become a form dictionary with attachment fields and go through
 * SendRequestToKei. The counters, the password, archiveSystem, is2show and sendAttach are shared
 * across rows, and the counts end up in the report row and the returned summary.
 */
using _elmeVik;
using _selraLio.Enums;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Mail;
using _ralveTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using HtmlAgilityPack;
using System.Windows.Forms;


namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        #region Kei functions
        /// <summary>
        /// Returns a query-string style summary. For example, 5 rows with 1 failure give
        /// "result=fout: 5 formulieren ingediend, waarvan er 4 zijn
        /// geaccepteerd&amp;total=5&amp;failed=1".
        /// </summary>
        public string SendWusForms(int progressId, string serverName, string settings)
        {
            // A row counts as a success only when its result is non-blank and does not start with
            // "fout:" in any letter case. Rows that stop at the data or attachment checks count as
            // failures.
            var succesCount = 0;
            var failCount = 0;

            // These per-row values are declared outside the loop, but each is reassigned for every
            // row that reaches the action-data lookup.
            var zaak = string.Empty;
            var formulier = string.Empty;

            var versie = 0;
            var sjabloonIdentificatie = String.Empty;
            var formulierVersie = String.Empty;
            var sjabloonId = 0;
            var pkio = 0;

            var attachments = new List<int>();

            // Starts from the database flag and can only be switched on later, in the translation
            // branch. Once on, it stays on for every remaining row.
            var is2show = Instance.DbIs2Show == 1;

            // Settings are read from JSON with case-insensitive keys. Missing keys fall back to:
            // no forced attachments, system certificate 1, report id -1 and all ids.
            var eSettings = settings.ToValueDictionary(caseInsensitive: true, fromJson: true);
            var sendAttach = eSettings.GetAs<bool>("bijlagen", false);
            var usesyscert = eSettings.GetAs<int>("systeemcertificaat", 1);
            var reportid = eSettings.GetAs<int>("reportid", -1);
            // Captured before reportid is overwritten, so at the end only a report created by this
            // call is finalized.
            var newreport = reportid == -1;

            var ids = eSettings.GetAs<string>("ids");

            string selection = string.Empty;
            // A blank or "*" selection sends every row. Otherwise each comma-separated entry is
            // trimmed and parsed, and non-numbers become null. For example, "3, x,7" gives " where
            // berichtid in (3,null,7)", and a null in an IN list matches no row.
            if (string.IsNullOrWhiteSpace(ids) || ids == "*") { selection = ""; } else { selection = $" where berichtid in ({string.Join(",", ids.Split(',').Select(x => int.TryParse(x.Trim(), out var id) ? id.ToString() : "null"))})"; }


            // Runs before the rows are read, so anything it changes in the message data is already
            // part of the selection.
            FixMessages();

            var rows = sqlBase.RetrieveDataTable($"select * from berichtennaarkei {selection}")?.Rows;


            // With nothing to send, the method returns before any report row is created.
            if (rows == null || rows.Count == 0) { Logger.Info("Geen data gevonden"); return "result=Geen formulieren te versturen&total=0&failed=0"; }
            if (reportid == -1)
            {
                // OUTPUT Inserted.verslagid returns the new report id from the same statement. The
                // row stores the machine name, the user and the raw settings text.
                reportid = sqlBase.RetrieveScalar<int>($"INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                    $" VALUES(201, 0, 'Verstuur KEI formulieren',getdate(),-1,0,{Environment.MachineName.Quote()}, {Instance.UserId},-1,-1, 0, {settings.Quote()})");
            }

            Console.Write($"Verslag: {reportid}");
            Console.Write($" berichten: {string.Join(",", rows.Cast<DataRow>().Select(x => x.Field<int>("berichtid")))}");

            // all is the progress denominator. archiveSystem is passed by ref to every
            // CollectAttachments call, so a value set for one row carries over to later rows.
            var all = rows.Count;
            var processed = 0;
            var archiveSystem = -1;

            // The password is fetched once and reused for every attachment collection.
            var password = utility.GetPasswordXP(Instance.VelravexId);
            foreach (DataRow dr in rows)
            {
                // Reset for each row, so the success handling only sees attachments collected for
                // this message.
                List<VelravexAttachment> attachs = new List<VelravexAttachment>();

                Dictionary<string, object> formData = new Dictionary<string, object>();

                var berichtid = dr.GetAs<int>("berichtid", 0);

                var inberichtid = dr.GetAs<int>("inberichtid", 0);
                var actieid = dr.GetAs<int>("actieid", 0);
                // Set to 1 only in the form branch, when attachments were collected. It then
                // decides between full completion and the "still to send" status.
                int notification = 0;
                string res;
                // Looked up by message id and used only by the FS109 branch. The form branch looks
                // attachments up by action id instead.
                List<Dictionary<String, object>> messageAttachments = sqlBase.RetrieveData($"select * from tkattachment where berichtid = {berichtid}");

                IEnumerable<DataRow> values;
                // Gather data

                if (actieid > 0)
                {
                    // Action data is stored under the action id when there is a positive one.
                    values = sqlBase.RetrieveDataTable($"select sleutel as identificatie, waarde from tkactiedata where actieid = {actieid}").Rows.Cast<DataRow>();
                }
                else
                {
                    // Without an action, data is stored under the negated message id. For example,
                    // message 42 uses actieid -42.
                    values = sqlBase.RetrieveDataTable($"select sleutel as identificatie, waarde from tkactiedata where actieid = {berichtid * -1}").Rows.Cast<DataRow>();
                }
                // Misstate? restore;
                if (!values.Any()) { values = RestoreActieData(berichtid, actieid); }

                // Get required information

                if (!values.Where(x => x.GetAs<String>("identificatie").Equals("sjabloonid", StringComparison.OrdinalIgnoreCase)).Any())
                {
                    // A row without a sjabloonid key gets an error text, a log entry and status
                    // 202 on its action, and then counts as a failure. processed is not
                    // incremented, so the progress percentage skips such rows.
                    sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = 'fout: geen gegevens gevonden', klaarop = getdate() where berichtid = {berichtid}");
                    // The key is taken before the insert so the same id can be written as the
                    // action's lastlogid.
                    var logid = sqlBase.GetPrimaryKey("tkactielog");
                    sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, toelichting, logmeldingid, door, op) values " +
                                     $"({logid}, {actieid}, 'Controleer gegevens', 202, {Instance.UserId}, getdate())");
                    sqlBase.ExecuteQuery($"update tkactie set actiestatus = 202, lastlogid = {logid}, signaalids = signaalids + '2', status__kl1 = (select inhoud from intaakstatus where cid = 202) where actieid = {actieid}");
                    failCount++;
                    continue;
                }

                if (values.Where(x => x.GetAs<String>("identificatie").Equals("sjabloonid", StringComparison.OrdinalIgnoreCase)).Any())
                {
                    // Reads the needed keys under both the action id and the negated message id,
                    // so values stored under either are found.
                    var actieData = sqlBase.RetrieveData($"select sleutel as identificatie, waarde from tkactiedata where (actieid = {actieid} or actieid = {berichtid * -1}) and sleutel in ( 'zaakidentificatie','sjabloonidentificatie','sjabloonversie', 'versiemodel', 'wusgroepid', 'zaakid','sjabloonid','formulieridentificatie','formulierversie','pkio' )");

                    zaak = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "zaakidentificatie")?.GetAs<string>("waarde");

                    sjabloonIdentificatie = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "sjabloonidentificatie")?.GetAs<string>("waarde");

                    // Uses sjabloonversie, then versiemodel, then 0.
                    versie = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "sjabloonversie")?.GetAs<int>("waarde") ?? actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "versiemodel")?.GetAs<int>("waarde") ?? 0;
                    sjabloonId = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "sjabloonid")?.GetAs<int>("waarde") ?? 0;
                    formulier = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "formulieridentificatie")?.GetAs<string>("waarde");

                    formulierVersie = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "formulierversie")?.GetAs<string>("waarde");

                    // Missing or unusable certificate values fall back to the systeemcertificaat
                    // setting.
                    pkio = actieData.FirstOrDefault(r => r.GetAs<string>("identificatie") == "pkio")?.GetAs<int>("waarde", usesyscert) ?? usesyscert;

                    // Taken from the first query's values. It stays null when no zaakid key
                    // exists.
                    var zaakid = values.FirstOrDefault(r => r.Field<String>("identificatie") == "zaakid")?.GetAs<int>("waarde");
                    var zaakinfo = sqlBase.RetrieveData($"select * from rlzaken where zaakid = {zaakid}").FirstOrDefault();

                    // A missing case identifier is filled from the case row itself.
                    if (zaak.IsBlank())
                    {
                        zaak = zaakinfo.GetAs<string>("zaakidentificatie");
                    }

                    var template = sqlBase.RetrieveData($"Select * from wussjabloon where sjabloonid = {sjabloonId}").FirstOrDefault();

                    // When the template identifier is missing, both it and the version come from
                    // the template row, and the version replaces whatever was read from action
                    // data.
                    if (string.IsNullOrEmpty(sjabloonIdentificatie))
                    {
                        sjabloonIdentificatie = template.GetAs<string>("sjabloonidentificatie");
                        versie = template.GetAs<int>("versieModel");
                    }

                    // Progress percentage equals processed / (all / 100). For example, 3 of 12 done
                    // gives 25.
                    Instance.InformProgress?.Invoke(progressId, ProgressBarType.NoBar, Convert.ToInt32(processed / (all / 100d)), "formulier verzenden");

                    // Stays empty unless the translation branch fills it. The FS109 branch also
                    // uses it to map belongsToValue.
                    var translate = new Dictionary<string, object>();

                    // In this mode, identifiers are mapped through the a7wustranslate table in the
                    // internal database. If either the case or the form has no mapping yet,
                    // GenerateWusCase runs first. The dictionary is then reloaded, and an
                    // identifier without a mapping becomes an empty string.
                    if (Instance.Within2work == 1 && Instance.DbIs2Show != 1)
                    {
                        is2show = true;
                        if (sqlBase.RetrieveScalar<string>($"select wordtidentificatie from {Instance.InternDb}a7wustranslate where hunidentificatie = {zaak.Quote()}").IsBlank() ||
                            sqlBase.RetrieveScalar<string>($"select wordtidentificatie from {Instance.InternDb}a7wustranslate where hunidentificatie = {formulier.Quote()}").IsBlank())
                        {
                            GenerateWusCase(zaakid, zaak, formulier, sjabloonIdentificatie, progressId, serverName);
                        }

                        translate = GetTranslateDict();
                        zaak = translate.GetAs<string>(zaak, "");
                        formulier = translate.GetAs<string>(formulier, "");

                        // Finds the form with the same template identifier as the mapped form that
                        // belongs to the mapped case, and takes its sequence number, with "1"
                        // passed as the fallback value.
                        formulierVersie = sqlBase.RetrieveScalar<string>(@" select f.volgnummer from wusformulier f " +
                            $" left join wusbehoortbij bb on f.formulierid = bb.formulierid " +
                            $" inner join wusformulier sf on sf.sjabloonidentificatie = f.sjabloonidentificatie " +
                            $" where sf.identificatie = {formulier.Quote()} and bb.identificatie = {zaak.Quote()}", "1");
                    }

                    // send message to KEI
                    if (sjabloonIdentificatie.Equals("FS109", StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Trace("zaak inhoudelijk bericht");

                        string responseTo = null;
                        string beheerderreferentie = zaakinfo.GetAs<string>("beheerderreferentie");
                        string contactreferentie = values.FirstOrDefault(r => r.Field<String>("identificatie") == "referentie")?.GetAs<string>("waarde");
                        string header = values.FirstOrDefault(r => r.Field<String>("identificatie") == "berichtbody")?.GetAs<string>("waarde");
                        int belongsTo = values.FirstOrDefault(r => r.Field<String>("identificatie").Equals("belongstoid", StringComparison.OrdinalIgnoreCase))?.GetAs<int>("waarde") ?? 0;

                        String belongsToValue = string.Empty;

                        // belongsTo 0 means the message belongs to the case (portal type 1004). A
                        // positive value means it belongs to a form (type 3). A negative value
                        // also means type 1004, with the referenced message passed as responseTo.
                        if (belongsTo == 0)
                        {
                            Logger.Trace("bericht hoort bij zaak");
                            belongsTo = 1004;
                            belongsToValue = values.FirstOrDefault(r => r.Field<String>("identificatie") == "zaakidentificatie")?.GetAs<string>("waarde");
                        }
                        else if (belongsTo > 0)
                        {
                            Logger.Trace("bericht hoort bij formulier");
                            belongsToValue = values.FirstOrDefault(r => r.Field<String>("identificatie") == "formulieridentificatie")?.GetAs<string>("waarde");
                            belongsTo = 3;
                        }
                        else if (belongsTo < 0)
                        {
                            Logger.Trace("bericht hoort bij bericht");
                            responseTo = values.FirstOrDefault(r => r.Field<String>("identificatie") == "berichtidentificatie")?.GetAs<string>("waarde");
                            belongsTo = 1004;
                            belongsToValue = values.FirstOrDefault(r => r.Field<String>("identificatie") == "zaakidentificatie")?.GetAs<string>("waarde");
                        }
                        // The link value is swapped for its translation only when the dictionary
                        // has it. Otherwise the original identifier is kept.
                        if (belongsToValue != null && translate.ContainsKey(belongsToValue))
                        {
                            belongsToValue = translate.GetAs<string>(belongsToValue);
                        }

                        // Both flags are true only when the stored value equals 1. A missing key
                        // gives false.
                        var spoed = (values.FirstOrDefault(r => r.Field<String>("identificatie") == "spoed")?.GetAs<int>("waarde") ?? 0) == 1;
                        var vertrouwelijk = (values.FirstOrDefault(r => r.Field<String>("identificatie") == "vertrouwelijk")?.GetAs<int>("waarde") ?? 0) == 1;

                        var localAttachments = new Dictionary<string, object>();

                        attachs = utility.CollectAttachments(password, messageAttachments, "", ref archiveSystem);

                        foreach (var localAttachment in attachs)
                        {
                            // Names become dictionary keys, so two attachments with the same name
                            // make Add throw.
                            localAttachments.Add(localAttachment.AttachmentName, localAttachment.BlobContent);
                        }

                        // Any collection errors, joined with <br>, become the result in place of a
                        // send.
                        var errors = String.Join("<br>", attachs.Where(x => !x.Error.IsBlank()).Select(x => x.Error));
                        if (!errors.IsBlank())
                        {
                            res = errors;
                        }
                        else
                        {

                            res = SendMessage(pkio, is2show, beheerderreferentie, contactreferentie, header, belongsTo, belongsToValue, responseTo, out _,
                            spoed, vertrouwelijk, localAttachments, null);
                        }

                    }
                    else
                    {
                        // Marks the action's attachments with status 3 before they are collected.
                        sqlBase.ExecuteQuery($"update tkattachment set statusid = 3 where actieid = {actieid}");

                        // Adds a fixed archiefid of -1 and an empty archiefdatabase column to each
                        // row for CollectAttachments.
                        var attachmentData = sqlBase.RetrieveData($"SELECT *, -1 as archiefid, '' as archiefdatabase FROM tkattachment where actieid = {actieid}");

                        var attachmentCount = attachmentData.Count;

                        // Contents are sent when the setting asks for it or when there are fewer
                        // than 4 attachments. Because the variable lives outside the loop, once it
                        // becomes true it stays true for later rows. For example, 3 attachments
                        // turn it on, while 5 with bijlagen false send names only.
                        sendAttach = sendAttach || (attachmentCount < 4);

                        if (attachmentCount > 0)
                        {
                            attachs = utility.CollectAttachments(password, attachmentData, "", ref archiveSystem);

                            notification = attachs.Any() ? 1 : 0;
                        }

                        var errors = String.Join("<br>", attachs.Where(x => !x.Error.IsBlank()).Select(x => x.Error));
                        if (!errors.IsBlank())
                        {
                            // The message, log and action are only marked when no log entry with
                            // this exact text exists yet, so repeated runs add no duplicate
                            // entries. The row still counts as a failure each time.
                            errors = "problemen met de volgende bijlages:<br>" + errors;

                            // Mark before getting out
                            if (sqlBase.RetrieveScalar<int>($"select count(*) from tkactielog where actieid = {actieid} and toelichting = {errors.Quote()}") == 0)
                            {
                                sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = 'fout: bijlage(s) verkeerd gekoppeld, herstel is in de actie -> bijlage tab', klaarop = getdate() where berichtid = {berichtid}");
                                var logid = sqlBase.GetPrimaryKey("tkactielog");
                                sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op) values " +
                                                 $"({logid}, {actieid}, 202,{errors.Quote()}, {Instance.UserId}, dbo.werkmoment())");
                                sqlBase.ExecuteQuery($"update tkactie set actiestatus = 202, lastlogid = {logid} where actieid = {actieid}");
                            }
                            failCount++;
                            continue;
                        }

                        Instance.InformProgress?.Invoke(progressId, ProgressBarType.NoBar, Convert.ToInt32(processed / (all / 100d)), "verzoek voorbereiden");

                        //Split values into form parts
                        formData = sqlBase.RetrieveData($"Select distinct sleutel, waarde from tkactieData where actieid = {actieid} ")
                            .ToDictionary(x => x.GetAs<string>("sleutel"), v => v.GetAs<object>("waarde"));

                        // For each attachment group, the child field under the parent field with
                        // the group's identifier gives the key prefix. For example, with prefix
                        // "doc" and two files, doc_#1 and doc_#2 hold the names, doc_@1 and doc_@2
                        // hold the contents when sending, and the group key holds 2.
                        foreach (var attachmentGroup in attachs.GroupBy(x => x.Identificatie))
                        {
                            var cnt = 0;

                            var sleutel = sqlBase.RetrieveScalar<string>($"select g.identificatie from wusgegeven g inner join wusgegeven p on g.parentgegevenid = p.gegevenid " +
                                                                $" where p.identificatie = {attachmentGroup.Key.Quote()} and g.sjabloonid = {sjabloonId}");

                            foreach (var localAttachment in attachmentGroup)
                            {
                                cnt++;
                                formData.Set($"{sleutel}_#{cnt}", localAttachment.AttachmentName, false);
                                if (sendAttach)
                                {
                                    formData.Set($"{sleutel}_@{cnt}", localAttachment.BlobContent, false);
                                    localAttachment.IsSend = true;
                                }
                            }
                            formData.Set(attachmentGroup.Key, cnt, false);
                        }

                        // Add missing ids

                        var fileFieldIds = sqlBase.RetrieveData($"select identificatie from wusgegeven where sjabloonid = {sjabloonId} and tiepe = 'BESTANDEN'")
                                            .Select(x => x.GetAs<string>("identificatie")).ToList<string>();

                        // File fields of type BESTANDEN that have no attachment get a count of 0.
                        fileFieldIds.Except(attachs.Select(x => x.Identificatie)).ToList().ForEach(x =>
                        {
                            formData.Set(x, 0, false);
                        });

                        // A successful result is an identifier that is later stored as the message
                        // id.
                        res = SendRequestToKei(berichtid, pkio, is2show, zaak, sjabloonIdentificatie, versie, formulier, formulierVersie, formData, progressId);


                        // A new non-error identifier is registered once in wusformulier against
                        // this action, with sequence number '1'.
                        if (!(res?.ToLower().StartsWith("fout:") == true) && sqlBase.RetrieveScalar<int>($"select count(*) from wusformulier where identificatie = {res.Quote()}") == 0 && !res.IsBlank())
                        {
                            sqlBase.ExecuteQuery($"insert into wusformulier ( identificatie, actieid, volgnummer ) values ( {res.Quote()}, {actieid}, '1' ) ");
                        }

                    }

                    // Counts every row that reaches this point, successful or not.
                    processed++;
                    Instance.InformProgress?.Invoke(progressId, ProgressBarType.NoBar, Convert.ToInt32(processed / (all / 100d)), "formulier verzonden");

                    if (!res.IsBlank() && !(res?.ToLower().StartsWith("fout:") ?? false))
                    {
                        succesCount++;

                        // Mark attachmets as being sent

                        foreach (var attachment in attachs.Where(x => x.IsSend))
                        {
                            // Only attachments flagged as sent get status 10.
                            sqlBase.ExecuteQuery($"update tkattachment set statusid = 10 where attachmentid = {attachment.AttachmentId}");
                        }

                        // The message is complete when contents were sent or no attachments were
                        // collected. Otherwise its info text records how many are unsent. For
                        // example, 5 unsent attachments give "Nog 5 bijlage(s) te versturen" and
                        // role status 12.
                        if (sendAttach || !notification.Equals(1))
                        {
                            sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = null, klaarop=getdate(), klaardoor=0, messageid = {res.Quote()} where berichtid = {berichtid}");
                            sqlBase.ExecuteQuery($"update tkberichtrol set statusid=15 where berichtid = {berichtid} and rolid=1");
                        }
                        else
                        {
                            sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = 'Nog {attachs.Count(x => !x.IsSend)} bijlage(s) te versturen', messageid = {res.Quote()}, klaarop=getdate(), klaardoor=0 where berichtid = {berichtid}");
                            sqlBase.ExecuteQuery($"update tkberichtrol set statusid=12 where berichtid = {berichtid} and rolid=1");
                        }
                        if (actieid > 0)
                        {
                            // Updates the action's existing last log entry to 203 instead of
                            // inserting a new one.
                            var logid = sqlBase.RetrieveScalar<int>($"select lastlogid from tkactie where actieid = {actieid}");
                            sqlBase.ExecuteQuery($"update tkactielog set logmeldingid = 203, door = {Instance.UserId}, op = dbo.werkmoment() where actielogid = {logid} ");
                            sqlBase.ExecuteQuery($"update tkactie set actiestatus = 203, status__kl1 = (select inhoud from intaakstatus where cid = 203) where actieid = {actieid}");
                        }
                    }
                    else
                    {
                        Logger.Info($"bezig met {zaak}, formulier {formulier} versie {formulierVersie} ");
                        Logger.Info(res);

                        // Mark as unsendable
                        var errorMessage = CreateFailureMessage(res, sjabloonId);

                        if (actieid > 0)
                        {
                            sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = {res.Quote()}, klaarop = getdate() where berichtid = {berichtid}");
                            var logid = sqlBase.GetPrimaryKey("tkactielog");
                            sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, toelichting, logmeldingid, door, op) values " +
                                             $"({logid}, {actieid}, {errorMessage.Quote()}, 202, {Instance.UserId}, getdate())");
                            sqlBase.ExecuteQuery($"update tkactie set actiestatus = 202, lastlogid = {logid}, signaalids = signaalids + '2', status__kl1 = (select inhoud from intaakstatus where cid = 202) where actieid = {actieid}");
                        }
                        else
                        {
                            // Also resets ondertekenddoor to 0 on the message.
                            sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = {errorMessage.Quote()}, ondertekenddoor = 0 where berichtid = {berichtid}");
                        }


                        failCount++;
                    }
                }
                else
                {
                    failCount++;
                    sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = 'Geen gekoppelde gegevens gevonden voor dit bericht', ondertekenddoor = 0 where berichtid = {berichtid}");
                }
            }

            if (newreport)
            {
                // The report row stores the total in l3, failures in l8, successes in l9 and the
                // same summary as the return value in m1.
                sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, l3={succesCount + failCount}, m1 = '{(failCount > 0 ? "fout: " : "")}{succesCount + failCount} formulieren ingediend, waarvan er {succesCount} zijn geaccepteerd', l8 = {failCount}, l9 = {succesCount} where verslagid = {reportid}");

            }
            return $"result={(failCount > 0 ? "fout: " : "")}{succesCount + failCount} formulieren ingediend, waarvan er {succesCount} zijn geaccepteerd&total={succesCount + failCount}&failed={failCount}";
        }
        #endregion
    }
}
