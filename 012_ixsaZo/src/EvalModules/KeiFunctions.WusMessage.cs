/*
 * Turns one incoming WUS message, held as a dictionary of fields, into a stored message: it merges
 * in the case, court district and house-style rows, inserts a tkbericht row, gives it a "Toezicht"
 * reference number, renders the "wusbrief" HTML letter into tkberichtContent, writes the two party
 * rows, saves the attachments and links the message to its dossier and to any related action. The
 * dictionary is the shared state throughout, and later SQL templates read keys set by earlier
 * steps (berichtid, kenmerk, ontvanger.quote, actieid), so the order of the steps matters.
 * GetWusKenmerk keeps a per-year counter in the incode table.
 */
using _calviTra;
using _ixsaZo.Helpers;
using _dalsaVio;
using _selraLio;
using _selraLio.Eval;
using _2WorkResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        private void CreateWusMessage(Dictionary<string, object> openMsg)
        {
            var rol = 2;  // bewindvoerder
            var eigennaam = string.Empty;

            // The direction code is "1" when "aan" equals TZUitvoerder, ignoring case, and "2"
            // otherwise; every later incoming/outgoing branch compares this value with
            // Richting.Inkomend.
            openMsg.Set("inuit", openMsg.GetAs<string>("aan", null).Equals("TZUitvoerder", StringComparison.OrdinalIgnoreCase) ? "1" : "2");
            openMsg.Set("inberichtid", -109);  //uitgaand algemeen
            openMsg.Set("reactieop", 0);
            // legendaid is the eenl1 column of the first row from DossierregelDOS for this
            // dossier, or 0 when nothing comes back.
            openMsg.Set("legendaid", sqlBase.RetrieveScalar<int>($"select eenl1 from DossierregelDOS({openMsg.GetAs<int>("dossierid", 0)})", 0, "", true));


            var zaakid = openMsg.GetAs<int>("zaakid", 0);
            var zaak = sqlBase.RetrieveData($"select * from rlzaken where zaakid = {zaakid}", "", true).FirstOrDefault();
            // The case columns are merged into the message so the SQL and letter placeholders
            // below can use them by column name.
            openMsg.AddRange(zaak);

            // A case whose kantonid is 0 falls back to district 54.
            var kanton = sqlBase.RetrieveData($"select * from a5kantons where kantonid  = {(zaak.GetAs<int>("kantonid", 0) == 0 ? 54 : zaak.GetAs<int>("kantonid", 0))}", "", true).FirstOrDefault();
            openMsg.AddRange(kanton);

            var stijl = sqlBase.RetrieveData($"select * from berichthuisstijl where administratieid=" + openMsg.GetAs<int>("bedrijfid", 0), "", true).FirstOrDefault();
            // Style columns get the "bericht." prefix, which is how the tkbericht insert reaches
            // the style through [&bericht.stijl.quote].
            openMsg.AddRange(stijl, "bericht.");

            // Differing KvK numbers mean the message concerns another administrator's office;
            // eigennaam then names that office, or "vorige bewindvoerder" when kantoornaam is
            // blank.
            if (openMsg.GetAs<string>("eigenkvknummer", "") != openMsg.GetAs<string>("kvknummer", ""))
            {
                eigennaam = openMsg.GetAs<string>("kantoornaam", null);
                if (eigennaam.IsBlank()) eigennaam = "vorige bewindvoerder";
                // With an executor name the office becomes "office > executor", and the case's
                // administrator reference is replaced by it with relation and user ids set to 0,
                // so the party rows written later carry this name without a linked relation or
                // user.
                if (openMsg.TryGetAs<string>("uitvoerdernaam", out var primaryExecutor) && !primaryExecutor.IsBlank())
                {
                    eigennaam = eigennaam + " > " + primaryExecutor;
                    zaak.Set("beheerderreferentie", eigennaam);
                    zaak.Set("bhrdr_relatieid", 0);
                    zaak.Set("bhrdr_gebruikerid", 0);
                }
            }

            // For incoming messages the recipient is the case administrator, or eigennaam when the
            // KvK numbers differ; outgoing messages go to the district's Referentie.
            if (openMsg.GetAs<int>("inuit", 0) == (int)_selraLio.Enums.Richting.Inkomend)
            {
                if (openMsg.GetAs<string>("eigenkvknummer", "") == openMsg.GetAs<string>("kvknummer", ""))
                    openMsg.Set("ontvanger.quote", zaak.GetAs<string>("beheerderreferentie", null).Quote("''"));
                else
                    openMsg.Set("ontvanger.quote", eigennaam.Quote("''"));
            }
            else
            {
                openMsg.Set("ontvanger.quote", kanton.GetAs<string>("Referentie", null).Quote("''"));
            }
            // The article is added only after the recipient is stored, so it shows up in the
            // letter text but not in the recipient field.
            if (eigennaam == "vorige bewindvoerder") eigennaam = "de " + eigennaam;

            // reactieop stays 0 unless the message answers an earlier one.
            if (openMsg.GetAs<int>("inantwoordop", 0) > 0)
            {
                openMsg.Set("reactieop", openMsg.GetAs<int>("inantwoordop", 0));
            }
            openMsg.Extend2Works();
            openMsg.Set("identificatie.quote", openMsg.GetAs<string>("identificatie", null).Quote());

            // OUTPUT inserted.berichtid makes the insert return the new key. kenmerk and messageid
            // are set again by a later update, and rol is written into archiefid.
            var query = $@"insert into tkbericht (kenmerk, hunkenmerk, datumtijd, inuit,inberichtid, berichtwijzeid, onderwerp,reactieop, kopievan, toestand, door, op, stijl, stuurinfo, aan, afzender, mailaccountid, messageid, archiefid) 
                    output inserted.berichtid 
                    values ( '', '', [&datumontvangen.quote],  [&inuit], [&inberichtid], 6, [&onderwerp.quote],[&reactieop], 0,1,{Instance.UserId}, [&datumontvangen.quote], [&bericht.stijl.quote], '', [&ontvanger.quote], [&auteur.quote], 0, [&identificatie.quote], {rol} )";

            query = query.ReplaceVariables(openMsg);
            var berichtid = sqlBase.RetrieveScalar<int>(query, 0, "", true);

            // berichtid must be in the dictionary before the content, party and dossier queries
            // below, which all read [&berichtid].
            openMsg.Set("berichtid", berichtid);

            // The reference number is drawn after the insert and written to the row by the
            // messageid update further down.
            var insertedkenmerk = GetWusKenmerk();
            openMsg.Set("kenmerk", insertedkenmerk);
            openMsg.Set("kenmerk.quote", insertedkenmerk.Quote());

            var content = Resources.GetContent("wusbrief");

            // The text is HTML-encoded first so that only the inserted <br> tags are markup. Both
            // real line breaks and literally escaped "\r\n", "\n" sequences become <br>, and any
            // leftover literal "\r" is dropped; "\r\n" is replaced before "\n" so a Windows line
            // break gives one <br>.
            var inhoud = WebUtility.HtmlEncode(openMsg.GetAs<string>("inhoud", null)).Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\r\\n", "<br>").Replace("\\n", "<br>").Replace("\\r", "");
            var betreftVV = openMsg.GetAs<string>("betreftvv", null);


            // An explicit betreftvv makes the "Inzake" heading. Otherwise the heading comes from
            // the WUS form this message belongs to, if that form can be found.
            if(!betreftVV.IsBlank())
            {
                inhoud = $"<p>Inzake: {WebUtility.HtmlEncode(betreftVV)}</p><p>&nbsp;</p><p>{inhoud}</p>";
            }
            else if (!openMsg.GetAs<string>("behoortbijidentificatie", null).IsBlank())
            {
                var refWus = sqlBase.RetrieveData($"select * from wusformulier f left join wussjabloon s on f.sjabloonidentificatie = s.sjabloonidentificatie and f.sjabloonversie = s.versiemodel where identificatie = {openMsg.GetAs<string>("behoortbijidentificatie", null).Quote()}", "", true).FirstOrDefault();

                if (refWus != null)
                {
                    // Report values are keyed by their identificatie; ToDictionary throws if two
                    // rows share one.
                    var reportValues = documentGenerator.CollectReportData(refWus.GetAs<int>("formulierId", 0), refWus.GetAs<int>("sjabloonid", 0), true).ToDictionary(k => k.GetAs<string>("identificatie", null), v => v.GetAs<object>("waarde", null));

                    betreftVV = $"<p>Inzake: {WebUtility.HtmlEncode(refWus.GetAs<string>("sjabloon", null))}";

                    // When the period-start value is present the heading reads "van <start> tot
                    // <end>", otherwise "op <report date>", each as dd-MM-yyyy.
                    if (reportValues.ContainsKey("e3ef43ca2a474ded80dc06e1f52c10e5"))  // periode
                        betreftVV += $" van {reportValues.GetAs<DateTime>("e3ef43ca2a474ded80dc06e1f52c10e5", new DateTime()):dd-MM-yyyy} tot {reportValues.GetAs<DateTime>("15d27af911b340e786a0e73a66e50967", new DateTime()):dd-MM-yyyy}";
                    else
                        betreftVV += $" op {reportValues.GetAs<DateTime>("2655c79870fb46318fdb23ee6820b0a7,4ab2f8e19e8049f993359a0daee0d144,b36435b0932544dbae21d4481d89486b", new DateTime()):dd-MM-yyyy}";    // verslagdatum

                    inhoud = betreftVV + "</p><p>&nbsp;</p><p>" + inhoud + "</p>";
                }
            }

            // For another office's message a line saying on which date eigennaam received or sent
            // it goes before the text.
            if (openMsg.GetAs<string>("eigenkvknummer", "") != openMsg.GetAs<string>("kvknummer", ""))
            {
                inhoud = $"Op {openMsg.GetAs<DateTime>("datumOntvangen", new DateTime()):dd-MM-yyyy} heeft {WebUtility.HtmlEncode(eigennaam)} het volgende bericht { (openMsg.GetAs<int>("inuit", 0) == (int)_selraLio.Enums.Richting.Inkomend ? "ontvangen" : "verstuurd")}.<br><br>" + inhoud;
            }
            // The fixed placeholders are replaced before the generic passes; [&kenmerk] gets the
            // WUS identificatie, not the generated reference number.
            content = content.Replace("[&kenmerk]", openMsg.GetAs<string>("identificatie", null));
            content = content.Replace("[&inhoud]", inhoud);
            content = content.Replace("[&datum]", openMsg.GetAs<DateTime>("datumontvangen", new DateTime()).ToString("d MMMM yyyy"));
            // The salutation is "Geachte " plus the case's rol in lower case, for example "Geachte
            // curator,".
            content = content.Replace("[&aanhef]", "Geachte " + zaak.GetAs<string>("rol", null).ToLower() + ",");
            content = content.ReplaceVariables(openMsg);
            content = content.ReplaceVariables(openMsg);
            // District values are offered under a "kanton." prefix, so template placeholders for
            // them must carry that prefix.
            content = content.ReplaceVariables(kanton.Prefix("kanton."));
            content = content.ReplaceVariables(zaak);
            content = Instance.ReplaceVerbs(content);
            // The image is embedded as a base64 data URI, so the stored HTML needs no separate
            // image file.
            content = content.Replace("[&toezicht.gif]", "data:image/gif;base64," + Resources.GetImage("toezicht.gif").ToBase64());


            // The rendered letter is quoted into the SQL text, and only [&berichtid] is left for
            // ReplaceVariables to fill.
            var contentQuery = @"insert into tkberichtContent (berichtid, inhoud) values ([&berichtid], " + content.Quote() + " )";
            contentQuery = contentQuery.ReplaceVariables(openMsg);
            sqlBase.ExecuteQuery(contentQuery, "", true);


            // For incoming messages the case administrator gets rolid 1 with status 11 and the
            // district rolid 2 with status 15. Outgoing messages swap the rolids, and the status
            // follows the rolid, so rolid 1 always goes with 11 and rolid 2 with 15. Each row
            // takes a new key from GetPrimaryKey.
            if (openMsg.GetAs<int>("inuit", 0) == (int)_selraLio.Enums.Richting.Inkomend)
            {
                sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" + sqlBase.GetPrimaryKey("tkberichtrol", 0).ToString() +
                                "," + berichtid.ToString() + ",1," + zaak.GetAs<string>("beheerderreferentie", null).Quote("''") +
                                "," + zaak.GetAs<int>("bhrdr_relatieid", 0).ToString() + ",0," + zaak.GetAs<int>("bhrdr_gebruikerid", 0).ToString() + ",11)", "", true);

                sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" + sqlBase.GetPrimaryKey("tkberichtrol", 0).ToString() +
                                "," + berichtid.ToString() + ",2," + kanton.GetAs<string>("Referentie", null).Quote("''") +
                                "," + kanton.GetAs<int>("relatieid", 0).ToString() + ",0,0,15)", "", true);
            }
            else
            {
                sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" + sqlBase.GetPrimaryKey("tkberichtrol", 0).ToString() +
                                "," + berichtid.ToString() + ",2," + zaak.GetAs<string>("beheerderreferentie", null).Quote("''") +
                                "," + zaak.GetAs<int>("bhrdr_relatieid", 0).ToString() + ",0," + zaak.GetAs<int>("bhrdr_gebruikerid", 0).ToString() + ",15)", "", true);

                sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" + sqlBase.GetPrimaryKey("tkberichtrol", 0).ToString() +
                                "," + berichtid.ToString() + ",1," + kanton.GetAs<string>("Referentie", null).Quote("''") +
                                "," + kanton.GetAs<int>("relatieid", 0).ToString() + ",0,0,11)", "", true);
            }

            // Attachments go under the archive root in toezicht/<yyyyMM of the current time>.
            var folder = Path.Combine(Instance.SystemDictionary.GetAs<string>("archief", null), "toezicht", DateTime.Now.ToString("yyyyMM"));
            // Attachments are read by wusberichtid, the source WUS message, not by the new
            // berichtid.
            var dt = sqlBase.RetrieveDataTable("select beschrijving, bijlage from wusbijlagen where berichtid = " + openMsg.GetAs<int>("wusberichtid", 0).ToString(), 40, "", true);

            var counter = 1;

            foreach (DataRow row in dt.Rows)
            {
                // counter is passed by ref so the helper can carry its numbering from one
                // attachment row to the next.
                keiMessageHelper.SaveAttachment(berichtid, folder, ref counter, row);
            }

            var messageIdQuery = @"update tkbericht set messageid=" + openMsg.GetAs<string>("identificatie", null).Quote() + ",kenmerk = [&kenmerk.Quote] where berichtid=" + berichtid.ToString();
            messageIdQuery = messageIdQuery.ReplaceVariables(openMsg);
            sqlBase.ExecuteQuery(messageIdQuery, "", true);



            // This finds the action logged on the earlier tkbericht whose messageid is the
            // identificatie of a form this WUS message belongs to (behoortbij type 3). With no
            // match the default text "null" goes into [&actieid], so the dossier link is stored
            // with a SQL NULL action.
            var actieid = sqlBase.RetrieveScalar<string>("select al.actieid from wusbericht b inner join wusbehoortbij bb on b.berichtid = bb.berichtid and bb.type = 3 inner join wusformulier f on bb.identificatie = f.identificatie inner join tkbericht br on br.messageid = f.identificatie inner join tkactielog al on al.berichtid = br.berichtid or al.navberichtid = br.berichtid where b.identificatie = " + openMsg.GetAs<string>("identificatie", null).Quote(), "null", "", true);

            openMsg.Set("actieid", actieid);

            var berichtdossierid = sqlBase.GetPrimaryKey("tkberichtdossier", 0);
            var berichtDossierQuery = @"insert into tkberichtDossier (bdid, dossierid, berichtid, onderwerpid, dosid, schuldid, verplichtingid, relatieid, afspraakid, toelichting, aktieid ) " +
                string.Format("values ( {0}, [&dossierid], [&berichtid], 0,0,0,0, [&relatieid],0,[&onderwerp.quote], [&actieid] )", berichtdossierid);


            sqlBase.ExecuteQuery(berichtDossierQuery.ReplaceVariables(openMsg), "", true);

            //zittingenanalyse
            if (AnalyseCourtSitting(openMsg.GetAs<string>("onderwerp", null), openMsg.GetAs<string>("inhoud", null), out var courtData))
            {
                openMsg.AddRange(courtData, "zitting.");
                CreateCourtMessage(berichtid, openMsg);
            }
            // A message that answers a form continues that form's action: the tkbericht carrying
            // the form's identificatie gives the action and its current log status. A new log
            // entry then records this message's text with navberichtid set to the new berichtid,
            // and the action's last log, status and status text are updated to match.
            if (openMsg.GetAs<int>("formulierid", 0) > 0)
            {
                var identificatie = sqlBase.RetrieveScalar<string>($"Select identificatie from wusformulier where formulierid = {openMsg.GetAs<int>("formulierid", 0)} ", null, "", true);
                var actiefBericht = sqlBase.RetrieveScalar<int>("select berichtid from tkbericht where messageid = " + identificatie.Quote(), 0, "", true);

                if (actiefBericht > 0)
                {
                    var refAktie = sqlBase.RetrieveScalar<int>($"select actieId from tkactielog where navberichtid = {actiefBericht} or berichtid = {actiefBericht}", 0, "", true);
                    var refAktieStatus = sqlBase.RetrieveScalar<int>($"select logmeldingid from tkactielog where navberichtid = {actiefBericht} or berichtid = {actiefBericht}", 0, "", true);
                    var refAktielog = sqlBase.GetPrimaryKey("tkactielog", 0);
                    sqlBase.ExecuteQuery($"insert into tkactieLog ( actielogid, actieid, logmeldingid, toelichting, door, op, tijdcodeid, berichtid, factuurid, navberichtid) values" +
                        $" ( {refAktielog}, {refAktie}, {refAktieStatus}, {openMsg.GetAs<string>("inhoud", null).Quote()}, {Instance.UserId}, {openMsg.GetAs<DateTime>("datumontvangen", new DateTime()).Quote(null, 1)},0,0,0, {berichtid} )", "", true);

                    sqlBase.ExecuteQuery($"update tkactie set lastlogid = {refAktielog}, actiestatus = {refAktieStatus},  status__kl1 = (select inhoud from intaakstatus where cid = {refAktieStatus})  where actieid = {refAktie}", "", true);
                }
            }
            if (AnalyseSubject(openMsg.GetAs<string>("onderwerp", null), openMsg.GetAs<string>("inhoud", null), out var extraData))
            {
                openMsg.AddRange(extraData, "extra.");
            }
        }

        /// <summary>
        /// The result has the form "Toezicht/&lt;yy&gt;.&lt;n&gt;", where yy comes from the work
        /// date and n is the per-year counter; a stored counter of 7 gives "Toezicht/&lt;yy&gt;.8".
        /// </summary>
        private string GetWusKenmerk()
        {
            var result = "Toezicht/[&jr].[&id]";
            var jrstr = Instance.WorkDate.ToString("yy");

            result = result.Replace("[&jr]", jrstr);

            var code = sqlBase.RetrieveData($"SELECT codeid, laatste FROM incode WHERE codenaam = 'Toezicht' AND jaar = {Instance.WorkDate.Year} AND administratieid = 0", "", true).FirstOrDefault();
            int laatste;

            int codeid;
            // With no counter row for the work year, a row is created with codeid one above the
            // highest existing id and laatste 1, so the first number of a year is 1.
            if (code == null)
            {
                sqlBase.RetrieveScalar<int>("insert into incode ( [codeid],[codenaam] ,[jaar],[laatste] ,[codeformaat] ,[administratieid] ) output inserted.codeId values " +
                    $"(  (SELECT COALESCE (MAX(codeid), 0) + 1 FROM  incode ), 'Toezicht', {Instance.WorkDate.Year}, 1, '', 0 )", 0, "", true);
                laatste = 1;
            }
            else
            {
                // Otherwise the counter is raised by one and written back before it is used.
                laatste = code.GetAs<int>("laatste", 0) + 1;
                codeid = code.GetAs<int>("codeid", 0);
                sqlBase.ExecuteQuery($"update incode set laatste={laatste} where codeid={codeid}", "", true);
            }
            result = result.Replace("[&id]", laatste.ToString());
            return result;
        }

        private bool AnalyseSubject(string subject, string content, out Dictionary<string, object> courtData)
        {
            courtData = new Dictionary<string, object>();
            Console.WriteLine("Analyse " + subject + " -> " + content);
            return false;
        }
    }
}
