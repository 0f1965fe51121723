/*
 * Refreshes locally stored Kei form, task and person records from remote services, and records
 * each run in the geverslag table. RefreshToezichtForms walks each certificate returned for the
 * configured company and fetches the available forms of every stored case. It saves each form
 * version, the form itself and the form's tasks through CreateOrUpdateWusObject, then refreshes
 * the case's person. GetObjectDetails handles one stored element by its object type, loading its
 * relations first and handing forms to GetKeiFormData, which works out template and model
 * versions. The class-level tracePath field is set per certificate and passed to every service
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using _elmeVik;
using _calviTra;
using _calviTra.Enums;
using _calviTra.Objects;
using _calviTra.Objects.Case;
using _calviTra.Objects.Decisions;
using _calviTra.Objects.Form;
using _calviTra.Objects.Message;
using _calviTra.Objects.Person;
using _calviTra.Objects.Task;
using _calviTra.Utilities;
using _selraLio.Kei;
using _selraLio.Eval;
using _selraLio.Enums;
using _calviTra.Services;
using _selraLio;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Contains library functions to perform Kei Services routines 
    /// </summary>
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Evaluation entry point. Settings are read through GetAs with the defaults shown, so a
        /// missing reportid gives -1. That value means this run creates its own report row and
        /// closes it at the end. The method returns a Dutch summary of how many forms were
        /// refreshed.
        /// </summary>
        [EvalMethod]
        public string RefreshToezichtForms(int taskId, string server, string settings)
        {
            var setting = settings.ToValueDictionary();

            int bedrijfsId = setting.GetAs("bedrijfid", 0);
            var systeemCertificaat = setting.GetAs("systeemcertificaat", 0);
            var omgeving = setting.GetAs("omgeving", "Acceptatie");
            var reportId = setting.GetAs("reportid", -1);
            // createReport is fixed here, before reportId may be replaced by an inserted report
            // id, so only a run that started without a report id updates the report at the end.
            var createReport = reportId == -1;
            int errorFormCount = 0;
            var formen = 0;
            // Defaults to test mode when the instance's Within2work value equals 1; an explicit
            // testomgeving setting takes precedence.
            var testomgeving = setting.GetAs("testomgeving", Instance.Within2work == 1);

            // Each returned row describes one certificate. With no rows both loops are skipped,
            // and the method returns the 'geen formulieren ververst' text.
            var systeemDT = GetPkioCerificates(systeemCertificaat, bedrijfsId);

            foreach (DataRow certificateRow in systeemDT.Rows) {
                var wusSettings = _calviTra.Utilities.KeiUtility.GetKeiSettings(certificateRow, testomgeving, omgeving);
                // tracePath is read by every service lookup here and in GetObjectDetails and
                // GetKeiFormData, so it is set per certificate before those calls.
                tracePath = wusSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
                // The client for this certificate's settings is registered before any service call
                // below uses wusSettings.ServiceId.
                _calviTra.Services.KeiService.RegisterClient(wusSettings, testomgeving);
                var caseCounter = 0;
                // Cases are loaded per certificate. Each row also carries the person id that is
                // looked up after that case's forms.
                var caseJson = sqlBase.RetrieveData($"select identificatie, betrokkeneidentificatie from wuszaak where pkioid = {wusSettings.SystemCertificateId}");
                // One id per returned row, in row order.
                var uniqueCaseIds = caseJson.Select(x => x.GetAs<string>("identificatie")).ToList();
                string traceId;

                // A report row is inserted at most once per run. After the first certificate with
                // cases, reportId is no longer -1, so later certificates write into the same
                // report.
                if (uniqueCaseIds.Count > 0 && reportId == -1) {

                    // The OUTPUT clause returns the new verslagid as the scalar result. The full
                    // settings string is stored quoted in t5.
                    reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                                                           $" VALUES(201, 0, 'Verstuur KEI bijlagen',getdate(),{wusSettings.BedrijfId},0,{Environment.MachineName.Quote()}, {Instance.UserId},{wusSettings.SystemCertificateId},{wusSettings.WusEnvironment}, 0, {settings.Quote()})", out traceId);
                }


                foreach (var caseId in uniqueCaseIds) {
                    caseCounter++;
                    // Progress is the share of this certificate's cases done, as a percentage: the
                    // 3rd of 4 cases gives 3 * 1.0 / 4 * 100 = 75.
                    Instance.InformProgress?.Invoke(taskId, ProgressBarType.Main,
                        Convert.ToInt32(((caseCounter * 1.0 / uniqueCaseIds.Count) * 100)), "formulieren vernieuwen");
                    // Lists every available form version for the case. A null or empty list means
                    // only the person refresh runs for this case.
                    var avFormsList = FormService.GetService(wusSettings.ServiceId, tracePath).GetAvailableForms(caseId);
                    if (avFormsList != null && avFormsList.Count() > 0) {
                        // Records are grouped by form id so that each form is fetched once,
                        // however many versions are listed for it.
                        foreach (var groupedForms in avFormsList.GroupBy(x => x.Data.Identificatie)) {
                            foreach (var avForms in groupedForms) {
                                var formDetails = new FormDetails(avForms);
                                // Every listed version is stored as its own examine record before
                                // the form itself is fetched.
                                KeiObject formobject = formDetails.FromExamineService("raadpleeg", avForms.Data.Identificatie, wusSettings.SystemCertificateId);
                                CreateOrUpdateWusObject(reportId, formobject.Entity, formobject.Data);
                            }

                            // Takes the highest data model version and the highest template
                            // version across the group's records. A group always holds at least
                            // one record, so Max has values to work on.
                            var modelversion = groupedForms.Max(x => x.Data.ModelVersie);
                            var versionsTemplate = groupedForms.Max(x => x.Sjabloon.ModelVersie);
                            var sjablonenId = groupedForms.FirstOrDefault()?.Sjabloon.Identificatie;
                            // A template version of 0 means the records carried none. In that case
                            // the highest version of that template with formstatusid 40 is read
                            // from wussjabloon.
                            if (versionsTemplate == 0) {
                                versionsTemplate = sqlBase.RetrieveScalar<int>($"select max(versiemodel) from wussjabloon where sjabloonidentificatie = {sjablonenId.Quote()} and formstatusid = 40"); //PUBLICATIE
                            }
                            var retry = false;
                            // Runs at most twice. It exits on a found form, after a first miss
                            // when modelversion is not 0, or after a second miss.
                            while (true) {
                                // The form is requested with the group's form id and the template
                                // version; a null result is treated as a missing form.
                                var thisForm = new FormDetails(FormService
                                    .GetService(wusSettings.ServiceId, tracePath)
                                    .GetForm(groupedForms.Key, versionsTemplate)).FromService("formulier", wusSettings.SystemCertificateId,
                                    groupedForms.Key, wusSettings.ServiceId);
                                if (thisForm != null) {
                                    // The template version and id are added to the form data, so
                                    // the stored record keeps which template it was read with.
                                    thisForm.Data.Add("sjabloonversie", versionsTemplate);
                                    thisForm.Data.Add("sjabloonidentificatie", sjablonenId);
                                    CreateOrUpdateWusObject(reportId, thisForm.Entity, thisForm.Data);
                                    // formen counts forms stored successfully and errorFormCount
                                    // counts forms given up on; their sum is the total reported.
                                    formen++; //wel een formulier op dit dossier, trackeren
                                    var formTasks = TaskService.GetService(wusSettings.ServiceId, tracePath)
                                        .GetAvailableTasks(groupedForms.Key);
                                    // Each task listed for the form is fetched and stored; a task
                                    // whose details come back null is skipped.
                                    foreach (var formTask in formTasks) {
                                        var taskDetail = new TaskDetails(TaskService.GetService(wusSettings.ServiceId, tracePath)
                                            .GetTask(formTask.Identificatie, "_")).FromService("taak", wusSettings.SystemCertificateId,
                                            formTask.Identificatie, tracePath);
                                        if (taskDetail != null) {
                                            CreateOrUpdateWusObject(reportId, taskDetail.Entity, taskDetail.Data);
                                        }
                                    }

                                    Console.Write(".");
                                    break;
                                }
                                else {
                                    // On a first miss with modelversion 0, modelversion becomes 1
                                    // and the request runs once more. Any later miss, or a first
                                    // miss with a non-zero version, is logged and counted as a
                                    // failed form.
                                    if (modelversion == 0 && retry == false) {
                                        Console.Write($"formulier {groupedForms.Key}, versie {modelversion} retry.");
                                        modelversion = 1;
                                        retry = true;
                                    }
                                    else {
                                        Logger.Info($"formulier {groupedForms.Key}, versie {modelversion} bestaat niet.");
                                        Console.Write($"formulier {groupedForms.Key}, versie {modelversion} bestaat niet.");
                                        errorFormCount++;
                                        break;
                                    }

                                }

                            }
                        }
                    }

                    // First cannot fail here, because caseId was taken from these same caseJson
                    // rows.
                    var person = caseJson.First(x => x.GetAs<string>("identificatie") == caseId).GetAs<string>("betrokkeneidentificatie");
                    // A KeiException from the person lookup is written to console and log with its
                    // messages, and the run goes on. Any other exception leaves the method.
                    try {
                        GetWusPerson(wusSettings, person, reportId, 0);
                    }

                    catch (KeiException e1) {
                        Console.WriteLine($"{person}  {caseId} -> {string.Join("\r\n", e1.Meldingen.Select(x => x.Code + " " + x.Identificatie + " " + x.Omschrijving))}");
                        Logger.Warn($"{person}  {caseId} -> {string.Join("\r\n", e1.Meldingen.Select(x => x.Code + " " + x.Identificatie + " " + x.Omschrijving))}");
                    }
                }

            }

            string result;
            // The report is closed only when this run created it and got an id. Example: 5 stored
            // and 2 failed gives 'fout: 7 formulieren vernieuwd, 2 zijn mislukt.', with l3 = 7, l8
            // = 2 and l9 = 5.
            if (createReport && reportId > 0) {
                result = $"{(errorFormCount > 0 ? "fout: " : "")}{formen + errorFormCount} formulieren vernieuwd{(errorFormCount > 0 ? $", {errorFormCount} zijn mislukt" : "")}.";
                sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, l3={(formen + errorFormCount)}, m1 = {result.Quote()}, l8 = {errorFormCount}, l9 = {formen} where verslagid = {reportId}");
            }

            string success;
            // When nothing was stored and nothing failed, the fixed text is returned and the
            // stored procedure is skipped.
            if (errorFormCount == 0 && formen == 0) {
                success = "geen formulieren ververst";
            }
            else {
                // WusherstelForms runs without parameters, and only when the database has it and
                // at least one form was stored or failed.
                if (sqlBase.CheckProcedureExists("WusherstelForms")) {
                    sqlBase.ExecuteStoredProcedure("WusherstelForms", new Dictionary<string, object>());
                }

                // Uses the same counts as the report text with different wording: 5 stored and 2
                // failed gives 'fout: 7 formulieren vernieuwd waarvan er 2 zijn mislukt.'
                success = $"{(errorFormCount > 0 ? "fout: " : "")}{formen + errorFormCount} formulieren vernieuwd{(errorFormCount > 0 ? $" waarvan er {errorFormCount} zijn mislukt" : "")}.";
            }

            return success;
        }

        /// <summary>
        /// Refreshes one stored element according to its type and stores the result under the
        /// element's volgnummer. The caller's currentNotification is set to a type-and-id label,
        /// except for Document elements and deleted tasks. Returns false only when a case lookup
        /// gives null or GetKeiFormData fails; every other type, including unlisted ones, returns
        /// true.
        /// </summary>
        private bool GetObjectDetails(int reportId, Dictionary<string, object> sjablonen, KeiSettings wusSettings,
            ref string currentNotification, Dictionary<string, object> element)
        {
            var success = true;
            // Relations are loaded first and kept on the element as a type-to-id dictionary,
            // because GetKeiFormData reads them back from 'relaties'.
            element.Set("relaties", ToDictionary(sqlBase.RetrieveData($"select * from wusrelaties where objectid = {element.GetAs<int>("objectid")}")));

            var trace = element.GetAs<int>("volgnummer");
            var objecttype = (WusObjectType)element.GetAs<int>("type");
            switch (objecttype) {
                case WusObjectType.Case:
                    currentNotification = "caseDetails:" + element.GetAs<string>("identificatie");
                    // Cases with gebeurtenis 3, 5, 6 or 7 are only logged, not fetched, and still
                    // count as success.
                    if (new[] { 3, 5, 6, 7 }.Contains(element.GetAs<int>("gebeurtenis"))) {
                        Logger.Info(currentNotification + " is niet meer beschikbaar");
                    }
                    else {
                        var keiCase = new Case(CaseService
                                .GetService(wusSettings.ServiceId, tracePath)
                                .GetCase(element.GetAs<string>("identificatie"), out _))
                            .FromService(element.GetAs<string>("typeTxt"), wusSettings.SystemCertificateId,
                                element.GetAs<string>("identificatie"), tracePath);
                        if (keiCase != null) {
                            // A case whose rekestnummer contains 'Geen toegang' or 'Zaak niet
                            // gevonden', in any casing, is not stored, yet the result stays true.
                            if (!keiCase.Data.GetAs<string>("rekestnummer").Contains("Geen toegang",
                                    StringComparison.OrdinalIgnoreCase) &&
                                !keiCase.Data.GetAs<string>("rekestnummer").Contains("Zaak niet gevonden",
                                    StringComparison.OrdinalIgnoreCase)) {
                                CreateOrUpdateWusObject(reportId, keiCase.Entity, keiCase.Data, trace);
                            }
                        }
                        else {
                            success = false;
                        }
                    }
                    break;
                case WusObjectType.Person:
                    currentNotification = "Person:" + element.GetAs<string>("identificatie");

                    var person = new PersonDetails(PersonService.GetService(wusSettings.ServiceId, tracePath)
                            .GetPerson(element.GetAs<string>("Identificatie")))
                        .FromService(element.GetAs<string>("TypeTxt"), wusSettings.SystemCertificateId,
                            element.GetAs<string>("identificatie"), tracePath);
                    if (person != null) {
                        CreateOrUpdateWusObject(reportId, person.Entity, person.Data, trace);
                    }

                    break;
                case WusObjectType.Task:
                    // Deleted tasks are skipped without updating currentNotification and still
                    // count as success.
                    if (element.GetAs<int>("gebeurtenis") != 3) { //verwijderd
                        currentNotification = "Task:" + element.GetAs<string>("identificatie");

                        var task = new TaskDetails(TaskService.GetService(wusSettings.ServiceId, tracePath)
                            .GetTask(element.GetAs<string>("Identificatie"), "_")).FromService(element.GetAs<string>("TypeTxt"),
                            wusSettings.SystemCertificateId, element.GetAs<string>("Identificatie"), tracePath);
                        if (task != null) {
                            CreateOrUpdateWusObject(reportId, task.Entity, task.Data, trace);
                        }
                    }

                    break;
                // Template, Document and Sitting elements are never fetched. They pause in an
                // attached debugger and are only logged, and the method returns true for them.
                case WusObjectType.Template:
                    currentNotification = "Template:" + element.GetAs<string>("identificatie");
                    Console.Write($"template type {trace} ");
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Warn("template type");
                    break;
                case WusObjectType.Form:
                    currentNotification = "formulier:" + element.GetAs<string>("identificatie");
                    // Apart from a null case, the form result is the only path that can make this
                    // method return false.
                    success = GetKeiFormData(reportId, sjablonen, wusSettings, element, trace);
                    break;
                case WusObjectType.Message:

                    currentNotification = "Message:" + element.GetAs<string>("identificatie");

                    var msg = new Message(MessageService.GetService(wusSettings.ServiceId, tracePath)
                        .GetMessage(element.GetAs<string>("Identificatie"))).FromService(element.GetAs<string>("TypeTxt"),
                        wusSettings.SystemCertificateId,
                        element.GetAs<string>("identificatie"), tracePath);
                    if (msg != null) {
                        CreateOrUpdateWusObject(reportId, msg.Entity, msg.Data, trace);
                    }


                    break;
                case WusObjectType.Document:

                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Warn("Document type");
                    Console.Write($"Document type {trace}");
                    break;
                case WusObjectType.Decision:

                    currentNotification = "Decision:" + element.GetAs<string>("identificatie");
                    var decision = new Decision(DecisionService.GetService(wusSettings.ServiceId, tracePath)
                        .GetDecision(element.GetAs<string>("Identificatie"), out _)).FromService(
                        element.GetAs<String>("TypeTxt"), wusSettings.SystemCertificateId,
                        element.GetAs<string>("Identificatie"), tracePath);
                    if (decision != null) {
                        CreateOrUpdateWusObject(reportId, decision.Entity, decision.Data, trace);
                    }


                    break;
                case WusObjectType.Sitting:

                    currentNotification = "Sitting:" + element.GetAs<string>("identificatie");
                    if (Debugger.IsAttached) Debugger.Break();
                    Console.Write($"Zitting type {trace}");
                    Logger.Warn("Zitting type");
                    break;
            }

            return success;
        }


        /// <summary>
        /// Works out which template version to request for a form element, then fetches the form
        /// and stores it with that version and template id. element['relaties'] must hold the
        /// dictionary set by GetObjectDetails; otherwise relaties is null and ContainsKey throws.
        /// Returns false when the form comes back null.
        /// </summary>
        private bool GetKeiFormData(int reportId, Dictionary<string, object> sjablonen, KeiSettings wusSettings,
            Dictionary<string, object> element, int traceId)
        {
            var success = true;
            var relaties = element.GetAs<object>("relaties") as Dictionary<string, object>;
            var modelversie = 0;
            var sjabloonversie = 0;
            var sjablonenId = "";
            var formulierId = element.GetAs<string>("identificatie");
            // Available forms are read only when the relations include type 1004 or 7 and no type
            // 1. The key passed to GetAs is the literal '1004,7,1'.
            if ((relaties.ContainsKey("1004") || relaties.ContainsKey("7")) && !relaties.ContainsKey("1")) {
                var avFormsList = FormService.GetService(wusSettings.ServiceId, tracePath).GetAvailableForms(relaties.GetAs<string>("1004,7,1"));
                if (avFormsList != null) {
                    foreach (var avForms in avFormsList) {
                        // Each available version is stored as an examine record, as in
                        // RefreshToezichtForms.
                        KeiObject avFormKei = new FormDetails(avForms).FromExamineService("raadpleeg", avForms.Data.Identificatie, wusSettings.SystemCertificateId);
                        CreateOrUpdateWusObject(reportId, avFormKei.Entity, avFormKei.Data, traceId);
                    }
                    if (avFormsList.Any(x => x.Data.Identificatie == formulierId)) {

                        // Uses only this form's own records: the highest data model version, the
                        // highest template version, and the template id of a record holding that
                        // template version.
                        modelversie = avFormsList.Where(x => x.Data.Identificatie == formulierId).Max(x => x.Data.ModelVersie);
                        sjabloonversie = avFormsList.Where(x => x.Data.Identificatie == formulierId).Max(x => x.Sjabloon.ModelVersie);
                        sjablonenId = avFormsList.FirstOrDefault(x => x.Data.Identificatie == formulierId && x.Sjabloon.ModelVersie == sjabloonversie)?.Sjabloon.Identificatie;
                    }
                }
            }
            // kenmerken is parsed by FromJson; null or empty text gives an empty dictionary and no
            // overrides.
            var data = FromJson(element.GetAs<string>("kenmerken"));

            // Later sources override earlier ones in this order: available forms, kenmerken
            // modelversie, kenmerken sjabloon, then mogelijkemodelversies.
            if (data.ContainsKey("modelversie")) {
                modelversie = data.GetAs<int>("modelversie");
                sjablonenId = data.GetAs<string>("sjabloon", sjablonenId);
            }
            if (data.ContainsKey("sjabloon")) {
                sjablonenId = data.GetAs<string>("sjabloon", sjablonenId);
                // The template version is looked up in sjablonen by template id, replacing any
                // version taken from the available forms.
                sjabloonversie = sjablonen.GetAs<int>(sjablonenId);
            }

            if (element.ContainsKey("mogelijkemodelversies")) {
                // Splits on commas, strips quote characters from both ends, and parses the last
                // part. Example: '"2","3"' gives '2' and '3', so modelversie becomes 3. int.Parse
                // throws on a last part that is not a number.
                var mogelijkemodelversies = element.GetAs<string>("mogelijkemodelversies").Split(",").Select(x => x.Trim(new[] { '\"', '\'' }));
                if (mogelijkemodelversies != null && mogelijkemodelversies.Any()) {
                    modelversie = int.Parse(mogelijkemodelversies.Last().ToString());
                }
            }

            // When no source gave a model version, the template version is used instead.
            if (modelversie == 0) {
                modelversie = sjabloonversie;
            }

            // The request uses sjabloonversie; modelversie appears only in the failure message.
            var form = new FormDetails(FormService.GetService(wusSettings.ServiceId, tracePath).GetForm(formulierId, sjabloonversie)).FromService(element.GetAs<string>("TypeTxt"), wusSettings.SystemCertificateId, formulierId, wusSettings.ServiceId);
            if (form != null) {
                form.Data.Add("sjabloonversie", sjabloonversie);
                form.Data.Add("sjabloonidentificatie", sjablonenId);
                CreateOrUpdateWusObject(reportId, form.Entity, form.Data, traceId);
            }
            else {
                // The logger fills the two placeholders from the trailing arguments.
                Logger.Info("formulier {formulierId}, versie {modelversie} bestaat niet.", formulierId, modelversie);
                Console.Write($"formulier {formulierId}, versie {modelversie} bestaat niet.");
                success = false;
            }

            return success;
        }


        /// <summary>
        /// Turns wusrelaties rows into one dictionary keyed by each row's type, with its
        /// identificatie as the value. It is returned as object so it can be placed straight onto
        /// an element.
        /// </summary>
        private Object ToDictionary(List<Dictionary<string, object>> list)
        {
            var result = new Dictionary<string, object>();
            foreach (var child in list) {
                result.Set(child.GetAs<string>("type"), child.GetAs<string>("identificatie"));
            }

            return result;
        }

        /// <summary>
        /// Reads kenmerken text into a flat dictionary. In a JSON array, an item whose first
        /// property is 'type' maps its lowercased type to identificatie. An item whose first
        /// property is 'naam' maps its lowercased naam to waarde, and any other item is only
        /// printed. Example: [{"naam":"A","waarde":"1"}] gives a =&gt; 1.
        /// </summary>
        private Dictionary<string, object> FromJson(string source)
        {
            var result = new Dictionary<string, object>();
            if (String.IsNullOrEmpty(source)) {
                return result;
            }

            try {
                var json = JArray.Parse(source);
                foreach (var item in json) {
                    // The cast to JProperty needs each item to be an object with at least one
                    // property; any exception in this block sends control to the catch.
                    if (((JProperty)item.First).Name.ToLower() == "type") {
                        // A duplicate key overwrites the earlier entry, so the last item wins.
                        result[item["type"].ToString().ToLower()] = item["identificatie"].ToString();
                    }
                    else if (((JProperty)item.First).Name.ToLower() == "naam") {
                        result[item["naam"].ToString().ToLower()] = item["waarde"].ToString();
                    }
                    else {
                        Console.WriteLine(((JProperty)item.First).Name.ToLower());
                    }
                }

                return result;
            }
            catch (Exception) {
                var json = JObject.Parse(source);
                foreach (var child in json.Properties()) {
                    result.Add(child.Name, child.Value.ToString());
                }

                return result;
            }
        }
    }
}
