/*
 * Deletes a dossier and the rows that depend on it across many tables, and reverses or rebuilds
 * the accounting journals tied to it. DeleteDossier is the entry point exposed through EvalMethod.
 * It parses its arguments, sends a series of SQL batches through sqlBase in parent-and-child
 * order, and returns a status text. Messages linked only to the dossier go through
 * DeleteFromBericht, which sets their state to 9, removes their folders and deletes their rows.
 * Journal removal in VerwijderJournaliseringWhere can rebuild obligations through
 * VerwerkEigenBoekstuk and recheck booking lines through ControleerEigenBoekStatus, and both of
 * these call back into it, so one removal can cascade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Security.Principal;
using System.Text;
using _selraLio;
using _selraLio.Eval;
using System.IO;
using System.Data.SqlClient;
using System.Diagnostics;
using _selraLio.Interfaces;
using _selraLio.General;

namespace _ixsaZo.EvalModules
{
    [EvalClass]
    public partial class DossierFunctions : EvalBaseClass
    {
        /// <summary>
        /// Passes every dependency to the base constructor unchanged and adds no logic of its own.
        /// </summary>
        public DossierFunctions(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
        }
        /// <summary>
        /// Returns a status text rather than a value: a message for a zero id or an unknown
        /// dossier, "fout:" followed by the exception text, or Success.
        /// </summary>
        [EvalMethod("TaskDeleteDossier", "Verwijder een dossier en alle gerelateerde gegevens")]
        public string DeleteDossier(int taskId, string environment, string openArgs)
        {
            Dictionary<string, object> params_ = openArgs.ToValueDictionary(false, true);

            int userid = params_.GetAs<int>("userid");
            int dossierid = params_.GetAs<int>("dossierid");
            bool echtcompleet = params_.GetAs<bool>("echtcompleet");
            bool vernietig = params_.GetAs<bool>("vernietig");
            StringBuilder sbSql = new StringBuilder();
            int result;

            // A dossierid of 0 stops the call before any SQL is sent.
            if (dossierid == 0)
                return "Geen dossierid opgegeven";

            // Only onderwerpid is used later. A missing row ends the call with a message, so
            // nothing is deleted for an unknown id.
            System.Data.DataRow data = sqlBase.RetrieveDataRow("select referentie, onderwerpid from dossier where dossierid=" + dossierid.ToString(), out _);
            if (data == null)
                return "Dossier niet gevonden";

            // Kept so that the journal clean-up further down runs only for dossiers whose
            // onderwerpid is 730.
            int optionid = data.GetAs<int>("onderwerpid");

            // Each batch is sent on its own and no transaction is opened here. If a batch throws,
            // the catch returns the exception text, and the batches already executed stay applied.
            try
            {
                // The flags pick one of three modes. echtcompleet also removes appointments,
                // actions and bank data. Otherwise vernietig false deletes the dossier row itself,
                // while vernietig true keeps that row and only detaches actions and appointments.
                if (echtcompleet)
                {
                    // Runs alone, before the tkagenda rows go, because both subqueries read
                    // tkagenda. It deletes only appointments that have exactly one agenda row,
                    // where that row is this dossier's. Example: appointment 7 with agenda rows
                    // for dossiers 3 and 5 survives when dossier 3 is deleted.
                    sqlBase.ExecuteQuery("delete from tkafspraak where afspraakid in (select g.afspraakid from tkagenda g group by g.afspraakid having count(dossierid) =1) and afspraakid in (select g.afspraakid from tkagenda g where dossierid=" + dossierid.ToString() + ")");
                    sbSql.AppendLine("delete from tkagenda where dossierid = " + dossierid.ToString() + ";");
                    // Involved-party rows with afspraakid 0 belong to actions, not appointments.
                    // These and the action logs are removed before tkactie, because their
                    // subqueries select the dossier's actions.
                    sbSql.AppendLine("delete from tkbetrokken where afspraakid=0 and actieid in (select actieid from tkactie where dossierid=" + dossierid.ToString() + ");");
                    sbSql.AppendLine("delete from tkactielog where actieid in (select actieid from tkactie where dossierid=" + dossierid.ToString() + ");");
                    sbSql.AppendLine("delete from tkactie where dossierid=" + dossierid.ToString() + ";");
                    sbSql.AppendLine("delete from doznummer where dossierid=" + dossierid.ToString() + ";");
                    result = sqlBase.ExecuteQuery(sbSql.ToString());
                    sbSql.Clear();

                    // Runs after the actions are deleted, so the procedures those actions referred
                    // to are now unreferenced and get removed. The clean-up is not limited to this
                    // dossier.
                    DeleteProcsEnTokens();
                }
                else if (!vernietig)
                {
                    // doversie and dossier rows are deleted only when vernietig is false, even
                    // together with echtcompleet. With vernietig true the dossier row itself
                    // stays.
                    sbSql.AppendLine("delete from doversie where dossierid = " + dossierid.ToString() + ";");
                    sbSql.AppendLine("delete from dossier where dossierid = " + dossierid.ToString() + ";");
                }
                else
                {
                    // With vernietig true, actions and appointments survive as rows whose
                    // dossierid is 0.
                    sbSql.AppendLine("update tkactie set dossierid=0 where dossierid = " + dossierid.ToString() + ";");
                    sbSql.AppendLine("update tkafspraak set dossierid = 0 where dossierid = " + dossierid.ToString() + ";");
                }

                // These statements run in every mode. Dossier content such as takeovers, involved
                // parties, documents, data and grids is deleted or detached.
                sbSql.AppendLine("update doovergenomen set dossierid = 0, nieuwdossier=0 where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from dobetrokken where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from document where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from dodata where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from dogrid where dossierid = " + dossierid.ToString() + ";");
                if (!vernietig)
                {
                    sbSql.AppendLine("delete from doversie where dossierid = " + dossierid.ToString() + ";");
                    sbSql.AppendLine("delete from dossier where dossierid = " + dossierid.ToString() + ";");
                }
                sbSql.AppendLine("delete from dotarief where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from dolink where vanuitid = " + dossierid.ToString() + ";");
                // Links go in both directions: rows that start from this dossier, and rows with
                // ankerid 1 whose id points at it.
                sbSql.AppendLine("delete from dolink where ankerid = 1 and id = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from udbureaublad where kindid = 2 and id = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from uduserbutton where kindid = 2 and id = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from uddoslog where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from adpatroon where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from tknotitie where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from tkverzamel where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from tktaakdata where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from tktoewijzing where dossierid = " + dossierid.ToString() + ";");
                // The cache match is on exact text. For dossierid 42, only content 'dossier=42' is
                // removed.
                sbSql.AppendLine("delete from wscache where content = 'dossier=" + dossierid.ToString() + "';");
                sbSql.AppendLine("update doovergenomen set dossierid=0, duur=0 where dossierid=" + dossierid.ToString() + ";");
                result = sqlBase.ExecuteQuery(sbSql.ToString());

                // Journals are removed only for this onderwerpid. This runs after the dodata rows
                // were deleted above, so the dodata update inside WisVerwerkString finds no rows
                // for this dossier's journals.
                if (optionid == 730)
                {
                    VerwijderJournaliseringWhere("adjournaal.dossierid=" + dossierid.ToString(), userid, true);
                }
                sbSql.Clear();
                // Messages are chosen while their tkberichtdossier links still exist. The IN
                // filter limits the query to this dossier's messages, and HAVING keeps only those
                // with exactly one link. A message that is also linked to another dossier only
                // loses this link below.
                if (echtcompleet)
                {
                    System.Data.DataTable dt = sqlBase.RetrieveDataTable("select tkbericht.berichtid, COunt(tkberichtdossier.bdid) as AantalVanberichtid from tkberichtdossier " +
                       " inner join tkbericht ON tkbericht.berichtid = tkberichtdossier.berichtid " +
                       " where tkberichtdossier.berichtid IN (SELECT  distinct berichtid FROM tkberichtdossier WHERE dossierid = " + dossierid.ToString() + ") " +
                       " GROUP BY tkbericht.berichtid " +
                       " HAVING Count(tkberichtdossier.berichtid) = 1;");
                    // Each id is passed on its own, so DeleteFromBericht wraps it as berichtid in
                    // (id).
                    foreach (System.Data.DataRow dr in dt.Rows)
                        DeleteFromBericht(dr.GetAs<int>("berichtid").ToString(), userid);
                }
                // adverwerking rows are matched from either side, boekregelid or metboekregelid,
                // through the dossier's bank statements. This must run before the bank rows are
                // deleted or detached next, because both subqueries join adbank on dossierid.
                sbSql.AppendLine("delete from tkberichtdossier where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from adverwerking where boekregelid in (SELECT adboekregel.boekregelid " +
                             " FROM adbank INNER JOIN adboekregel ON adbank.afschriftid = adboekregel.afschriftid " +
                             " WHERE adbank.dossierid=" + dossierid.ToString() + ");");
                sbSql.AppendLine("delete from adverwerking where metboekregelid in (SELECT adboekregel.boekregelid " +
                             " FROM adbank INNER JOIN adboekregel ON adbank.afschriftid = adboekregel.afschriftid " +
                             " WHERE adbank.dossierid=" + dossierid.ToString() + ");");
                result = sqlBase.ExecuteQuery(sbSql.ToString());
                if (echtcompleet)
                {
                    sbSql.Clear();
                    // Children go first: balances, adbankpostoormerk and booking lines. Statement
                    // sources follow, chosen through adbank, and adbank comes last because the
                    // adafschriftbron subquery still needs adbank rows tagged with this dossier.
                    sbSql.AppendLine("DELETE FROM adbanksaldo WHERE dossierid = " + dossierid.ToString() + ";");
                    sbSql.AppendLine("DELETE FROM adbankpostoormerk WHERE boekregelid IN (SELECT boekregelid FROM adboekregel WHERE dossierid = " + dossierid.ToString() + ");");
                    sbSql.AppendLine("DELETE FROM adboekregel WHERE dossierid=" + dossierid.ToString() + ";");
                    sbSql.AppendLine("DELETE FROM adafschriftbron WHERE afschriftid IN (SELECT adbank.afschriftid FROM adbank WHERE dossierid = " + dossierid.ToString() + ");");
                    sbSql.AppendLine("DELETE FROM ADBANK where dossierid=" + dossierid.ToString() + ";");
                    result = sqlBase.ExecuteQuery(sbSql.ToString());
                }
                else
                {
                    sbSql.Clear();
                    // Without echtcompleet, booking lines and statements are kept but lose their
                    // dossierid and rekdogid.
                    sbSql.AppendLine("update adboekregel set dossierid=0, rekdogid=0 where dossierid=" + dossierid.ToString() + ";");
                    sbSql.AppendLine("update adbank set dossierid =0, rekdogid=0 where dossierid=" + dossierid.ToString() + ";");
                    result = sqlBase.ExecuteQuery(sbSql.ToString());
                }
                sbSql.Clear();
                // Final batch for every mode. Child tables are cleared through subqueries before
                // their parents: adverplgrid before adverplichting, mglook before mgcommunicatie,
                // tktaakdata before tktaak, and tktelefoonverwerkt before tktelefoon.
                sbSql.AppendLine("delete from adzverantwoording where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from tkprocedure where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from adprognose where dossierid= " + dossierid.ToString() + ";");
                sbSql.AppendLine("delete from adverplgrid where verplichtingid in (select verplichtingid from adverplichting where dossierid = " + dossierid.ToString() + ");");
                sbSql.AppendLine("delete from adverplichting where dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adinstellingsregel WHERE instellingid IN (SELECT instellingid FROM adinstelling WHERE dossierid = " + dossierid.ToString() + ");");
                sbSql.AppendLine("DELETE FROM adinstelling WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adinventaris WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adoormerk WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adverdeling WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM advermtoeslag WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adverzekering WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adzbudgetplan WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adzbusiness WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adzomzet WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adzposten WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM dmdocument WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM dorapportage WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM dozaansluiting WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mgbudgetpost WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mglook WHERE mgcommunicatieid IN (SELECT mgcommunicatieid FROM mgcommunicatie WHERE dossierid = " + dossierid.ToString() + ");");
                sbSql.AppendLine("DELETE FROM mgcommunicatie WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mgdoelstelling WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mginventarisatie WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mgvolledig WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM mgwerkafspraak WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM tkmemo WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM tktaakdata WHERE taakid IN (SELECT taakid FROM tktaak WHERE dossierid = " + dossierid.ToString() + ");");
                sbSql.AppendLine("DELETE FROM tktaak WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM tktelefoonverwerkt WHERE telefoonid IN (SELECT telefoonid FROM tktelefoon WHERE dossierid = " + dossierid.ToString() + ");");
                sbSql.AppendLine("DELETE FROM tktelefoon WHERE dossierid =  " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM tktermijn WHERE dossierid = " + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adpatroon WHERE dossierid = " + dossierid.ToString() + ";");
                // Uses SQL Server's DELETE ... FROM join form to remove the log rows of the
                // dossier's adschuld rows before adschuld itself.
                sbSql.AppendLine("DELETE FROM adschuldlog FROM adschuldlog INNER JOIN adschuld ON adschuldlog.schuldid=adschuld.schuldid WHERE adschuld.dossierid=" + dossierid.ToString() + ";");
                sbSql.AppendLine("DELETE FROM adschuld WHERE dossierid=" + dossierid.ToString() + ";");
                result = sqlBase.ExecuteQuery(sbSql.ToString());
            }
            catch (Exception e)
            {
                return "fout: bij verwijderen dossier: " + dossierid.ToString() + ", " + e.Message;
            }
            // Reached when no batch threw. Errors inside the try block come back as text, not as
            // an exception.
            return "Success";
        }
        /// <summary>
        /// ids is either a comma list of message ids or a ready WHERE condition. A blank value or
        /// "0" does nothing.
        /// </summary>
        private void DeleteFromBericht(string ids, int userId)
        {
            if (ids.IsBlank() || ids == "0")
                return;

            // Text without =, > or < is treated as an id list, so "12,15" becomes B.berichtid in
            // (12,15). Text containing any of those characters is used as the condition unchanged.
            if ((!ids.Contains("=") && !ids.Contains(">") && !ids.Contains("<")))
                ids = "B.berichtid in (" + ids + ")";

            // Selects messages whose linked inbericht has an afhandeling containing V, or whose
            // inberichtid is negative. The left join to tkattachment with contenttype 'bericht',
            // together with HAVING Count(A.berichtid) = 0, keeps only messages that no such
            // attachment refers to.
            string sql = "select b.berichtid,b.mailuid,b.inuit,b.inberichtid,b.toestand "
                         + " from tkbericht b left join inbericht i on i.berichtid=b.inberichtid "
                         + " left join tkattachment a on cast(b.berichtid as nvarchar) = rtrim(cast(a.attachment as nvarchar)) AND a.contenttype='bericht'"
                         + " where " + ids + " and (i.afhandeling Like '%V%' or b.inberichtid < 0) "
                         + " group by b.berichtid,b.mailuid,b.inuit,b.inberichtid,b.toestand " +
                         " having Count(A.berichtid) = 0";
            var data = sqlBase.RetrieveDataTable(sql);
            // No match means no state change, no folder removal and no delete.
            if (data.Rows.Count == 0)
                return;


            List<int> msgIds = new List<int>();
            foreach (DataRow dr in data.Rows)
            {
                if (dr.GetAs<int>("Toestand") == 1)
                    HerstelOmdatBerichtNietGestuurd(dr.GetAs<int>("berichtid"));

                // The folder goes before the rows, because RemoveBerichtDir reads the message date
                // from tkbericht, which the batch below deletes.
                RemoveBerichtDir(dr.GetAs<int>("berichtid"), userId);

                // With at most 50 matches the list grows by one id per row, so each pass acts on
                // every id gathered so far. For rows 4 and 9, the first pass handles (4) and the
                // second (4,9).
                if (data.Rows.Count <= 50)
                    msgIds.Add(dr.GetAs<int>("berichtid"));

                if (data.Rows.Count > 50)
                {
                    // Above 50 matches the list comes from a fresh query. Dropping the extra
                    // columns from both the select list and the group by leaves the same filters
                    // returning only berichtid.
                    string berichtIdSql = sql.Replace(",b.mailuid,b.inuit,b.inberichtid,b.toestand", "");
                    var berichtIdData = sqlBase.RetrieveDataTable(berichtIdSql);
                    msgIds = (from DataRow r in berichtIdData.Rows select r.GetAs<int>("berichtid")).ToList();
                }

                // The state change runs before the deletes, because it reads tkberichtrol and
                // tkbericht rows that the batch removes.
                BerichtInToestand(userId, string.Join(",", msgIds), 9);

                string berichtIds = string.Join(",", msgIds);
                // Dependent rows are deleted with tkbericht, and rows elsewhere that only point at
                // these messages are kept with the reference reset to 0 or null. tkactiedata rows
                // match on negated actieid, so message 12 matches actieid -12.
                string deleteSql = "delete from tkattachment where berichtid in ( " + berichtIds + ");" +
                    "\r\ndelete from tkberichtrol where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkberichtdata where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkactielog where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkberichtdossier where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkmemo where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkactiedata where -actieid in (" + berichtIds + ");" +
                    "\r\ndelete from tkberichtcontent where berichtid in (" + berichtIds + ");" +
                    "\r\ndelete from tkbericht where berichtid in (" + berichtIds + ");" +
                    "\r\nDELETE FROM tktoewijzing WHERE berichtid in (" + berichtIds + ");" +
                    "\r\nupdate dmprognose set berichtid = 0 where berichtid in (" + berichtIds + ");" +
                    "\r\nupdate wustaak set berichtid = null where berichtid in (" + berichtIds + ");" +
                    "\r\nupdate tkactielog set navberichtid = 0 where navberichtid in (" + berichtIds + ");" +
                    "\r\nupdate tkberichtrol set bevestigd = 0 where bevestigd in (" + berichtIds + ")";

                sqlBase.ExecuteQuery(deleteSql);
            }
        }
        /// <summary>
        /// Sets the listed messages to state nwetoestand. The udmailsync insert runs first so it
        /// can read each message's current toestand as the source folder, unless a wastoestand
        /// above 0 overrides it. Only messages with inberichtid 5 and a non-empty messageid get
        /// sync rows, one per tkberichtrol row.
        /// </summary>
        private void BerichtInToestand(int userId, string ids, int nwetoestand, int wastoestand = 0)
        {
            _ = sqlBase.ExecuteQuery("Insert into udmailsync(messageid, mailuid, mailAccountId, isfolder, naarfolder) " +
                       " select messageid, r.mailuid, r.mailaccountid, case when " + wastoestand.ToString() + ">0 then " + wastoestand.ToString() +
                       " else b.toestand end as isfolder, " + nwetoestand.ToString() + " as naarfolder from tkberichtrol r inner join tkbericht b on r.berichtid=b.berichtid " +
                       " where b.berichtid in (" + ids + ") and b.inberichtid=5 and messageid > ''");
            // Only state 9 stamps klaarop with the current work moment and klaardoor with the
            // user. Any other state sets them to null and 0.
            _ = sqlBase.ExecuteQuery("update tkbericht set toestand=" + nwetoestand.ToString() +
                ", klaarop=" + (nwetoestand == 9 ? Instance.WorkDate.Werkmoment(0).Quote() : "null") +
                ",klaardoor=" + (nwetoestand == 9 ? userId : 0).ToString() +
                    " where berichtid in (" + ids + ")");
        }
        /// <summary>
        /// The folder is built from the filedir setting, a berichten subfolder, the message date as
        /// yyyyMM and the id. Message 42 dated in March of year N gives filedir\berichten\N03\42\.
        /// </summary>
        private void RemoveBerichtDir(int berichtid, int userId)
        {
            DateTime berDate = sqlBase.RetrieveScalar<DateTime>("select datumtijd from tkbericht where berichtid=" + berichtid.ToString());

            string direc = Path.Combine(Instance.SystemDictionary.GetAs<string>("filedir"), "berichten", berDate.ToString("yyyyMM"), berichtid.ToString()) + @"\";
            // When the folder exists here, its files are deleted and then the folder.
            // Directory.Delete without recursion throws if a subfolder remains, and that exception
            // reaches the caller.
            if (Directory.Exists(direc))
            {
                foreach (string file in Directory.GetFiles(direc))
                    File.Delete(file);
                Directory.Delete(direc);
            }
            else
            {
                // Otherwise a deletefile job for service server 2workvan is queued in gequeue,
                // with the folder and *.* in the parameter text. Its queueid comes from
                // GetPrimaryKey before the insert.
                int id = sqlBase.GetPrimaryKey("gequeue");
                string sqlQ = "insert into gequeue(queueid, moment, serviceserver, gebruikerid, uittevoeren, aanroep, voortgang, voortgang2, op, duur, eenheden, keren, opeen)" +
                " values (@queueid, getdate(), '2workvan', @whoami, 'deletefile', @padbestand, '', '', null, 0, 0, 0, 0)";
                List<SqlParameter> sqlParams = new List<SqlParameter>()
                {
                    new SqlParameter("@queueid", id),
                    new SqlParameter("@whoami", userId),
                    new SqlParameter("@padbestand", "file=" + direc + "*.*&respons=0")

                };
                sqlBase.ExecuteQuery(sqlQ, sqlParams);
            }
        }
        private void HerstelOmdatBerichtNietGestuurd(int berichtId) { Debugger.Break(); }
        /// <summary>
        /// clause is raw SQL placed after WHERE. The join with adxjournaalsoort supplies each
        /// journal type's bijverwijderen SQL.
        /// </summary>
        private void VerwijderJournaliseringWhere(string clause, int userId, bool clusterDoor = true)
        {
            // welke journaliseringen?
            var t = sqlBase.RetrieveDataTable("select adjournaal.journaalid, adjournaal.journaalsoortid, adjournaal.boekjaar, adjournaal.prognoseid, adjournaal.boekregelid, adjournaal.dossierid, "
                  + " adjournaal.dogid, adjournaal.inventarisid, adjournaal.verplichtingid, adjournaal.clusterid, bijverwijderen "
                  + "  from adjournaal inner join adxjournaalsoort on adjournaal.journaalsoortid=adxjournaalsoort.journaalsoortid where " + clause);
            foreach (DataRow dr in t.Rows)
            {
                // Posts are deleted before their journal row, in one batch together with the
                // type-specific follow-up SQL.
                string sql = "delete from adjournaalpost where journaalid = " + dr.GetAs<int>("journaalid").ToString() + "; " +
                          " \r\ndelete from adjournaal where journaalid = " + dr.GetAs<int>("journaalid").ToString() + ";\r\n";
                var bijVerwijderenSql = dr.GetAs<string>("bijverwijderen", "");
                // Placeholders in bijverwijderen take this journal's values, so with boekregelid
                // 17, [+boekregelid] becomes 17. An empty text, which is the fallback, adds no
                // extra SQL.
                bijVerwijderenSql = bijVerwijderenSql.Replace("[+prognoseid]", dr.GetAs<int>("prognoseid").ToString());
               
                bijVerwijderenSql = bijVerwijderenSql.Replace("[+dogid]", dr.GetAs<int>("dogid").ToString());
                bijVerwijderenSql = bijVerwijderenSql.Replace("[+boekregelid]", dr.GetAs<int>("boekregelid").ToString());
                bijVerwijderenSql = bijVerwijderenSql.Replace("[+inventarisid]", dr.GetAs<int>("inventarisid").ToString());
                bijVerwijderenSql = bijVerwijderenSql.Replace("[+verplichtingid]", dr.GetAs<int>("verplichtingid").ToString());

                sqlBase.ExecuteQuery(sql + bijVerwijderenSql);

                // Once the journal is gone, the booking line's processed state is rechecked, which
                // can reset the line and remove further journals.
                if (dr.GetAs<int>("boekregelid") > 0)
                    ControleerEigenBoekStatus(dr.GetAs<int>("boekregelid"), userId);

                // For a journal with a forecast, that forecast's obligation is reprocessed
                // depending on its gridid. Other gridid values, and forecasts without an
                // obligation, get no follow-up.
                if (dr.GetAs<int>("prognoseid") > 0)
                {
                    var d = sqlBase.RetrieveDataRow("SELECT adverplichting.gridid, adverplichting.verplichtingid, adprognose.prognoseid, adprognose.Statusid, adverplichting.gridid, adverplichting.betaalwijzeid " +
                    " FROM adprognose INNER JOIN adverplichting ON adprognose.verplichtingid = adverplichting.verplichtingid " +
                    " WHERE adprognose.prognoseid=" + dr.GetAs<int>("prognoseid").ToString(), out _);
                    if (d != null)
                    {
                        if (d.GetAs<int>("gridid") == 2700)
                            JournaliseerDeclaratie(d.GetAs<int>("verplichtingid"));
                        else if (d.GetAs<int>("gridid") == 2730)
                            VerwerkEigenBoekstuk(d.GetAs<int>("verplichtingid"), userId);
                    }
                }

                // Other journals in the same cluster go too, excluding the current journal id. The
                // nested call passes clusterDoor false, so it does not follow their clusters
                // again.
                if (dr.GetAs<int>("clusterid") > 0 & clusterDoor)
                    VerwijderJournaliseringWhere("adjournaal.clusterid=" + dr.GetAs<int>("clusterid").ToString() + " and adjournaal.journaalid<>" + dr.GetAs<int>("journaalid").ToString(), userId, false);

                // The delete SQL is passed on and runs again in the same batch as the dodata
                // update. The journal's boekjaar decides which year is cut from m5.
                WisVerwerkString(sql, dr.GetAs<int>("dossierid"), dr.GetAs<int>("boekjaar"), 0, 0);
            }
           
        }
        /// <summary>
        /// Rebuilds the forecasts and journals of obligation verplichtingId. It records the
        /// existing forecasts, deletes the old journals and any forecasts it does not keep, and
        /// inserts a new forecast when the payment type calls for one. It then journals the
        /// obligation and spreads the amounts over ledger accounts.
        /// </summary>
        private void VerwerkEigenBoekstuk(int verplichtingId, int userId, bool controle = false)
        {
            int i = 0;
            // Reads every journal whose forecast belongs to this obligation, either as factuurid
            // or as verplichtingid. The booking line amount comes back as bedr.
            var ds = sqlBase.RetrieveDataTable("select statusid, journaalid, adboekregel.boekregelid, adboekregel.verwerking, adprognose.prognoseid, adboekregel.bedrag as bedr, adprognose.bedrag from adjournaal inner join adprognose on adjournaal.prognoseid = adprognose.prognoseid "
               + " left join adboekregel on adjournaal.boekregelid = adboekregel.boekregelid where adprognose.factuurid=" + verplichtingId.ToString() + " or adprognose.verplichtingid=" + verplichtingId.ToString());
            // isexploitatie is true when the adverplgrid row with l1 3 has a non-zero l3.
            bool isexploitatie = sqlBase.RetrieveScalar<int>("select l3 from adverplgrid where verplichtingid=" + verplichtingId.ToString() + " and l1=3") != 0;

            // Parallel arrays indexed by row position, with i as the shared index.
            int[] progid;
            int[] status;
            int[] journaalid;
            int[] bdr;
            List<int> toewijzen = new List<int>();
            if (ds.Rows.Count > 0)
            {
                progid = new int[ds.Rows.Count];
                status = new int[ds.Rows.Count];
                journaalid = new int[ds.Rows.Count];
                bdr = new int[ds.Rows.Count];
                foreach (DataRow dr in ds.Rows)
                {
                    progid[i] = dr.GetAs<int>("prognoseid");
                    status[i] = dr.GetAs<int>("statusid");
                    journaalid[i] = dr.GetAs<int>("journaalid");
                    bdr[i] = dr.GetAs<int>("bedr");
                    // A forecast above status 22 is kept, by adding it to toewijzen, when its
                    // booking line amount equals the forecast amount or its status is 50.
                    // Otherwise it is compared with payments that other obligations booked on the
                    // same lines.
                    if (status[i] > 22)
                    {
                        if (dr.GetAs<int>("boekregelid") > 0 && dr.GetAs<int>("bedrag") == dr.GetAs<int>("bedr"))
                        {
                            toewijzen.Add(dr.GetAs<int>("prognoseid"));
                            // A matched booking line that is still unprocessed is marked processed
                            // for its full amount.
                            if (dr.GetAs<int>("verwerking") == 0)
                                sqlBase.ExecuteQuery("update adboekregel set verwerking=2, verwerkteposten=1, verwerktbedrag=" + dr.GetAs<int>("bedrag").ToString() + " where boekregelid=" + dr.GetAs<int>("boekregelid").ToString());
                        }
                        else if (status[i] == 50)
                        {
                            toewijzen.Add(dr.GetAs<int>("prognoseid"));
                        }
                        else
                        {
                            // betaald sums the forecasts of other obligations journaled against
                            // this obligation's booking lines.
                            int betaald = sqlBase.RetrieveScalar<int>("select sum(adprognose.bedrag) as betaald from adjournaal "
                           + " inner join adprognose on adjournaal.prognoseid=adprognose.prognoseid "
                           + " inner join adverplichting on adprognose.verplichtingid=adverplichting.verplichtingid "
                           + " where boekregelid in (SELECT adboekregel.boekregelid FROM (adprognose INNER JOIN adjournaal ON adprognose.prognoseid = adjournaal.prognoseid) INNER JOIN adboekregel ON adjournaal.boekregelid = adboekregel.boekregelid WHERE adprognose.verplichtingid=" + verplichtingId.ToString() + ") and adprognose.verplichtingid<>" + verplichtingId.ToString());
                            if (dr.GetAs<int>("boekregelid") > 0 && dr.GetAs<int>("bedrag") + betaald != dr.GetAs<int>("bedr"))
                                status[i] = 0;
                            else if (dr.GetAs<int>("boekregelid") == 0 && betaald == 0 && dr.GetAs<int>("journaalid") > 0)
                            {
                                VerwijderJournaliseringWhere("adjournaal.journaalid=" + dr.GetAs<int>("journaalid").ToString(), userId, true); // terugzetten als niet meer betaald
                                status[i] = 0; // vrij maken
                            }
                        }
                    }
                    else if (status[i] > 22 && controle)
                        return;

                    i++;
                }
            }
            else
            {
                // With no rows, one zeroed slot keeps the later reads of status[0] and the array
                // loops valid. A zero id is skipped at the end.
                progid = new int[1];
                status = new int[1];
                journaalid = new int[1];
                bdr = new int[1];
                progid[0] = 0;
                status[0] = 0;
                journaalid[0] = 0;
                bdr[0] = 0;
            }

            var verplichtingRow = sqlBase.RetrieveDataRow("SELECT adverplichting.betaalomschrijving, adverplichting.rekeningid, adverplichting.tekst1, adverplichting.tegenrekening, adverplichting.datum, adverplichting.hek, adverplichting.betaalwijzeid, adverplichting.dossierid, dossier.administratieid, adverplichting.factuurid, adverplichting.eerstekeer, adverplichting.aantal, adverplichting.aantal2, adverplichting.datum2, adverplichting.bedrag, adxgrootboek.MatrixID, adxgrootboek.afschrijvenin "
                  + " FROM (adverplichting INNER JOIN dossier ON adverplichting.dossierid = dossier.dossierid) LEFT JOIN adxgrootboek ON adverplichting.rekeningid = adxgrootboek.rekeningID "
                  + " where verplichtingid = " + verplichtingId.ToString(), out _);
            // An unknown obligation stops the method here, after any updates the loop above
            // already made.
            if (verplichtingRow == null)
                return;

            // Old journals go first, then every forecast not in toewijzen. DefaultIfEmpty(0) turns
            // an empty list into not in (0), which keeps the SQL valid.
            VerwijderJournaliseringWhere("adjournaal.verplichtingid=" + verplichtingId.ToString(), userId, true);
            sqlBase.ExecuteQuery("delete from adprognose where verplichtingid = " + verplichtingId.ToString() + " and adprognose.prognoseid not in (" + string.Join(", ", toewijzen.DefaultIfEmpty(0)) + ")");

            int prognoseid;
            // With no factuurid, the forecast that names this obligation as its factuurid is
            // looked up. The invoice and direct-debit branches pass it to resetprognose.
            if (verplichtingRow.GetAs<int>("factuurid") == 0)
            {
                prognoseid = sqlBase.RetrieveScalar<int>("select prognoseid from adprognose where factuurid=" + verplichtingId.ToString());
            }
            else
            {
                prognoseid = 0;
            }
            int rekeningid = verplichtingRow.GetAs<int>("rekeningid");
            // When no ledger account is set, and the whole amount sits in aantal2 with aantal 0,
            // the dossier's account with soort 180 is taken and saved on the obligation.
            if (rekeningid == 0 && verplichtingRow.GetAs<int>("bedrag") == verplichtingRow.GetAs<int>("aantal2") && verplichtingRow.GetAs<int>("aantal") == 0)
            {
                rekeningid = sqlBase.RetrieveScalar<int>("select rekeningid from adxgrootboek where dossierid=" + verplichtingRow.GetAs<int>("dossierid").ToString() + " and soort=180");
                sqlBase.ExecuteQuery("update adverplichting set rekeningid=" + rekeningid.ToString() + " where verplichtingid=" + verplichtingId.ToString());
            }
            int betaalwijzeid = verplichtingRow.GetAs<int>("Betaalwijzeid");

            string op = "Null";
            // bedrag is never positive: inversGetal of the absolute value, so 125 and -125 both
            // give -125.
            int bedrag = inversGetal(Math.Abs(verplichtingRow.GetAs<int>("bedrag")));
            int dossiernummer = verplichtingRow.GetAs<int>("dossierid");
            int administratienummer = verplichtingRow.GetAs<int>("administratieid");
            string betaalkenmerk = verplichtingRow.GetAs<string>("betaalomschrijving", "").Quote();
            int balansCode;
            int prognoseStatusId;
            int verwerken = 0;
            int start = 1;
            // Defaults for the journaling date and flags. Each branch below sets balansCode and
            // omschrijving and may override these.
            string datumjournaliseren = verplichtingRow.GetAs<DateTime>("eerstekeer").Quote();
            string omschrijving;
            switch (verplichtingRow.GetAs<int>("Betaalwijzeid"))
            {
                case 1: // factuur
                    if (verplichtingRow.GetAs<int>("factuurid") > 0)
                    {
                        // A prognoseStatusId of -1 means no forecast is inserted below.
                        prognoseStatusId = -1;
                        balansCode = -160;
                        omschrijving = "Ontvangen termijnnota " + verplichtingRow.GetAs<string>("hek");
                    }
                    else
                    {
                        prognoseStatusId = 0;
                        verwerken = 1;
                        start = 0;
                        balansCode = -160;
                        omschrijving = "Ontvangen factuur " + verplichtingRow.GetAs<string>("hek");
                        datumjournaliseren = verplichtingRow.GetAs<DateTime>("datum").Quote();
                        if (prognoseid > 0)
                            resetprognose(prognoseid);
                    }
                    break;
                case 8: // cc
                    balansCode = -220;
                    omschrijving = "Creditcardbetaling " + verplichtingRow.GetAs<string>("hek");
                    prognoseStatusId = 0;
                    verwerken = 0;
                    start = 1;
                    break;
                case 2: // incasso
                    if (verplichtingRow.GetAs<int>("factuurid") > 0)
                    {
                        prognoseStatusId = -1;
                        verwerken = 0;
                        start = 1;
                        balansCode = -160;
                        omschrijving = "Ontvangen termijnnota " + verplichtingRow.GetAs<string>("hek");
                        // For a term note, the planned forecast on factuurid's obligation whose
                        // plandatum equals datum2 moves to status 6 and points back through
                        // factuurid. SQL reads the old values on the right, so wasstatus2 gets the
                        // old wasstatus1 and wasstatus1 gets the old status.
                        sqlBase.ExecuteQuery("update adprognose set betaalomschrijvingkt1=" + betaalkenmerk + ", datum=" + verplichtingRow.GetAs<DateTime>("datum").Quote()
                       + ",betaalbaar=0,overmaken=null,statusid=6, wasstatus1=statusid, wasstatus2=wasstatus1, bedrag=-" + verplichtingRow.GetAs<int>("bedrag").ToString() + ",verwerken = 1, factuurid=" + verplichtingId.ToString() + " where adprognose.prognoseid not in (" +
                      string.Join(", ", toewijzen.DefaultIfEmpty(0)) + ") and plandatum=" + verplichtingRow.GetAs<DateTime>("datum2").Quote() + " and verplichtingid=" + verplichtingRow.GetAs<int>("factuurid").ToString());
                    }
                    else
                    {
                        prognoseStatusId = 0;
                        verwerken = 0;
                        start = 1;
                        balansCode = -160;
                        omschrijving = "Ontvangen incassonota " + verplichtingRow.GetAs<string>("hek");
                        datumjournaliseren = verplichtingRow.GetAs<DateTime>("datum").Quote();
                        if (prognoseid > 0)
                            resetprognose(prognoseid);
                    }
                    break;
                case 6: // pin
                    prognoseStatusId = 0;
                    verwerken = 0;
                    start = 1;
                    balansCode = -220;
                    omschrijving = "Pinbetaling " + verplichtingRow.GetAs<string>("hek");
                    datumjournaliseren = verplichtingRow.GetAs<DateTime>("eerstekeer").Quote();
                    break;
                case 7: // betaalregeling
                case 9: // extern
                    if (verplichtingRow.GetAs<int>("factuurid") > 0)
                    {
                        prognoseStatusId = -1;
                        verwerken = 0;
                        start = 1;
                        balansCode = -160;
                        omschrijving = "Ontvangen termijnnota " + verplichtingRow.GetAs<string>("hek");
                        // The same shift as the direct-debit branch, but into status 22 and
                        // without changing datum.
                        sqlBase.ExecuteQuery("update adprognose set betaalomschrijvingkt1=" + betaalkenmerk + ", betaalbaar=0, overmaken=null, wasstatus2=wasstatus1, wasstatus1=statusid, statusid=22, bedrag=-" + verplichtingRow.GetAs<int>("bedrag").ToString() + ",verwerken = 1, factuurid=" + verplichtingId.ToString() + " where adprognose.prognoseid not in (" +
                        string.Join(", ", toewijzen.DefaultIfEmpty(0)) + ") and plandatum=" + verplichtingRow.GetAs<DateTime>("datum2").Quote() + " and verplichtingid=" + verplichtingRow.GetAs<int>("factuurid").ToString());
                    }
                    else
                    {
                        prognoseStatusId = 22;
                        verwerken = 0;
                        start = 1;
                        balansCode = -160;
                        omschrijving = "Ontvangen factuur " + verplichtingRow.GetAs<string>("hek");
                        datumjournaliseren = verplichtingRow.GetAs<DateTime>("datum", verplichtingRow.GetAs<DateTime>("eerstekeer")).Quote();
                    }
                    break;
                case 23: // creditnota
                    prognoseStatusId = 19;
                    verwerken = 0;
                    start = 1;
                    balansCode = -160;
                    omschrijving = "Ontvangen creditnota " + verplichtingRow.GetAs<string>("hek");
                    datumjournaliseren = verplichtingRow.GetAs<DateTime>("eerstekeer").Quote();
                    // Credit notes flip the sign without Math.Abs, so 125 gives -125 and -40 gives
                    // 40.
                    bedrag = inversGetal(verplichtingRow.GetAs<int>("bedrag"));
                    break;
                default: // Kas / betaalkas
                    prognoseStatusId = -1;
                    verwerken = 0;
                    start = 0;
                    // Any other betaalwijzeid books against its own absolute value. Betaalwijzeid
                    // 24 therefore gives balansCode 24, which the block for 24 clears later.
                    balansCode = Math.Abs(verplichtingRow.GetAs<int>("Betaalwijzeid")); // boekstuk
                    omschrijving = "Kas/Rekening courant " + verplichtingRow.GetAs<string>("hek");
                    datumjournaliseren = verplichtingRow.GetAs<DateTime>("eerstekeer").Quote();
                    break;
            }
            // prognoseStatusId of -1 means no new forecast is inserted. Otherwise the first row's status
            // decides whether a settled forecast is reused or a new one is inserted.
            if (prognoseStatusId >= 0)
            {
                // A kept first forecast above status 22 is reused, so no new forecast is inserted.
                if (status[0] > 22)
                {
                    prognoseStatusId = status[0];

                    verwerken = 0;
                    start = 0;
                }
                else
                {
                    // Column order matters: the local verwerken fills betaalbaar and start fills
                    // verwerken. tekst1 fills betaalkenmerk, the local betaalkenmerk fills
                    // betaalomschrijvingkt1, and op fills overmaken.
                    sqlBase.ExecuteQuery("insert into adprognose(verplichtingid, dossierid, eigenaarid, datum, overmaken, plandatum, bedrag, basisbedrag, statusid, oormerk, betaalrunid, foutcode, verklaring, factuurid, betaalbaar, verwerken, betaalkenmerk, "
                    + "betaalwijzeid, prioriteit, tegenrekening,  pgbid, op, door, wasstatus1, wasstatus2, betaalomschrijvingkt1) values (" + verplichtingId.ToString() + "," + dossiernummer.ToString() + "," + administratienummer.ToString()
                    + "," + datumjournaliseren + "," + op + "," + datumjournaliseren + "," + bedrag.ToString() + "," + bedrag.ToString() + "," + prognoseStatusId.ToString() + ",''" + ",0,0,'',0," + verwerken.ToString() + ","
                    + start.ToString() + "," + verplichtingRow.GetAs<string>("tekst1").Quote() + "," + verplichtingRow.GetAs<int>("Betaalwijzeid").ToString() + ",4," + verplichtingRow.GetAs<int>("tegenrekening").ToString() + ",0, " + Instance.WorkDate.Werkmoment(0).Quote(null, 1) + ", " + userId.ToString() + ",0,0," + betaalkenmerk + ")");
                }
            }
            // The value journaliseer returns is used below as the journal id for deleting and
            // adding posts. The three calls cover credit notes, an amount held wholly in aantal2,
            // and the general case.
            int jaar;
            if (betaalwijzeid == 23)
                jaar = journaliseer(omschrijving, verplichtingRow.GetAs<DateTime>("eerstekeer"), dossiernummer, 5, 0, 0, verplichtingId, 0, verplichtingRow.GetAs<int>("rekeningid"), 0, verplichtingRow.GetAs<int>("aantal"), -180, 0, verplichtingRow.GetAs<int>("aantal2"), balansCode, bedrag);
            else if (verplichtingRow.GetAs<int>("aantal2") == verplichtingRow.GetAs<int>("bedrag") && verplichtingRow.GetAs<int>("aantal") == 0)
                jaar = journaliseer(omschrijving, verplichtingRow.GetAs<DateTime>("eerstekeer"), dossiernummer, 5, 0, 0, verplichtingId, 0, -180, verplichtingRow.GetAs<int>("aantal2"), 0, balansCode, 0, verplichtingRow.GetAs<int>("bedrag"));
            else
                jaar = journaliseer(omschrijving, verplichtingRow.GetAs<DateTime>("eerstekeer"), dossiernummer, 5, 0, 0, verplichtingId, 0, verplichtingRow.GetAs<int>("rekeningid"), verplichtingRow.GetAs<int>("aantal"), 0, -180, verplichtingRow.GetAs<int>("aantal2"), 0, balansCode, 0, verplichtingRow.GetAs<int>("bedrag"));

            int wijzegrootboekrekeningid = 0;
            string journaalissofinwijzing;
            int kostrekeningid = 0;
            if (isexploitatie)
            {
                // When exploitatie applies and an account for -231 is found, an extra journal with
                // journaalsoortid 30 is created.
                kostrekeningid = getgrootboekrekeningid(verplichtingRow.GetAs<int>("dossierid"), jaar, -231);
                if (kostrekeningid > 0)
                {
                    wijzegrootboekrekeningid = sqlBase.GetPrimaryKey("adjournaal");
                    // Its period lies in a neighbouring year. A month of 8 in year N gives N+1
                    // followed by 01, and a month of 3 gives N-1 followed by 13. The first four
                    // characters become boekjaar.
                    if (verplichtingRow.GetAs<DateTime>("eerstekeer").Month > 6)
                        journaalissofinwijzing = (verplichtingRow.GetAs<DateTime>("eerstekeer").Year + 1).ToString() + "01";
                    else
                        journaalissofinwijzing = (verplichtingRow.GetAs<DateTime>("eerstekeer").Year - 1).ToString() + "13";
                    sqlBase.ExecuteQuery("insert into adjournaal(journaalid, boekjaar, periode, omschrijving, verplichtingid, dossierid, journaalsoortid) values (" + wijzegrootboekrekeningid.ToString() + "," + journaalissofinwijzing.Substring(0, 4)
                        + "," + journaalissofinwijzing + "," + ("Factuur " + verplichtingRow.GetAs<string>("hek")).Quote() + "," + verplichtingId.ToString() + "," + verplichtingRow.GetAs<int>("dossierid").ToString() + ",30)");
                }
            }

            // Rows with l1 1 split the amount, with l3 as the account and l2 as the amount. The
            // single post on rekeningid is removed first and replaced by one post per row.
            var verdelingen = sqlBase.RetrieveDataTable("select * from adverplgrid where l1=1 and verplichtingid=" + verplichtingId.ToString());
            int saldo = 0;
            if (verdelingen.Rows.Count > 0)
            {
                // diverse grootboekreknigen
                sqlBase.ExecuteQuery("delete from adjournaalpost where journaalid=" + jaar.ToString() + " and rekeningid=" + rekeningid.ToString());
                foreach (DataRow dr in verdelingen.Rows)
                {
                    // Credit notes put l2 in the fourth argument, others in the third. With the
                    // extra journal, each row is mirrored on kostrekeningid and summed into saldo.
                    if (betaalwijzeid == 23)
                    {
                        if (wijzegrootboekrekeningid > 0)
                        {
                            insertjournaalpost(wijzegrootboekrekeningid, kostrekeningid, 0, dr.GetAs<int>("l2"));
                            insertjournaalpost(jaar, kostrekeningid, 0, dr.GetAs<int>("l2"));
                            saldo -= dr.GetAs<int>("l2");
                        }
                        else
                            insertjournaalpost(jaar, dr.GetAs<int>("l3"), 0, dr.GetAs<int>("l2"));
                    }
                    else
                    {
                        if (wijzegrootboekrekeningid > 0)
                        {
                            insertjournaalpost(wijzegrootboekrekeningid, dr.GetAs<int>("l3"), dr.GetAs<int>("l2"), 0);
                            insertjournaalpost(jaar, kostrekeningid, dr.GetAs<int>("l2"), 0);
                            saldo += dr.GetAs<int>("l2");
                        }
                        else
                            insertjournaalpost(jaar, dr.GetAs<int>("l3"), dr.GetAs<int>("l2"), 0);
                    }
                }
            }
            else if (isexploitatie)
            {
                // Without a split, the existing posts on rekeningid move to kostrekeningid and are
                // mirrored into the extra journal under the old account, with their net amounts
                // summed.
                var t = sqlBase.RetrieveDataTable("select * from adjournaalpost where journaalid=" + jaar.ToString() + " and rekeningid=" + rekeningid.ToString());
                if (wijzegrootboekrekeningid > 0)
                {
                    saldo = 0;
                    foreach (DataRow dr in t.Rows)
                    {
                        sqlBase.ExecuteQuery("update adjournaalpost set rekeningid=" + kostrekeningid.ToString() + " where journaalpostid=" + dr.GetAs<int>("journaalpostid").ToString());
                        insertjournaalpost(wijzegrootboekrekeningid, dr.GetAs<int>("rekeningid"), dr.GetAs<int>("debet") - dr.GetAs<int>("credit"), 0);
                        saldo += dr.GetAs<int>("debet") - dr.GetAs<int>("credit");
                    }
                }
            }

            // A closing post on kostrekeningid balances the extra journal. Rows of 100 and 50 give
            // a saldo of 150, passed as the fourth argument.
            if ((wijzegrootboekrekeningid > 0) && (saldo != 0))
                insertjournaalpost(wijzegrootboekrekeningid, kostrekeningid, 0, saldo);
            int nieuwprognoseid = 0;
            // Only for betaalwijzeid 24: the post on balansCode is removed and rebuilt from the
            // rows with l1 2.
            if (betaalwijzeid == 24)
            {
                var verdring = sqlBase.RetrieveDataTable("select * from adverplgrid where l1=2 and verplichtingid=" + verplichtingId.ToString());
                if (verdring.Rows.Count > 0)
                {
                    sqlBase.ExecuteQuery("delete from adjournaalpost where journaalid=" + jaar.ToString() + " and rekeningid=" + balansCode.ToString());
                    foreach (DataRow dr in verdring.Rows)
                    {
                        // l3 sets the account for this row and later ones. A negative l3 becomes
                        // its absolute value (-160 gives 160), l3 6 sets -220, and any other l3
                        // keeps the previous row's account.
                        if (dr.GetAs<int>("l3") < 0)
                            balansCode = Math.Abs(dr.GetAs<int>("l3"));
                        else if (dr.GetAs<int>("l3") == 6)
                        {
                            balansCode = -220; // creditnota
                            // A new forecast is inserted for the row. When an open invoice (status
                            // 97 or 98) matches the negated amount, its journal is linked to the new
                            // forecast, which takes over its status. Every row, including the last,
                            // is compared.
                            nieuwprognoseid = sqlBase.RetrieveScalar<int>("insert into adprognose(verplichtingid, dossierid, eigenaarid, datum, overmaken, plandatum, bedrag, basisbedrag, statusid, oormerk, betaalrunid, foutcode, verklaring, factuurid, betaalbaar, verwerken, betaalkenmerk, betaalwijzeid, prioriteit, tegenrekening,"
                            + "  pgbid, op, door, wasstatus1, wasstatus2,betaalomschrijvingkt1) output inserted.prognoseid values (" + verplichtingId.ToString() + "," + dossiernummer.ToString() + "," + administratienummer.ToString() + "," + datumjournaliseren + ",null," + datumjournaliseren + "," + (-1 * dr.GetAs<int>("l2")).ToString()
                                + ", " + (-1 * dr.GetAs<int>("l2")).ToString() + ",0,''" + ",0,0,'',0,0,1,'',6,4,0,0, " + Instance.WorkDate.Werkmoment(0).Quote(null, 1) + ", " + userId.ToString() + ",0,0," + betaalkenmerk + ")");
                            // A matched slot is zeroed, so it cannot match again and is skipped by
                            // the deletion loop at the end.
                            for (i = 1; i <= status.Length; i++)
                            {
                                if ((status[i - 1] == 97 || status[i - 1] == 98) && bdr[i - 1] == dr.GetAs<int>("l2") * -1)
                                {
                                    // is openstaande factuur voor hetzelfde bedrag
                                    sqlBase.ExecuteQuery("update adjournaal set prognoseid = " + nieuwprognoseid.ToString() + " where journaalid=" + journaalid[i - 1].ToString());
                                    sqlBase.ExecuteQuery("update adprognose set betaalomschrijvingkt1=" + betaalkenmerk + ", statusid=" + status[i - 1].ToString() + ",wasstatus2=wasstatus1, wasstatus1=statusid, betaalbaar=0, verwerken=0 where prognoseid=" + nieuwprognoseid.ToString());
                                    status[i - 1] = 0;
                                    progid[i - 1] = 0;
                                    break;
                                }
                            }
                        }
                        if (betaalwijzeid == 23)
                            insertjournaalpost(jaar, balansCode, dr.GetAs<int>("l2"), 0);
                        else
                            insertjournaalpost(jaar, balansCode, 0, dr.GetAs<int>("l2"));
                    }
                }
            }

            // controleer en verwijder eventuele restposten van journalieseringen waar iets aan veranderd is
            for (int j = 0; j < progid.Length; j++)
            {
                // Forecasts recorded at the start are deleted unless they are kept in toewijzen or
                // were zeroed by a match above.
                if (progid[j] > 0)
                    sqlBase.ExecuteQuery("delete from adprognose where prognoseid=" + progid[j].ToString() + " and adprognose.prognoseid not in (" + string.Join(", ", toewijzen.DefaultIfEmpty(0)) + ")");
            }
        }
        /// <summary>
        /// Flips the sign: -5 gives 5, 5 gives -5, and 0 stays 0.
        /// </summary>
        private int inversGetal(int getal)
        {
            int result = 0;
            if (getal < 0)
                result = Math.Abs(getal);
            else if (getal > 0)
                result = getal * -1;
            return result;
        }
        /// <summary>
        /// Removes a year from the dossier's m5 text and runs the given sql in the same batch. The
        /// replace cuts the quoted year followed by a comma, so jaar 2021 removes 2021, from m5,
        /// and a null m5 becomes empty.
        /// </summary>
        private void WisVerwerkString(string sql, int dossierId, int jaar, int schuld, int schuld2)
        {
            string m5WithoutYear = "replace(isnull(m5,'')," + ((jaar.ToString() + ",").Quote()) + ",'')";
            // Non-zero debt ids get signal 5 appended to signaalids when it is absent.
            // VerwijderJournaliseringWhere passes 0 for both, so this step does not run from
            // there.
            if (schuld > 0 || schuld2 > 0)
            {
                sqlBase.ExecuteQuery("update adschuld set signaalids=isnull(s.signaalids,'') + '5' from adschuld s " +
                             " where schuldid in (" + schuld.ToString() + "," + schuld2.ToString() + ") and charindex('5', signaalids) = 0");
            }

            // Only for the current work year: mglook rows with tosyncsub 6 become 3, then
            // communications whose look rows are not 6 get tosync 9. The first statement runs
            // first, so the rows it just changed also count as not 6.
            if (jaar == Instance.WorkDate.Werkmoment(0).Year)
                sqlBase.ExecuteQuery("update mglook set  tosyncsub = 3 from mglook inner join mgcommunicatie on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid where (betreft=3 or betreft=5) and mgcommunicatie.dossierid=" + dossierId.ToString() +
                 " and mglook.tosyncsub=6;\r\n update mgcommunicatie set tosync = 9 from mglook inner join mgcommunicatie on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid where (betreft=3 or betreft=5) and mgcommunicatie.dossierid=" + dossierId.ToString() +
                 " and mglook.tosyncsub<>6");
            // Only regel 1 of dodata is updated, and the given sql follows in the same batch.
            sqlBase.ExecuteQuery("update dodata set m5 = " + m5WithoutYear + " where dossierid=" + dossierId.ToString() + " and regel=1;" + sql);
        }
        /// <summary>
        /// Brings a booking line's processed fields in line with its journals. A missing line or
        /// dossier row, or a closed book year, leaves the line unchanged.
        /// </summary>
        private void ControleerEigenBoekStatus(int boekregelid, int userId)
        {
            var dr = sqlBase.RetrieveDataRow("select adboekregel.dossierid, dossier.administratieid, adjournaal.journaalid, adboekregel.bedrag, adprognose.bedrag as pbedrag, adboekregel.verwerktbedrag, "
                + " adboekregel.verwerking, adboekregel.rekendatum, adjournaalboeking.bedrag as geboekt, adjournaalboeking.prognoseid as gebprogid "
                + " from adboekregel left join adjournaal on adboekregel.boekregelid=adjournaal.boekregelid "
                + " inner join dossier on adboekregel.dossierid = dossier.dossierid left join adprognose on adjournaal.prognoseid=adprognose.prognoseid "
                + " left join adjournaalboeking(110) on adboekregel.boekregelid=adjournaalboeking.boekregelid "
                + " where adboekregel.boekregelid = " + boekregelid.ToString(), out _);
            if (dr == null)
                return;

            int dossierId = dr.GetAs<int>("dossierid");
            if (BoekjaarAfgesloten(dossierId, dr.GetAs<DateTime>("rekendatum").Year))
                return;

            // The line is marked fully processed when a journal exists and its forecast amount
            // equals the line amount, unless it is already processed for exactly that amount.
            if (dr.GetAs<int>("journaalid") > 0 && dr.GetAs<int>("pbedrag") == dr.GetAs<int>("bedrag") && (dr.GetAs<int>("verwerking") == 0 || dr.GetAs<int>("verwerktbedrag") != dr.GetAs<int>("bedrag")))
                sqlBase.ExecuteQuery("update adboekregel set verwerking=2, verwerktbedrag = " + dr.GetAs<int>("bedrag").ToString() + ",verwerkteposten=1 where boekregelid=" + boekregelid.ToString());
            else if (dr.GetAs<int>("verwerking") == 0 && dr.GetAs<int>("journaalid") > 0 && dr.GetAs<int>("bedrag") == dr.GetAs<int>("geboekt") && dr.GetAs<int>("geboekt") != 0 && dr.GetAs<int>("gebprogid") == 0)
                sqlBase.ExecuteQuery("update adboekregel set verwerking=2, verwerktbedrag = " + dr.GetAs<int>("bedrag").ToString() + ",verwerkteposten=1 where boekregelid=" + boekregelid.ToString());
            else if (dr.GetAs<int>("verwerking") > 0 && dr.GetAs<int>("journaalid") == 0)
            {
                sqlBase.ExecuteQuery("update adboekregel set verwerking=0, verwerktbedrag = 0,verwerkteposten=0 where boekregelid=" + boekregelid.ToString());
                VerwijderJournaliseringWhere("adjournaal.boekregelid=" + boekregelid.ToString(), userId, true);
            }
        }
        /// <summary>
        /// A year counts as closed when l9 is 1 in the dogrid row with gridid 3310, regel 1 and l1
        /// equal to the year. The row is looked up in the dossier that getboekhouddossier returns,
        /// and any other l9 counts as open.
        /// </summary>
        private bool BoekjaarAfgesloten(int dossierId, int year)
        {
            string boekhouddossier = getboekhouddossier(dossierId);
            if (sqlBase.RetrieveScalar<int>("select l9 from dogrid where dossierid=" + boekhouddossier + " and l1 = " + year.ToString() + " and gridid=3310 and regel=1") == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Runs database-wide in a fixed order. First it deletes tkprocedure rows with procedureid
        /// 4 that no tkactie points to by procid. Then it deletes tktoken rows whose id matches no
        /// remaining procedure, which also catches tokens of the procedures just deleted.
        /// </summary>
        private void DeleteProcsEnTokens()
        {
            sqlBase.ExecuteQuery("delete from tkprocedure from tkprocedure left join tkactie on tkprocedure.procid=tkactie.procid where tkprocedure.procedureid=4 and tkactie.actieid is null;delete from tktoken from tktoken left join tkprocedure on tktoken.id=tkprocedure.procid where tkprocedure.procid is null");
        }
    }
}
