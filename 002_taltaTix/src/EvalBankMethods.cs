/*
 * Bank-statement evaluation methods: registering statement files as import reports, parsing them,
 * matching bank posts to prognoses, exporting, importing from bank-contract folders and merging
 * duplicate statements. A file import first writes one geverslag row per file through
 * CreateImportReport. ImportBank then reads each file path back from that row, parses it through
 * Bank and runs the procedure rules once for all reports. MatchBankAutomatic fills the temp tables
 * #bankmatch and #progmatch before calling MatchBankPosts, which reads both, so that order is
 * required. AnalyseDoubleStatements pairs statements by problem code and hands each pair to
 * MergeAfschriftenEndeleteOne, which moves processing links to the kept statement before deleting
 * the other.
 */
using System;
using System.IO;
using _selraLio;
using _priviVel;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using _selraLio.Eval;
using _ralveTia;
using _selraLio.Interfaces;
using _selraLio.General;
using _selraLio.Bank;
using System.Windows.Forms;
using _selraLio.Enums;

namespace _taltaTix
{
	/// <summary>
	/// Evaluation entry points for bank handling; every method works through the sqlBase, Instance,
	/// layout and handler objects passed to the base class.
	/// </summary>
	[EvalClass]
	public class EvalBankMethods: EvalBaseClass
	{
		/// <summary>
		/// Source of the random task ids handed out by StartProgress.
		/// </summary>
		private readonly Random random;

        public EvalBankMethods(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities)
	    : base(sqlBase, velravexLayout, parent,evalManager, velraVexHandler, instance, utilities)
		{
            // Seeded with the whole seconds since midnight, so at 13:00:00 the seed is 46800; two
            // instances created in the same second produce the same id sequence.
            this.random     = new Random(Convert.ToInt32(DateTime.Now.TimeOfDay.TotalSeconds));
		}
		/// <summary>
		/// Picks a task id between 1000 and 9998, because Random.Next excludes its upper bound. It
		/// registers a processing bar labelled with the file name without its extension, plus an
		/// unlabelled data bar, both with a maximum of 100.
		/// </summary>
		private int StartProgress(string fileName)
		{
            int taskId = random.Next(1000, 9999);
            Instance.SetProgress?.Invoke(taskId, ProgressBarType.Processing, 100, Path.GetFileNameWithoutExtension(fileName), false);
            Instance.SetProgress?.Invoke(taskId, ProgressBarType.Data, 100, "", false);
            return taskId;
		}

