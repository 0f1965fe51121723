/*
 * Synchronises form templates from a KEI form service into the wussjabloon design tables, and
 * sends pending message attachments to that service. GetAvailableTemplates fetches the template
 * list, pulls the details of each selected template, inserts or updates its wussjabloon row, and
 * then rewrites its model, its rules (UpdateTemplateRules) and its element comments
 * (UpdateTemplateDescriptions, fed by the recursive GetAllElements). SendKeiAttachments selects
 * qualifying tkbericht rows and connects once per pkio group. It sends each unsent attachment,
 * records its status through UpdateAttachmentstatus and a per-message status through
 * AttachmentLine, and writes a summary to a geverslag report. The methods share sqlBase, Instance
 * and the tracePath field; SendKeiAttachments assigns tracePath, and GetAvailableTemplates reads
 * it.
 */
using _elmeVik;
using _zalviTorGeneral;
using _calviTra;
using _calviTra.Objects.Form;
using _calviTra.Services;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _selraLio.Kei;
using _selraLio.Mail;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Returns the full template list from the service, not only the templates it processed.
        /// idsToRefresh selects which existing templates are re-imported, and new template versions
        /// are always imported.
        /// </summary>
        [EvalMethod("GetAvailableTemplates")]
        public List<FormTemplate> GetAvailableTemplates(int taskId, string server, string idsToRefresh = "")
        {
            var valueModuleModel = new SjabloonModel(sqlBase, velravexLayout, this.parent, this.evalManager, velraVexHandler, this.Instance, this.utility);
            var progressId = taskId;
            var idsList = new List<int>();
            int newTemplates = 0;
            int updatedTemplates = 0;
            // The ids are read from key "idstorefresh" or "ids". When neither key is present,
            // idsList stays empty, which later means every template is processed.
            var parameters = idsToRefresh.ToValueDictionary(false, true);
            if (parameters.TryGetAs<string>("idstorefresh,ids", out string ids))
            {
                if (ids == "*")
                {
                    // "*" limits the refresh to rows with formstatusid 10 or 40. Any other value
                    // must be comma-separated integers, because int.Parse throws on anything else.
                    idsList = sqlBase.RetrieveData("select  sjabloonid from wussjabloon where formstatusid in ( 10, 40)").Select(x => x.GetAs<int>("sjabloonid")).ToList();
                }
                else
                {
                    // lijst met sjabloonid's
                    idsList = ids.Split(',').Select(int.Parse).ToList();
                }
            }

            // progressPosition is nullable; when no SetProgress handler is attached it stays null
            // and cancellation is never checked in the loop below.
            var progressPosition = this.Instance.SetProgress?.Invoke(progressId, ProgressBarType.Processing, 100, $"templates ophalen", false);

            // Windows Forms timer that bumps the progress bar every 100 ms while the blocking
            // template list call runs. Its ticks arrive through the UI message loop.
            Timer time = new Timer { Interval = 100, Enabled = true };
            time.Tick += (s, e) =>
            {
                this.Instance.IncrementProgress?.Invoke(progressId, ProgressBarType.Processing, "");
                time.Start();
            };
            time.Start();


            var availableTemplates = new List<FormTemplate>();

            // A null result means no working certificate was found. The sync loop is then skipped,
            // but the stored procedure and the progress clearing at the end still run.
            var keiSettings = ConnectService(1, true, "acceptatie");
            if (keiSettings != null)
            {
                availableTemplates = FormTemplate.GetAvailableTemplates(tracePath, keiSettings.ServiceId);
                time.Stop();
                this.Instance.InformProgress?.Invoke(progressId, ProgressBarType.Processing, 0, $"templates synchronisatie");
                // total is only used as a divisor inside the loop, which does not run when the
                // count is zero, so no division by zero occurs.
                int total = availableTemplates.Count;

                int current = 0;
                string json = null;
                foreach (var template in availableTemplates)
                {
                    try
                    {
                        // current is incremented before the multiplication, using integer
                        // division. For example, with total 8 the third template reports 100*3/8 =
                        // 37.
                        this.Instance.InformProgress?.Invoke(progressId, ProgressBarType.Processing, 100 * ++current / total, $"templates synchronisatie");
                        // The lookup matches on both identification and model version, so a new
                        // model version of a known template counts as new and gets its own row.
                        var sjabloonid = sqlBase.RetrieveScalar<int>("select sjabloonid from " + this.Instance.DesignDb + "wussjabloon " + $"where sjabloonidentificatie = {template.ID.Quote()} and versiemodel={template.ModelVersion}", out _);

                        if (sjabloonid == 0)
                        {
                            Console.WriteLine($"nieuwe formulier versie: {template.Title}, {template.ID}, {template.ModelVersion} ");
                        }

                        // A template is processed when no ids were given, when its sjabloonid is
                        // in the list, or when it is new. With idsList {5}, an existing row 7 is
                        // skipped and a new template is imported.
                        if (!(idsList.Any() && !idsList.Contains(sjabloonid)) || sjabloonid == 0)
                        {
                            // The raw json from the service is kept only to be written to the log
                            // folder below.
                            var templateDetails = FormTemplate.GetTemplate(template.ID, template.ModelVersion, tracePath, out json, keiSettings.ServiceId);
                            if (!string.IsNullOrEmpty(keiSettings.LogFolder))
                            {
                                if (Directory.Exists(keiSettings.LogFolder))
                                {
                                    // The file name drops the first three characters of the ID,
                                    // e.g. ID "ABC123" version 2 gives templ_123_V2.json. An ID
                                    // shorter than three characters throws and ends up in the
                                    // catch below.
                                    var logFile = Path.Combine(keiSettings.LogFolder, $"templ_{template.ID.Substring(3)}_V{template.ModelVersion}.json");
                                    File.WriteAllText(logFile, json);
                                }
                            }
                            if (sjabloonid == 0)
                            {
                                newTemplates++;

                                // The group is taken from an existing row with the same
                                // identification (another model version), so a new version joins
                                // that group.
                                int groepid = sqlBase.RetrieveScalar<int>("select wusgroepid from " + this.Instance.DesignDb + "wussjabloon where sjabloonidentificatie=" + template.ID.Quote() + " ");
                                // The new row starts with formstatusid 0, and OUTPUT
                                // Inserted.sjabloonid returns its key for the steps that follow.
                                sjabloonid = sqlBase.RetrieveScalar<int>("INSERT INTO " + this.Instance.DesignDb + "wussjabloon (sjabloon, wusgroepid, sjabloonidentificatie, formstatusid,  versiedatum, versiemodel, begindatum, einddatum)  OUTPUT Inserted.sjabloonid " +
                                          $" values({template.Title.Quote()}, {groepid}, {template.ID.Quote()}, 0, getdate(), {template.ModelVersion}, " +
                                          $"{(template.ValidFrom.HasValue ? template.ValidFrom.Quote() : "null")}, " +
                                          $"{(template.ValidUntil.HasValue ? template.ValidUntil.Quote() : "null")})");
                            }
                            else
                            {
                                updatedTemplates++;
                                // For existing rows only the validity dates are refreshed; the
                                // title and status stay as they are.
                                sqlBase.ExecuteQuery($"update {this.Instance.DesignDb}wussjabloon set begindatum = {(template.ValidFrom.HasValue ? template.ValidFrom.Quote() : "null")}, einddatum = {(template.ValidUntil.HasValue ? template.ValidUntil.Quote() : "null")} where sjabloonid = {sjabloonid} ");
                            }
                            // These three steps key on sjabloonid, so they must run after the row
                            // has been inserted or found above.
                            valueModuleModel.UpdateDatabaseFromModel(sjabloonid, templateDetails.ToModelDescriptor(null));
                            UpdateTemplateRules(sjabloonid, templateDetails.Rules);
                            UpdateTemplateDescriptions(sjabloonid, templateDetails);

                            // Cancellation is only checked after a template has been processed;
                            // skipped templates do not check it.
                            if (progressPosition != null)
                            {
                                if (progressPosition.Value.IsCancellationRequested)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure affects only the current template: it is logged and the loop
                        // continues. Counters already incremented for it stay counted.
                        Logger.Error(ex);
                    }
                }
            }
            else
            {
                Logger.Warn("geen werkend systeemcertificaat gevonden");
            }

            // Runs after every call, whether or not any template was synchronised.
            sqlBase.ExecuteStoredProcedure("WusTemNietGelijkAanNaarOngelijkaan", new Dictionary<string, object>());
            Logger.Info($"Check templates done ({updatedTemplates} updated / {newTemplates} added)");
            Console.WriteLine($"done ({updatedTemplates} updated / {newTemplates} added)");
            this.Instance.ClearProgress?.Invoke(progressId, ProgressBarType.Percentage);
            return availableTemplates;
        }


        /// <summary>
        /// Upserts each element's comment into wustoelichting, keyed only by FieldID. A field that
        /// occurs in several templates therefore shares one comment, and the last template
        /// processed wins.
        /// </summary>
        private void UpdateTemplateDescriptions(int sjabloonId, FormTemplate templateDetails)
        {
            List<FormTemplateElement> allElements = GetAllElements(templateDetails.Sections);
            foreach (FormTemplateElement element in allElements)
            {
                // Blank comments are skipped, so an existing comment is not cleared.
                if (!element.Comment.IsBlank())
                {
                    // The row is counted first and then either inserted or updated, keeping one
                    // row per identificatie.
                    if (sqlBase.RetrieveScalar<int>("select count (*) from wustoelichting where identificatie = " + element.FieldID.Quote()) == 0)
                    {
                        sqlBase.ExecuteQuery("insert into wustoelichting ( identificatie, toelichting ) values ( " + element.FieldID.Quote() + ", " + element.Comment.Quote() + ")");
                    }
                    else
                    {
                        sqlBase.ExecuteQuery("update wustoelichting set  toelichting = " + element.Comment.Quote() + " where identificatie = " + element.FieldID.Quote());
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the section tree depth-first: a section's own elements come before those of its
        /// nested sections. Null Elements or Sections are skipped, but the top-level list must not
        /// be null.
        /// </summary>
        private List<FormTemplateElement> GetAllElements(List<FormTemplateSection> sections)
        {
            List<FormTemplateElement> elements = new List<FormTemplateElement>();
            foreach (FormTemplateSection section in sections)
            {
                if (section.Elements != null)
                {
                    elements.AddRange(section.Elements);
                }

                if (section.Sections != null && section.Sections.Count > 0)
                {
                    elements.AddRange(GetAllElements(section.Sections));
                }
            }

            return elements;
        }

        /// <summary>
        /// Replaces the service-supplied rules of a template: rows with eigen null or 0 are
        /// deleted, rows with eigen set are kept, and every rule is reinserted with eigen 0.
        /// Returns the number of rows inserted; an empty list only deletes and returns 0.
        /// </summary>
        private int UpdateTemplateRules(int sjabloonId, List<FormTemplateRule> rules)
        {
            sqlBase.ExecuteQuery($"delete from {Instance.DesignDb}wuslogica where sjabloonid = {sjabloonId} and isnull(eigen, 0) = 0");
            var sqlString = "INSERT INTO " + this.Instance.DesignDb + "wuslogica (sjabloonid, danidentificatie, alsidentificatie, vergelijking, testwaarde, eigen, testidentificatie) VALUES ";
            StringBuilder sb = new StringBuilder(sqlString);
            int rowsInBatch = 0;
            int inserted = 0;
            foreach (var rule in rules)
            {

                // The first row of a batch has no leading comma. TestValue goes through
                // Convert.ToString with quotes doubled, so a null value is stored as an empty
                // string.
                sb.AppendLine((rowsInBatch == 0 ? "" : ",") + $"({sjabloonId}, {rule.RuleFieldID.Quote()}, {rule.TestFieldID1.Quote()}, {rule.TestComparison.Quote()},'{Convert.ToString(rule.TestValue)?.Replace("'", "''")}', 0, {rule.TestFieldID2.Quote()}  )");
                rowsInBatch++;
                // A batch is flushed at 901 rows, staying under SQL Server's limit of 1000 rows
                // per VALUES list. For example, 2000 rules are sent as 901, 901 and 198 rows.
                if (rowsInBatch > 900)
                {
                    inserted += sqlBase.ExecuteQuery(sb.ToString(), out _);
                    sb = new StringBuilder(sqlString);
                    rowsInBatch = 0;
                }
            }
            if (rowsInBatch > 0)
            {
                inserted += sqlBase.ExecuteQuery(sb.ToString(), out string error);
                // inserted is the running total, while rowsInBatch counts only the last batch; any
                // mismatch writes the error text to the console.
                if (inserted != rowsInBatch)
                {
                    Console.WriteLine("ohoh");
                    Console.WriteLine(error);
                }
            }
            return inserted;
        }

        /// <summary>
        /// Writes the exception both to the logger and to udquerylog, using the whoami entry as the
        /// user. Any failure while logging is swallowed so the caller's flow is not interrupted.
        /// </summary>
        private void LogException(string location, Exception ex, string currentNotification = null)
        {
            try
            {
                Logger.Error(ex, "GetAndProcessKeiNotifications: current entity: {0}", currentNotification);
                sqlBase.ExecuteQuery("INSERT INTO udquerylog" +
                $"  (gebruikerid, moment, formulier, sqlquery, fout, positie, stack, bronid) " +
                $"  VALUES " +
                $"  ({this.Instance.SystemDictionary.GetAs<int>("whoami")}, GETDATE(), NULL, '{location?.Replace("'", "''")}', {ex.Message.Quote()}, '', {(currentNotification + "\r\n" + ex.ToString()).Quote()}, 0) ");
            }
            catch (Exception logException)
            {
                Logger.Error(logException);
                Console.WriteLine(logException.Message);
            }
        }




        /// <summary>
        /// Returns the accumulated result text. Settings keys: "reportid" (default -1 means create
        /// a new report), "ids" (default "*") and "systeemcertificaat" (default 0).
        /// </summary>
        [EvalMethod("SendKeiAttachments")]
        public string SendKeiAttachments(int progressId, string server, string settings)
        {
            Logger.Info("verstuur toezicht bijlagen");


            var parameters = settings.ToValueDictionary(false, true);
            int selectedReport;
            bool newReport = (selectedReport = parameters.GetAs<int>("reportid", -1)) == -1;

            System.Text.StringBuilder resultLine = new System.Text.StringBuilder();


            bool use2Show = this.Instance.DbIs2Show == 1;
            var ids = parameters.GetAs<string>("ids", "*");
            int pkioId = parameters.GetAs<int>("systeemcertificaat", 0);
            string where = string.Empty;
            // A certificate filter takes precedence over ids. In the ids list, non-numeric entries
            // are dropped, so "3, x,7" becomes " and b.berichtid in (3,7)".
            if (pkioId > 0)
            {
                where = $" and v.l4 = {pkioId}";
            }
            else
            if (ids == "*")
            {
                where = "";
            }
            else
            {
                where = $" and b.berichtid in ({string.Join(",", ids.Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _)))})";
            }
            // Selects messages whose role 1 has status 12, with berichtwijzeid 6, that are due per
            // dbo.werkmoment(), that have a messageid and no stuurinfo starting with 'fout' or
            // containing 'mislukt', and that have at least one attachment whose status is not 10.
            var berichten = sqlBase.RetrieveData("select b.berichtid, a.actieid, b.inberichtid, f.sjabloonidentificatie, f.sjabloonversie, s.sjabloonid, v.l4 as pkio, b.messageid " +
              ", attachments.aantal " +
                "  from tkbericht b " +
              $"  inner join tkberichtrol r on b.berichtid = r.berichtid and r.rolid = 1 and r.statusid = 12 and r.statusId <> 15 " +
              "  inner  join tkactielog a on (a.berichtid = b.berichtid or a.navberichtid = b.berichtid ) " +
              "  inner join wusformulier f on f.identificatie = b.messageid " +
              "  inner join wussjabloon s on s.sjabloonidentificatie = f.sjabloonidentificatie and s.versiemodel = f.sjabloonversie" +
              "  inner join geverslag v on v.verslagid = f.verslagid" +
              "  outer apply ( select count(*) aantal from  tkattachment ta where ta.actieid = a.actieid and statusid <> 10) as attachments" +
              "  where berichtwijzeid=6 AND datumtijd <= dbo.werkmoment() AND isnull(stuurinfo, '') not like 'fout%' AND isnull(stuurinfo, '') not like '%mislukt%' and isnull(messageid, '') <> ''" +
              "  and attachments.aantal > 0 " +
                where
            );


            // With nothing to send, no report is created and an empty string is returned.
            if (berichten.Count == 0)
            {
                return resultLine.ToString();
            }

            var progressPosition = -1;
            var password = utility.GetPasswordXP(Instance.VelravexId);
            // Grouping on the certificate (v.l4) means one service connection per certificate.
            foreach (var aanlevering in berichten.GroupBy(x => x.GetAs<int>("pkio", 0)))
            {
                int totaal = 0;
                int accepted = 0;
                int declined = 0;

                var pkio = aanlevering.Key;

                // A group without a working connection is skipped entirely: no report row and no
                // status changes.
                KeiSettings settingsWus = ConnectService(pkio, use2Show, "acceptatie");
                if (settingsWus == null)
                {
                    Logger.Warn("geen werkend systeemcertificaat gevonden");
                    continue;
                }

                // Only the first group that connects creates the report. Setting selectedReport to
                // 0 afterwards stops both the insert and the summary update for later groups.
                if (selectedReport == -1)
                {
                    selectedReport = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                                                $" VALUES(201, 0, 'Verstuur KEI bijlagen',getdate(),{settingsWus.BedrijfId},0,{Environment.MachineName.Quote()}, {Instance.UserId},{settingsWus.SystemCertificateId},{settingsWus.WusEnvironment}, 0, {settings.Quote()})", out _);
                }

                foreach (var bericht in aanlevering)
                {
                    var berichtId = bericht.GetAs<int>("berichtid", 0);
                    var actieId = bericht.GetAs<int>("actieid", 0);
                    var sjabloonVersie = bericht.GetAs<int>("sjabloonversie", 0);
                    int sjabloonId = bericht.GetAs<int>("sjabloonid", 0);

                    var messageId = bericht.GetAs<string>("messageid", null);
                    // Each row pairs the attachment with its list field p and a child element
                    // field e. Their identifiers are sent as ListId and FieldId.
                    var attachments = sqlBase.RetrieveData("SELECT a.*, -1 as archiefid, '' as archiefdatabase, p.identificatie as lijstidentificatie, e.identificatie as elementidentificatie " +
                                                          $" FROM tkattachment a inner join wusgegeven p on p.identificatie = a.identificatie and p.sjabloonid = {sjabloonId} " +
                                                          "inner join wusgegeven e on e.parentgegevenid = p.gegevenid and e.sjabloonid = p.sjabloonid" +
                                                          "  where actieid = " + actieId);
                    // A message without matching attachment rows is left unchanged and stays
                    // eligible for the next run.
                    if (attachments.Count == 0)
                    {
                        continue;
                    }
                    var totalAttach = attachments.Count;
                    totaal += totalAttach;

                    int attachmentsDone = 0;
                    int attachmentAllDone = 0;

                    // Content is loaded for every row, including rows already sent; rows are
                    // matched back to this content by attachmentid below.
                    List<VelravexAttachment> zattachments = utility.CollectAttachments(password, attachments, "", ref progressPosition);

                    // Already-sent rows are skipped here but are still included in totalAttach.
                    foreach (var attachment in attachments.Where(x => x.GetAs<int>("statusid", 0) != (int)AttachStatus.Verzonden))
                    {
                        // The trace folder is resolved from LogFolder with variables replaced and
                        // created if it is missing before the service is obtained.
                        tracePath = settingsWus.LogFolder.ReplaceVariables(Instance.SystemDictionary, false);

                        if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
                        {
                            Directory.CreateDirectory(tracePath);
                        }

                        FormService service = FormService.GetService(settingsWus.ServiceId, tracePath);

                        var zAttachment = zattachments.FirstOrDefault(x => x.AttachmentId == attachment.GetAs<int>("attachmentid", 0));
                        // An attachment without content is marked Afgekeurd and counted as a
                        // failure.
                        if (zAttachment?.BlobContent == null)
                        {
                            attachmentAllDone++;
                            this.UpdateAttachmentstatus((int)AttachStatus.Afgekeurd, attachment.GetAs<int>("attachmentid", 0));
                            resultLine.AppendLine($"fout bij {Instance.ReplaceVerbs(attachment.GetAs<string>("attachment", null), 0)} bestand bestaat niet");
                            continue;
                        }

                        try
                        {

                            Logger.Info($"verzenden {Instance.ReplaceVerbs(attachment.GetAs<string>("attachment", null), 0)}");
                            // Each call carries exactly one attachment, so each send succeeds or
                            // fails on its own.
                            List<KeiAttachment> keiAttachments = new List<KeiAttachment>() {
                        new KeiAttachment(){
                            FieldId = attachment.GetAs<string>("elementidentificatie", null),
                            FileName = attachment.GetAs<string>("naam", null),
                            ListId = attachment.GetAs<string>("lijstidentificatie", null),
                            RowNr = attachment.GetAs<int>("volgnummer", 0),
                            File = zAttachment.BlobContent
                        }};
                            service.SendAttachments(messageId, sjabloonVersie, keiAttachments);
                            attachmentsDone++;
                            zAttachment.IsSend = true;
                            this.UpdateAttachmentstatus((int)AttachStatus.Verzonden, attachment.GetAs<int>("attachmentid", 0));
                            resultLine.AppendLine($"{attachment.GetAs<string>("naam,memo", null)} succesvol verstuurd");
                        }
                        catch (KeiException kex)
                        {
                            // KeiException is caught before the general handler so the service's
                            // first message text appears in the log and the result.
                            Logger.Info($"fout bij {attachment.GetAs<string>("naam,memo", null)} {kex.Meldingen[0].Omschrijving}");
                            Logger.Error(kex);
                            attachmentAllDone++;
                            this.UpdateAttachmentstatus((int)AttachStatus.Fout, attachment.GetAs<int>("attachmentid", 0));
                            resultLine.AppendLine($"fout bij {attachment.GetAs<string>("memo", null)} {kex.Meldingen[0].Omschrijving}");
                        }
                        catch (Exception ex)
                        {
                            attachmentAllDone++;
                            this.UpdateAttachmentstatus((int)AttachStatus.Fout, attachment.GetAs<int>("attachmentid", 0));
                            Logger.Error(ex, $"fout bij {attachment.GetAs<string>("memo", null)} {ex.Message}");
                            resultLine.AppendLine($"fout bij {attachment.GetAs<string>("memo", null)} {ex.Message}");
                        }
                    }

                    // The message is closed only when nothing failed. It is then cleared of 'A' in
                    // signaalids, and role status 15 excludes it from the query above, which
                    // requires status 12.
                    if (attachmentAllDone == 0)
                    {
                        //update bericht status, zodat het niet opgepakt wordt
                        sqlBase.ExecuteQuery($"update tkbericht set klaarop=getdate(), signaalids = replace( signaalids, 'A', ''), stuurinfo = '', klaardoor=0 where berichtid = {berichtId}");
                        sqlBase.ExecuteQuery($"update tkberichtrol set statusid=15 where berichtid = {berichtId} and rolid=1");
                    }
                    else
                    {
                        // The AttachmentLine text contains neither 'fout' nor 'mislukt', so a
                        // message with failures is picked up again on the next run.
                        sqlBase.ExecuteQuery($"update tkbericht set stuurinfo= {AttachmentLine(totalAttach, attachmentsDone, attachmentAllDone).Quote()} where berichtid = {berichtId}");
                    }

                    accepted += attachmentsDone;
                    declined += attachmentAllDone;
                }
                if (newReport && selectedReport > 0)
                {
                    sqlBase.ExecuteQuery($"update geverslag set m1 = '{totaal} bijlages ingediend, waarvan er {accepted} zijn geaccepteerd', m2 = {resultLine.ToString().Quote()}, l8 = {declined}, l9 = {accepted} where verslagid = {selectedReport}");
                    selectedReport = 0;
                }
                if (totaal > 0)
                {
                    // The summary is placed at the top of resultLine, which collects text across
                    // all groups.
                    resultLine.Insert(0, $"{totaal} bijlages ingediend, waarvan er {accepted} zijn geaccepteerd\r\n");
                }

            }
            return resultLine.ToString();
        }

        /// <summary>
        /// Parameterised status update; returns the error text reported by ExecuteQuery.
        /// </summary>
        private string UpdateAttachmentstatus(int status, int attachmentId)
        {
            string error;
            List<SqlParameter> parameters = new List<SqlParameter>()
            {
                new SqlParameter("@attachmentid", attachmentId),
                new SqlParameter("@statusid", status)
            };
            sqlBase.ExecuteQuery($"update tkattachment set statusid = @statusid where attachmentid= @attachmentid", parameters, out error);
            return error;
        }

        /// <summary>
        /// fout counts both missing content and send failures. For example, total 5, done 2, fout 1
        /// gives "Nog 2 bijlage(s) te versturen, 1 bijlages zijn niet gevonden"; total 5, done 3,
        /// fout 2 gives only the second part; total equal to done gives an empty string.
        /// </summary>
        private string AttachmentLine(int total, int done, int fout)
        {
            if (total == done)
            {
                return string.Empty;
            }
            else
            {
                string result = string.Empty;
                if (total - done - fout > 0)
                {
                    result = $"Nog {total - done - fout} bijlage(s) te versturen";
                }
                if (fout > 0)
                {
                    result += (result.Length > 0 ? ", " : "") + $"{fout} bijlages zijn niet gevonden";
                }
                return result;
            }
        }


        /// <summary>
        /// SendWusForms returns a value-dictionary string; only its "result" entry is passed back
        /// to the caller.
        /// </summary>
        [EvalMethod("SendKeiForms")]
        public string SendKeiForms(int progressId, string serverName, string settings)
        {
            string forms = SendWusForms(progressId, serverName, settings);
            var parameters = forms.ToValueDictionary(false, true);
            return parameters.GetAs<string>("result");
        }


    }
}
