/*
 * Exposes two evaluator-callable routines on KeiFunctions. RefreshKeiForms picks certificate rows,
 * registers a client for each, and reads the forms already stored for that certificate, grouped by
 * case identification. For every service form that matches a stored one, it stores the examined
 * details, the full form and the form's tasks through CreateOrUpdateWusObject, and it tracks the
 * run in a geverslag report row. CheckFileAttachments takes the latest long attachments that
 * belong to a case and passes each to ProcessAttachment in a monthly archive folder. It then calls
 * CreateFormPdf for the remaining stored files of table 586 that were not in that set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _elmeVik;
using _calviTra;
using _calviTra.Kei.FormulierService;
using _calviTra.Kei.TaakService;
using _calviTra.Objects;
using _calviTra.Objects.Form;
using _calviTra.Objects.Task;
using _calviTra.Services;
using _calviTra.Utilities;
using _selraLio;
using _selraLio.Eval;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        [EvalMethod("refreshKeiForms")]
        public string RefreshKeiForms(int progressId, string environment, string settings)
        {
            var valueDictionary = settings.ToValueDictionary(false, true);
            var bedrijfId = valueDictionary.GetAs("bedrijfid", 0);
            var systeemCertificaat = valueDictionary.GetAs("systeemcertificaat", 0);
            var omgeving = valueDictionary.GetAs("omgeving", "Acceptatie");
            var is2Show = Instance.DbIs2Show == 1;

            var checkIds = string.Empty;
            var signId = string.Empty;

            string ids = valueDictionary.GetAs<string>("ids", null);
            List<int> systemCertificateIds = new List<int>();

            // An empty value or "*" leaves the list empty. Otherwise every comma-separated entry
            // must parse as an int, and a bad entry makes int.Parse throw before any progress is
            // shown or any try block is entered.
            if (!string.IsNullOrEmpty(ids) && ids != "*")
            {
                systemCertificateIds = ids.Split(new[] { ',' }).Select(x=>int.Parse(x)).ToList();
            }

            int formsRefreshed = 0;
            int errors = 0;

            var reportId = valueDictionary.GetAs<int>("reportid", -1);
            // A report row is created here only when the caller passes no reportid. The finally
            // block closes the report only in that case, so a caller-supplied report is written to
            // but never finished here.
            bool createReport = reportId == -1;

            string status = string.Empty;
            StringBuilder allMessages = new StringBuilder();

            Instance.SetProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.None, 100, "", false);

            DataTable table;
            // A non-zero systeemcertificaat selects that single certificate row; otherwise the
            // certificate rows for the company are fetched.
            if (systeemCertificaat != 0)
                table = GetPkiosByID(systeemCertificaat);
            else
                table = GetPkios(bedrijfId, 11);

            // This return happens before the try block, so no report row is written and
            // ClearProgress is not invoked.
            if (table == null || table.Rows.Count == 0) return "geen certificaat gevonden";

            try
            {
                Instance.SetProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Bar, table.Rows.Count * 5, "", false);

                //We doen het per certificaat
                foreach (DataRow row in table.Rows)
                {
                    var keiSettings = KeiUtility.GetKeiSettings(row, is2Show, omgeving);

                    // tracePath is a class member rather than a local. The service factories below
                    // receive it as their trace folder, so it must be resolved and created before
                    // they are called.
                    tracePath = keiSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);


                    if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
                        Directory.CreateDirectory(tracePath);

                    Instance.IncrementProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Bar, "");

                    Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.None, 0, $"formulieren verversen");

                    // The client is registered per certificate, before any form or task service
                    // call for that certificate.
                    KeiService.RegisterClient(keiSettings, is2Show);

                    /*  Eerst (formulieren) */
                    var checkIdentification = string.Empty;
                    // Stored refresh rows are linked to their report, and only reports whose l4
                    // holds this certificate id are kept. The rows are ordered by case
                    // identification.
                    var currentForms = sqlBase.RetrieveDataTable("Select * from wusrefreshforms r inner join geverslag v on r.verslagid = v.verslagid  where v.l4 = " +	row.Field<int>("systeemcertificaatid").ToString() + " order by zaakidentificatie", 40, "", true);
					var currentFormsList = currentForms.Rows.Cast<DataRow>();
					var totalZaakIdentifications = currentFormsList.Select(x => x.GetAs<string>("zaakidentificatie", null)).Distinct();
					// This counts rows, not distinct cases, and is the denominator for the
					// progress percentage; for example, 4 rows spread over 2 cases give a
					// denominator of 4.
					var totalZaakIdentificationsCount = currentFormsList.Count();
                    // The error count restarts for each certificate, while formsRefreshed keeps
                    // accumulating across all certificates.
                    errors = 0;

                    foreach (var caseIdentification in totalZaakIdentifications)
                    {
                        // Any exception for one case, including a KeiException from the services,
                        // is caught below and counted as one error, and processing moves on to the
                        // next case. The outer KeiException catch therefore only sees failures
                        // outside this block, such as client registration.
                        try
                        {
                            var availableForms = FormService.GetService(keiSettings.ServiceId, tracePath).GetAvailableForms(caseIdentification);
						
                            // The comparison ignores case, but the Contains check on form
                            // identifications below is case-sensitive. A row with a null case
                            // identification only matches a null case identification.
                            var currentFormsIdentifications = currentFormsList.Where(x => string.Equals(x.GetAs<string>("zaakidentificatie", null), caseIdentification, StringComparison.OrdinalIgnoreCase)).Select(x => x.GetAs<string>("identificatie", null));

                            foreach (var form in availableForms)
                            {
                                // Only forms that are already stored locally are refreshed; forms
                                // the service lists that are not stored are skipped.
                                if (currentFormsIdentifications.Contains(form.Data.Identificatie))
                                {
                                    // The identification is kept for the warning messages below.
                                    // The first match in a run without a supplied report inserts
                                    // the geverslag row, and the new verslagid returned through
                                    // OUTPUT is reused for every object stored afterwards.
                                    checkIdentification = form.Data.Identificatie;

                                    /* Er is een form om te verversen */
                                    if (reportId == -1)
                                        reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2," + "t3, door,l4, l5, l9, t5)" + " OUTPUT Inserted.verslagid " + $" VALUES(201, 0, 'fromulieren verversen {keiSettings.WusEnvironmentName?.Replace("'", "''")}',getdate(),{keiSettings.BedrijfId},0," + $"{Environment.MachineName.Quote()}, {Instance.UserId}," + $" {keiSettings.SystemCertificateId},{keiSettings.WusEnvironment}, 0, {settings.Quote()})", out checkIds);

                                    // The examined ("raadpleeg") form details are stored first,
                                    // and their data supplies the template model version and
                                    // template identification used to fetch the full form.
                                    var keiForm = new FormDetails(form).FromExamineService("raadpleeg", form.Data.Identificatie, keiSettings.SystemCertificateId);

									CreateOrUpdateWusObject(reportId, keiForm.Entity, keiForm.Data, progressId);

									var modelVersion = keiForm.Data.GetAs<int>("sjabloonmodelversie", 0);
                                    string sjabloonIdentificatie = keiForm.Data.GetAs<string>("sjabloonidentificatie", null);

									// A missing or zero model version falls back to the highest
									// versiemodel in wussjabloon for that template identification
									// with formstatusid 40.
									if (modelVersion == 0)
                                        modelVersion = sqlBase.RetrieveScalar<int>("select max(versiemodel) from wussjabloon where sjabloonidentificatie = " + sjabloonIdentificatie.Quote() + " and formstatusid = 40");

                                    var updatedForm = new FormDetails(FormService.GetService(keiSettings.ServiceId, tracePath).GetForm(form.Data.Identificatie, modelVersion)).FromService("formulier", keiSettings.SystemCertificateId, form.Data.Identificatie, keiSettings.ServiceId);

                                    if (updatedForm is not null)
                                    {
                                        formsRefreshed++;

                                        // The percentage counts refreshed and failed forms
                                        // together; for example, 1 error and 2 refreshed out of 4
                                        // rows gives 75.
                                        Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.None, Convert.ToInt32(((errors + formsRefreshed) * 1.0 / totalZaakIdentificationsCount) * 100.0), $"formulieren verversen");

                                        // The model version and template identification taken from
                                        // the examined form are attached to the refreshed form
                                        // data before it is stored.
                                        updatedForm.Data.Add("sjabloonversie", modelVersion);
										updatedForm.Data.Add("sjabloonidentificatie", sjabloonIdentificatie);

										CreateOrUpdateWusObject(reportId, updatedForm.Entity, updatedForm.Data, progressId);

                                        // Every 'V' character is removed from the stored form's
                                        // signaalids column once the form has been refreshed.
                                        sqlBase.ExecuteQuery("update wusformulier set signaalids = replace( signaalids, 'V', '') where identificatie = " + form.Data.Identificatie.Quote());

                                        // Each task listed for the form is fetched again and
                                        // stored under the same report, with progress id 0 so that
                                        // no progress bar is updated.
                                        var availableTasks = _calviTra.Services.TaskService.GetService(keiSettings.ServiceId, tracePath).GetAvailableTasks(form.Data.Identificatie);

										foreach (var taakReference in availableTasks)
                                        {
                                            // now reload the task
                                            var task = new TaskDetails(_calviTra.Services.TaskService.GetService(keiSettings.ServiceId, tracePath).GetTask(taakReference.Identificatie, "_")).FromService("taak", keiSettings.SystemCertificateId, taakReference.Identificatie, tracePath);

                                            if (task is not null)
                                            {
                                                CreateOrUpdateWusObject(reportId, task.Entity, task.Data, 0);
                                            }
                                        }

                                        Logger.Info($"{form.Data.Identificatie} is ververst.");
                                        Console.Write(".");
                                    }
                                    else
                                    {
                                        // Console marks are "." for a refreshed form and "-" for a
                                        // form the service returned nothing for. The debugger
                                        // break happens only when a debugger is attached.
                                        Console.Write("-");
                                        Logger.Warn($"Problemen met formulier { checkIdentification}");
                                        errors++;
                                        if (System.Diagnostics.Debugger.IsAttached)
                                            System.Diagnostics.Debugger.Break();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
							// checkIdentification may still hold the last matched form from an
							// earlier case if the failure happened before any match in this case.
							Logger.Warn($"Problemen met formulier {checkIdentification} -> {ex.Message}");
							errors++;
						}
                    }
                }
                Instance.InformProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.None, 100, $"formulieren verversen");
                Console.WriteLine("Forms processed");

                // For example, 0 refreshed forms give "geen formulieren ververst" and 3 give "3
                // formulieren ververst".
                status = (formsRefreshed == 0 ? "geen" : $"{formsRefreshed}") + " formulieren ververst";
            }
            catch (KeiException ex)
            {

                // signId is written into the report's signaalids in the finally block: "4" for
                // service messages and "2" for any other failure.
                signId = "4";

                /* Meldingen */
                var messages = string.Join(",", ex.Meldingen.Select(x => x.Identificatie + " " + x.Code + " : " + x.Omschrijving));

                // Each service message becomes "identification code : description", and the
                // messages are joined with commas into the returned status.
                Console.WriteLine(messages);
                Logger.Warn(messages);

                status = messages;
            }
            catch (Exception ex)
            {
                signId = "2";
                Logger.Error(ex, "bij RefreshKeiForms");
                status = "fout: " + ex.Message;
            }
            finally
            {
                // reportId > 0 means a report row was actually inserted during this run. The row
                // receives its finish time, the refreshed and error counts, the status text and
                // the signal id.
                if (createReport && reportId > 0)
                {
                    sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, l3={formsRefreshed}, l8={errors}, l6= 0, l7= 0, m1={status.ToString().Quote()}, signaalids='{signId}' where verslagid={reportId}");
                }
                // The progress bar is closed on every path that reached the try block, whether the
                // run succeeded or failed.
                Instance.ClearProgress?.Invoke(progressId, _selraLio.Enums.ProgressBarType.Close);

            }

            return status;
        }

        [EvalMethod("controleerbijlage")]
        public string CheckFileAttachments(int taskId, string server, string openArgs)
        {
            // The multiplier divides every progress percentage; with 1 the percentages run up to
            // 100.
            int multiplier = 1;
            var totalRows = 0;
            var current = 0;

            // These arguments are merged into every attachment row before that row is processed.
            var openArgumentValues = openArgs.ToValueDictionary(false, true);

            var report = new StringBuilder();

            try
            {
                // The query keeps attachments longer than 250 characters whose owning form links
                // to a known case. Per description and sequence number, only the row with the
                // highest bijlageid is returned.
                var bijlagen = sqlBase.RetrieveData("with dataset as (select distinct b.bijlageid, b.bijlage, b.contexttype, b.volgnummer, b.beschrijving, b.identificatie as bijlageidentificatie, nob.datumwijziging, ws.sjabloon, ws.taakid as formtaakid , f.identificatie, ws.sjabloonid, f.actieid as formactieid,  bbf.identificatie as behoortbijidentificatie, wsb.sjabloon as behoortbijsjabloon, wsb.taakid as behoortbijtaakid, wsb.sjabloonid as behoordbijsjablooonid, bbf.actieid as behoortbijActieid, bfb.bb1identificatie as zaakidentificatie,  bf.identificatie as formzaakidentificatie, z.zaakid, bg.gebestandid, bg.bestandsnaam, tka.taakid as intaak, dd.dossierid, dd.kenmerk  from wusbijlagen b    left join (wusformulier f    inner join wusbehoortbij bf on f.formulierid = bf.formulierid) on b.formulierid = f.formulierid   inner join wussjabloon ws on f.sjabloonidentificatie = ws.sjabloonidentificatie and f.sjabloonversie = ws.versiemodel   left join ( wusformulier bbf inner join wusbehoortbij bfb on bbf.formulierid = bfb.formulierid) on f.identificatie = bfb.identificatie   left join wussjabloon wsb on bbf.sjabloonidentificatie = wsb.sjabloonidentificatie and bbf.sjabloonversie = wsb.versiemodel   outer apply( select max(n.datumwijziging) as datumwijziging from wusnotificatie n inner join wusobject o on n.object = o.objectid where o.identificatie = bbf.identificatie ) nob   left join rlzaak z on bf.identificatie = z.zaakidentificatie   left join gebestand bg on bg.tabelid = 586 and bg.keyid = bbf.actieid and bg.toelichting = b.beschrijving   left join tkactie tka on bbf.actieid = tka.actieid   left  join dossier dd on dd.dossierid = z.dossierid where len( bijlage) > 250  and z.zaakid is not null),  latestrow as ( select *, row_number() over (partition by beschrijving, volgnummer  order by bijlageid desc) as rn from dataset ) select * from latestrow where rn =1");

                totalRows = bijlagen?.Count ?? 0;

                current = 0;

                if (bijlagen.Count > 0)
                {
                    // The file ids already linked to these rows are collected so that the second
                    // pass can exclude them.
                    var gebestandIds = bijlagen.Select(x => x.GetAs<int>("gebestandid", 0)).Where(x => x > 0).Distinct().ToList();
                    // Files go under archief/toezicht in a folder named by the current year and
                    // month in yyyyMM form, and that folder is created when missing.
                    var archiveRoot = Path.Combine(Instance.SystemDictionary.GetAs<string>("archief", null), "toezicht", DateTime.Now.ToString("yyyyMM"));

                    if (!Directory.Exists(archiveRoot))
                        Directory.CreateDirectory(archiveRoot);

                    foreach (var dict in bijlagen)
                    {
                        dict.AddRange(openArgumentValues);

                        // ProcessAttachment receives the current row together with the whole
                        // result list.
                        ProcessAttachment(archiveRoot, dict, bijlagen);
                        current++;

                        Console.Write(".");

                        // For example, after 3 of 12 rows the reported progress is 25.
                        Instance.InformProgress?.Invoke(taskId, _selraLio.Enums.ProgressBarType.None, Convert.ToInt32(current * 1.0 / totalRows * 100.0 / multiplier), "bestanden");
                    }

                    Instance.InformProgress?.Invoke(taskId, _selraLio.Enums.ProgressBarType.None, 100 / multiplier.ToInt(), "bestanden");

                    if (current > 0)
                    {
                        report.AppendLine($"{current} nieuwe bestand(en) verwerkt");
                    }

                    // These are the other table-586 files attached to an action; without collected
                    // ids no exclusion is added. This pass only runs when the first query returned
                    // rows.
                    var extraBijlagen = sqlBase.RetrieveData("select geb.*, tka.actieid, dd.kenmerk from gebestand geb  inner join tkactie  tka on geb.keyid = tka.actieid  left  join dossier dd on dd.dossierid = tka.dossierid where tabelid  = 586" + (gebestandIds.Count > 0 ? " and geb.gebestandid not in (" + string.Join(",", gebestandIds) + ")" : ""));

                    if (extraBijlagen.Count > 0)
                    {
                        // nu de formulieren die er al waren, genereren
                        foreach (var dict in extraBijlagen)
                        {
                            // A PDF is generated in the same archive folder for each of these
                            // existing files.
                            CreateFormPdf(archiveRoot, dict);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining work. The error is logged and its message is
                // appended to the returned report instead of being thrown.
                Logger.Error(ex, "bij controle bijlage");
                report.AppendLine("Fout bij verwerken controle bijlage: " + ex.Message);
            }

            return report.ToString();
        }
    }
}