		/// <summary>
		/// Keeps only the comma-separated entries that parse as integers, trimmed, so " 12, x,7 "
		/// becomes "12,7"; a null input gives an empty result. Callers place the result inside SQL
		/// "in (...)" and "=" clauses.
		/// </summary>
		private static string ToIdList(string ids)
		{
			return string.Join(",", (ids ?? string.Empty).Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out int id)));
		}

		/// <summary>
		/// Registers one report per file, then imports them all through one ImportBank call.
		/// </summary>
		[EvalMethod("ImportBankHandler", "Importeer een lijst van bank bestanden", null, false, 0, 0)]
		public string ImportBankHandler(int taskId, string Environment, string openArgs)
		{
       		// The open arguments arrive as one encoded string and are turned into a dictionary
       		// read through GetAs and TryGetAs.
       		var args = openArgs.ToValueDictionary(false, true);
       		// Procedure 2210 is used when the caller names no procedure; ImportBank applies the
       		// same default.
       		int procedureid = args.GetAs<int>("procedureid", 2210);
			// Each comma-separated entry may name either a folder or a single file; entries that
			// are neither are ignored.
			List<string> files = args.GetAs<string>("files", null).ToString().Split(',').ToList();
			int importFiles = 0;
			List<int> reports = new List<int>();
			
			foreach (string file in files)
			{
				// For a folder, every file directly in it is registered; subfolders are not
				// searched, because GetFiles is called without a search option.
				if (Directory.Exists(file))
				{
					// The full path is stored in the report, so that ImportBank can open the file.
					List<string> fs = Directory.GetFiles(file).ToList();
					foreach (string f in fs)
					{
						// Only positive report ids are kept, so a failed insert does not reach
						// ImportBank.
						int report = CreateImportReport(procedureid, f);
						if (report > 0) reports.Add(report);
					}							
				}
				else if (File.Exists(file))
				{
					int report = CreateImportReport(procedureid, file);
					if (report > 0) reports.Add(report);
				}
			}
			// With no registered reports, ImportBank is never called and the "not found" text is
			// returned.
			if (reports.Count > 0)
			{
				// The report ids are passed on as a comma list, for example reports 41 and 42 give
				// "41,42", which ImportBank splits again.
				args.Add("verslagen", string.Join(",", reports));
				// The files key is dropped and the rest is re-encoded as key=value pairs joined by
				// "&", so ImportBank gets the procedure, company and report ids but no file list.
				string datastring = args.Where(x => x.Key != "files").ToDictionary(x => x.Key, x => x.Value).ToValueString("=", "&", "");
				ImportBank(taskId, Environment,datastring);
				importFiles++;
				return $"{importFiles} bankafschriften ingelezen.";
			}
			else return "Geen bankafschriften gevonden.";
		}
		
		/// <summary>
		/// Inserts a geverslag row with dossier 0, the file path in betreft, the current user and
		/// start time, an empty end time and result 3. It returns the new verslagid through the
		/// OUTPUT clause. The values go in as SQL parameters.
		/// </summary>
		private int CreateImportReport(int procedureId, string file)
		{
			List<SqlParameter> sqlparams = new List<SqlParameter>()
            {
                new SqlParameter("@bestand", file),
                new SqlParameter("@userid", Instance.UserId),
                new SqlParameter("@procedureid" , procedureId),
                new SqlParameter("@StartTime", DateTime.Now)
            };
            int id = sqlBase.RetrieveScalar<int>("insert into geverslag(dossierid, procedureid,  betreft, door, start, klaar, resultaat) " +
            "output inserted.verslagid " +
            " values (0,@procedureid,@bestand, @userid, @StartTime, null, 3)",sqlparams, out _);
            return id;
		}	
		
		/// <summary>
		/// Exports bank data selected by a SQL condition fragment to the file named in bestand.
		/// </summary>
		[EvalMethod("ExportBank", null, null, false, 0, 0)]
		public string ExportBank(int taskId, string Environment, string openArgs)
		{
			string mResult = string.Empty;
			var args = openArgs.ToValueDictionary(false, true);
            // The where argument is a raw SQL condition that is passed on to Bank.ExportBankFile.
            string mmWhere   = args.GetAs<string>("where", "").Trim();
            int mBankdossierid = args.GetAs<int>("bankdossierid", 0);
            // Company 1 is assumed when bedrijfid is absent; ImportBank uses the same default.
            int mBedrijf       = args.GetAs<int>("bedrijfid", 1);
            string bestand = args.GetAs<string>("bestand", "");            

			// A leading "and" is removed so a fragment written for appending, such as "AND x=1",
			// becomes "x=1".
			if (mmWhere.StartsWith("and", StringComparison.OrdinalIgnoreCase))
			{
                mmWhere = mmWhere.Substring(3).Trim();
			}

            // Without a condition no Bank object is created and an error text starting with
            // "fout:" is returned.
            if (!string.IsNullOrEmpty(mmWhere))
			{
                // Case-insensitive keys, so Bank finds these values however it spells the key
                // names.
                var bankArgs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
				{
                    { "bankdossierid", mBankdossierid },
                    { "bedrijf", mBedrijf}
				};

                Bank mBank    = new Bank(bankArgs, sqlBase, Instance, velravexLayout, evalManager, velraVexHandler, utility, Instance.Destination);
                
            	mResult = mBank.ExportBankFile(taskId, mmWhere, bestand, mBedrijf);
			}
            else
            {
                mResult = "fout: Geen selectiecriteria opgegeven.";
            }
			return mResult;
		}
	    
        /// <summary>
        /// Parses every listed report's file through one Bank instance, then runs the procedure
        /// rules once over all reports and clears the task's progress bars.
        /// </summary>
        [EvalMethod("ImportBank", null,null, false, 0,0)]
		public string ImportBank(int taskId, string Environment, string openArgs)
		{
            var args = openArgs.ToValueDictionary(false, true);

            int procedureId          = args.GetAs<int>("procedureid", 2210);
			bool repareren           = args.GetAs<bool>("repareren", false);
			int bankdossierid        = args.GetAs<int>("bankdossierid", 0);
			
			string mVerslagen     = args.GetAs<string>("verslagen", "");
			// Empty entries are skipped, but an entry that is not a number makes int.Parse throw
			// before any file is read.
			List<int> verslagen = mVerslagen.Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();
			// verwerken is always set for imports; repair follows the repareren argument.
			var bankArgs =  new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
				{
                    { "verwerken", true },
                    { "repair", repareren },
                    { "procedureid", procedureId },
                    { "bankdossierid" , bankdossierid },
                    { "bedrijf" , args.GetAs<int>("bedrijfid",1)}
				};

            var bank    = new Bank(bankArgs, sqlBase, Instance, velravexLayout, evalManager, velraVexHandler, utility, Instance.Destination);
			int totalImported = 0;

			
			// Reports are handled in the order listed; the text returned counts reports, not
			// parsed posts.
			foreach (int verslag in verslagen)
            {
                // Writes a console trace of each report id.
                Console.WriteLine("verslag: " + verslag.ToString());
				// The betreft column holds the file path stored by CreateImportReport. It is the
				// path passed on to ParseBankFile.
				string afschriftText = sqlBase.RetrieveScalar<string>($"select betreft from geverslag where verslagid = {verslag}");
            	
            	// The stored path, the report id and the company go to the parser, which ties the
            	// parsed data to that report.
            	bank.ParseBankFile(afschriftText, taskId, verslag,args.GetAs<int>("bedrijfid",1));
            	
            	totalImported++;
            }
            // Rule handling is given the first parent window of the session.
            SqlFunctions sf = new SqlFunctions(sqlBase, velravexLayout, Instance.Parents[0], evalManager, velraVexHandler,Instance, utility);
            // HandleRules receives the original comma list of report ids, so rules run once for
            // the whole batch rather than per file.
            sf.HandleRules(procedureId, "", mVerslagen, 0, "bossindex=1");
        	
            // Removes every progress bar for this task, including the ones a caller opened with
            // StartProgress.
            Instance.ClearProgress?.Invoke(taskId, ProgressBarType.All);

            return $"{totalImported} bankafschriften ingelezen.";
		}
		
		/// <summary>
		/// Selects bank posts by report ids, dossier ids or company, in that order of priority, and
		/// matches them to prognoses through MatchBankPosts.
		/// </summary>
		[EvalMethod("MatchBankAutomatic", null, null, false, 0, 0)]
		public string MatchBankAutomatic(string openArgs)
		{
			// Holds whatever MatchBankPosts returns: an int count for a normal run, a string of
			// score reasons in comparison mode, or false when there were no prognoses.
			object alertSchuldIds = default;
            List<int> verslagen = new List<int>();
            
            var args = openArgs.ToValueDictionary(false, true);
			string alertMsg = string.Empty;
			int vglpost = 0;
			int vglprog = 0;

            // Trigger 25 is disabled for the bulk matching updates. The finally below re-enables
            // it on every exit.
            utility.SetTriggers("action=disable&ids=25");
            // The try wraps every return, including the early "no posts" returns, so the trigger
            // is re-enabled in each case.
            try
            {

            // Report mode: posts read in through the given reports.
            if (args.TryGetAs("verslagen", out string targetsVerslagen))
            {
                // A non-numeric entry throws here; the finally still re-enables the trigger.
                verslagen = targetsVerslagen.Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();
                string verslagIds = string.Join(",", verslagen);

                // #bankmatch is rebuilt for each call; MatchBankPosts queries it again for the
                // distinct dossiers.
                sqlBase.ExecuteQuery($"drop table if exists #bankmatch; select * into #bankmatch from adbankpostenvoormatching where inleesdogid in ({verslagIds})", string.Empty);
                var verslaguitleesfuncties = sqlBase.RetrieveData("select * from #bankmatch");

                // With no posts, no prognoses are loaded and no report totals are written.
                if (verslaguitleesfuncties.Count == 0)
                {
                    return "geen posten gevonden";
                }

                // Prognoses are limited to the dossiers that own the selected posts.
                sqlBase.ExecuteQuery($"drop table if exists #progmatch; select * into #progmatch from adprognosesvoormatching where dossierid in (select distinct dossierid from adbankpostenvoormatching where inleesdogid in ({verslagIds}))", string.Empty);
                
                alertSchuldIds = MatchBankPosts(verslaguitleesfuncties, out alertMsg);
            }
            else
            {
                if (args.TryGetAs("dossiers", out string targetDossiers))
                {
                    // When both post and prognose ids are positive, MatchBankPosts runs in
                    // comparison mode and returns the score breakdown of that one pair.
                    vglpost = args.GetAs("post", 0);
                    vglprog = args.GetAs("prognose", 0);
                    // Dossier ids are reduced to plain integers before they are placed in the SQL
                    // text.
                    string dossierIds = ToIdList(targetDossiers);

                    sqlBase.ExecuteQuery($"drop table if exists #bankmatch; select * into #bankmatch from adbankpostenvoormatching where dossierid in ({dossierIds})", string.Empty);
                    var bankUitleesfuncties = sqlBase.RetrieveData("select * from #bankmatch");

                    if (bankUitleesfuncties.Count == 0)
                    {
                        return "geen posten gevonden";
                    }

                    sqlBase.ExecuteQuery($"drop table if exists #progmatch; select * into #progmatch from adprognosesvoormatching where dossierid in ({dossierIds})", string.Empty);
                    // The only branch that passes the comparison ids on.
                    alertSchuldIds = MatchBankPosts(bankUitleesfuncties, out alertMsg, vglpost, vglprog);
                }
                else if (args.TryGetAs("bedrijfid", out string targetBedrijf))
                {
                    // ToIdList also accepts a list, but this branch compares the value with "=",
                    // so it expects a single company id.
                    string bedrijfId = ToIdList(targetBedrijf);

                    // On the posts view the company column is administratieid; on the prognoses
                    // view it is bedrijfid.
                    sqlBase.ExecuteQuery($"drop table if exists #bankmatch; select * into #bankmatch from adbankpostenvoormatching where administratieid={bedrijfId}", string.Empty);
                    var bankUitleesfuncties = sqlBase.RetrieveData("select * from #bankmatch");

                    if (bankUitleesfuncties.Count == 0)
                    {
                        return "geen posten gevonden";
                    }

                    sqlBase.ExecuteQuery($"drop table if exists #progmatch; select * into #progmatch from adprognosesvoormatching where bedrijfid={bedrijfId}", string.Empty);
                    alertSchuldIds = MatchBankPosts(bankUitleesfuncties, out alertMsg);
                }
                else
                {
                    // Returned when none of verslagen, dossiers or bedrijfid was supplied.
                    return "Geen verslagen, dossiers of bankcontracten gevonden om te verwerken.";
                }
            }

			// alertMsg holds the schuld ids of the last, unflushed batch; signal '5' is added only
			// where it is not present yet.
			if (!string.IsNullOrEmpty(alertMsg))
				sqlBase.ExecuteQuery($"update adschuld set signaalids=signaalids + '5' where schuldid in ({alertMsg}) and charindex('5', signaalids) = 0");

			// Comparison mode returns the breakdown text to show as a tooltip, before report
			// totals are written.
			if (vglpost > 0 && vglprog > 0 && (alertSchuldIds as string) != null && !string.IsNullOrEmpty(((string)alertSchuldIds)))
				return ((string)alertSchuldIds);

			// toon het aantal verwerkte afschriften onderaan het logboek af te drukken
			if (!string.IsNullOrEmpty(targetsVerslagen))
			{
                // Per report, counts the debit (negative) and credit (positive) posts that are
                // processed (verwerking 2) and those with verwerking 0, 1 or 2. It stores them in
                // l11 to l14 of the matching geverslag row.
                sqlBase.ExecuteQuery("with pstn as (select af.inleesdogid, sum(case when p.verwerking=2 and bedrag<0 then 1 else 0 end) as verwerktaf, " +
                " sum(case when p.verwerking =2 and bedrag>0 then 1 else 0 end) as verwerktbij, " +
                " sum(case when p.verwerking in (0,1,2) and bedrag<0 then 1 else 0 end) as tewerkaf, " +
                " sum(case when p.verwerking in (0,1,2) and bedrag>0 then 1 else 0 end) as tewerkbij" +
                " from adboekregel p inner join adbank af on af.afschriftid=p.afschriftid " +
                " where af.inleesdogid in (" + string.Join(",", verslagen) + ") group by af.inleesdogid) " +
                " update geverslag set l11=pstn.tewerkbij, l12=pstn.tewerkaf, l14=pstn.verwerktaf, l13=pstn.verwerktbij from " +
                " geverslag inner join pstn on geverslag.verslagid=pstn.inleesdogid where verslagid in (" + string.Join(",", verslagen) + ")");
			}
			
			// An int means a normal run, and the number of matched posts is reported.
			if (alertSchuldIds is int )
			{
				int totalPotentialMatch = (int)alertSchuldIds;
				return $"{totalPotentialMatch} bankposten verwerkt.";
			}
			else
			{
				// A non-int result, such as false when there were no prognoses, breaks into an
				// attached debugger and returns an empty text.
				if (Debugger.IsAttached)
					Debugger.Break();
				return "";
			}
            }
            finally
            {
                // Runs on every exit, so trigger 25 is re-enabled even after a return or an
                // exception.
                utility.SetTriggers("action=enable&ids=25");
            }

		}

		/// <summary>
		/// Reads prognoses from #progmatch and, per dossier, scores each post against the candidate
		/// prognoses, where a lower score is better. A post is matched to its best prognose when
		/// the score is below 22. Matches are written in bulk to adboekregel, adverwerking and
		/// adprognose. It returns the match count with the schuld ids of the last batch, a score
		/// explanation in comparison mode, or false when there are no prognoses.
		/// </summary>
		private object MatchBankPosts(List<Dictionary<string, object>> allPosts, out string schuldIds , int vglpost = 0, int vglprog = 0)
        {
        	Dictionary<string, object> logargs = new Dictionary<string, object>()
            {
                {"matchstart" , DateTime.Now}
            };

			int potentialMatch = 0;
			List<int> alertids = new List<int>();
			List<int> dossiers = new List<int>();

            // Each matched prognose is removed from this list, so one prognose is used by at most
            // one post per run.
            List<Dictionary<string, object>> prognoses = sqlBase.RetrieveData("select * from #progmatch");
            if (prognoses.Count == 0)
            {
            	schuldIds = string.Empty;
            	return false;
            }
            // Indexes the temp table on dossierid.
            sqlBase.ExecuteQuery("create index progmatchrek on #progmatch(dossierid)");

            // Collects signal updates that are run together after the loop, separated by ";\r\n".
            VelravexBuilder sbKeys = new VelravexBuilder(";\r\n");
            // Holds the reasons behind one post's score, joined by HTML line breaks for a tooltip;
            // it is cleared for every post.
            VelravexBuilder velravexNotApplied = new VelravexBuilder("<br>\r\n");

            // Each builder takes a statement head, gathers value rows through AddRecord and sends
            // them to the database on Flush.
            using (SqlBulkBuilder updateBankPosts =  new SqlBulkBuilder("update adboekregel set verwerking=2, verwerkteposten=1, verwerktbedrag=vb.verwerktbedrag from adboekregel inner join (SELECT bankpostid, verwerktbedrag FROM (VALUES", sqlBase))
            {
                using (SqlBulkBuilder sbInsert =  new SqlBulkBuilder("insert into adverwerking(boekregelid,metboekregelid,verplichtingid,prognoseid,rekeningid,bedrag,schuldid,door,op) VALUES", sqlBase))
                {
                    using (SqlBulkBuilder setPrognoseStatus = new SqlBulkBuilder("update adprognose set wasstatus1=statusid, statusid=ps.nieuwstatusid, verwerken=0, betaalbaar=0, overmaken=null, verklaring='automatisch' from adprognose inner join (SELECT prognoseid, nieuwstatusid FROM (VALUES", sqlBase))
                    {
					   	// Closes the VALUES list into a derived table vb that is joined to
					   	// adboekregel on boekregelid.
					   	updateBankPosts.Footer = ") vb(bankpostid,verwerktbedrag)) vb ON adboekregel.boekregelid=vb.bankpostid";
					  	// Closes the VALUES list into a derived table ps; each matched prognose
					  	// keeps its old status in wasstatus1 and gets the new one.
					  	setPrognoseStatus.Footer = ") ps(prognoseid,nieuwstatusid)) ps ON adprognose.prognoseid=ps.prognoseid";
					   	
					   	// Posts are handled one dossier at a time, in dossierid order.
					   	List<Dictionary<string, object>> uniekerekeningen = sqlBase.RetrieveData("select distinct dossierid, dossier from #bankmatch order by dossierid");
			            foreach (Dictionary<string, object> rekeningen in uniekerekeningen )
			            {
			                // The dossier's prognoses are copied into a separate list, so a
			                // prognose removed from prognoses later can still appear here.
			                List<Dictionary<string, object>> prognosen = prognoses.Where(p => p.GetAs<int>("dossierid", 0) == rekeningen.GetAs<int>("dossierid", 0)).ToList();
			                
			                if (prognosen.Count > 0)
			                {
			                    // In comparison mode only the post with boekregelid vglpost is
			                    // scored; otherwise every post of the dossier is scored.
			                    var posts = (vglprog > 0 && vglpost > 0 ) ? allPosts.Where(x => x.GetAs<int>("boekregelid", 0) == vglpost).ToList() : allPosts.Where(x => x.GetAs<int>("dossierid", 0) == rekeningen.GetAs<int>("dossierid", 0)).ToList();
			                    foreach (Dictionary<string, object> post in posts)
			                    {
			                        {
			                            // foundk stays -1 unless a prognose scores below 22; score
			                            // starts at 100, so the first candidate under 22 is always
			                            // taken.
			                            int foundk = -1;
			                            int score = 100;
			                            velravexNotApplied.Clear();
			
			
			                            // Normally a candidate's amount range
			                            // minbedrag..plusbedrag must contain the post amount, and
			                            // its date range mindatum..plusdatum must contain the post
			                            // date. Comparison mode takes prognose vglprog from all
			                            // prognoses without these windows.
			                            var toonprog = (vglprog > 0 && vglpost > 0 ) ? prognoses.Where(x => x.GetAs<int>("prognoseid", 0) == vglprog).ToList() : prognosen.Where(x => (x.GetAs<int>("minbedrag", 0) <= post.GetAs<int>("bedrag", 0))
			                                && (x.GetAs<int>("plusbedrag", 0) >= post.GetAs<int>("bedrag", 0)) && x.GetAs("mindatum", default(DateTime)) <= post.GetAs("datum", default(DateTime)) && x.GetAs("plusdatum", default(DateTime)) >= post.GetAs("datum", default(DateTime))).ToList();
			
			                            foreach ( Dictionary<string, object> progDynamic in toonprog)
			                            {
			                                int thisscore = 0;
			                                // A post whose end-to-end id equals the prognose id
			                                // scores -99, and the other factors are not applied.
			                                if (post.GetAs<int>("endtoendid", 0) == progDynamic.GetAs<int>("prognoseid", 0))
			                                {
			                                    velravexNotApplied.Add("EndToEnd prognose herkend (-99)");
			                                    thisscore = -99;
			                                }
			                                else
			                                {
			                                	// A post that carries an end-to-end id for a
			                                	// different prognose starts at +100. It can drop
			                                	// below 22 only if description matches subtract more
			                                	// than 78 from the rest of its score.
			                                	if (post.GetAs<int>("endtoendid", 0) > 0)
			                                	{
			                                		velravexNotApplied.Add("niet de EndToEnd prognose (+100)");
			                                       	thisscore = thisscore + 100;
			                                	}
			                                    if (post.GetAs("datum", default(DateTime)) != progDynamic.GetAs("peildatum", default(DateTime)))
			                                    {
			                                        // Each day between post date and prognose reference
			                                        // date adds one point, in either direction.
			                                        int daydifference = Math.Abs((post.GetAs("datum", default(DateTime)) - progDynamic.GetAs("peildatum", default(DateTime))).Days);
			                                        velravexNotApplied.Add("Datum anders dan peildatum (+" + daydifference.ToString() + ")");
			                                        thisscore = thisscore + daydifference;
			                                    }
			                                    if (post.GetAs<int>("bedrag", 0) != progDynamic.GetAs<int>("bedrag", 0))
			                                    {
			                                        // The amount gap becomes points per 100 units. For
			                                        // post 12000 against prognose 10000: (2000 + 49) /
			                                        // 100 = 20. In the other direction the gap is -2000:
			                                        // |-1951| / 100 = 19.
			                                        int amountDifference = Math.Abs(post.GetAs<int>("bedrag", 0) - progDynamic.GetAs<int>("bedrag", 0) + 49) / 100;
			                                        velravexNotApplied.Add("Bedrag wijkt af (+" + amountDifference.ToString() + ")");
			                                        thisscore = thisscore + amountDifference;
			                                    }
			                                
			                                    // A different counter account adds 18 points.
			                                    if (post.GetAs<string>("tegenrekening", null) != progDynamic.GetAs<string>("tegenrekening", null))
			                                    {
			                                    	velravexNotApplied.Add("Andere bankrekening (+18)");
			                                        thisscore = thisscore + 18;
			                                    }
			                                    string teken = post.GetAs<string>("omschrijving", null);
			                                    string[] matchers = progDynamic.GetAs<string>("betaalomschrijving", null).Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
			                                    int nr = 0;
			                                    foreach (string matcher in matchers )
			                                    {
			                                        if (teken.Contains(matcher))
			                                        {
			                                            thisscore = thisscore - (10 + (nr * 2));
			                                            velravexNotApplied.Add("omschrijving regel " + nr.ToString() + " komt overeen (-" + (10 + (nr * 2)).ToString() + ")");
			                                        }
			                                        nr++;
			                                    }
			                                }
			                                // For the requested pair, the score and the verdict
			                                // against the same threshold of 22 are added. The
			                                // reasons are then returned as the tooltip before
			                                // anything is written.
			                                if ( vglpost == post.GetAs<int>("boekregelid", 0) && vglprog == progDynamic.GetAs<int>("prognoseId", 0))
			                                {
			                                    velravexNotApplied.Add("<br>Score:" + thisscore.ToString());
			                                    if (thisscore < 22)
			                                        velravexNotApplied.Add("<b>Wordt WEL automatisch verwerkt</b>");
			                                    else
			                                        velravexNotApplied.Add("<b>Wordt niet automatisch verwerkt</b>");
			                                    //tooltiptext geef terug
			                                    schuldIds = string.Empty;
			                                    return velravexNotApplied.ToString();
			                                }                                
			                                // Only the lowest score below 22 is kept; on a tie the
			                                // earlier candidate stays.
			                                if (thisscore < 22 && thisscore < score)
			                                {
			                                    score = thisscore;
			                                    foundk = progDynamic.GetAs<int>("prognoseid", 0);
			                                }
			                            }
			                            if ( foundk > 0)
			                            {
			                                // A prognose already used by an earlier post is no
			                                // longer in prognoses, so the lookup returns null and
			                                // this post stays unmatched.
			                                Dictionary<string, object> prognoseDynamic = prognoses.FirstOrDefault(x => x.GetAs<int>("prognoseid", 0) == foundk);
			                                if (prognoseDynamic != null)
			                                {
			                                    // The prognose gets status 97 for a negative post
			                                    // amount and 98 otherwise.
			                                    setPrognoseStatus.AddRecord("(" + foundk.ToString() + "," + (post.GetAs<int>("bedrag", 0) < 0 ? "97" : "98") + ")");
			                                    // The full post amount is recorded as processed.
			                                    updateBankPosts.AddRecord("(" + post.GetAs<int>("boekregelid", 0) + "," + post.GetAs<int>("bedrag", 0) + ")");
			                                    // The link row has no partner post (0), is marked
			                                    // 'automatisch' and is dated with the session work
			                                    // date.
			                                    sbInsert.AddRecord("(" + post.GetAs<int>("boekregelid", 0).ToString() + ", 0, " + prognoseDynamic.GetAs<int>("verplichtingid", 0) + "," + prognoseDynamic.GetAs<int>("prognoseid", 0) + ", " + prognoseDynamic.GetAs<int>("rekeningid", 0) + "," + post.GetAs<int>("bedrag", 0) + ", " + prognoseDynamic.GetAs<int>("schuldid", 0) + ", 'automatisch'," + Instance.WorkDate.Quote(null, 1) + ")");
			                                    // Schuld ids are gathered for signal flag '5'.
			                                    if (prognoseDynamic.GetAs<int>("schuldid", 0) > 0)
			                                        alertids.Add(prognoseDynamic.GetAs<int>("schuldid", 0));

			                                    prognoses.Remove(prognoseDynamic); //dan kan het niet nogmaals in 1 match werkstap gebruikt worden
			                                    potentialMatch = potentialMatch + 1;
			                                    dossiers.Add(post.GetAs<int>("dossierid", 0));
			                                    // Batches are sent once more than 900 link rows are
			                                    // waiting, staying under SQL Server's limit of 1000
			                                    // rows in one VALUES list.
			                                    if (sbInsert.Count > 900)
			                                    {                                        
			                                        updateBankPosts.Flush();
			                                        sbInsert.Flush();
			                                        setPrognoseStatus.Flush();
			                                        // The dossier flag for this batch is queued in
			                                        // sbKeys and runs only after the loop.
			                                        sbKeys.Add("update dossier set signaalids=signaalids + '%' where dossierid in (" + String.Join(",", dossiers) + ") and charindex('%',signaalids) = 0");
			                                        dossiers.Clear();

			                                        // The batch's schuld ids are queued and cleared, so
			                                        // the schuldIds returned at the end hold only ids
			                                        // gathered after the last flush.
			                                        sbKeys.Add("update adschuld set signaalids=signaalids + '5' where schuldid in (" + String.Join(",", alertids) + ") and charindex('%',signaalids) = 0");
			                                        alertids.Clear();
			                                    }
			                                }
			                            }
			                        }
			                    }
			                }
			            }
					}
				}
            }
			// Dossier signal flags for the last partial batch are added here. Schuld signal flags
			// for that batch are left to the caller through schuldIds.
			if (dossiers.Count > 0)
				sbKeys.Add("update dossier set signaalids=signaalids + '%' where dossierid in (" + String.Join(",", dossiers) + ") and charindex('%',signaalids) = 0");
			// All queued signal updates are executed as one batch.
			if (sbKeys.Count > 0)
				sqlBase.ExecuteQuery(sbKeys.ToString());
			
			// These are the schuld ids of the last batch; MatchBankAutomatic flags them with '5'.
			schuldIds = String.Join(",", alertids);
			return potentialMatch;
        }

		/// <summary>
		/// Runs Bank.AanmakenRun with the dialog values, then asks the current layout of the
		/// calling window to refresh.
		/// </summary>
		[EvalMethod("Betaaladvieshandler", null, null, false, 0, 0)]
		public void CreatePaymentPrognose(System.Collections.Generic.Dictionary<string, string> dictionary)
		{
			// The bookmark is looked up by the parent's Tag, which must hold a bookmark key of the
			// session.
			BookMark bookMark = Instance.BookMarks[(string)parent.Tag];
            int layoutId = bookMark.CurrentLayoutId;
            int hWnd = bookMark.Hwnd;
			// The time is taken before the run and passed to the refresh request.
			DateTime dateTime = DateTime.Now;

        	// The dialog's string values are copied into an object dictionary because Bank takes
        	// that type.
        	Bank ba = new Bank
        	(dictionary.ToDictionary(k => k.Key, v => (object)v.Value), sqlBase, Instance, velravexLayout, evalManager, velraVexHandler, utility, Instance.Destination);
			ba.AanmakenRun();
			velraVexHandler.TriggerRefreshBoss(hWnd, layoutId, 2, dateTime);
		}

		/// <summary>
		/// Passes the selected files to the service as function 65; the list is rejoined with ";"
		/// in the blobs argument.
		/// </summary>
		[EvalMethod("QueueImportBankHandler", null, null, false, 0, 0)]
		public void QueueImportBankHandler(Dictionary<string, object> dialogData)
		{
			List<string> files = dialogData["files"].ToString().Split(',').ToList();
			velravexLayout.Ask2Service(parent.hWnd, "functieid=65&wacht=0&respons=0&blobs=" + String.Join(";", files), Array.Empty<string>());
		}

		/// <summary>
		/// Prints each file name to the console and hands the complete file text to Bank.TestCamt.
		/// </summary>
		[EvalMethod("TestCamtFile", null, null, false, 0, 0)]
		public void TestCamtFile(int taskId, string Environment, string openArgs)
		{
			var args = openArgs.ToValueDictionary(false, true);
			// Every listed path is read in full; a missing file makes File.ReadAllText throw.
			List<string> files = args.GetAs<string>("files", null).ToString().Split(',').ToList();		
			Bank ba = new Bank(new Dictionary<string, object>(), sqlBase, Instance, velravexLayout, evalManager, velraVexHandler, utility, Instance.Destination);
			foreach (string fileName in files)
            {
				Console.Write(fileName + "\t");
				string afschriftText = File.ReadAllText(fileName);
				ba.TestCamt(afschriftText, fileName);
			}
		}

		/// <summary>
		/// Scans the read folders of bank contracts and imports each matching file as its own
		/// report. It sets signal 2 or 4 on contracts with problems and returns one line of text
		/// per contract.
		/// </summary>
		[EvalMethod("ImportBankContractDownloads", null, null, false, 0, 0)]
		public string importBankContractFiles(int taskId, string Environment, string openArgs)
		{
			//bankcontractids, ('*' voor alle met lees-instructies)
			string mResult = string.Empty;
			var args = openArgs.ToValueDictionary(false, true);
			// "*" selects every contract that has a read folder; otherwise the given ids are
			// reduced to integers.
			string mmRekeningIds = args.GetAs<string>("bankcontractids", "*");
			int procedureId      = args.GetAs<int>("procedureid", 2210);
			DataTable mTargets   = null;
			if (mmRekeningIds.Equals("*"))
			{
				mTargets = sqlBase.RetrieveDataTable("select * from adbankcontract where isnull(inleesmap, '') <> '' order by bankcontractid");
			}
			else
			{
				mTargets = sqlBase.RetrieveDataTable("select * from adbankcontract where bankcontractid in (" + ToIdList(mmRekeningIds) + ") order by bankcontractid");
			}
			
			foreach (DataRow row in mTargets.Rows)
			{
				int bestanden = 0;
				int mSignaal = 0;
				// A contract may list several folders, separated by ";".
				var sdownloads = row.GetAs<string>("inleesmap", "").Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries );
				// Masks are ";"-separated; "*.*" is used when none are stored.
				var maskers = row.GetAs<string>("maskers", "*.*").Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries ).ToList();
				foreach ( string sdownload in sdownloads)
				{
					if (Directory.Exists(sdownload))
					{
						foreach ( string masker in maskers)
						{
							List<string> fs = Directory.GetFiles(sdownload, masker).ToList();
							
							foreach ( string f in fs)				
							{
								// Counts every file found, including those whose report insert
								// fails.
								bestanden++;
								int report = CreateImportReport(procedureId, f);
								if (report > 0)
								{
									// Each file gets its own report and ImportBank call, so
									// procedure rules run once per file.
									string datastring = new Dictionary<string, object>()
									{
										{"procedureid", procedureId},
										{"repareren",false},
										{"bankdossierid",row.GetAs<int>("bankdossierid", 0)},
										{"verslagen",report},
									}.ToValueString("=", "&", "");
				
				                    ImportBank(taskId, Environment,datastring); //re-use this code
								}
							}
						}
					}
					else
					{
						// An unreachable folder sets signal 2 on the contract, and the scan
						// continues with the next folder.
						mResult = mResult + $"Map {sdownload} voor bankcontract {row.GetAs<string>("bankcontract", null)} is niet bereikbaar.\r\n";
						sqlBase.ExecuteQuery($"update adbankcontract set signaalids = 2 where bankcontractid = {row.GetAs<int>("bankContractid", 0)}");
						mSignaal = 2;
					}
				}	
				
				// With no files found and no folder reported unreachable, the contract gets signal
				// 2 when it has no read folder and signal 4 when its folders were empty. The first
				// case can only arise for explicitly named contracts, because "*" skips contracts
				// without a folder.
				if (bestanden == 0)
				{
					if (mSignaal == 0)
					{
						if (string.IsNullOrEmpty(row.GetAs<string>("inleesmap", null)))
						{
							sqlBase.ExecuteQuery($"update adbankcontract set signaalids = 2 where bankcontractid = {row.GetAs<int>("bankContractid", 0)}");
							mResult = mResult + $"Geen inleesmap gedefinieerd voor bankcontract {row.GetAs<string>("bankcontract",null)}.\r\n";
						}
						else
						{
							sqlBase.ExecuteQuery($"update adbankcontract set signaalids = 4 where  bankcontractid = {row.GetAs<int>("bankContractid", 0)}");
							mResult = mResult + $"Geen bankafschriften gevonden voor bankcontract {row.GetAs<string>("bankcontract", null)}.\r\n";
						}
					}
				}
				else
				{
					mResult += $"{bestanden} bankafschriften ingelezen voor bankcontract {row.GetAs<string>("bankcontract", null)}.\r\n";
				}
			}
			return mResult;
		}
		
		
		/// <summary>
		/// Reads each account's posts in date order and adds up the amounts per day.
		/// </summary>
		[EvalMethod("ConvertToDayStatement", "converteer bestaande data naar statements per dag", null, false, 0, 0)]
		public string ConvertToDayStatement(int taskId, string Environment, string openArgs)
		{
			var args = openArgs.ToValueDictionary(false, true);
			if (args.TryGetAs<string>("rekeningids", out string rekeningids))
			{
				List<_taltaTix.TableObj.adbank> banken = new List<_taltaTix.TableObj.adbank>();
				// The ids are parsed with int.Parse, so a non-numeric entry throws.
				List<int> rekeninglist = rekeningids.Split(',').Select(x => int.Parse(x)).ToList();
				foreach (int mRekening in rekeninglist)
				{
					string mSql = "select * from adboekregel where afschriftrekening = " + mRekening.Quote() + " order by datum, afschriftid";
					var mposten = sqlBase.RetrieveObjects<_taltaTix.TableObj.adboekregel>(mSql);
					if (mposten.Count > 0)
					{
                    	DateTime vorigeDag = DateTime.MinValue;
                    	foreach (var dag in mposten.GroupBy(x => x.datum))
                    	{
                    		DateTime datum = dag.Key;
                    		int saldoveranderingdiedag = 0;
                    		foreach (var boekregel in dag)
                    		{
                    			saldoveranderingdiedag = saldoveranderingdiedag + boekregel.bedrag;
                    		}
                    	}
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Shows an information alert only.
		/// </summary>
		[EvalMethod("betaalassistentlogica", null, null, false, 0, 0)]
		public void AssistentPaymentLogics()
		{
			utility.AlertShow("betaalassistentlogica moet nog gemaakt worden.", "", "", "info", null, true, "", null);
		}
		
		/// <summary>
		/// Looks for statements stored twice: each statement with problem code 5 is compared with
		/// the problem-15 statements of the same account. When a counterpart is found, the pair is
		/// merged and one statement is deleted.
		/// </summary>
		[EvalMethod("wisdubbelingelezenafschriften", null, null, false, 0, 0)]
		public void AnalyseDoubleStatements(string aansturing)
		{
			// sluitaan is 1 when the opening balance equals the closing balance of the previous
			// statement of the account. sluitna is 1 when the closing balance equals the opening
			// balance of the next one. Statements with problem 5 or 15 are ignored as neighbours.
			string mSql = "select case when b.beginsaldo = v.eindsaldo then 1 else 0 end as sluitaan, case when b.eindsaldo = l.beginsaldo then 1 else 0 end as sluitna,"+
			 "   b.eindsaldo, b.beginsaldo,b.afschriftid, b.nummer, b.rekdogid, b.boekdatum, b.probleemid, b.aantalposten, year(boekdatum) as jaar, format(boekdatum, 'yyyyMMdd','nl') as dag "+
			 "  from adbank b "+
			 " outer apply (select top 1 afschriftid, eindsaldo from adbank v where v.probleemid not in (5,15) and b.rekdogid=v.rekdogid and v.boekdatum <b.boekdatum order by boekdatum desc) v "+
			 " outer apply (select top 1 afschriftid, beginsaldo from adbank l where b.rekdogid=l.rekdogid and l.boekdatum >b.boekdatum and l.probleemid not in (5,15) order by boekdatum asc) l "+
			 " where probleemid = @problemId and boekdatum >=@MinDate";
			string error;
			// Problem-5 statements are the ones that may be deleted; problem-15 statements are the
			// counterparts they are compared with.
			var problem5Rows = sqlBase.RetrieveDataTable(mSql, new List<SqlParameter>(2){ new SqlParameter("@problemId", 5),  new SqlParameter("@MinDate", new DateTime(2022,1,1))}, out error);
			var problem15Rows = sqlBase.RetrieveDataTable(mSql, new List<SqlParameter>(2){ new SqlParameter("@problemId", 15),  new SqlParameter("@MinDate", new DateTime(2022,1,1))}, out error);
			sqlBase.RetrieveDataTable(mSql, new List<SqlParameter>(2){ new SqlParameter("@problemId", 12),  new SqlParameter("@MinDate", new DateTime(2022,1,1))}, out error);
			
			foreach (DataRow row in problem5Rows.Rows)
			{
				// A counterpart has the same account and the same day, or the same account, year
				// and a positive statement number.
				DataRow[] drs = problem15Rows.Select($"(rekdogid={row.GetAs<int>("rekdogid", 0)} and dag={row.GetAs("boekdatum",DateTime.MinValue).Quote()}) " +
				                          $"or (rekdogid={row.GetAs<int>("rekdogid", 0)} and jaar={row.GetAs("boekdatum",DateTime.MinValue).Year}" +
				                          $"  and nummer > 0 and nummer={row.GetAs<int>("nummer",0)})" );
				
				DataRow[] drs1 = problem15Rows.Select($"(rekdogid={row.GetAs<int>("rekdogid", 0)} and dag={row.GetAs("boekdatum",DateTime.MinValue).Quote()}) " +
				                          $"or (rekdogid={row.GetAs<int>("rekdogid", 0)} and jaar={row.GetAs("boekdatum",DateTime.MinValue).Year}" +
				                          $"  and nummer > 0 and nummer={row.GetAs<int>("nummer",0)})" );
				// With exactly one counterpart, the merge happens only when statement number and
				// opening balance both agree.
				if (drs1.Count() == 1 && drs.Count() == 1)
				{
					// The problem-15 statement is kept, the problem-5 one is merged into it and
					// deleted, and the kept statement's problem code is cleared.
					if ( drs.First().GetAs<int>("nummer",0) == row.GetAs<int>("nummer",0)  && drs.First().GetAs<int>("beginsaldo",0) == row.GetAs<int>("beginsaldo",0))
					{
					     MergeAfschriftenEndeleteOne(drs.First().GetAs<int>("afschriftid",0),row.GetAs<int>("afschriftid",0));                                
					    sqlBase.ExecuteQuery($"update adbank set probleemid=0 where afschriftid = {drs1.First().GetAs<int>("afschriftid",0)}");
                    }
				}
				else if (drs1.Count() == 0 && drs.Count() == 1)
				{
						if (  row.GetAs<int>("sluitaan",0) == 1 && row.GetAs<int>("sluitna",0) == 1)
						{
						   	MergeAfschriftenEndeleteOne(row.GetAs<int>("afschriftid",0),drs.First().GetAs<int>("afschriftid",0));                                
						}
						else
						{
	                        MergeAfschriftenEndeleteOne(drs.First().GetAs<int>("afschriftid",0),row.GetAs<int>("afschriftid",0));                                
						}
				}
			}			
		}
		
		/// <summary>
		/// Moves processing links from the posts of the statement to delete to matching posts of
		/// the statement to keep. It then deletes the first statement with its posts and links and
		/// flags the related records, all in one SQL batch.
		/// </summary>
		private void MergeAfschriftenEndeleteOne(int keepAfschrift, int deleteafschrift)
		{
            string rowsds = "select afschriftid, p.boekregelid, format(datum, 'yyyyMMdd','nl') as datum,p.toelichting, year(p.datum) as jaar, p.toelichting, p.dossierid, p.rekdogid, p.bedrag," +
                "verwerkteposten, verwerking, verwerktbedrag, isnull(v.schuldid,0) as schuldid, tegenrekening, isnull(v.verwerkid,0) as verwerkid, isnull(v.prognoseid,0) as prognoseid from adboekregel p " +
                " left join adverwerking v on p.boekregelid=v.boekregelid where afschriftid=";

			// The same column list is reused for both statements; only the afschriftid appended at
			// the end differs.
			DataTable delbankpost = sqlBase.RetrieveDataTable(rowsds + deleteafschrift.ToString());
			List<string> sqls = new List<string>();

			// Stays -1 when the deleted statement has no processing links, so the account flag
			// update then matches no bank account.
			int mRekDogId = -1;
			// Links are moved only when the statement to delete has at least one processing row.
			if (delbankpost.Select("verwerkid>0").Count() != 0)
			{
				string mloopwhere = string.Empty;
				DataTable keepbankpost = sqlBase.RetrieveDataTable(rowsds + keepAfschrift.ToString());

				// The account id is taken from the first post of the kept statement, which must
				// have at least one post here.
				mRekDogId = keepbankpost.Rows[0].GetAs<int>("rekdogid",0);
				
               	// The kept statement's dossier gets the '%' flag before any link is moved.
               	WisVerwerkString(keepbankpost.Rows[0].GetAs<int>("dossierid",0),keepbankpost.Rows[0].GetAs<int>("jaar",0), 0,0 );
				
				foreach (DataRow drk in keepbankpost.Rows)
				{
					// Only kept posts without a processing link or without a prognose can receive
					// a link.
					if (drk.GetAs<int>("verwerkid",0) == 0 || drk.GetAs<int>("prognoseid",0) == 0)
					{
						// A candidate must have the same day, amount, description and counter
						// account; mloopwhere excludes posts already used, so each deleted post
						// gives its link once.
						DataRow[] cand = delbankpost.Select("datum=" + (drk.GetAs("datum", default(DateTime))).Quote() +
						                                    " and bedrag=" + drk.GetAs<int>("bedrag",0) +
						                                    " and toelichting=" + drk.GetAs<string>("toelichting", null).Quote() +
						                                    " and tegenrekening=" + drk.GetAs<string>("tegenrekening", null).Quote() + mloopwhere);

						if (cand.Count() > 0)
						{
							// The link is moved when the candidate has a processing row, or when
							// it has a prognose that the kept post lacks.
							if (cand.First().GetAs<int>("verwerkid",0) > 0 || ( cand.First().GetAs<int>("prognoseid",0) > 0 && drk.GetAs<int>("prognoseid", 0) == 0))
							{
								// Re-pointing the link to the kept post keeps it out of the
								// adverwerking delete further on, because this update runs earlier
								// in the same batch.
								sqls.Add($"update adverwerking set boekregelid={drk.GetAs<int>("boekregelid",0)} " +
								         $"where verwerkid={cand.First().GetAs<int>("verwerkid",0)}");
								
								// The kept post takes over the processed count, amount and
								// processing state of the deleted post.
								sqls.Add($"update adboekregel set verwerkteposten={cand.First().GetAs<int>("verwerkteposten",0)}," +
								         $"verwerktbedrag={cand.First().GetAs<int>("verwerktbedrag",0)},verwerking={cand.First().GetAs<int>("verwerking",0)} where boekregelid={drk.GetAs<int>("boekregelid",0)}");
								
								if (cand.First().GetAs<int>("schuldid",0) > 0 || drk.GetAs<int>("schuldid",0) > 0 )
								{
									// Both schuld ids are flagged, whichever side has one.
									WisVerwerkString(drk.GetAs<int>("dossierid",0),drk.GetAs<int>("jaar",0), cand.First().GetAs<int>("schuldid",0),drk.GetAs<int>("schuldid",0) );
								}
								mloopwhere = mloopwhere + " and boekregelid<>" + cand.First().GetAs<int>("boekregelid",0);
							}
						}
					}

				}
			}
			// Children are removed first: links, then posts, then the statement itself.
			sqls.Add("delete from adverwerking where boekregelid in (select boekregelid from adboekregel where afschriftid=" + deleteafschrift.ToString() + ")");
			sqls.Add("delete from adboekregel where afschriftid=" + deleteafschrift.ToString());
			sqls.Add("delete from adbank where afschriftid=" + deleteafschrift.ToString());
			sqls.Add("update adbank set probleemid=0 where afschriftid=" + keepAfschrift.ToString());
			// Adds '$' to the account's signal ids once.
			sqls.Add($"update rlbankrekening set signaalids = isnull(signaalids,'') + '$' " +
			         $"from rlbankrekening where bankrekeningid= {mRekDogId} and charindex('$', signaalids) = 0;");
			// Posts of either statement that are still unprocessed are marked processed in full
			// when a link of the same amount points to a prognose with status above 90.
			sqls.Add("update adboekregel " +
			         "set verwerking=2, verwerkteposten=1, verwerktbedrag = v.bedrag " +
				         "from adverwerking v " +
				         "inner join adprognose p on v.prognoseid = p.prognoseid " +
				         " inner join adboekregel b on v.boekregelid = b.boekregelid " +
				         "where B.verwerking = 0 And p.statusid > 90 and b.bedrag = v.bedrag and b.verwerking=0 " +
				         " and b.afschriftid in (" + keepAfschrift.ToString() + "," + deleteafschrift.ToString() + ")");
			// Sends every collected statement as one batch, in the order gathered.
			sqlBase.ExecuteQuery(string.Join(";\r\n",sqls));
		}



		/// <summary>
		/// Adds '%' to the dossier's signal ids once. When either schuld id is positive, it also
		/// ensures '5' appears exactly once for those schulden by removing every '5' and appending
		/// one, so "25" stays "25" and a null value becomes "5".
		/// </summary>
		private void WisVerwerkString(int dossierId, int jaar, int schuld, int schuld2 )
		{
			sqlBase.ExecuteQuery($"update dossier set signaalids=signaalids + '%' where dossierid={dossierId } and  charindex('%', signaalids) = 0;");
			if (schuld > 0 || schuld2 > 0 )
			{

					sqlBase.ExecuteQuery("update adschuld set signaalids=replace(isnull(signaalids,''),'5','') + '5' " +
					                     "from adschuld sch where " +
					                     $"schuldid={schuld} or schuldid={schuld2}");
			}
		}

	}
}
