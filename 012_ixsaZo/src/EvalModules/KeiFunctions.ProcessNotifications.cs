/*
 * Runs a fixed series of stages over pending rows read through sqlBase. Each stage hands its rows
 * to CreateWusLetter, CreateWusMessage, LinkDecisionFile or EndRegistration, and four of the
 * stages write the returned letter id back as berichtid. Every stage sits in its own try/catch, so
 * a failing stage is logged, noted in the returned text and left, while later stages still run.
 * EndRegistration dispatches on inberichtid to the two form helpers or to direct status updates of
 * wustaak and wusbeslissing. After the stages, zaak statuses are reset from the latest
 * notification and three stored procedures run outside any try, so an error there reaches the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using _elmeVik;
using _ixsaZo;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.General;
using _calviTra;
using System.Drawing.Text;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Diagnostics;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraRichEdit;
using _ixsaZo.EvalModules;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    { 


        /// <summary>
        /// Registered under the eval name ProcessKeiNotifications. taskId only tags the progress
        /// reports and server is only printed to the console. openArgs is parsed once and merged
        /// into the rows of the first seven stages.
        /// </summary>
        [EvalMethod("ProcessKeiNotifications")]
        public string ProcessNotifications(int taskId, string server, string openArgs)
        {
            // The same parsed dictionary is added to every row of the stages that call AddRange;
            // the decision file, zaak and end stages pass their rows on without it.
            Dictionary<string, object> args = openArgs.ToValueDictionary();

            StringBuilder trace = new StringBuilder();
            
            // Progress is split into 12 equal stage slices. Each finished stage adds 100 / 12 = 8
            // in integer division, so after all twelve stages the bar stands at 96. Within a stage
            // the bar moves by count / stageRows of one slice.
            double pTotalItems = 12;
            
            // pCount is the running base of finished stage slices; the per-row reports add their
            // partial slice on top of it.
            int pCount = 0;

            Console.WriteLine("Notificaties verwerken " + server);
            // Progress starts at 0 on the form's first progress bar, and every later report uses
            // the same taskId and bar.
            Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, 0, "Verwerking notificaties");
            int stageRows = 0;
            int count = 0;

            // Counted once, up front. Any a7wustranslate row whose databasenaam equals the current
            // database's name enables the translate views for every stage that has one.
            bool isTranslate = sqlBase.RetrieveScalar<int>("select count(*) from " + Instance.InternDb + "a7wustranslate where databasenaam = db_name()", 0) >0 ;
           
            List<Dictionary<string, object>> data;
            try
            {
                // The translate views are chosen only inside zalvitor and outside 2Show, and only
                // when a translate row exists. Every stage below uses the same test.
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    data = sqlBase.RetrieveData("select * from wusnewTaskbaseTranslate where berichtid is null");
                }
                else
                {
                    //nieuwe taken
                    data = sqlBase.RetrieveData("select * from wusnewTaskbase where berichtid is null");
                }
                // stageRows is used as a divisor only inside the loop, so an empty result never
                // reaches the division.
                stageRows = data?.Count ?? 0;
                count = 0;
                foreach (var row in data)
                {
                    // Merges the call arguments into the row, so CreateWusLetter sees both the
                    // view columns and the openArgs values.
                    row.AddRange(args);
                    //nieuwe taken ophalen en opslaan als bericht in zalvitor
                    var messageId = CreateWusLetter(row);
                    // Only a positive id is written back to wustaak for the row's taakid; with any
                    // other result nothing is stored for that task.
                    if (messageId > 0)
                    {
                        sqlBase.ExecuteQuery($"update wustaak set berichtid = {messageId} where taakid = {row.GetAs<int>("taakid")}");
                    }

                    count++;
                    Console.Write(".");
                    // With stageRows 6, after the third row the partial slice is 3/6 * 100 / 12 =
                    // 4.17, which Convert.ToInt32 rounds to 4, so the bar shows pCount + 4.
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Opdrachten");
                }
                // Reached only when the whole stage succeeded. A stage that throws skips this
                // step, so every later stage reports from a base 8 lower.
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Opdrachten");
                // A stage with no rows adds nothing to the summary.
                if (count > 0)
                {
                    trace.AppendLine($"{count} nieuwe ta(a)k(en) verwerkt");
                }
            }
            catch (Exception e)
            {
                // The stage stops at the failing row, after the updates for earlier rows have
                // already been issued, and execution goes on with the next stage.
                Logger.Error(e, "bij ProcessKeiNotifications - wusnewTaskbase");
                trace.AppendLine("Fout bij verwerken nieuwe taken: " + e.Message);
            }

            try
            {
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    data = sqlBase.RetrieveData("select * from wusTaskbaseTranslate");
                }
                else
                {
                    //acties op bestaande taken
                    data = sqlBase.RetrieveData("select * from wusTaskbase where berichtid is null");

                }
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //taak acties ophalen en opslaan als bericht in zalvitor
                    var messageId = CreateWusLetter(row);
                    if (messageId > 0)
                    {
                        // Writes to the same wustaak.berichtid column as the new-task stage, keyed
                        // by the row's taakid.
                        sqlBase.ExecuteQuery($"update wustaak set berichtid = {messageId} where taakid = {row.GetAs<int>("taakid")}");
                    }

                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Taken");
                }

                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Taken");
                if (count > 0)
                {
                    trace.AppendLine($"{count} actie(s) op bestaande taken verwerkt");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - wustaskbase");
                trace.AppendLine("Fout bij verwerken acties op bestaande taken: " + e.Message);
            }

            try
            {
                //verslag beslissingen
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    data = sqlBase.RetrieveData("select * from wusreportdecisionbaseTranslate");
                }
                else
                {
                    // The letter id is not stored: the view leaves out a decision once its letter
                    // is made (tkbericht.messageid).
                    data = sqlBase.RetrieveData("select * from wusreportdecisionbase");
                }
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //verslag besluiten opslaan als bericht in zalvitor
                    var messageId = CreateWusLetter(row);
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "verslag besluiten");
                }

                if (count > 0)
                {
                    trace.AppendLine($"{count} verslag beslissingen verwerkt");
                }

                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "verslag besluiten");
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - wusreportdecisionbase");
                trace.AppendLine("Fout bij verwerken verslag beslissingen: " + e.Message);
            }

            try
            {
                //verzoek beslissingen
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    data = sqlBase.RetrieveData("select * from wusdecisionbaseTranslate where berichtid is null");
                }
                else
                {
                    data = sqlBase.RetrieveData("select * from wusdecisionbase where berichtid is null");
                }
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //verzoek besluiten opslaan als bericht in zalvitor
                    var messageId = CreateWusLetter(row);
                    if (messageId > 0)
                    {
                        // Decision rows store their letter id on wusbeslissing, keyed by
                        // beslissingid rather than taakid.
                        sqlBase.ExecuteQuery($"update wusbeslissing set berichtid = {messageId}where beslissingid = {row.GetAs<int>("beslissingid")}");
                    }
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Beslissingen");
                }
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Beslissingen");
                if (count > 0)
                {
                    trace.AppendLine($"{count} verzoek beslissingen verwerkt");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - wusdecisionbase");
                trace.AppendLine("Fout bij verwerken verzoek beslissingen: " + e.Message);
            }

            try
            {
                //verzoek zaak-beslissingen
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    data = sqlBase.RetrieveData("select * from wuscasedecisionbaseTranslate where berichtid is null");
                }
                else
                {
                    data = sqlBase.RetrieveData("select * from wuscasedecisionbase where berichtid is null");
                }
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //verzoek besluiten opslaan als bericht in zalvitor
                    var messageId = CreateWusLetter(row);
                    if (messageId > 0)
                    {
                        // Case decisions update the same wusbeslissing table and beslissingid key
                        // as the decision stage before them.
                        sqlBase.ExecuteQuery($"update wusbeslissing set berichtid = {messageId}where beslissingid = {row.GetAs<int>("beslissingid")}");
                    }
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Beslissingen");
                }
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Beslissingen");
                if (count > 0)
                {
                    trace.AppendLine($"{count} zaak beslissingen verwerkt");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - wuscasedecisionbase");
                trace.AppendLine("Fout bij verwerken verzoek zaak beslissingen: " + e.Message);
            }

            //missing
            try
            {
                //nieuwe kei formulieren
                data = sqlBase.RetrieveData("select * from wusmissingbase");
                // wusmissingbase has no translate variant and no filter, and the result of
                // CreateWusLetter is discarded, so this stage marks no row as handled.
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //nieuw formulier opslaan als bericht in zalvitor
                    CreateWusLetter(row);
                    Console.Write(",");
                    count++;
                    // Here the slice is computed as 100 / pTotalItems first; because pTotalItems
                    // is a double, the value matches that of the other stages.
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * (100 / pTotalItems)), "missing");
                }

                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "missing");
                if (count > 0)
                {
                    trace.AppendLine($"{count} nieuwe formulier(en) verwerkt");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - nieuwe formulieren");
                trace.AppendLine("Fout bij verwerken nieuwe formulieren: " + e.Message);
            }

            try
            {
                //berichten
                if ((Instance.Within2work == 1 && Instance.DbIs2Show != 1) & isTranslate)
                {
                    // Rows come oldest first by datumontvangen, so CreateWusMessage handles the
                    // messages in the order they were received.
                    data = sqlBase.RetrieveData("select * from wusberichtenbaseTranslate where tkberichtid is null order by datumontvangen");
                }
                else
                {
                    data = sqlBase.RetrieveData("select * from wusberichtenbase where tkberichtid is null order by datumontvangen");
                }
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    row.AddRange(args);
                    //nieuw bericht opslaan als bericht in zalvitor
                    CreateWusMessage(row);
                    Console.Write(".");
                    count++;
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Berichten");
                }

                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Berichten");
                if (count > 0)
                {
                    trace.AppendLine($"{count} nieuwe bericht(en) verwerkt");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "bij ProcessKeiNotifications - wusberichtenbase");
                trace.AppendLine("Fout bij verwerken nieuwe berichten: " + e.Message);
            }

            try
            {
                //beschikkingen opslaan als documenten bestand
                data = sqlBase.RetrieveData("select * from wusbeschikking where bestandid is null");
                // The rows come from wusbeschikking entries without bestandid and get no openArgs
                // merge. LinkDecisionFile does all the work for each row.
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    LinkDecisionFile(row);
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "Beslissingen");
                }

                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "Beslissingen");
                if (count > 0)
                {
                    trace.AppendLine($"{count} beschikkingen verwerkt");
                }
            }
            catch (Exception e)
            {
                // With a debugger attached, execution breaks here before logging; without one, the
                // catch only logs and records the message.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Error(e, "bij ProcessKeiNotifications - wusbeschikking");
                trace.AppendLine("Fout bij verwerken verzoek beschikkingen: " + e.Message);
            }

            try
            {
                //eind zaak
                data = sqlBase.RetrieveData("select rlz.*, z.identificatie, z.soortmaatregel, n.gebeurtenis as statusid, 3900 as inberichtid, ge.inhoud as onderwerp, ge.specificatie, n.datumwijziging from wuszaak z inner join rlzaak rlz on rlz.zaakidentificatie = z.identificatie inner join wusobject o on z.identificatie = o.identificatie inner join wusnotificatie n on o.objectid = n.object inner join a4combo ge on ge.cid = n.gebeurtenis and ge.comboid = 'wusgebeurtenis' outer apply ( select max( volgnummer) as maxnr from wusnotificatie wn where wn.object = n.object ) wnmax where n.volgnummer = wnmax.maxnr and n.gebeurtenis in ( 5,6, 7, 3) and z.statusid <> n.gebeurtenis and z.datumeinde is null and keistatusid = 1");

                // One row per rlzaak link of a zaak whose latest notification (highest volgnummer
                // for its object) has gebeurtenis 5, 6, 7 or 3 that differs from the zaak's
                // statusid, where datumeinde is empty and keistatusid is 1. Each row carries the
                // fixed inberichtid 3900.
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    //opslaan als bericht in zalvitor
                    CreateWusLetter(row);
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "eind zaak");
                }
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "beeindigingen");
                if (count > 0)
                {
                    trace.AppendLine($"{count} zaken beeindigen");
                }
            }
            catch (Exception e)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Error(e, "bij ProcessKeiNotifications - zaken beeindigen");
                trace.AppendLine("Fout bij verwerken zaken beeindigen: " + e.Message);
            }
            try
            {
                //wederom behandelen zaak
                data = sqlBase.RetrieveData("select rlz.*, z.identificatie, z.soortmaatregel, 3910 as inberichtid, ge.inhoud as onderwerp, ge.specificatie, n.datumwijziging from wuszaak z inner join rlzaak rlz on rlz.zaakidentificatie = z.identificatie inner join wusobject o on z.identificatie = o.identificatie inner join wusnotificatie n on o.objectid = n.object inner join a4combo ge on ge.cid = n.gebeurtenis and ge.comboid = 'wusgebeurtenis' outer apply ( select max( volgnummer) as maxnr from wusnotificatie wn where wn.object = n.object ) wnmax  where n.volgnummer = wnmax.maxnr and n.gebeurtenis = 8 and keistatusid = 0");

                // Uses the same latest-notification join as the stage above, here for gebeurtenis
                // 8 with keistatusid 0 and the fixed inberichtid 3910. There is no test on the
                // zaak's statusid or datumeinde.
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    //opslaan als bericht in zalvitor
                    CreateWusLetter(row);
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "eind zaak");
                }
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "herstart");
                if (count > 0)
                {
                    trace.AppendLine($"{count} zaken herstart");
                }
            }
            catch (Exception e)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Error(e, "bij ProcessKeiNotifications - zaken herstart");
                trace.AppendLine("Fout bij verwerken zaken herstart: " + e.Message);
            }
            try
            {
                //eind taak
                //wusendobjects is een samensmelting van taak/ beslissing/ formulier
                data = sqlBase.RetrieveData("select * from wusendobjects where actieid is not null order by elementid");

                // Rows are taken only when they have an actieid, in elementid order.
                stageRows = data.Count;
                count = 0;
                foreach (var row in data)
                {
                    // The return value of EndRegistration is ignored in this stage, so every row
                    // counts as ended in the summary.
                    EndRegistration(row);
                    count++;
                    Console.Write(".");
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32((count * 1d / stageRows) * 100 / pTotalItems), "eind taak");
                }
                pCount += 100 / (int)pTotalItems;
                Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "beeindiging");
                if (count > 0)
                {
                    trace.AppendLine($"{count} taken/ formulieren/ beslissingen beeindigd");
                }
            }
            catch (Exception e)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Error(e, "bij ProcessKeiNotifications - taak/ formulieren/ beslissingen beeindiging");
                trace.AppendLine("Fout bij verwerken taak/ formulieren/ beslissingen beeindigingen: " + e.Message);
            }

            try
            {
                //eind formulier door behandelstatus
                if (sqlBase.CheckViewExists("wusFormulierbehandelStatus"))
                {
                    // Reached only when the wusFormulierbehandelStatus view exists. The rows go
                    // through the same EndRegistration dispatch as the stage above.
                    data = sqlBase.RetrieveData("select * from wusFormulierbehandelStatus where actieid is not null");

                    stageRows = data.Count;
                    // Counts rows that EndRegistration reports as not processed. Only successes go
                    // into the summary, but both move the bar.
                    var numFailed = 0;
                    count = 0;
                    foreach (var row in data)
                    {
                        // A false result can only come from RegisterFormProcessStatusChange
                        // declining the row.
                        if (EndRegistration(row))
                        {
                            count++;
                        }
                        else
                        {
                            numFailed++;
                        }
                        Console.Write(".");
                        Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount + Convert.ToInt32(((numFailed + count) * 1d / stageRows) * 100 / pTotalItems), "eind taak");
                    }
                    pCount += 100 / (int)pTotalItems;
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, pCount, "behandelstatus");
                    if (count > 0)
                    {
                        trace.AppendLine($"{count} formulieren behandelstatus bijgewerkt");
                    }
                }
                else
                {
                    // Without the view, pCount does not advance for this stage, and the summary
                    // gets this note in place of a count.
                    trace.AppendLine($"formulieren behandelstatus controle niet mogelijk (update zalvitor)");
                }
            }
            catch (Exception e)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Logger.Error(e, "bij ProcessKeiNotifications - formulieren behandelstatus bijwerken");
                trace.AppendLine("Fout bij : formulieren behandelstatus bijwerken" + e.Message);
            }

            //set statussen
            sqlBase.ExecuteQuery("update z set z.statusid = n.gebeurtenis from wuszaak z inner join wusobject o on z.identificatie = o.identificatie outer apply ( select max( volgnummer) as maxnr from wusnotificatie wn where wn.object = o.objectid ) wnmax inner join wusnotificatie n on o.objectid = n.object and n.volgnummer = wnmax.maxnr");

            // The follow-up procedures run after the status updates, in this order. Their messages
            // are not added to the summary.
            sqlBase.ExecuteStoredProcedure("actiesignalen", new List<SqlParameter>(), out _);
            // Each procedure is called with an empty parameter list, and its output value is
            // discarded.
            sqlBase.ExecuteStoredProcedure("setwussettings", new List<SqlParameter>(), out _);
            sqlBase.ExecuteStoredProcedure("rlzaaksignalen", new List<SqlParameter>(), out _);

            // The final report passes 1000 as the progress value under the label klaar, although
            // the stages end at no more than 96.
            Instance.InformProgress?.Invoke(taskId, ProgressBarType.FormProgressBar1, 1000, "klaar");
            // Returns an empty string when no stage handled rows, none failed and the
            // behandelstatus view exists.
            return trace.ToString();
        }

        /// <summary>
        /// Dispatches one end row by its inberichtid. 3950 and 3930 go to the form helpers, while
        /// 3920 and 3940 write gebeurtenis as the status of the task or decision named by
        /// elementid. Only the 3950 path can return false. Any other value, including one not
        /// listed, returns true, and an unlisted value changes nothing.
        /// </summary>
        private bool EndRegistration(Dictionary<string, object> openCommand)
        {
            bool result = true;
            switch (openCommand.GetAs<int>("inberichtid"))
            {
                case 3950://formulier process status wijzigen
                    result = RegisterFormProcessStatusChange(openCommand);
                    break;
                case 3930://formulier status wijzigen
                    // This helper returns nothing, so a 3930 row always counts as a success.
                    RegisterFormStatusChange(openCommand);
                    break;                  
                case 3920://taak status wijziging
                    // Also clears actieid on the task; the decision update below sets only
                    // statusid.
                    sqlBase.ExecuteQuery($"Update wustaak set statusid = {openCommand.GetAs<int>("gebeurtenis")}, actieid = null where taakid = {openCommand.GetAs<int>("elementid")}");
                    break;
                case 3940://beslissing wijziging
                    sqlBase.ExecuteQuery($"Update wusbeslissing set statusid = {openCommand.GetAs<int>("gebeurtenis")} where beslissingid = {openCommand.GetAs<int>("elementid")}");
                    break;                
            }

            return result;
        }

        /// <summary>
        /// Reads the action's current actiestatus and that status's klaar value. Unless the status
        /// is excluded, it writes gebeurtenis to the form, logs a receipt with logmeldingid 206 and
        /// sets the action to that status. The original column is cleared in either case.
        /// </summary>
        private void RegisterFormStatusChange(Dictionary<string, object> openCommand)
        {
            int actieid = openCommand.GetAs<int>("actieid");
            int statusid = sqlBase.RetrieveScalar<int>($"select actiestatus from tkactie where actieid = {actieid}");
            int klaar = sqlBase.RetrieveScalar<int>($"select klaar from intaakstatus where cid = {statusid}");

            // Joins the specificatie of every intaakstatus row with klaar 2 and splits on commas,
            // dropping empty pieces. For example, the values '4,5' and '9' give '4,5,9' and then
            // the list [4, 5, 9].
            var halfKlaar = sqlBase.RetrieveScalar<string>("select STRING_AGG(specificatie, ',') from intaakstatus where klaar = 2").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.ToInt()).ToList();
            // Either test skips the change: a klaar value of 2 for the current status, or the
            // status id appearing in that list, such as status 5 with the list above.
            if (!(klaar == 2 || halfKlaar.Contains(statusid)))
            {
                // The key is taken before the insert so that the same id goes into tkactielog and
                // into tkactie.lastlogid.
                int logid = sqlBase.GetPrimaryKey("tkactielog");
                int logmeldingid = 206;//te bevragen, Melding receipt from KEI/ Toezicht
                sqlBase.ExecuteQuery($"Update wusformulier set statusid = {openCommand.GetAs<int>("gebeurtenis")} where formulierid = {openCommand.GetAs<int>("elementid")}");
                sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op) values " +
                                          $"({logid}, {actieid}, {logmeldingid},N'Opdracht door Toezicht ingetrokken'," + Instance.UserId + ", " + openCommand.GetAs<DateTime>("datumwijziging").Quote() + ")");

                // actiestatus is set to the logmeldingid itself, so the action's status becomes
                // 206.
                sqlBase.ExecuteQuery($"update tkactie set lastlogid={logid}, actiestatus = {logmeldingid} where actieid = {actieid}");
            }
            // Field names are lower-cased for the lookup, so a definition named Original or
            // ORIGINAL also matches.
            var fields = Instance.FieldDefinitions.Where(x => x.Table.ToLower() == "wusformulier").ToDictionary(k => k.Field.ToLower());

            if (fields.ContainsKey("original"))
            {
                //formulier data is definitief
                sqlBase.ExecuteQuery($"update wusformulier set original = null where formulierid = {openCommand.GetAs<int>("elementid")}");
            }
        }

        /// <summary>
        /// Logs a form process status change on the action and returns false when it does nothing,
        /// which happens when actieid is not positive or when a log row with this newstatusid
        /// already exists for the action. A newstatusid of 0 skips the duplicate check and reuses
        /// the action's current actiestatus.
        /// </summary>
        private bool RegisterFormProcessStatusChange(Dictionary<string, object> openCommand)
        {
            int actieid = openCommand.GetAs<int>("actieid");
            int newStatusId = openCommand.GetAs<int>("newstatusid");
            // For example, with actieid 12, newstatusid 7 and an existing tkactielog row for
            // action 12 with logmeldingid 7, the count is 1, so the row is declined and the
            // behandelstatus stage counts it as failed.
            if (actieid > 0 && (newStatusId == 0 || sqlBase.RetrieveScalar<int>($"select count(*) from tkactielog where actieid = {actieid} and logmeldingid = {newStatusId}") == 0))
            {
                // The new key is used for the insert and, unless replaced below, also becomes
                // tkactie.lastlogid.
                int logid = sqlBase.GetPrimaryKey("tkactielog");
                if (newStatusId == 0)
                {
                    newStatusId = sqlBase.RetrieveScalar<int>($"select actiestatus from tkactie where actieid = {actieid}");
                }

                // beschrijving appears twice: in the log text with the 'Toezicht meld: ' prefix,
                // and without the prefix in status__kl1 below.
                var message = "Toezicht meld: " + openCommand.GetAs<string>("beschrijving");
                sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op) values " +
                                          $"({logid}, {actieid}, {newStatusId},N{message.Quote(null, 0)}," + Instance.UserId + ", " + openCommand.GetAs<DateTime>("datumwijziging").Quote() + ")");


                // If any tkactielog row of this action is dated after this change, the existing lastlogid is
                // kept, so this older notification does not become the action's latest log.
                if (sqlBase.RetrieveScalar<int>($"select count(*) from tkactielog where actieid = {actieid} and op > " + openCommand.GetAs<DateTime>("datumwijziging").Quote()) > 0)
                { 
                    // The action keeps the lastlogid it already had, while the new log row is
                    // still inserted.
                    logid = sqlBase.RetrieveScalar<int>($"select lastlogid from tkactie where actieid = {actieid}");
                }
                // actiestatus and status__kl1 are updated even when lastlogid was kept from a
                // newer log.
                sqlBase.ExecuteQuery($"update tkactie set lastlogid={logid}, actiestatus = {newStatusId}, status__kl1 = N{openCommand.GetAs<string>("beschrijving").Quote(null, 0)}  where actieid = {actieid}");

                // A non-blank uitvoeren is parsed by ToValueDictionary and merged into the row.
                // The wusformulier update then reads statusid and formulierid from the merged row.
                if (!openCommand.GetAs<string>("uitvoeren").IsBlank())
                {
                    var jsonResult = openCommand.GetAs<string>("uitvoeren");
                    var evalCommand = jsonResult.ToValueDictionary();
                    openCommand.AddRange(evalCommand);
                    sqlBase.ExecuteQuery($"Update wusformulier set statusid = {openCommand.GetAs<int>("statusid")} where formulierid = {openCommand.GetAs<int>("formulierid")}");
                }
                Logger.Trace($"actie {actieid} -> {newStatusId}, {openCommand.GetAs<string>("beschrijving")}");
            }
            else 
                return false;//niet verwerkt
            return true;
        }
    }
}
