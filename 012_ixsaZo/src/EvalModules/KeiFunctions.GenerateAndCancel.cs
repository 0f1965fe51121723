/*
 * Works with the message tables, action tables and WUS tables through the shared sqlBase
 * connection, and with the KEI service. It clears the send info of stuck outgoing messages and
 * rebuilds action data from stored message input. It creates a WUS case by sending a request,
 * polling for notifications and finding the new case and forms by comparing identifier lists taken
 * before and after. It also builds HTML failure texts and cancels a submitted form. The case
 * generator only works because it reads the existing identifiers before it sends anything; moving
 * those reads later would make the before-and-after comparison find nothing new.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using _calviTra;
using _calviTra.Services;
using _ixsaZo;
using _ixsaZo.EvalModules;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Kei;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Finds outgoing messages in delivery mode 6 that are due, have no message id, are not
        /// finished, still carry send info and need no pending signature, and that have a role-1
        /// link whose status is neither 12 nor 15. It then clears their stuurinfo column.
        /// </summary>
        private void FixMessages()
        {
            var result = this.sqlBase.RetrieveData("select distinct b.*, case when inberichtid=-109 then -b.berichtid else a.actieid end as actieid from tkbericht b inner join tkberichtrol r on b.berichtid = r.berichtid and r.rolid = 1 and r.statusid <> 12 and r.statusId <> 15 " +
                                            " left  join tkactielog a on (a.berichtid = b.berichtid or a.navberichtid = b.berichtid ) where berichtwijzeid=6 AND datumtijd <= getdate() and b.berichtwijzeid=6 and isnull(messageid, '') = '' AND klaarop is null and isnull(stuurinfo, '') <> '' and not (tekencertificaat > '' and isnull(ondertekenddoor,0)= 0)");
            // A message joined to several action-log rows can come back more than once; running
            // the update again gives the same result.
            foreach (var row in result)
            {
                this.sqlBase.ExecuteQuery($"update tkbericht set stuurinfo = null where berichtid = {row.GetAs<int>("berichtid", 0)}");
            }
        }

        /// <summary>
        /// Rebuilds action data from the input text stored with a message, writes it to tkactiedata
        /// as type-8 rows and returns the stored rows with sleutel renamed to identificatie. The
        /// owner id is actieId when positive, otherwise the negated message id, so messageId 42
        /// with actieId 0 stores and reads rows under -42.
        /// </summary>
        private IEnumerable<DataRow> RestoreActieData(int messageId, int actieId)
        {
            var invoer = sqlBase.RetrieveScalar<string>($"select invoer from tkberichtcontent where berichtid = {messageId}");
            var values = invoer.ToValueDictionary();
            var onder = new Dictionary<string, object>();
            onder.Add("zaakidentificatie", values.GetAs<string>("zaakidentificatie"));
            onder.Add("sjabloonidentificatie", values.GetAs<string>("sjabloonidentificatie"));
            onder.Add("sjabloonversie", values.GetAs<int>("sjabloonversie"));
            onder.Add("versiemodel", values.GetAs<int>("versiemodel"));
            onder.Add("wusgroepid", values.GetAs<int>("wusgroepid"));
            onder.Add("zaakid", values.GetAs<int>("zaakid"));
            onder.Add("sjabloonid", values.GetAs<int>("sjabloonid,wussjabloonid"));
            onder.Add("formulieridentificatie", values.GetAs<string>("formulieridentificatie", ""));
            onder.Add("formulierversie", values.GetAs<int>("formulierversie"));
            onder.Add("pkio", values.GetAs<int>("pkio"));

            // When the input gave a template id but no template identification, the
            // identification, version and group are filled from the wussjabloon row, if one
            // exists.
            if (onder.GetAs<string>("sjabloonidentificatie").IsBlank() && onder.GetAs<int>("sjabloonid") > 0)
            {
                var sjabloon = this.sqlBase.RetrieveData($"select * from wussjabloon where sjabloonid = {onder.GetAs<int>("sjabloonid")}").FirstOrDefault();
                if (sjabloon != null)
                {
                    onder.Set("sjabloonidentificatie", sjabloon.GetAs<string>("sjabloonidentificatie"), false);
                    onder.Set("sjabloonversie", sjabloon.GetAs<int>("versiemodel"), false);
                    onder.Set("wusgroepid", sjabloon.GetAs<int>("wusgroepid"), false);
                }
            }

            // Also copies any input key longer than 25 characters that contains none of the
            // characters . _ - <. None of the fixed keys above is that long, so these Add calls
            // cannot clash with them.
            foreach (var kvp in values.Where(x => !x.Key.Contains('.') && !x.Key.Contains('_') && !x.Key.Contains('-') && !x.Key.Contains('<') && x.Key.Length > 25))
            {
                onder.Add(kvp.Key, kvp.Value);
            }

            foreach (var record in onder)
            {
                this.sqlBase.ExecuteQuery($"insert into tkactiedata (sleutel, actieid, waarde, tiepe) values ( {record.Key.Quote()}, {(actieId > 0 ? actieId : messageId * -1)}, {record.Value.Quote()},8)");
            }

            // Reads back every row under the owner id, which includes rows already there from
            // earlier calls, not only the ones just inserted.
            if (actieId > 0)
            {
                return this.sqlBase.RetrieveDataTable($"select sleutel as identificatie, waarde from tkactiedata where actieid = {actieId}").Rows.Cast<DataRow>();
            }
            else
            {
                return this.sqlBase.RetrieveDataTable($"select sleutel as identificatie, waarde from tkactiedata where actieid = {messageId * -1}").Rows.Cast<DataRow>();
            }
        }

        /// <summary>
        /// Creates a new WUS case for the given case by sending a request and waiting for
        /// notifications. It returns the new case identification, or the error text from the send
        /// step when that starts with "fout". It also stores the party identification as a
        /// category-54 number and records translation rows that map old identifications to new
        /// ones.
        /// </summary>
        private string GenerateWusCase(int? caseId, string caseIdentification, string formIdentification, string templateIdentification, int progressId, string serverName)
        {
            // These identifier lists are taken before the request is sent; the comparison after
            // polling relies on them to tell new cases and forms from old ones.
            var cases = this.sqlBase.RetrieveData("select identificatie from wuszaak")?.Select(x => x.GetAs<string>("identificatie")).ToList() ?? new List<string>();
            var forms = this.sqlBase.RetrieveData("select identificatie from wusformulier").Select(x => x.GetAs<string>("identificatie")).ToList();
            var caseRow = this.sqlBase.RetrieveDataRow("select  distinct  d.onderwerpid, z.dossierid, relatieid, grondid, z.beoordelen, z. handelen, isnull( gb.inhoud, 0), o.onderwerp from rlzaak z join dossier d on z.dossierid = d.dossierid left join inonderwerp o on d.onderwerpid = o.onderwerpid" +
                                                       $" left join a4combo gb on gb.cid=grondid  and gb.comboid='grondbeschikking' where z.zaakid = {caseId}", out _);
            var subjectId = caseRow.GetAs<int>("onderwerpId");

            // The subject is "AutoRSM: Nieuwe " plus the case label, with a suffix only for
            // subjects 600 and 604. The default arm therefore always gives " RenV" here; for
            // example, 604 with an unlisted template ends in " RenV", and 603 gets no suffix.
            var onderwerp = $"AutoRSM: Nieuwe {this.RsmCase(subjectId)}" + (subjectId == 600 || subjectId == 604 ?
                                                                                templateIdentification switch
                                                                                {
                                                                                    "TZ:a04f0cbc78f44281bda61e37fe3727c8" => " RenV",
                                                                                    "TZ:87b31c39c75d49b4bfa7d26f6aea153c" => " BB",
                                                                                    "TZ:a931c3bf0c094dc88e1236e08910877a" => " RenV",
                                                                                    _ => subjectId is 604 or 800 or 600 ? " RenV" : string.Empty
                                                                                } : string.Empty);
            if (caseRow.GetAs<bool>("beoordelen"))
            {
                onderwerp += " - Betrokkene in staat RenV op te nemen";
            }

            // Builds the request for template 268 from its mandatory fields; see CreateRequest.
            var request = this.CreateRequest("NL:TZ:0000112474:B001", onderwerp, 268);

            // The reply is used as the identification of the submitted form, which is removed from
            // the new-form map later, or as an error text when it starts with "fout".
            var responseFormId = this.SendRequestToKei(999, 1, true, "NL:TZ:0000112474:B001", "TZ:f3fa096d1170413aa690d4a329a9edd3", 4, "", "0", request, progressId);
            if (responseFormId.StartsWith("fout", StringComparison.OrdinalIgnoreCase))
            {
                // Stops in the debugger only when one is attached; otherwise the error is returned
                // directly.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                return responseFormId;
            }

            var now = DateTime.Now;
            // Counts "geen notificaties" replies. The counter is never reset, so polling ends at
            // the third such reply, whether or not the replies came one after another, or after
            // ten minutes. Because each pass sleeps 60 seconds, there are at most about ten polls.
            var c = 0;
            while (DateTime.Now < now.AddMinutes(10))
            {
                var meldOut = this.GetAndProcessKeiNotifications(progressId, serverName, "bedrijfid=1&Testomgeving=true");
                if (meldOut.Contains("geen notificaties", StringComparison.OrdinalIgnoreCase))
                {
                    c++;
                    if (c > 2)
                    {
                        break;
                    }
                }

                // Waits 60 seconds between polls.
                Thread.Sleep(TimeSpan.FromSeconds(60));
            }

            // Any case identification that was not in the earlier list counts as new.
            var newIds = this.sqlBase.RetrieveData("select identificatie from wuszaak").Select(x => x.GetAs<string>("identificatie")).Where(x => cases?.Contains(x) == false).ToList();

            // Maps each new form identification to its template identification. The request's own
            // form is then removed, so only forms that arrived through notifications remain.
            var formMap = this.sqlBase.RetrieveData("select identificatie, sjabloonidentificatie from wusformulier").ToDictionary(x => x.GetAs<string>("identificatie"), x => x.GetAs<string>("sjabloonidentificatie")).Where(x => !forms.Contains(x.Key)).ToDictionary(x => x.Key, y => y.Value);
            formMap.Remove(responseFormId);

            // If no new case or more than one was found, the case is taken instead from the one
            // linked to the first remaining new form.
            if (newIds.Count != 1)
            {
                newIds.Clear();
                newIds.Add(this.sqlBase.RetrieveScalar<string>("select bb.identificatie from wusformulier f join wusbehoortbij bb on f.formulierid = bb.formulierid where f.identificatie  = " + formMap.Keys.FirstOrDefault().Quote()));
            }

            var betrokkeneIdentificatie = this.sqlBase.RetrieveScalar<string>("Select  betrokkeneidentificatie from wuszaak where identificatie = " + newIds.First().Quote() + " ");
            // Removes the relation's earlier category-54 number before inserting the new one, so
            // the relation keeps a single such row.
            this.sqlBase.ExecuteQuery($"delete from rlnummer where relatieid = {caseRow.GetAs<int>("relatieid")} and categorieid = 54");
            var nummerId = this.sqlBase.GetPrimaryKey("rlnummer");
            this.sqlBase.ExecuteQuery("insert into rlnummer (nummerid,relatieid,werkzaamid,rolid,categorieid,kenmerk,nummer,bijrelatieid,geldigvan,geldigtot) values  " +
                                 $"( {nummerId}, {caseRow.GetAs<int>("relatieid")},0,0,54, 'Register rechtspraak', {(betrokkeneIdentificatie).Quote()}, 0, '1753-01-01', '3000-01-01')");

            // Translation rows are written only when a form identification was passed in.
            if (!formIdentification.IsBlank())
            {
                var databaseName = this.sqlBase.RetrieveScalar<string>("select db_name()");
                var oldForms = this.sqlBase.RetrieveData("select f.identificatie, sjabloonidentificatie from wusformulier f join wusbehoortbij bf" +
                                                     $" on f.formulierid = bf.formulierid where bf.identificatie = {caseIdentification.Quote()}" +
                                                     " order by sjabloonidentificatie, sjabloonversie desc,  volgnummer desc");
                // Each hunidentificatie is deleted before it is inserted, so it keeps one
                // translation row; the old case maps to the last new case id.
                this.sqlBase.ExecuteQuery($"delete from {Instance.InternDb}a7wustranslate where hunidentificatie = " + caseIdentification.Quote());
                this.sqlBase.ExecuteQuery($"insert into {Instance.InternDb}a7wustranslate( databasenaam, hunidentificatie, wordtidentificatie, kenmerk) " +
                                     $"values ({databaseName.Quote()}, {caseIdentification.Quote()}, {newIds.Last().Quote()}, {caseId.Quote()})");

                // When the old case has no linked forms, the passed form and template stand in as
                // the only old form.
                if (oldForms.Count == 0)
                {
                    oldForms.Add(new Dictionary<string, object> { { "sjabloonidentificatie", templateIdentification }, { "identificatie", formIdentification } });
                }

                foreach (var form in formMap)
                {
                    // Pairs each new form with an old form of the same template, compared without
                    // case. Because of the sort order, the first match is the highest version and
                    // sequence number.
                    var oldForm = oldForms.FirstOrDefault(x => x.GetAs<string>("sjabloonidentificatie").Equals(form.Value, StringComparison.OrdinalIgnoreCase));
                    var oldFormId = oldForm?.GetAs<string>("identificatie") ?? "";
                    if (!oldFormId.IsBlank())
                    {
                        this.sqlBase.ExecuteQuery($"delete from {Instance.InternDb}a7wustranslate where hunidentificatie = " + oldFormId.Quote());
                        this.sqlBase.ExecuteQuery($"insert into {Instance.InternDb}a7wustranslate( databasenaam, hunidentificatie, wordtidentificatie, kenmerk) values ({databaseName.Quote()}, {oldFormId.Quote()}, {form.Key.Quote()}, {caseId.Quote()})");
                    }
                    else
                    {
                        this.sqlBase.ExecuteQuery($"delete from {Instance.InternDb}a7wustranslate where hunidentificatie = " + form.Key.Quote());
                        this.sqlBase.ExecuteQuery($"insert into {Instance.InternDb}a7wustranslate( databasenaam, hunidentificatie, wordtidentificatie, kenmerk) values ({databaseName.Quote()}, {form.Key.Quote()}, {form.Key.Quote()}, {caseId.Quote()})");
                    }
                }
            }

            return newIds.FirstOrDefault();
        }

        /// <summary>
        /// Builds the request values: the case identification and template id, plus each writable,
        /// mandatory field directly under the template's root element (parentgegevenid 0). JaNee
        /// fields get false and Tekst or Memo fields get the subject; fields of any other type are
        /// left out.
        /// </summary>
        private Dictionary<string, object> CreateRequest(string CaseIdentification, string rsmSubject, int sjabloonId)
        {
            var values = new Dictionary<string, object>() { { "zaakidentificatie", CaseIdentification }, { "sjabloonid", sjabloonId } };
            var parent = this.sqlBase.RetrieveScalar<int>($"select gegevenid from wusgegeven where sjabloonid = {sjabloonId} and parentgegevenid = 0");
            var mandatoryFields = this.sqlBase.RetrieveData($"select * from wusgegeven where sjabloonid = {sjabloonId} and parentgegevenid = {parent} and alleenlezen = 0 and verplicht = 1");
            foreach (var row in mandatoryFields)
            {
                var name = row.GetAs<string>("identificatie");
                switch (row.GetAs<string>("tiepe"))
                {
                    case "JaNee": values.Add(name, false); break;
                    case "Tekst":
                    case "Memo": values.Add(name, rsmSubject); break;
                }
            }

            return values;
        }

        /// <summary>
        /// Unlisted subject ids give "Onbekend".
        /// </summary>
        private string RsmCase(int subjectId) =>
            subjectId switch
            {
                604 => "curatele zaak",
                800 => "mentorschapzaak",
                600 => "bewindszaak",
                603 => "bewindszaak - beperkt bewind",
                609 => "curatele zaak - provisioneel bewind",
                _ => "Onbekend"
            };

        /// <summary>
        /// Returns the translation map of hunidentificatie to wordtidentificatie, limited to rows
        /// written for the current database name.
        /// </summary>
        private Dictionary<string, object> GetTranslateDict()
        {
            var databaseName = this.sqlBase.RetrieveScalar<string>("select db_name()");
            var translateIds = this.sqlBase.RetrieveDataTable($"select * from {Instance.InternDb}a7wustranslate where databasenaam = " + databaseName.Quote(), out _);
            return translateIds.RowsToDictionary("hunidentificatie", "wordtidentificatie");
        }

        /// <summary>
        /// Turns an error reply into HTML, after first dropping the first five characters of args;
        /// shorter input makes Substring throw. When there is an errors count but no field_0, it
        /// lists the desc_i texts, so errors=2 gives two list items. When field_0 exists, it builds
        /// a table of field references and messages. Otherwise it shows the raw text.
        /// </summary>
        private string CreateFailureMessage(string args, int sjabloonid)
        {
            var document = args.Substring(5);
            var errs = document.ToValueDictionary();
            var lines = new StringBuilder();
            lines.Append("Het indienen is mislukt, om de volgende redenen: <br>");
            if (errs.TryGetAs<int>("errors", out _) && !errs.TryGetAs<string>("field_0", out _))
            {
                lines.Append("<ul>");
                for (var i = 0; i < errs.GetAs<int>("errors"); i++)
                {
                    lines.Append("<li>" + errs.GetAs<string>($"desc_{i}") + "</li>");
                }

                lines.Append("</ul>");
            }
            else if (errs.TryGetAs<int>("errors", out _))
            {
                lines.Append("<table> <tr><th>gegeven</th><th>melding</th></tr>");
                for (var i = 0; i < errs.GetAs<int>("errors"); i++)
                {
                    // When sub_i is present and not blank, the reference name of that sub-field
                    // follows the field name after a line break and arrow.
                    if (errs.TryGetAs<string>($"sub_{i}", out var sub) && !sub.IsBlank())
                    {
                        sub = sub.Split(' ').Last();
                        sub = this.sqlBase.RetrieveScalar<string>($"select referentie from wusgegeven where identificatie = {errs.GetAs<string>($"sub_{i}").Quote()} and sjabloonid = {sjabloonid}");
                        sub = "<br>-> " + sub;
                    }
                    // Shows the field's reference from wusgegeven for this template instead of its
                    // raw identification.
                    var description = this.sqlBase.RetrieveScalar<string>($"select referentie from wusgegeven where identificatie = {errs.GetAs<string>($"field_{i}").Quote()} and sjabloonid = {sjabloonid}");
                    lines.Append("<tr><td>" + description + sub + "</td><td>" + errs.GetAs<string>($"desc_{i}") + "</td></tr>");
                }
                lines.Append("</table>");
            }
            else
            {
                lines.Append(args.Substring(5));
            }

            return lines.ToString();
        }

        /// <summary>
        /// Cancels a submitted form at the KEI service. With a positive actieid in settings, the
        /// form and its sequence number come from the wusformulier row linked to that action, and
        /// the status text is the action's name. Otherwise formulierIdentificatie and
        /// formulierversie come from settings, and the status text is "..". The defaults are pkioid
        /// 1 and success status 9.
        /// </summary>
        [EvalMethod("CancelKeiRequest")]
        public string CancelKeiRequest(int progressId, string environment, string settings)
        {
            var onder = settings.ToValueDictionary();
            var actieId = onder.GetAs<int>("actieid", -1);
            var pkioid = onder.GetAs<int>("pkioid", 1);
            var successStatus = onder.GetAs<int>("status", 9);
            var testOmgeving = Instance.DbIs2Show == 1;
            var formId = string.Empty;
            var sequenceNumber = string.Empty;
            var status = string.Empty;
            KeiSettings keiSettings;
            if (actieId > 0)
            {
                var form = this.sqlBase.RetrieveData($"Select * from wusformulier where actieid = {actieId}").FirstOrDefault();
                if (form != null)
                {
                    formId = form.GetAs<string>("identificatie");
                    sequenceNumber = form.GetAs<string>("volgnummer");
                    status = this.sqlBase.RetrieveScalar<string>($"select actie from tkactie where actieid = {actieId}");
                }
            }
            else
            {
                formId = onder.GetAs<string>("formulierIdentificatie");
                sequenceNumber = onder.GetAs<string>("formulierversie");
                status = "..";
            }

            // The connection is made before the identifiers are checked. Only its ServiceId is
            // used, in the cancel call.
            keiSettings = this.ConnectService(pkioid, testOmgeving, "acceptatie");

            // This also covers a positive actieid with no linked form; the status text is then
            // empty in the returned message.
            if (string.IsNullOrEmpty(formId) || string.IsNullOrEmpty(sequenceNumber))
            {
                return "fout: " + status + " is nog niet ingediend of nog niet verwerkt";
            }

            try
            {
                FormService.GetService(keiSettings.ServiceId, tracePath).CancelForm(formId, sequenceNumber);
                var message = status + " successvol ingetrokken";

                // On success, an action log row is written with the success status, and the action
                // is marked withdrawn and pointed at that log row.
                if (actieId > 0)
                {
                    var logId = this.sqlBase.GetPrimaryKey("tkactielog");
                    this.sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, toelichting, logmeldingid, door, op) values " +
                                         $"({logId}, {actieId}, {message.Quote()},{successStatus},0,getdate())");
                    this.sqlBase.ExecuteQuery($"update tkactie set actiestatus={successStatus}, status__kl1='Ingetrokken/vervallen', lastlogid={logId} where actieid = {actieId}");
                }

                return message;
            }
            catch (KeiException keiException)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                // Only the first KEI message is reported. The log row keeps the action's current
                // status, and only lastlogid is updated. Other exception types are not caught
                // here.
                var message = "fout: " + status + " " + keiException.Meldingen[0].Code + " " + keiException.Meldingen[0].Omschrijving;
                if (actieId > 0)
                {
                    var currentStatus = this.sqlBase.RetrieveScalar<int>($"select actiestatus from tkactie where actieid = {actieId}");
                    var actieLogId = this.sqlBase.GetPrimaryKey("tkactielog");
                    this.sqlBase.ExecuteQuery($"insert into tkactielog(actielogid, actieid, toelichting, logmeldingid, door, op) values ({actieLogId}, {actieId}, " +
                                         $"{message.Quote()},{currentStatus},0,getdate())");
                    this.sqlBase.ExecuteQuery($"update tkactie set lastlogid={actieLogId} where actieid = {actieId}");
                }

                return message;
            }
        }
    }
}
