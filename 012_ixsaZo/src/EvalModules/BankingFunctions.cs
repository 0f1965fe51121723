/*
 * Builds and clears payment advice runs for a company. CreatePaymentAdvice opens a report record
 * and tags due forecasts with its id. FillPaymentAdvice then decides, per bank account, which
 * forecasts fit the available balance, and generatePaymentFiles writes one file record per bank
 * contract. The methods share state through two dictionaries registered per window handle, the
 * variable set and the "kennis" set, whose dossier.actuelebetaalrun entry carries the current run
 * id between calls. ErasePaymentAdvice and ErasePaymentAccount undo a whole run or the selection
 * for marked accounts.
 */
using System;
using System.Globalization;
using System.Data;
using _priviVel;
using _selraLio;
using _selraLio.Bank;
using _selraLio.Dossiers;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using Enums = _selraLio.Enums;
using System.Collections.Generic;
using System.Linq;


namespace _ixsaZo.EvalModules
{
    [_selraLio.Eval.EvalClass]
    public class BankingFunctions : EvalBaseClass
    {
        public BankingFunctions(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities) { }

        /// <summary>
        /// The steps depend on their order. The report insert returns the run id, the forecast
        /// update stamps that id, the advice insert selects only rows carrying it, and the id must
        /// be stored in kennis before FillPaymentAdvice reads it back.
        /// </summary>
        [_selraLio.Eval.EvalMethod]
        public void CreatePaymentAdvice(int hWnd, Dictionary<string, object> dialogData)
        {
            // The layout to refresh comes from the bookmark whose key is the parent window's Tag.
            int Layout = Instance.BookMarks[(string)(Instance.Parents[hWnd].Tag)].TabMenuLayout;
            // Taken before any write and handed to the refresh at the end.
            DateTime starttime = DateTime.Now;
            bool overmaken = false;
            bool spoed = dialogData.GetAs<bool>("spoed", false);
            bool direct = dialogData.GetAs<bool>("direct", false);
            // The same text is stored in the report record and, reduced by IdList to numeric ids,
            // limits the forecast update to these bank contracts.
            string contracten = dialogData.GetAs<string>("contracten", default);
            // Cutoff date: forecasts whose bet.overmaken is on or before the session work date
            // join the run.
            DateTime erasepaymentadvicedate = Instance.WorkDate;

            var var = Instance.GetRegisteredDictionary(hWnd.VarName());
            var kennis = Instance.GetRegisteredDictionary($"kennis{hWnd}");
         
            int bedrijfid = kennis.GetAs<int>("dossier.bedrijfid", 0);
            // Chooses the SQL expression written to uitvoering. A direct run uses getdate().
            // Otherwise, with overmaken false as set above, it uses bet.datum.
            string overmdatum = direct ? "getdate()" : overmaken ? "bet.overmaken" : "bet.datum";

            // GENEREER OPEN VERSLAG OVERMAKEN BETALINGEN
            int betaaladviesid = sqlBase.RetrieveScalar<int>($@"insert into geverslag (dossierid,procedureid,d1, start, l2, m1, l5, t5, l9, l6) 
                                       OUTPUT inserted.verslagid VALUES (
                                       {var.GetAs<int>("rootid", 0)}, 2170,{erasepaymentadvicedate.Quote()}, {Instance.WorkDate.Quote()},{Instance.UserId}, 
                                       ' Overmaken t\m {erasepaymentadvicedate}',{(direct ? 1 : 0)},{contracten.Quote()},{(spoed ? 1 : 0)},
                                       {(spoed ? 1 : 0)})", out _);

            // MARKEREN PROGNOSES MET VERSLAG ID BETAALADVIES
            sqlBase.ExecuteQuery($@"update adprognose set betaaladviesid={betaaladviesid}, betalen=0, uitvoering={overmdatum} 
                                        from dbo.adprognose prog
                                        inner join adbetaalprognoses({bedrijfid}) bet on bet.prognoseid=prog.prognoseid
                                        where bet.overmaken <= {erasepaymentadvicedate.Quote()} 
                                        and bet.bankcontractid in ({IdList(contracten)})", out _);


            // Clearing the company's old advice rows first matters because FillPaymentAdvice and
            // generatePaymentFiles read this table by company id alone, so stale accounts would be
            // processed again.
            sqlBase.ExecuteQuery($@"delete from adzbetaaladvies where bedrijfid={bedrijfid}", out _);

            // Adds one row per distinct counter account among the forecasts just stamped with this
            // run id, with the counters zeroed for FillPaymentAdvice to fill in.
            sqlBase.ExecuteQuery($@"insert into adzbetaaladvies(bankrekeningid, rekening, dossierid, bedrijfid, gecontroleerd, verslagid, posten, totaalposten)
                                        select distinct prog.tegenrekeningid, prog.van, rek.dossierid, prog.contractbedrijfid, 
                                        0 as gecontroleerd,betaaladviesid, 0 as posten, 0 as totaalposten
                                        from adbetaalprognoses({bedrijfid}) prog inner join rlbankrekening rek on prog.tegenrekeningid=rek.bankrekeningid
                                        where betaaladviesid = {betaaladviesid}", out _);

            // Must be set before the next call, because FillPaymentAdvice reads the run id from
            // here.
            kennis.Set("dossier.actuelebetaalrun", betaaladviesid);

            // false: every account of the run is evaluated, not just marked ones.
            FillPaymentAdvice(hWnd, false);

            velraVexHandler.TriggerRefreshBoss(hWnd, Layout, 2, starttime);
        }

        /// <summary>
        /// Allocates each account's balance over its forecasts and records per-account totals and
        /// status. The marked flag limits the account query to accounts listed in the variable
        /// "marked".
        /// </summary>
        [_selraLio.Eval.EvalMethod]
        public void FillPaymentAdvice(int hWnd, bool marked)
        {
            var var = Instance.GetRegisteredDictionary(hWnd.VarName());
            var kennis = Instance.GetRegisteredDictionary($"kennis{hWnd}");

            // Starts with a dot so an alias can be prefixed. For marked "5, 9" the account query
            // gets " and adv.tegenrekeningid in (5,9)".
            string gemarkeerd = marked ? ".tegenrekeningid in (" + IdList(var.GetAs<string>("marked", default)) + ")" : "";
            // 0 when no run has been stored for this window.
            int actuelebetaalrun = kennis.GetAs<int>("dossier.actuelebetaalrun", 0);
            string errmess = string.Empty;

            // LEES DE REKENINGEN TOT WAAR ER TE BETALEN VALT
            List<PayAccount> rekeningen = sqlBase.RetrieveObjects<PayAccount>(@"select rek.bankrekeningid, isnull(rek.dagsaldo,0) as dagsaldo, isnull(rek.saldo,0) as saldo, rek.vanbetalen, rek.dossierid, dd.l1 as significantid, isnull(sig.datum, '20210801') as signdate  from rlbankrekening rek inner join adzbetaaladvies adv on rek.bankrekeningid = adv.bankrekeningid left join dodata dd on dd.dossierid=rek.dossierid and dd.regel=1 left join dobankbehandeling bb on bb.bankrekeningnummer = rek.rekeningnummer outer apply (select top 1 datum from adprognose prog where datum>"+(Instance.WorkDate).Quote()+" and isnull(dd.l1,0)> 0 and prog.verplichtingid=isnull(dd.l1,0) order by datum) sig" +
                                                                                                   $" where adv.bedrijfid={kennis.GetAs<int>("dossier.bedrijfid", 0)}" + (marked ? " and adv"+gemarkeerd : ""), out string errmess2);

            // The forecasts to allocate come from the already loaded table of the registered query
            // "overtemakentable". Each forecast is matched to its account by tegenrekeningid.
            var overTeMakenPrognoses = sqlBase.TableToObjects<PayPrognose>(Instance.RegisteredQueries["overtemakentable"].ComTable.Table).ToList();

            // HAAL DE VEREISTE PROSNOSES
            List<PayPrognose> prios = sqlBase.RetrieveObjects<PayPrognose>(@"select p.prognoseid, p.voorrangid, p.tegenrekeningid, p.datum, p.bedrag, p.betaalbaar, 0 as probleemid, p.oormerk" +
                                                                        $" from adbetaalprognoses({kennis.GetAs<int>("dossier.bedrijfid", 0)}) p " +
                                                                        $" where betaaladviesid = {actuelebetaalrun}"+(marked ? " and p"+gemarkeerd : ""), out errmess2);
            // Progress channel 149 is sized to the number of accounts, and each account advances
            // it once.
            Instance.SetProgress?.Invoke(149, Enums.ProgressBarType.Progress, rekeningen.Count, "");

            foreach (PayAccount rek in rekeningen)
            {
                // FILTER DE PRIOS
                List<PayPrognose> prognoses = overTeMakenPrognoses.Where(b => b.tegenrekeningid == rek.bankrekeningid).OrderBy(p => p.urgentie).ThenBy(d => d.datum).ToList();

                // The day balance wins unless it is zero. Dagsaldo 0 with saldo 500 uses 500,
                // while dagsaldo 300 uses 300 whatever saldo holds.
                decimal banksaldo = rek.dagsaldo != 0 ? rek.dagsaldo : rek.saldo;
                decimal saldo = banksaldo;
                // totaalposten sums every forecast of the account, while totaalgeselecteerd sums
                // only those marked for payment.
                decimal totaalgeselecteerd = 0, totaalposten = 0;

                List<int> betalen = new List<int>();
                List<int> nietbetalen = new List<int>();

                Instance.IncrementProgress?.Invoke(149, Enums.ProgressBarType.Progress, "");
                Instance.SetProgress?.Invoke(149, Enums.ProgressBarType.Detail, prognoses.Count, rek.bankrekeningid.ToString());



                // The allocation is greedy and keeps going after a miss. With a balance of 100 and
                // amounts 60, 50, 30, it pays 60 (40 left), skips 50, pays 30 (10 left).
                foreach (PayPrognose prognose in prognoses)
                { 
                    totaalposten += prognose.bedrag;
                    // A zero or negative balance pays nothing, even a zero amount, because saldo
                    // must also be above 0.
                    if (saldo >= prognose.bedrag && saldo > 0)
                    {
                        betalen.Add(prognose.prognoseid);
                        totaalgeselecteerd += prognose.bedrag;
                        saldo -= prognose.bedrag;
                    }
                    else
                    {
                        nietbetalen.Add(prognose.prognoseid);
                    }
                    Instance.IncrementProgress?.Invoke(149, Enums.ProgressBarType.Detail, "");
                }


                // Status is 10 when every forecast was selected, including when the account has
                // none (0 equals 0), and 50 when at least one was skipped.
                sqlBase.ExecuteQuery($"update adzbetaaladvies set status={(betalen.Count == (betalen.Count + nietbetalen.Count) ? 10 : 50)}, banksaldo={banksaldo.Quote()}, horizondatum={rek.signdate.Quote()}, geselecteerd={betalen.Count}, totaalgeselecteerd={totaalgeselecteerd.Quote()}" +
                    $", posten={(betalen.Count + nietbetalen.Count)}, totaalposten={totaalposten.Quote()} where bankrekeningid={rek.bankrekeningid}", out errmess);

                // Both updates run only for non-empty lists, so no empty "in ()" clause reaches
                // SQL.
                if (betalen.Count > 0)
                {
                    sqlBase.ExecuteQuery($"update adprognose set betalen=1 where prognoseid in (" + string.Join(",", betalen) + ")", out errmess2);
                }
                if (nietbetalen.Count > 0)
                {
                    sqlBase.ExecuteQuery($"update adprognose set betalen=0 where prognoseid in (" + string.Join(",", nietbetalen) + ")", out errmess2);
                }
            }
            Instance.ClearProgress?.Invoke(149, Enums.ProgressBarType.Clear);
            // Payment files are regenerated from the advice rows just updated.
            generatePaymentFiles(hWnd, actuelebetaalrun);

        }

        /// <summary>
        /// Passes the current run id as text to rule 2172 through SqlFunctions, then clears the id
        /// in kennis so later calls see no active run.
        /// </summary>
        [_selraLio.Eval.EvalMethod]
        public void ErasePaymentAdvice(int hWnd)
        {
            var kennis = Instance.GetRegisteredDictionary($"kennis{hWnd}");
            DateTime starttime = DateTime.Now;
            var var = Instance.GetRegisteredDictionary(hWnd.VarName());

            // Here the layout comes from the variable tabmenulayoutid, not from the bookmark
            // lookup used in CreatePaymentAdvice.
            int Layout = var.GetAs<int>("tabmenulayoutid", 0);

            // WIS VERWIJZINGEN NAAR DIT VERSLAG
            SqlFunctions rules = new SqlFunctions(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, Instance, utility);
            rules.HandleRules(2172, "", kennis.GetAs<string>("dossier.actuelebetaalrun", default), 0, "");
            kennis.Set("dossier.actuelebetaalrun", 0);

            velraVexHandler.TriggerRefreshBoss(hWnd, Layout, 1, starttime);
        }

        /// <summary>
        /// For the marked accounts, zeroes the selected counts and amounts and clears betalen on
        /// their forecasts in the current run. Status is left unchanged and no refresh is triggered
        /// here.
        /// </summary>
        [_selraLio.Eval.EvalMethod]
        public void ErasePaymentAccount(int hWnd)
        {
            var var = Instance.GetRegisteredDictionary(hWnd.VarName());
            var kennis = Instance.GetRegisteredDictionary($"kennis{hWnd}");
            // Only numeric entries of "marked" survive, and the same list filters both updates.
            string marked = IdList(var.GetAs<string>("marked", default));
            int actuelebetaalrun = kennis.GetAs<int>("dossier.actuelebetaalrun", 0);

            sqlBase.ExecuteQuery("update adzbetaaladvies set geselecteerd=0, totaalgeselecteerd=0 where bankrekeningid in (" + marked + ")", "");
            sqlBase.ExecuteQuery($"update adprognose set betalen=0 from adprognose p inner join adverplichting v on p.verplichtingid=v.verplichtingid where v.tegenrekeningid in ({marked}) and betaaladviesid={actuelebetaalrun}", "");
        }

        /// <summary>
        /// Rebuilds the file records of one run. Old file rows are deleted and forecast links reset
        /// first, so calling it again does not leave earlier file ids behind.
        /// </summary>
        private void generatePaymentFiles(int hWnd, int betaaladviesid)
        {
            var var = Instance.GetRegisteredDictionary(hWnd.VarName());
            var kennis = Instance.GetRegisteredDictionary($"kennis{hWnd}");

            sqlBase.ExecuteQuery($"delete from adbetaalbestand where betaaladviesid={betaaladviesid}", "");

            sqlBase.ExecuteQuery($"update adprognose set betaalbestandid=0 where betaaladviesid={betaaladviesid}", "");

            // Totals selected items and amounts per bank contract across the company's advice
            // rows. The having clause drops contracts with nothing selected, so each returned row
            // yields exactly one file.
            DataTable contracten = sqlBase.RetrieveDataTable($@"select con.bankcontractid, con.referentie as contract, con.betalingen, pkt.maxrekeningen, pkt.bankpakket, 
                        sum(geselecteerd) as posten, sum(totaalgeselecteerd) as bedrag, count(run.bankrekeningid) as totRekeningen 
                        , pkt.nietondersteundeformaten, pkt.handmatig, sum(case when soortid=8 then 1 else 0 end) as ontsparen, bic.inhoud as bic from adzbetaaladvies run 
                         inner join rlbankrekeningen rek on rek.bankrekeningid=run.bankrekeningid 
                         inner join adbankcontract con on rek.bankcontractid=con.bankcontractid 
                         inner join {Instance.DesignDb}a5bankpakket pkt on pkt.bankpakketid=con.bankpakketid 
                         inner join {Instance.DesignDb}a4combo bic on pkt.bic=bic.cid and bic.comboid='bic' 
                         Where run.bedrijfid = {kennis.GetAs<int>("dossier.bedrijfid", 0)} AND geselecteerd > 0 
                         group by con.bankcontractid, con.referentie, con.betalingen, pkt.nietondersteundeformaten, pkt.handmatig, pkt.maxrekeningen, pkt.bankpakket, bic.inhoud having sum(geselecteerd)  > 0", out _, 40);

            foreach (DataRow con in contracten.Rows)
            {
                // Every file record gets this fixed format value.
                string bestandsformaat = "painXML";

                // A fresh key is taken per contract, and the forecast update and file insert below
                // both use it.
                int bestandid = sqlBase.GetPrimaryKey("adbetaalbestand");

                // Links the run's forecasts whose obligation's bank account belongs to this
                // contract to the new file.
                sqlBase.ExecuteQuery($@"update adprognose set betaalbestandid={bestandid} from adprognose p inner join adverplichting v on p.verplichtingid=v.verplichtingid
                                        inner join rlbankrekening b on v.bankrekeningid = b.bankrekeningid where b.bankcontractid={con.GetAs<int>("bankcontractid", 0)} and betaaladviesid = {betaaladviesid}", out _);

                // GENEREEER BETAALBESTANDEN OP BASIS VAN PAKKET CONTRACT
                sqlBase.ExecuteQuery($@"insert into adbetaalbestand(betaalbestandid, betaaladviesid, bankcontractid, posten, bedrag, formaat) values ({bestandid},{betaaladviesid},{con.GetAs<int>("bankcontractid", 0)},
                                                        {con.GetAs<int>("posten", 0)},{con.GetAs<decimal>("bedrag", 0).Quote()},{bestandsformaat.Quote()})", out _);

            }
        }

        /// <summary>
        /// Trims each comma-separated entry and keeps only those that parse as integers under the
        /// invariant culture. " 12, x ,7" becomes "12,7", and input with no numeric entries becomes
        /// an empty string.
        /// </summary>
        private static string IdList(string ids)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(ids))
                return ids;
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)));
        }
    }
}
