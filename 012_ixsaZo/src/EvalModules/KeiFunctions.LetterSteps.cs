/*
 * Builds the data and database changes for task steps that each arrive as a task dictionary.
 * Submitted forms become an archived PDF attachment with their stored enclosures, and case
 * registrations are reopened or closed. Follow-up and decision outcomes are logged onto an action,
 * and random sample values are generated for form fields. Most methods read named values from the
 * task with GetAs and send the SQL they build through the shared sqlBase. The sample-data helpers
 * work together: CreateTempValue picks a generator by field type, fillList and AddAttachments
 * fetch child fields through GetChildItems and append row fragments to a SqlBulkBuilder, and
 * FillField closes each fragment.
 */
using _dalsaVio;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _ralveTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Windows.Forms.ListViewItem;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Builds a date suffix for a form from its latest stored values. If the first key is
        /// present the result is " van " and " tot " with two dd-MM-yyyy dates. Otherwise, if any
        /// of the three other keys is present, it is " op " with one date. With none of these keys
        /// it returns an empty string.
        /// </summary>
        private string ReportPeriod(int formId)
        {
            // Partitioning by form and identification and keeping only rn = 1 leaves one row per
            // identification, the one with the highest waardeid. ToDictionary depends on this,
            // because a repeated key would throw.
            var data =sqlBase.RetrieveData("with latestrow as ( select *, row_number() over (partition by formulierid, identificatie order by waardeid desc) as rn    from wuswaarden  )" +
                  "select  w.waarde, w.identificatie from latestrow w  where rn=1 and  formulierid = " + formId.ToString()).ToDictionary(k => k.GetAs<string>("identificatie"), v => v.GetAs<object>("waarde"));
            if (data.ContainsKey("e3ef43ca2a474ded80dc06e1f52c10e5"))
                return String.Format(" van {0:dd-MM-yyyy} tot {1:dd-MM-yyyy}",data.GetAs<DateTime>("e3ef43ca2a474ded80dc06e1f52c10e5"), data.GetAs<DateTime>("15d27af911b340e786a0e73a66e50967"));
            else if (data.ContainsAnyKey(new string[] {"2655c79870fb46318fdb23ee6820b0a7","4ab2f8e19e8049f993359a0daee0d144","b36435b0932544dbae21d4481d89486b"}))
            {
                return String.Format(" op {0:dd-MM-yyyy}", data.GetAs<DateTime>("2655c79870fb46318fdb23ee6820b0a7,4ab2f8e19e8049f993359a0daee0d144,b36435b0932544dbae21d4481d89486b"));
            } else return String.Empty;
        }

        /// <summary>
        /// The order matters: the PDF is generated first, then stored as attachment 1, then the
        /// enclosures follow from number 2. Only then is the form linked to the message.
        /// </summary>
        private void ProcessFormulier(Dictionary<string, object> wusTask)
        {
            wusTask.Extend2Works();
            var archief = Instance.SystemDictionary.GetAs<string>("archief");
            // One archive subfolder per year and month under "toezicht", named in yyyyMM form.
            var destinationPath = System.IO.Path.Combine(archief, "toezicht", DateTime.Now.ToString("yyyyMM"));
            if (!System.IO.Directory.Exists(destinationPath))
            {
                System.IO.Directory.CreateDirectory(destinationPath);
            }
            string tplName = "{0}_{1}_{2:yyyyMMdd}.pdf";
            // For example, sjabloon "X" and dossierid 42 give "X_42_" followed by the eight-digit
            // yyyyMMdd date of datumtijd and ".pdf".
            var fileName = String.Format(tplName, wusTask.GetAs<string>("sjabloon"), wusTask.GetAs<int>("dossierid"), wusTask.GetAs<DateTime>("datumtijd"));
            fileName = System.IO.Path.Combine(destinationPath, fileName);
            var formulierId = sqlBase.RetrieveScalar<int>("select formulierid from wusformulier where identificatie = " + wusTask.GetAs<string>("Identificatie").Quote());
            // The report data becomes a lookup from identification to value, which the template
            // fills from.
            var data = documentGenerator.CollectReportData(formulierId,wusTask.GetAs<int>("sjabloonid"), true) .ToDictionary(k => k.GetAs<string>("identificatie"), v => v.GetAs<object>("waarde"));
            // Task keys starting with "kanton" or "dossier." are added so the template can use
            // them next to the form values.
            data.AddRange(wusTask.Where(x => x.Key.StartsWith("kanton",StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k.Key, v => v.Value));
            data.AddRange(wusTask.Where(x => x.Key.StartsWith("dossier.", StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k.Key, v => v.Value));
                // The returned name replaces the proposed one, so the path stored below is the one
                // actually written.
                fileName= documentGenerator.GenerateWUSFormulier(wusTask.GetAs<int>("sjabloonid"), wusTask.GetAs<string>("Identificatie"), data, "username=" + Instance.UserName, fileName,0,true);
            // Swapping the configured archive root for the [&archief] token keeps the stored path
            // independent of where the archive lives.
            fileName = fileName.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]");
            var id = sqlBase.GetPrimaryKey("tkattachment");
            // ReplaceVariables fills [&berichtid] and [&onderwerp.quote] from the task, and the
            // generated PDF always takes volgnummer 1.
            sqlBase.ExecuteQuery("insert into tkattachment ( attachmentid, berichtid, volgnummer, attachment, naam, contenttype, id, encoding ) values " + String.Format(" ({0}, [&berichtid], 1, {1}, [&onderwerp.quote], 'file',0, '' )",id,fileName.Quote()).ReplaceVariables(wusTask));

            var bijlagen = sqlBase.RetrieveData("select * from wusbijlagen where formulierid = " + formulierId.ToString());
            // Enclosures are numbered from 2 so they follow the generated PDF in the message.
            int volgnummer = 2;
            foreach (var wusbijlage in bijlagen)
            {
                // Each enclosure row is tagged with the message and its position before
                // SaveDocument writes it into the same month folder.
                wusbijlage.Set("isbericht",true);
                wusbijlage.Set("berichtid",wusTask.GetAs<int>("berichtid"));
                wusbijlage.Set("volgnummer", volgnummer);
                SaveDocument(destinationPath, wusbijlage);
                volgnummer++;
            }

            sqlBase.ExecuteQuery(string.Format("update wusformulier set berichtid = {0} where formulierid = {1}", wusTask.GetAs<int>("berichtid"), formulierId));
        }

        /// <summary>
        /// Maps a template group id to a default subject text. Group 4 and any unknown id give the
        /// same text.
        /// </summary>
        private string GetMissingSubject(int sjabloonGroupId)
        {
            return sjabloonGroupId switch
            {
                1 => "verslag", //incidentmelding,
                2 => "zaakinhoudelijk bericht", // inhoudelijk bericht
                3 => "verzoek", // gehanteerd werkproces,
                4 => "zaakinhoudelijk verzoek", // aanvullende stukken
                _ => "zaakinhoudelijk verzoek"
            };
        }
        /// <summary>
        /// Reopens a case: keistatusid becomes 1 and the end date is cleared. Open messages reached
        /// through each action's last log entry for this dossier (klaarop null) get berichtwijzeid
        /// 6. EindeZaakRegistratie does the reverse with 0 and 3.
        /// </summary>
        private void RestartRegistratie(Dictionary<string, object> currentWusTask)
        {
            sqlBase.ExecuteQuery(string.Format("update rlzaak set keistatusid = 1 where zaakid = {0}", currentWusTask.GetAs<int>("zaakid")));
            sqlBase.ExecuteQuery("update wuszaak set datumeinde = null where identificatie = " + currentWusTask.GetAs<string>("zaakidentificatie").Quote());

            var opentaken = sqlBase.RetrieveData(string.Format(@"select b.berichtid from tkactie a 
inner join tkactielog l on  a.lastlogid = l.actielogid 
inner join tkbericht b on l.berichtid = b.berichtid and klaarop is null
where dossierid = {0}", currentWusTask.GetAs<int>("dossierid")));
            // Skipping an empty result avoids building "in ()", which is not valid SQL.
            if (opentaken.Any())
            {
                // For example, open messages 5 and 9 give "in (5,9)".
                var berichtIds = string.Join(",", opentaken.Select(x => x.GetAs<int>("berichtid")));
                sqlBase.ExecuteQuery("update tkbericht set berichtwijzeid = 6 where berichtid in (" + berichtIds + ")");
            }
        }
        /// <summary>
        /// Closes a case: keistatusid becomes 0, the end date is set from beslissingsdatum, and the
        /// task's statusid is copied. Open messages of the dossier get berichtwijzeid 3.
        /// </summary>
        private void EindeZaakRegistratie(Dictionary<string, object> currentWusTask)
        {
            sqlBase.ExecuteQuery(string.Format("update rlzaak set keistatusid = 0 where zaakid = {0}", currentWusTask.GetAs<int>("zaakid")));
            sqlBase.ExecuteQuery(string.Format("update wuszaak set datumeinde = {0}, statusid = {1} where identificatie = {2}" , currentWusTask.GetAs<DateTime>("beslissingsdatum").Quote(null, 1), currentWusTask.GetAs<int>("statusid"), currentWusTask.GetAs<string>("zaakidentificatie").Quote()));

            var opentaken = sqlBase.RetrieveData(string.Format(@"select b.berichtid from tkactie a 
inner join tkactielog l on  a.lastlogid = l.actielogid 
inner join tkbericht b on l.berichtid = b.berichtid and klaarop is null
where dossierid = {0}", currentWusTask.GetAs<int>("dossierid")));
            if (opentaken.Any())
            {
                var berichtIds = string.Join(",", opentaken.Select(x => x.GetAs<int>("berichtid")));
                sqlBase.ExecuteQuery("update tkbericht set berichtwijzeid = 3 where berichtid in (" + berichtIds + ")");
            }
        }


        /// <summary>
        /// Returns the first matching message row, or an empty dictionary, so callers never receive
        /// null. Because of the inner join, a message whose certificate has no ilcertificaat row
        /// also yields an empty result.
        /// </summary>
        public Dictionary<string,object> GetMessageConcept(int inBerichtId)
        {
           var data =   sqlBase.RetrieveData("select DISTINCT inbericht.berichtid,  inbericht.bericht, inbericht.groep, inbericht.kenmerk, inbericht.inuit, inbericht.wussjabloonids " +
               "FROM inbericht INNER JOIN ilcertificaat ON inbericht.certificaat = ilcertificaat.certificaat  WHERE inbericht.berichtid = " + inBerichtId.ToString(),"", true)
                .FirstOrDefault() ?? new Dictionary<string, object>();
            return data;
        }


        /// <summary>
        /// Dispatches on the child field's "field" value, which comes from the combo lookup in
        /// GetChildItems. For "getal", tiepeid 21 adds an attachment row and tiepeid 10 adds nested
        /// list rows. Any other "getal" gets a random number. An unlisted field type returns null,
        /// which FillField writes as null.
        /// </summary>
        private object CreateTempValue(int berichtId,Dictionary<string, object> item,SqlBulkBuilder wusFormulierData)
        {
            object result = null;
            switch (item.GetAs<string>("field"))
            {
                case "tekst": result = RandomText(item.GetAs<string>("aansturing")); break;
                case "getal":
                    if (item.GetAs<int>("tiepeid") == 21) result = AddAttachments(berichtId, item.GetAs<string>("gegevenid"), item.GetAs<int>("verplicht"), wusFormulierData);
                    else if (item.GetAs<int>("tiepeid") == 10) result = fillList(berichtId, item.GetAs<string>("gegevenid"), item.GetAs<int>("verplicht"), wusFormulierData);
                    else result =  RandomNumber(item.GetAs<string>("aansturing"));break;
                case "bedrag": result = RandomAmount(item.GetAs<string>("aansturing")); break;
                case "datum": result = RandomDate(item.GetAs<string>("identificatie")); break;
                case "memo": result =  RandomText(item.GetAs<string>("aansturing")); break;
            }
            return result;
        }

        private object RandomDate(string condition)
        {
            // rnd.Next excludes its upper bound, so the date is 1 to 364 days ahead of now.
            return DateTime.Now.AddDays(rnd.Next(1, 365));
        }

        private object RandomAmount(string condition)
        {
            // The value lies in [0, 200). A decimal comma from the current culture is turned into
            // a dot so the number can go unquoted into SQL.
            return (rnd.NextDouble() * 200).ToString().Replace(',','.');
        }

        private object RandomNumber(string condition)
        {
            // A condition with semicolons is read as a key list, and the largest integer key
            // becomes the exclusive bound. For example, keys 1, 2 and 3 give a result of 0, 1 or
            // 2. A non-numeric key makes int.Parse throw.
            if ( condition?.Contains(";") ?? false)
            {
                var source = condition.SplitSemicolonToDictionary();
                var maxKey = source.Max(x => int.Parse(x.Key));
                return rnd.Next(0, maxKey);
            }
            // Without a key list the result is 1 to 364.
            return rnd.Next(1, 365);
        }

        private object RandomText(string condition)
        {
            // A numeric condition is a maximum length. "30" gives 10 to 29 characters, while "5"
            // gives Next(5,5), which is 5.
            if (int.TryParse(condition, out var maxLength))
            { 
                return Tools.RandomString(rnd.Next(Math.Min(10, maxLength), maxLength));
            }
            // Without a numeric condition the length is 10 to 99 characters.
            return Tools.RandomString(rnd.Next(10, 100));

        }


        /// <summary>
        /// Appends the value column and closing parenthesis to a row prefix such as "( berichtId,
        /// tiepeid, 'identificatie', n, ". Text and memo get the N prefix for a Unicode literal.
        /// Numbers and amounts go in unquoted, dates are quoted, and any other type becomes null.
        /// </summary>
        private static string FillField(object fieldValue, string FieldType)
        {
            string result = string.Empty;
            switch (FieldType)
            {
                case "tekst": result += "N" + fieldValue.Quote() + " )"; break;
                case "getal": result += string.Format("{0})", fieldValue); break;
                case "bedrag": result += $"{fieldValue} )"; break;
                case "datum":result+= fieldValue.Quote() + " )"; break;
                case "memo": result += "N" + fieldValue.Quote() + " )"; break;
                default:result += " null )"; break;
            }
            return result;
        }

        /// <summary>
        /// Produces two list entries, numbered 1 and 2, each holding one row per child field. It
        /// returns 2, the entry count, as the parent field's value.
        /// </summary>
        private int fillList(int berichtId, string parentGegevenId, int verplicht, SqlBulkBuilder wusFormulierData)
        {

            var childItems = GetChildItems(parentGegevenId);
            for (int listItemcounter = 1; listItemcounter<3; listItemcounter++) {
                foreach (var childItem in childItems)
                {
                    string insertSql = $"( {berichtId}, {childItem.GetAs<int>("tiepeid")}, {childItem.GetAs<string>("identificatie").Quote()}, {listItemcounter}, ";
                    // CreateTempValue may call back into fillList or AddAttachments, so nested
                    // lists add their own rows before this row is recorded.
                    insertSql +=  FillField(CreateTempValue(berichtId, childItem, wusFormulierData), childItem.GetAs<string>("field"));

                wusFormulierData.AddRecord(insertSql);
                }
            }
            return 2;
        }

        /// <summary>
        /// An optional attachment field returns 0 and adds no row. Otherwise one row is added for
        /// the first child, with random text of 10 to 29 characters as the name, and 1 is returned.
        /// </summary>
        private int AddAttachments(int berichtId, string parentGegevenId, int verplicht, SqlBulkBuilder wusFormulierData)
        {
            if (verplicht == 0) return 0;
            int listItemcounter = 1;
            var childItem = GetChildItems(parentGegevenId).FirstOrDefault();
            
            string insertSql = $"( {berichtId}, {childItem.GetAs<int>("tiepeid")}, {childItem.GetAs<string>("identificatie").Quote()}, {listItemcounter}, ";
            insertSql += RandomText("30").Quote() + ", null, null, null, null, 0 )";
            wusFormulierData.AddRecord(insertSql);
            return 1;

        }
        /// <summary>
        /// Reads the child fields of a parent. The left join on the 'wustiepen' combo supplies
        /// tiepeid and field, and these stay null when the type has no combo entry.
        /// </summary>
        private List<Dictionary<string, object>> GetChildItems(string parentGegevenId)
{
    return sqlBase.RetrieveData("select g.gegevenid, g.identificatie,g.aansturing, g.tiepe, g.verplicht, co.cid as tiepeid, co.specificatie as field " +
                        "from  wusgegeven g " +
                        "left join a4combo co on co.comboid = 'wustiepen' and co.inhoud = g.tiepe " +
                        " where g.parentgegevenid =  " + parentGegevenId.Quote());
}

        /// <summary>
        /// Works only for tasks with a positive actieid. When the first two characters of DBVersion
        /// read as a number below 25, it writes a log row, updates the action and raises a
        /// notification. In every case it then links the task and the message to the action.
        /// </summary>
        private void VerwerkWusExtra(Dictionary<string, object> currentWusTask)
        {
          
            Console.WriteLine("verwerk aanvul verzoek");
            int actieId = currentWusTask.GetAs<int>("actieid");
            if (actieId > 0)
            {
                    // The key is taken first so the update below can point lastlogid at the new
                    // log row.
                    int actieLogId = sqlBase.GetPrimaryKey("tkactielog");
                if (sqlBase.DBVersion.Substring(0,2).ToInt() < 25)
                {
                        sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values (" +
                            actieLogId + "," + actieId.ToString() + "," + currentWusTask.GetAs<int>("wusstatus") + ", " + currentWusTask.GetAs<string>("vraag,toelichting").Quote() + ", " +
                            Instance.UserId.ToString() + ", " + currentWusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1) + " ," + currentWusTask.GetAs<int>("wusbrief") + ")"
                            );
                    // The target end is datumgereed and the late date is the day after it. It is
                    // also stored as dd-MM-yyyy for display and as yyyyMMdd plus "0000" for
                    // sorting. The task's signaalids text is appended to the existing value.
                    sqlBase.ExecuteQuery("update tkactie set actiestatus = " + currentWusTask.GetAs<int>("wusstatus").ToString() + ", streefeind = " + currentWusTask.GetAs<DateTime>("datumgereed").Quote(null, 1) + ",telaatdatum = " + currentWusTask.GetAs<DateTime>("datumgereed").AddDays(1).Quote() +
                        ", streefeindformat = " + currentWusTask.GetAs<DateTime>("datumgereed").ToString("dd-MM-yyyy").Quote() + ", streefeindsort = " + currentWusTask.GetAs<DateTime>("datumgereed").ToString("yyyyMMdd0000").Quote() +
                        ", lastlogid = " + actieLogId.ToString() + ", status__kl1  = " + currentWusTask.GetAs<string>("wusstatus.quote") + ", signaalids = signaalids + " + (currentWusTask.GetAs<string>("signaalids") ?? string.Empty).Quote() + "  where actieid = " + actieId.ToString()
                        );
		    ReportNewInfo(301, currentWusTask.GetAs<int>("bhrdr_gebruikerid"), "", actieId, currentWusTask.GetAs<string>("onderwerp"), "", true, false, "", "");

                }

                // The key check comes before the read, so a task without taakid skips the update.
                if (currentWusTask.ContainsKey("taakid") && currentWusTask.GetAs<int>("taakid") > 0)
                {
                    sqlBase.ExecuteQuery("update wustaak set actieid=" + actieId.ToString() + " where taakid=" + currentWusTask.GetAs<int>("taakid").ToString());
                }
                if (currentWusTask.GetAs<int>("wusberichtid") > 0)
                {
                    sqlBase.ExecuteQuery(String.Format("update wusbericht set actieid = {0} where berichtid = {1}", actieId, currentWusTask.GetAs<int>("wusberichtid")));
                }
            } 
        }

        /// <summary>
        /// Logs a decision onto an action. The report status is mapped through GetTaskStatus. The
        /// log text is "actie", plus "&lt;br&gt;" and the explanation when that is not blank. The
        /// action then gets the new status and points its lastlogid at this log row.
        /// </summary>
        private void ProcessReportDecision(Dictionary<string, object> currentWusTask)
        {
            int actieId = currentWusTask.GetAs<int>("actieid");
            var actielogId = sqlBase.GetPrimaryKey("tkactielog");
            var wusstatus = GetTaskStatus(currentWusTask.GetAs<int>("statusid"));
            var tekst = currentWusTask.GetAs<string>("actie");
            string toelichting;
            if (currentWusTask.TryGetAs<string>("toelichting", out toelichting) && !toelichting.IsBlank())
            {
                tekst = tekst + "<br>" + toelichting;
            }
            sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values (" +
                            actielogId + "," + actieId.ToString() + "," + wusstatus + "," + tekst.Quote() + ", " +
                            Instance.UserId.ToString() + ", " + currentWusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1) + ", " + currentWusTask.GetAs<int>("wusbrief") + ")"
                            );
            // The status label is read from the task key "reportstatus." followed by the statusid,
            // for example "reportstatus.3", with "onbekend" when it is missing.
            sqlBase.ExecuteQuery(string.Format("update tkactie set actiestatus = {0}, lastlogid = {1}, status__kl1 = {2} where actieId = {3} ",
            wusstatus, actielogId, currentWusTask.GetAs<string>("reportstatus." + currentWusTask.GetAs<int>("statusid").ToString(), "onbekend").Quote() , actieId));

        }


        /// <summary>
        /// Maps a report status to an action status. 2 and 15 give 204, 3 gives 205, and 4 and 19
        /// give 206. Every other value, including 8, 23 and 24, gives 214.
        /// </summary>
        int GetTaskStatus(int wusReportStatus)
        {
            switch (wusReportStatus)
            {
                case  2: // indiening gevraagd
                case  15: // ontvangen
                    return 204; // reactie
                case 3: // gereed
                    return 205; // afgehandeld
                case 4: // akkord
                case 19: // ingediend
                    return 206; // behandelen
                case 8: // nabelegging
                case 23: // onvoledig
                case 24: // verificatie
                    return 214;
            }
            return 214; // voorlopig antwoord
        }
    }
}
