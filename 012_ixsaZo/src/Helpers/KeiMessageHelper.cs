/*
 * Builds and stores one outgoing Wus letter addressed to a kanton. WusOutgoingMessage first
 * inserts a tkbericht row through InitiateMessage and derives its kenmerk. It then fills a letter
 * template, sets the addressing and renders a PDF into the monthly archive folder. Finally it
 * writes the content, role, dossier-link and attachment rows. Every step shares one mutable
 * dictionary, currentWusTask, which each helper both reads and extends, so the call order matters:
 * InitiateMessage merges the dossier data that DetermineKenmerk reads, and createMessageConcept
 * sets the onderwerp and inbericht values that wusadressering then rewrites. Placeholders of the
 * form [&name] are filled either by direct Replace calls or by ReplaceVariables against the shared
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraEditors;
using _elmeVik;
using _selraLio.General;
using _selraLio.Interfaces;
using _dalsaVio;
using _selraLio;
using _ixsaZo.EvalModules;
using System.Windows.Forms;

namespace _ixsaZo.Helpers
{
    /// <summary>
    /// Session-bound helper for outgoing Wus letters. One instance holds the SQL access, the
    /// session and three document helpers, all created once in the constructor.
    /// </summary>
    public class KeiMessageHelper
    {
        private readonly ISqlBase sqlBase;
        /// <summary>
        /// Supplies the user name, the work date, the archive root under SystemDictionary
        /// "archief", the user dictionary holding "whoami", and ReplaceVerbs for expanding text.
        /// </summary>
        private readonly VelraVexSession Instance;
        private readonly KeiDocument keiDocument;
        private readonly DocumentManagement documentManagement;
        private readonly DocumentGenerator documentGenerator;

        public KeiMessageHelper(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            this.Instance = instance;
            // DocumentManagement gets only the SQL access and the session; here it is used just
            // for GetCode, which builds the kenmerk strings.
            this.documentManagement = new DocumentManagement(sqlBase, null, null, null, null, instance, null);
            this.documentGenerator = new DocumentGenerator(sqlBase, instance);
            this.keiDocument = new KeiDocument( sqlBase, instance);
        }


        /// <summary>
        /// Creates, renders and stores one outgoing letter and returns its new berichtid. fromKei
        /// chooses whether screen and report data come from the DocumentGenerator or from this
        /// class's own collectors. send only changes the status written on the beheerder role row:
        /// 15 when true, 2 when false.
        /// </summary>
        public int WusOutgoingMessage(Dictionary<string, object> currentWusTask, bool fromKei, bool send = true)
        {
            // InitiateMessage writes inuit into the tkbericht insert, so it must be set before
            // that call.
            currentWusTask.Set("inuit", 2);
            // Besides inserting the row, this merges house style, dossier, script, zaak and kanton
            // values into currentWusTask, and every later step reads them. A return of 0 means the
            // insert gave no id.
            int messageId = this.InitiateMessage(currentWusTask);
            string content = string.Empty;
            // Both keys carry the new id, so templates and the later dossier-link insert
            // ([&berichtid]) can refer to it.
            currentWusTask.Set("wusbrief", messageId);
            currentWusTask.Set("berichtid", messageId);
            // Runs after InitiateMessage because it needs the new id and the dossier.kenmerk
            // merged there. It also sets bericht.kenmerk, which createMessageConcept substitutes
            // into the template.
            string kenmerk = this.DetermineKenmerk(currentWusTask, currentWusTask.GetAs<int>("bhrdr_gebruikerid"), currentWusTask.GetAs<int>("bedrijfid"), messageId);

            // Returns the layout HTML with the letter fields filled in. It also sets
            // bericht.onderwerp, onderwerp and inbericht, which wusadressering reads next.
            content = this.createMessageConcept(currentWusTask.GetAs<int>("inberichtid"), currentWusTask);

            // Adds addressee, sender, signer and subject keys. It may overwrite bericht.onderwerp,
            // so the file name and the tkbericht update below use its version.
            this.wusadressering(currentWusTask);

            // Form definitions for the template identification and version; only entries whose
            // TypeId is Aanvraaggegevens feed the screen data below.
            var formData = this.documentGenerator.CollectWusReport(currentWusTask.GetAs<string>("sjabloonidentificatie"), currentWusTask.GetAs<int>("sjabloonversie"), false, false);
            Dictionary<string, object>? screenFormData = null;
            List<Dictionary<string, object>>? formdata = null;
            if (fromKei)
            {
                screenFormData = this.documentGenerator.CollectReportScreenData(currentWusTask.GetAs<int>("formulierid"), currentWusTask.GetAs<int>("sjabloonid"), formData.Where(x => x.TypeId == FormTypes.Aanvraaggegevens).Select(x => x.Identification), false);
                formdata = this.documentGenerator.CollectReportData(currentWusTask.GetAs<int>("formulierid"), currentWusTask.GetAs<int>("sjabloonid"), false);
            }
            else
            {
                screenFormData = this.CollectScreenFormData(messageId);
                formdata = this.collectReportFormData(currentWusTask.GetAs<int>("formulierid"), currentWusTask.GetAs<int>("sjabloonid"), false);
            }
            // Builds the HTML table that replaces [&wusverzoek] in the letter body.
            var letterContent = this.CreateWusContent(currentWusTask.GetAs<int>("formulierid"), currentWusTask.GetAs<int>("sjabloonid"), currentWusTask, formdata);

            List<WusLogica> wusLogic = this.documentGenerator.CollectLogicRules(currentWusTask.GetAs<int>("sjabloonid"));

            // The table goes in before ReplaceVariables runs, so any [&...] placeholders inside it
            // are resolved in the same pass.
            content = content.Replace("[&wusverzoek]", letterContent);
            content = content.ReplaceVariables(currentWusTask, false);

            // Screen values are merged only after content is final, so they reach GenerateDocument
            // but not the stored letter text.
            currentWusTask.AddRange(screenFormData);

           

            // The file name is the subject plus .pdf, passed through MakeSafeFileName; the same
            // name is stored later as the attachment path.
            var fileName = this.documentGenerator.MakeSafeFileName(currentWusTask.GetAs<string>("bericht.onderwerp") + ".pdf");
            Stream pdfStream = null;
            // The PDF goes to archief\toezicht\<yyyyMM of the current clock>; the attachment rows
            // are stored relative to the same folder.
            var archivePath = Path.Combine(Instance.SystemDictionary.GetAs<string>("archief"), "toezicht",  DateTime.Now.ToString("yyyyMM"));

            try
            {
                // FileMode.Create overwrites an existing file with the same subject in that month.
                Directory.CreateDirectory(archivePath);
                // The generator gets the form list, the logic rules and the full task dictionary.
                // The returned stream is what gets written; the out pdfStream is only closed in
                // finally.
                using (Stream docStream = this.keiDocument.GenerateDocument(0, formData, wusLogic, currentWusTask, $"username={Instance.UserName}", out pdfStream, true))
                using (FileStream outputStream = new FileStream(Path.Combine(archivePath, fileName), FileMode.Create, FileAccess.Write)
                )
                {
                    // Rewinds so CopyTo starts at byte zero, whatever position the generator left
                    // the stream at.
                    docStream.Seek(0, SeekOrigin.Begin);
                    docStream.CopyTo(outputStream);
                };
            }
            catch (Exception ex)
            {
                // A failure while generating or writing is logged, and the method goes on with the
                // database writes below.
                Console.WriteLine(ex.Message);
                Logger.Error(ex);
            }
            finally
            {
                // pdfStream stays null if GenerateDocument throws before assigning it, hence the
                // null-conditional calls.
                pdfStream?.Close();
                pdfStream?.Dispose();
            } 

          
            // The initial insert left subject and kenmerk empty; they are written now that
            // wusadressering and DetermineKenmerk have settled them.
            sqlBase.ExecuteQuery("update tkbericht set onderwerp = " + currentWusTask.GetAs<string>("bericht.Onderwerp").Quote() + ", kenmerk = " + kenmerk.Quote() + " where berichtid=" + messageId.ToString(), "", true);
            // The stored content is the template after [&wusverzoek] and ReplaceVariables, without
            // the screen form values merged afterwards.
            sqlBase.ExecuteQuery(String.Format("insert into tkberichtContent ( berichtid, inhoud ) values ( {0}, {1} ) ", messageId, content.Quote()), "", true);
            // Role row with rolid 2 for the beheerder taken from the zaak data; statusid is 15
            // when send is true and 2 otherwise.
            sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" +
                               sqlBase.GetPrimaryKey("tkberichtrol") + "," + messageId + ",2," + currentWusTask.GetAs<string>("beheerderreferentie", "''").Quote() + "," +
                               currentWusTask.GetAs<int>("bhrdr_relatieid") + ",0," + currentWusTask.GetAs<int>("bhrdr_gebruikerid") + "," + (send ? "15" : "2") + ")"
                               , "", true);
            // Role row with rolid 1 for the kanton, using the Referentie and relatieid merged
            // under the "kanton." prefix, with gebruikerid 0 and statusid 11.
            sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" +
                                              sqlBase.GetPrimaryKey("tkberichtrol") + "," + messageId + ",1," + currentWusTask.GetAs<string>("kanton.Referentie", "''").Quote() + "," +
                                              currentWusTask.GetAs<int>("kanton.relatieid") + ",0,0,11)"
                                              , "", true);

            var primairyKey = this.sqlBase.GetPrimaryKey("tkberichtdossier", 0);


            // ReplaceVariables fills these placeholders from currentWusTask on the next statement.
            // [&relatieid] is the kanton relation set by wusadressering, and [&betreft.quote] was
            // already quoted there.
            var berichtDossierQuery = "insert into tkberichtDossier (bdid, dossierid, berichtid, onderwerpid, dosid, schuldid, verplichtingid, relatieid, afspraakid, toelichting ) " +
                string.Format("values ( {0}, [&dossierid], [&berichtid], 0,0,0,0, [&relatieid],0,[&betreft.quote] )", primairyKey);

            sqlBase.ExecuteQuery(berichtDossierQuery.ReplaceVariables(currentWusTask, false), "", true);
            // Attachments go to the same archive folder as the PDF, and the first attachment row
            // points at the PDF written above.
            this.SaveFormAttachments(messageId, currentWusTask.GetAs<string>("identificatie"), currentWusTask.GetAs<string>("bericht.Onderwerp"), archivePath, fileName);

            return messageId;
        }

        /// <summary>
        /// Inserts the tkbericht row and returns its berichtid, or 0 if the insert returns none.
        /// Before the insert it merges the administration's berichthuisstijl row under "bericht."
        /// and the dossier row. After a successful insert it also merges script values, the zaak
        /// row and the kanton row under "kanton.".
        /// </summary>
        public int InitiateMessage(Dictionary<string, object> currentWusTask)
        {

            int newMessageId;
            int teken_wijze = 2;
            int inMessageId = currentWusTask.GetAs<int>("inberichtid");
            int zaakId = currentWusTask.GetAs<int>("zaakid");

            string zaakQuery = string.Format("select * from rlzaken where zaakid = {0}", zaakId);
            Dictionary<string, object> zaakRow = this.sqlBase.RetrieveData(zaakQuery, "", true)?.FirstOrDefault();

            // A zaak whose kantonid reads as 0 falls back to kanton 54.
            string kantonQuery = string.Format("select * from a5kantons where kantonid  = {0}", (zaakRow.GetAs<int>("kantonid") == 0 ? 54 : zaakRow.GetAs<int>("kantonid")));
            Dictionary<string, object> kantonRow = this.sqlBase.RetrieveData(kantonQuery, "", true)?.FirstOrDefault();

            Dictionary<string, object> administratieData = this.sqlBase.RetrieveData("select * from berichthuisstijl where administratieid=" + currentWusTask.GetAs<int>("bedrijfid").ToString(), "", true)?.FirstOrDefault();
            currentWusTask.AddRange(administratieData, "bericht.");
            // The aliases put dossier fields under dossier.* keys, which DetermineKenmerk and
            // createMessageConcept read.
            var queryStr = ("select dossierid, kenmerk as [dossier.kenmerk], rlatie.officielenaam as [dossier.klant], klantid, administratieid as [dossier.administratieid], onderwerpid as [dossier.onderwerpid] " +
                            string.Format(" from dossier left join rlatie on dossier.klantid=rlatie.relatieid where dossierid= {0}", currentWusTask.GetAs<int >("dossierId")));

            // When no dossier matches, an empty dictionary is merged and those keys stay unset.
            currentWusTask.AddRange(this.sqlBase.RetrieveData(queryStr, "", true)?.FirstOrDefault() ?? new Dictionary<string, object>());

            // kenmerk and onderwerp start empty; the update in WusOutgoingMessage fills them
            // later. The output clause returns the new berichtid as the scalar. The aan and
            // afzender columns take the kanton Referentie and the zaak beheerderreferentie.
            var berichtSql = @"insert into tkbericht(kenmerk, hunkenmerk, datumtijd, inuit,inberichtid, berichtwijzeid, onderwerp,reactieop, kopievan, toestand, door, op, stijl, stuurinfo, aan, afzender, mailaccountid, messageid, archiefid) output inserted.berichtid values ('','',"
                + currentWusTask.GetAs<DateTime>("datumtijd").Quote() + "," + currentWusTask.GetAs<int>("inuit") + "," + inMessageId +
                ",6,'',0,0,1,-1," + Instance.WorkDate.Quote() + "," + currentWusTask.GetAs<string>("stijl").Quote("null") + ",'', " + kantonRow.GetAs<string>("Referentie").Quote() + ", " + zaakRow.GetAs<string>("beheerderreferentie").Quote() + ", 0," +
                currentWusTask.GetAs<string>("Identificatie").Quote () + "," + teken_wijze + ")";

            newMessageId = this.sqlBase.RetrieveScalar<int>(berichtSql
                                                            , 0, "", true);
            // When no id came back, the script, zaak and kanton values stay unmerged.
            if (newMessageId == 0)
            {
                return 0;
            }

            currentWusTask.AddRange(GetScriptDictionary(inMessageId));
            currentWusTask.AddRange(zaakRow);
            currentWusTask.AddRange(kantonRow, "kanton.");

            return newMessageId;
        }

        /// <summary>
        /// Loads the wusberichten template for inberichtId and sets subject, layout and page
        /// settings in wusTask. It returns the house-style layout with the template fields
        /// substituted. When bericht.stijl is not yet set, the style is looked up for the
        /// administration.
        /// </summary>
        public string createMessageConcept(int inberichtId, Dictionary<string, object> wusTask)
        {
            // The join to inpapier on the paper name brings page size, margins, header and footer
            // settings in the same row.
            var berichtRow = this.sqlBase.RetrieveData("select * from wusberichten inner join inpapier p on wusberichten.papierbrief =p.papier  where berichtid=" + inberichtId.ToString(), out _, "", true).FirstOrDefault();
            wusTask.Set("inbericht", berichtRow.GetAs<string>("bericht"));
            wusTask.Set("bericht.tekenwijze", berichtRow.GetAs<int>("tekenwijze"));
            wusTask.Set("bericht.modelinhoud", berichtRow.GetAs<string>("document"));

            // Subject precedence: the template's own onderwerp first; else inbericht plus " inzake
            // " plus the client name; else empty. Example: an empty onderwerp, inbericht "Verzoek"
            // and dossier.klant "Jansen" give "Verzoek inzake " followed by the FirstLower,
            // trimmed form of "Jansen". A client of "." counts as none.
            if (!string.IsNullOrEmpty(berichtRow.GetAs<string>("onderwerp")))
            {
                wusTask.Set("bericht.onderwerp", berichtRow.GetAs<string>("onderwerp"));
            }
            else
                if (!string.IsNullOrEmpty(wusTask.GetAs<string>("dossier.klant")) && wusTask.GetAs<string>("dossier.klant") != ".")
            {
                wusTask.Set("bericht.onderwerp", wusTask.GetAs<string>("inbericht") + " inzake " + wusTask.GetAs<string>("dossier.klant").FirstLower()?.Trim());
            }
            else
            {
                wusTask.Set("bericht.onderwerp", "");
            }
            // wusadressering reads this plain onderwerp copy for its 3505/3506 subject.
            wusTask.Set("onderwerp", wusTask.GetAs<string>("bericht.onderwerp"));

            wusTask.Set("bericht.datum", Instance.WorkDate);

            wusTask.Set("bericht.opmaak", "brief");
            wusTask.Set("wusinberichtid", berichtRow.GetAs<int>("inberichtid"));

            // Defaults to administration 1 when the dossier gave none.
            var administratieId = wusTask.GetAs<int>("dossier.administratieid", 1);
            string stijl = wusTask.GetAs<string>("bericht.stijl");
            if (string.IsNullOrEmpty(stijl))
            {
                stijl = sqlBase.RetrieveScalar<string>("select stijl from iladministratie where administratieid=" + administratieId.ToString(), default(string), "", true);
                wusTask.Set("bericht.stijl", stijl);
            }

            // bericht.opmaak was set to "brief" above, so this selects the brief column of
            // ilopmaak for the style.
            string content = sqlBase.RetrieveScalar<string>("select " + wusTask.GetAs<string>("bericht.opmaak") + " from ilopmaak where stijl = " + stijl.Quote(), default(string), "", true);
            content = content.Replace("[&test]", "");
            content = content.Replace("[&label]", berichtRow.GetAs<string>("label", ""));
            // The three label variants fold into -label, so one placeholder form serves the post,
            // fax and email layouts.
            content = content.Replace("-postlabel", "-label");
            content = content.Replace("-faxlabel", "-label");
            content = content.Replace("-emaillabel", "-label");
            content = content.Replace("[&plaats]", berichtRow.GetAs<string>("plaats", ""));
            content = content.Replace("[&datum-lang]", berichtRow.GetAs<string>("datum", ""));
            content = content.Replace("[&kenmerk]", berichtRow.GetAs<string>("onskenmerk", ""));
            content = content.Replace("[&onderwerp]", berichtRow.GetAs<string>("onderwerp", ""));
            content = content.Replace("[&aanhef]", berichtRow.GetAs<string>("aanhef", ""));
            content = content.Replace("[&afzender]", berichtRow.GetAs<string>("afzender", ""));
            content = content.Replace("[&inhoud]", berichtRow.GetAs<string>("document", ""));
            // Work date in long form: day without a leading zero, full month name and four-digit
            // year, with month names from the current culture.
            content = content.Replace("[&bericht.datum]", Instance.WorkDate.ToString("d MMMM yyyy"));
            // bericht.kenmerk comes from DetermineKenmerk, which WusOutgoingMessage calls before
            // this method.
            content = content.Replace("[&bericht.kenmerk]", wusTask.GetAs<string>("bericht.kenmerk"));
            content = content.Replace("[&slotzin]", berichtRow.GetAs<string>("slotzin", ""));

            // The logo, after verb expansion, goes in front of the layout rather than into a
            // placeholder.
            if (!string.IsNullOrEmpty(berichtRow.GetAs<string>("Logo", "")))
            {
                content = Instance.ReplaceVerbs(berichtRow.GetAs<string>("Logo")) + content;
            }

            wusTask.Set("bericht.paper", berichtRow.GetAs<string>("papier"));
            // Margins are stored in tenths and divided with integer division, so 254 becomes 25.
            wusTask.Set("bericht.margin.left", berichtRow.GetAs<int>("links") / 10);
            wusTask.Set("bericht.margin.top", berichtRow.GetAs<int>("boven") / 10);
            wusTask.Set("bericht.margin.right", berichtRow.GetAs<int>("rechts") / 10);
            wusTask.Set("bericht.margin.bottom", berichtRow.GetAs<int>("onder") / 10);
            wusTask.Set("bericht.header1", "");
            wusTask.Set("bericht.header2", berichtRow.GetAs<string>("vervolgtop"));
            wusTask.Set("bericht.footer1", berichtRow.GetAs<string>("eerstefooter"));
            wusTask.Set("bericht.footer2", berichtRow.GetAs<string>("vervolgfooter"));
            wusTask.Set("bericht.duplex", berichtRow.GetAs<int>("dubbelzijdig"));

            return content;

        }

        /// <summary>
        /// Builds the HTML table for the [&amp;wusverzoek] placeholder. It always has a subject
        /// row, adds a period row for wusgroepid 1, and adds one referentie/waarde row per formData
        /// entry for wusgroepid 3. Any other group gives only the subject row.
        /// </summary>
        public string CreateWusContent(int formId, int sjabloonId, Dictionary<string, object> wusFormData, List<Dictionary<string, object>> formData)
        {


            StringBuilder builder = new StringBuilder();


            builder.AppendLine("<table style='width:80%'>");
            builder.AppendLine("<tr>");
            builder.Append("<td colspan=2>");
            builder.Append(wusFormData.GetAs<string>("bericht.onderwerp"));
            builder.AppendLine("</td>");
            builder.AppendLine("</tr>");

            if (wusFormData.GetAs<int>("wusgroepid") == 1)
            {
                builder.AppendLine("<tr>");
                builder.Append("<td colspan=2>");
                // Both dates are read under fixed keys from the task dictionary and printed as
                // two-digit day, full month name and year.
                builder.Append("voor de periode van " + wusFormData.GetAs<DateTime>("e3ef43ca2a474ded80dc06e1f52c10e5").ToString("dd MMMM yyyy") + " tot en met " + wusFormData.GetAs<DateTime>("15d27af911b340e786a0e73a66e50967").ToString("dd MMMM yyyy"));
                builder.AppendLine("</td>");
                builder.AppendLine("</tr>");
            }



            if (wusFormData.GetAs<int>("wusgroepid") == 3)
            {
                // An empty list for group 3 still yields a single "Geen data gevonden" row, so the
                // table never holds only the subject.
                if (formData.Count > 0)
                {
                    foreach (var itemData in formData)
                    {
                        builder.AppendLine("<tr>");
                        builder.Append("<td style='width:50%'>");
                        builder.Append(itemData.GetAs<string>("referentie"));
                        builder.AppendLine("</td>");
                        builder.Append("<td style='width:50%'>");
                        builder.Append(itemData.GetAs<string>("waarde"));
                        builder.AppendLine("</td>");
                        builder.AppendLine("</tr>");
                    }
                }
                else
                {
                    builder.AppendLine("<tr>");
                    builder.Append("<td >");
                    builder.Append("Geen data gevonden");
                    builder.AppendLine("</td>");
                    builder.AppendLine("</tr>");
                }
            }
            builder.AppendLine("</table>");
            return builder.ToString();
        }

        private List<Dictionary<string, object>> collectReportFormData(int formId, int sjabloonId, bool includeReadOnly)
        {
            return new List<Dictionary<string, object>>();

        }

        private Dictionary<string, object>? CollectScreenFormData(object newletterId)
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Collects key/value pairs from the script rows of type 13 for the incoming message. Each
        /// row's script and anders texts are verb-expanded and converted by ScriptToDictionary, and
        /// the results are merged in row order.
        /// </summary>
        private Dictionary<string, object> GetScriptDictionary(int inBerichtId)
        {
            Dictionary<string, object> returnValue = new Dictionary<string, object>();
            // The id is passed as an absolute value, so a negative inBerichtId reads the same
            // scripts as its positive counterpart.
            var scripts = this.sqlBase.RetrieveData("select script, anders from wusberichtscripts(" + Math.Abs(inBerichtId).ToString() + ") where scriptsoortid=13", "", true);

            foreach (Dictionary<string, object> item in scripts)
            {
                var script = Instance.ReplaceVerbs(item.GetAs<string>("script"));
                returnValue.AddRange(this.ScriptToDictionary(script));
                script = Instance.ReplaceVerbs(item.GetAs<string>("anders"));
                returnValue.AddRange(this.ScriptToDictionary(script));
            }
            return returnValue;

        }

        /// <summary>
        /// Text containing "select " is run as SQL and its first row is returned, or an empty
        /// dictionary when there is no row. Anything else is parsed by ToValueDictionary. The check
        /// is case-sensitive, so "SELECT " goes down the parse branch.
        /// </summary>
        private Dictionary<string, object> ScriptToDictionary(string scriptText)
        {
            if (scriptText.Contains("select "))
            {
                return sqlBase.RetrieveData(scriptText, "", true)?.FirstOrDefault() ?? new Dictionary<string, object>();
            }
            else
            {
                return scriptText.ToValueDictionary(false, true)
                       .ToDictionary(k => k.Key, v => v.Value);
            }
        }

        /// <summary>
        /// Builds bericht.basiskenmerk with GetCode under the beheerder's identity. bericht.kenmerk
        /// is then dossier.kenmerk plus "." plus that base when a dossier kenmerk exists and
        /// dossierId is positive, else the base alone. Example: dossier.kenmerk "D100" and base
        /// "B7" give "D100.B7".
        /// </summary>
        public string DetermineKenmerk(Dictionary<string, object> currentWusTask, int beheerderId, int companyId, int newLetterId)
        {
            int whoAmI = Instance.UserDictionary.GetAs<int>("whoami");
            // whoami is switched to the beheerder so GetCode computes the code for that user; the
            // following lines restore the session's own value.
            Instance.UserDictionary.Set("whoami", beheerderId);
            string kenmerk = this.documentManagement.GetCode(newLetterId, "[&afk][&jr].[&uitgaandbericht]", companyId, currentWusTask.GetAs<DateTime>("beslissingsdatum", default(DateTime)));
            Instance.UserDictionary.Set("whoami", whoAmI);
            currentWusTask.Set("bericht.basiskenmerk", kenmerk);
            kenmerk = currentWusTask.GetAs<string>("dossier.kenmerk");
            if (!string.IsNullOrEmpty(kenmerk) && currentWusTask.GetAs<int>("dossierId", 0) > 0)
            {
                kenmerk = kenmerk + "." + currentWusTask.GetAs<string>("bericht.basiskenmerk");
            }
            else
            {
                kenmerk = currentWusTask.GetAs<string>("bericht.basiskenmerk");
            }
            currentWusTask.Set("bericht.kenmerk", kenmerk);
            return kenmerk;
        }

        /// <summary>
        /// Fills the addressee (the kanton), the sender (the zaak beheerder), the subject and their
        /// quoted variants in screenData from the rlzaken row. AddDossierWordsToDict runs first and
        /// adds dossier and signer data. The method returns true.
        /// </summary>
        public bool wusadressering(Dictionary<string, object> screenData)
        {
            string klant = "";
            this.AddDossierWordsToDict(screenData);
            DataRow zaakRow = this.sqlBase.RetrieveDataRow("select kantonnaam,kanton, beheerderreferentie, bedrijf_relatieid, bhrdr_gebruikerid,bhrdr_relatieid, zaakidentificatie, klant, keistatusid, plaats,cbmnummer,  kanton_relatieid, kantonpostlabel, beheerderzoeknaam, beheerderaccount, beheerderreferentie from rlzaken where zaakid=" + screenData.GetAs<int>("zaakid").ToString(), out _, 40, "", true);
            if (zaakRow != null)
            {
                // keistatusid 1 appends a bold "VIA TOEZICHT" line under the kanton address label.
                if (zaakRow.GetAs<int>("keistatusid") == 1)
                {
                    klant = "<br><br><b>VIA TOEZICHT</b>";
                }

                screenData.Set("aan-label", zaakRow.GetAs<string>("kantonnaam") + "<br>" + zaakRow.GetAs<string>("kantonpostlabel", "") + klant);
                screenData.Set("aan.count", 1);
                screenData.Set("aan.content", "Kanton " + zaakRow.GetAs<string>("kanton"));
                screenData.Set("aan.content.quote", ("Kanton " + zaakRow.GetAs<string>("kanton")).Quote());

                screenData.Set("aan", zaakRow.GetAs<string>("kanton_relatieid"));
                screenData.Set("aan.drie", "0");
                screenData.Set("relatie", "Kanton " + zaakRow.GetAs<string>("kanton"));
                screenData.Set("relatieid", zaakRow.GetAs<int>("kanton_relatieid"));
                screenData.Set("afzender.gebruikerid", zaakRow.GetAs<int>("bhrdr_gebruikerid"));
                screenData.Set("afzender.naam", zaakRow.GetAs<string>("beheerderreferentie"));
                screenData.Set("afzender.naam.Quote", zaakRow.GetAs<string>("beheerderreferentie").Quote());
                screenData.Set("afzender.relatieid", zaakRow.GetAs<int>("bedrijf_relatieid"));
                screenData.Set("afzender.afzender.quote", zaakRow.GetAs<string>("beheerderzoeknaam").Quote());
                screenData.Set("afzender.referentie.quote", zaakRow.GetAs<string>("beheerderreferentie").Quote());
                screenData.Set("afzender.account.quote", zaakRow.GetAs<string>("beheerderaccount").Quote());
                screenData.Set("zaakidentificatie", zaakRow.GetAs<string>("zaakidentificatie"));
                screenData.Set("zaakidentificatie.quote", zaakRow.GetAs<string>("zaakidentificatie").Quote());
                // These lines are appended only to wusonderwerp, not to bericht.onderwerp; each
                // non-empty value adds a "<br>Label: value" line.
                var cbmNo = "";
                if (!string.IsNullOrEmpty(zaakRow.GetAs<string>("cbmnummer", "")))
                {
                    cbmNo = cbmNo + "<br>Cbmnummer: " + zaakRow.GetAs<string>("cbmnummer");
                }
                if (!string.IsNullOrEmpty(zaakRow.GetAs<string>("zaakidentificatie", "")))
                {
                    cbmNo = cbmNo + "<br>Zaakidentificatie: " + zaakRow.GetAs<string>("zaakidentificatie");
                }
                // For berichten 3505 and 3506 the subject is onderwerp, a line break and the
                // client. Example: onderwerp "Rekening", klant "Jansen" and cbmnummer "12" give
                // wusonderwerp "Rekening<br>Jansen<br>Cbmnummer: 12" and bericht.onderwerp
                // "Rekening Jansen".
                if (screenData.GetAs<int>("wusinberichtid,inberichtid") is 3505 or 3506)
                {
                    var onderwerp = screenData.GetAs<string>("onderwerp");
                    // An onderwerp that still holds an unresolved [& placeholder is replaced by
                    // the inbericht text.
                    if (onderwerp.Contains("[&"))
                    {
                        onderwerp = screenData.GetAs<string>("inbericht");
                    }
                    klant = (string.IsNullOrEmpty(onderwerp) ? "" : "<br>") + zaakRow.GetAs<string>("klant");
                    // Quoting and then trimming the outer single quotes keeps any escaping Quote
                    // adds inside the text but drops the enclosing quotes.
                    screenData.Set("wusonderwerp", (onderwerp + klant + cbmNo).Quote().Trim('\''));
                    screenData.Set("bericht.onderwerp", (onderwerp + klant).Replace("<br>", " "));
                    klant = onderwerp + klant;
                }
                else
                {
                    // Other berichten use the inbericht text, a space and the client, for example
                    // "Verzoek Jansen".
                    klant = screenData.GetAs<string>("inbericht") + " " + zaakRow.GetAs<string>("klant");
                    screenData.Set("wusonderwerp", ( klant + cbmNo).Quote().Trim('\''));
                    screenData.Set("bericht.onderwerp", klant);
                }




            }
            else
            {
                // Without a zaak row only the inbericht text is used, and no addressee or sender
                // keys are set.
                klant = screenData.GetAs<string>("inbericht");
                screenData.Set("wusonderwerp", klant.Quote().Trim('\''));
                screenData.Set("bericht.onderwerp", klant);
            }

            // klant now holds the plain subject line; its quoted form feeds the toelichting of the
            // tkberichtDossier insert.
            screenData.Set("betreft.quote", klant.Quote());
            screenData.Set("wusformulier", screenData.GetAs<string>("wusformulier"));


            return true;


        }

        /// <summary>
        /// Adds dossier fields, signer names and functions, the house style and the letter kenmerk
        /// to dict. Signer keys are set only for a non-zero dossierid that returns at least one
        /// berichtondertekenaar row. House style and the base kenmerk are added only when their
        /// keys are missing, and bericht.kenmerk is recomputed at the end in every case.
        /// </summary>
        private void AddDossierWordsToDict(Dictionary<string, object> dict)
        {
            int teken_wijze;
            bool handlingBy;
            int signature = 0;
            string prefix = string.Empty;
            int newId;
            int dossierId = dict.GetAs<int>("dossierid");
            int inmessageid = dict.GetAs<int>("inberichtid");
            string kenmerk;
            string query;
            DataRow fileRow;
            // The first two characters of DBVersion choose the query. "25" or higher uses the
            // dossier table with left joins. Lower values use dossierIndexed with inner joins,
            // which return no row when the administration or client is missing.
            if (this.sqlBase.DBVersion.Substring(0,2).ToInt() >= 25)
            {
                fileRow = this.sqlBase.RetrieveDataRow(" select d.onderwerpid, o.onderwerp, d.kenmerk, r.zoeknaam, d.dossier, d.administratieid, a.administratie ,klantid, beheerder, beheerderid, beheerder2id from dossier d " +
                                        " left join rlatie r on d.klantid=r.relatieid left join iladministratie a on d.administratieid = a.administratieid left join inonderwerp o on d.onderwerpid = o.onderwerpid where dossierid=" + dossierId.ToString(), out query);
            }
            else {
                fileRow = this.sqlBase.RetrieveDataRow("SELECT dos.onderwerpid, dos.referentie as dossier, dos.onderwerp, dos.beheerder__kh1 as beheerder,    dos.kenmerk, zoeknaam, dos.administratieid, iladministratie.administratie, rlatie.relatieid as klantid,     beheerderid, beheerder2id, toestand, toestandid, actueledossiers  FROM dbo.dossierIndexed as dos  INNER JOIN iladministratie ON dos.administratieid = iladministratie.administratieid  INNER JOIN(rlatie LEFT JOIN rladres ON rlatie.bezoekadresid = rladres.adresid) ON dos.klantid = rlatie.relatieid  WHERE  dos.dossierid = " + dossierId.ToString(), out query);
            }
            

            dict.Set("dossier.dossier", fileRow.GetAs<string>("dossier"));
            dict.Set("dossier.inzake", fileRow.GetAs<string>("zoeknaam"));
            dict.Set("dossier.onderwerpid", fileRow.GetAs<int>("onderwerpid"));
            dict.Set("dossier.administratieid", fileRow.GetAs<int>("administratieid"));
            dict.Set("dossier.onderwerp", fileRow.GetAs<string>("onderwerp"));
            dict.Set("dossier.administratie", fileRow.GetAs<string>("administratie"));
            dict.Set("dossier.beheerder", fileRow.GetAs<string>("beheerder"));
            dict.Set("dossier.beheerderid", fileRow.GetAs<string>("beheerderid"));
            dict.Set("dossier.beheerder2id", fileRow.GetAs<string>("beheerder2id"));
            // A dossier without a client gets a blank dossier.kenmerk, which makes the final
            // bericht.kenmerk the base alone.
            dict.Set("dossier.kenmerk", (fileRow.GetAs<int>("klantid") > 0 ? fileRow.GetAs<string>("kenmerk") : ""));
            dict.Set("klantid", fileRow.GetAs<int>("klantid"));
            if (dossierId != 0)
            {
                teken_wijze = dict.GetAs<int>("tekenwijze");
                if (fileRow.GetAs<int>("administratieid") == 0)
                {
                    handlingBy = false;
                }
                else
                {
                    // Reads the tenth character of the administration's huisstijlinstelling
                    // setting; the default of twenty zeros makes this false.
                    handlingBy = Instance.SystemDictionary.GetAs<string>("huisstijlinstelling" + fileRow.GetAs<string>("administratieid"), "00000000000000000000").Substring(9, 1) == "1";
                }

                // One row per person who may sign, each with tekenwijze, rol, Functie and contact
                // fields.
                var signaturesByRole = this.sqlBase.RetrieveData("select * from berichtondertekenaar(" + dossierId.ToString() + "," + fileRow.GetAs<string>("beheerderid") + ")", "", true);
                List<Dictionary<string, object>>? signers = null;
                if (signaturesByRole.Count > 0)
                {
                    // Rows with tekenwijze 0 are preferred for the 2workgebruiker contact keys,
                    // and the first such row also sets signature from tekenendoor. Otherwise
                    // tekenwijze 1 rows are used and signature stays 0.
                    signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 0).ToList();
                    if (signers.Count > 0)
                    {
                        signature = signers.First().GetAs<int>("tekenendoor");
                        dict.Set("2workgebruiker-officielenaam", signers.First().GetAs<string>("officielenaam"));
                        dict.Set("2workgebruiker-referentie", signers.First().GetAs<string>("referentie"));
                        dict.Set("2workgebruiker-telefoon", signers.First().GetAs<string>("Telefoon", ""));
                        dict.Set("2workgebruiker=email", signers.First().GetAs<string>("email", ""));
                    }
                    else
                    {
                        signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 1).ToList();
                        if (signers.Count > 0)
                        {
                            dict.Set("2workgebruiker-officielenaam", signers.First().GetAs<string>("officielenaam"));
                            dict.Set("2workgebruiker-referentie", signers.First().GetAs<string>("referentie"));
                            dict.Set("2workgebruiker-telefoon", signers.First().GetAs<string>("Telefoon", ""));
                            dict.Set("2workgebruiker-contactemail", signers.First().GetAs<string>("email", ""));
                        }
                    }

                    // With handlingBy or onderwerpid 608, the signing name gets the prefix "Namens
                    // de <rol in lower case> ". When found, the name of the tekenwijze 10 row (for
                    // 608) or the tekenwijze 5 row follows, plus a line break.
                    if (handlingBy || dict.GetAs<int>("dossier.onderwerpid") == 608)
                    {
                        if (signaturesByRole.Count > 0)
                        {
                            prefix = "Namens de " + signaturesByRole.First().GetAs<string>("rol").ToLower() + " ";
                        }

                        if (dict.GetAs<int>("dossier.onderwerpid") == 608)
                        {
                            signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 10).ToList(); // deken
                            if (signers.Count > 0)
                            {
                                prefix = prefix + signers.First().GetAs<string>("officielenaam") + "<br>";
                            }
                        }
                        else
                        {
                            signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 5).ToList(); //Voorzitter
                            if (signers.Count > 0)
                            {
                                prefix = prefix + signers.First().GetAs<string>("officielenaam") + "<br>";
                            }
                        }
                    }

                    // The final signer list depends on signature and tekenwijze. signature 1 picks
                    // tekenwijze 5. tekenwijze 3 picks rows at 0 or below, highest first, so 0
                    // comes before -1. tekenwijze 1 or signature 2 picks tekenwijze 1. In any
                    // other case signers keeps the list left by the earlier steps.
                    if (signature == 1)
                    {
                        signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 5).ToList();
                    }
                    else if (teken_wijze == 3)
                    { // inspecteur bij delegatie
                        signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") <= 0).ToList(); // persoon in role met tekenwijze = -1 (delegatie)
                        if (signaturesByRole.Count > 0)
                        {
                            signers = signers.OrderByDescending(x => x.GetAs<int>("tekenwijze")).ToList();
                        }
                    }
                    else if (teken_wijze == 1 || signature == 2)
                    {
                        signers = signaturesByRole.Where(x => x.GetAs<int>("tekenwijze") == 1).ToList();
                    }

                    // An empty selection falls back to every row, and that list is non-empty
                    // inside this block, so First below always finds a row.
                    if (signers.Count == 0)
                    { // geen van de bovenstaande tekeningen goed uitgevallen, dan maar de eerste onder tekenrol pakken.
                        signers = signaturesByRole;
                    }

                    dict.Set("tekenid", signers.First().GetAs<int>("gebruikerid"));
                    dict.Set("tekennaam", prefix + signers.First().GetAs<string>("officielenaam"));
                    // Without a prefix, the title is the rol when signature is 0 and the Functie
                    // otherwise; with a prefix it is always the Functie.
                    dict.Set("tekenals", string.IsNullOrEmpty(prefix) ? (signature == 0 ? signers.First().GetAs<string>("rol") : signers.First().GetAs<string>("Functie")) : signers.First().GetAs<string>("Functie"));
                    dict.Set("spreekuur", signers.First().GetAs<string>("spreekuur"));
                    dict.Set("bereikbaar", signers.First().GetAs<string>("bereikbaar"));
                    // A second row in the list fills the beheerder2 signer keys, using rol
                    // (falling back to Functie) when signature is 0.
                    if (signers.Count > 1)
                    {
                        dict.Set("beheerder2-tekennaam", signers.Skip(1).First().GetAs<string>("officielenaam"));
                        dict.Set("beheerder2-tekenals", signature == 0 ? signers.Skip(1).First().GetAs<string>("rol", signers.Skip(1).First().GetAs<string>("Functie")) : signers.Skip(1).First().GetAs<string>("Functie"));
                    }
                }
            }
            // When no bericht.administratieid is present yet, loads the house style row for the
            // dossier administration (default 1) under the "bericht." prefix.
            if (!dict.ContainsKey("bericht.administratieid"))
            {
                int administratieId = dict.GetAs<int>("dossier.administratieid", 1);
                dict.AddRange(this.sqlBase.RetrieveDataRow("select * from berichthuisstijl where administratieid=" + administratieId.ToString(), out query, 40, "", true).ToDictionary("bericht."));
            }

            // When no kenmerk exists yet, the pattern comes from the inbericht row of the incoming
            // message, then from berichtid 4, then from the fixed default pattern. GetCode fills
            // it using a newly drawn tkbericht key and the work date.
            if (!dict.ContainsKey("bericht.kenmerk"))
            {
                newId = this.sqlBase.GetPrimaryKey("tkbericht");

                var entry = this.sqlBase.RetrieveScalar<string>("select kenmerk from inbericht where berichtid=" + inmessageid.ToString(), "", "", true);
                if (string.IsNullOrEmpty(entry))
                {
                    entry = this.sqlBase.RetrieveScalar<string>("select kenmerk from inbericht where berichtid=4", "[&afk][&jr].[&uitgaandbericht]", "", true);
                }
                dict.Set("bericht.basiskenmerk", this.documentManagement.GetCode(newId, entry, dict.GetAs<int>("bericht.administratieid"), Instance.WorkDate));
            }

            // Recomputed even when bericht.kenmerk already existed, using the dossier.kenmerk set
            // above, so a dossier without a client drops the dossier part here.
            kenmerk = dict.GetAs<string>("dossier.kenmerk");
            if (!string.IsNullOrEmpty(kenmerk))
            {
                dict.Set("bericht.kenmerk", kenmerk + "." + dict.GetAs<string>("bericht.basiskenmerk"));
            }
            else
            {
                dict.Set("bericht.kenmerk", dict.GetAs<string>("bericht.basiskenmerk"));
            }
        }

        /// <summary>
        /// Records the generated PDF as attachment id 0. Each wusbijlagen row of the form with that
        /// identificatie is then stored through SaveAttachment, numbered from 1.
        /// </summary>
        public void SaveFormAttachments(int newLetterId, string identification, string description, string basePath, string fileName)
        {
            var attachmentId = sqlBase.GetPrimaryKey("tkattachment");
            sqlBase.ExecuteQuery("insert into tkattachment (attachmentid, berichtid, contenttype, id, naam, encoding, attachment, visual, statusid) values (" + attachmentId + ", " + newLetterId + ", 'file', 0," + description.Quote() + ",''," + Path.Combine(basePath.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]"), fileName).Quote() + ",0,1 )", "", true);

            var attachmentResults = sqlBase.RetrieveDataTable("select b.beschrijving, b.bijlage from wusbijlagen b inner join wusformulier f on b.formulierid = f.formulierid where f.identificatie = " + identification.Quote(), 40, "", true);
            // Passed by ref, so SaveAttachment advances it only for rows it actually inserts.
            int attachOrder = 1;
            foreach (DataRow attachRow in attachmentResults.Rows)
            {
                SaveAttachment(newLetterId, basePath, ref attachOrder, attachRow);
            }
        }

        /// <summary>
        /// Writes one attachment to basePath, inserts its tkattachment row and returns the new
        /// attachmentid, or 0 when nothing was stored. bijlage is first treated as base64 content;
        /// if anything in that path throws, it is treated as a file path instead.
        /// </summary>
        public int SaveAttachment(int newLetterId, string basePath, ref int attachOrder, DataRow attachRow)
        {
            var attachmentId = sqlBase.GetPrimaryKey("tkattachment");
            try
            {
                var filename = Path.GetFileName(attachRow.GetAs<string>("beschrijving"));
                // A name without an extension gets .pdf.
                var extension = string.IsNullOrEmpty(Path.GetExtension(filename)) ? ".pdf" : Path.GetExtension(filename);
                filename = filename.Replace(extension, "");
                var newFilename = filename;

                var data = Convert.FromBase64String(attachRow.GetAs<string>("bijlage"));
                short filenameCounter = 1;
                Directory.CreateDirectory(basePath);
                // A name already in use gets a counter suffix: with "brief.pdf" taken, the file
                // becomes "brief_1.pdf", then "brief_2.pdf".
                while (File.Exists(Path.Combine(basePath, newFilename + extension)))
                {
                    newFilename = filename + string.Format("_{0}", filenameCounter++);
                }

                File.WriteAllBytes(Path.Combine(basePath, newFilename + extension), data);
                // attachOrder is written as the row id and then incremented for the caller.
                sqlBase.ExecuteQuery("insert into tkattachment (attachmentid,  berichtid, contenttype, id, naam, encoding, attachment, visual, statusid) values (" + attachmentId + ", " + newLetterId + ", 'file'," + attachOrder++ + " ," + attachRow.GetAs<string>("beschrijving").Quote() + ",''," + Path.Combine(basePath.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]"), newFilename + extension).Quote() + ",0,1)", "", true);
                return attachmentId;
            }
            catch (Exception)
            {
                // On the catch path, a row is inserted only when the verb-expanded bijlage names
                // an existing file, but the stored path is the unexpanded bijlage text.
                if (File.Exists(Instance.ReplaceVerbs(attachRow.GetAs<string>("bijlage"))))
                {
                    sqlBase.ExecuteQuery("insert into tkattachment (attachmentid,  berichtid, contenttype, id, naam, encoding, attachment, visual, statusid) values (" + attachmentId + ", " + newLetterId + ", 'file'," + attachOrder++ + " ," + attachRow.GetAs<string>("beschrijving").Quote() + ",''," + attachRow.GetAs<string>("bijlage").Quote() + ",0,1)", "", true);
                    return attachmentId;
                }
            }

            return 0;
        }
    }
}
