using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using _elmeVik;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using _ralveTia;
using _dalsaVio.Tools;

namespace _dalsaVio
{
	/// <summary>
	/// Keeps per-call state in instance fields: version, dontEncrypt, the config values and the
	/// remote URLs are reassigned at the start of every entry point and read by the helpers below.
	/// Two entry points running at the same time on one instance would therefore see each other's
	/// values.
	/// </summary>
	[EvalClass]
	public class ToLookSynchronisation: EvalBaseClass
	{
		/// <summary>
		/// Builds the HTML and text pages that are stored in remote tabblad rows; webpagina,
		/// jaarbegroting and framepagina delegate to it.
		/// </summary>
		private ReportGenerator reportGenerator;
		/// <summary>
		/// Starts from the "&lt;environment&gt;.DontEncrypt" setting in ReadConfig, can be
		/// overridden by a "dontencrypt" argument, and is forced to true by Get2LookConString on a
		/// practice database. When true, CleanEncryptSTR returns its input unchanged, meekijker
		/// passwords and pincodes are written as plain quoted strings instead of SHA-1 hashes, and
		/// the built connection string picks the catalog with the "C" suffix.
		/// </summary>
		private bool dontEncrypt;
		/// <summary>
		/// Holds the "versie" argument, which defaults to "22". "22" reads settings from
		/// dodata/dossier rows with onderwerpid=200, while "k" and other values read gepaneeldata
		/// with gridid 22. Get2lookWebsite and Get2LookConString handle only "22" and "k"; any
		/// other value yields an empty website, an empty connection string and encryptStyle 3.
		/// </summary>
		private string version;
		/// <summary>
		/// Prefix for remote table names. On a practice database the remote tables live in the
		/// local database itself (Get2LookConString returns sqlBase.ConnectionString and sets
		/// encryptStyle 1), so they are addressed as "tl"-prefixed tables through the non-key-based
		/// statement branches.
		/// </summary>
		private string prefix;
		/// <summary>
		/// Filled by ReadConfig. The first two are the live and test sites that Get2lookWebsite
		/// picks between when Within2work is 1, and server2Look is the server part that
		/// Get2LookConString completes with a catalog name.
		/// </summary>
		private string website2Look, testWebsite2Look, server2Look;

		/// <summary>
		/// Passes every dependency to the base class and then derives its own helpers from the
		/// base's Instance and utility members, so those must already be set when the base
		/// constructor returns.
		/// </summary>
		public ToLookSynchronisation(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession velravexSession, Utilities utility) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, velravexSession, utility)
		{
			// The report generator shares this session's Instance, so its pages use the same work
			// date and database as the sync.
			reportGenerator = new ReportGenerator(sqlBase, velravexLayout, parent, evalManager,velraVexHandler, Instance, this.utility);
			// This is a static assignment, so the most recently constructed object decides which
			// Instance the string extension helpers see.
			ExtensionMethodsString.Instance = Instance;
			// Fixed for the object's lifetime, while version and dontEncrypt change with each
			// call.
			prefix = Instance.PracticeDB ? "tl" : "";
		}

		/// <summary>
		/// Tests the setup for one administration and stores an HTML report of the result in its
		/// settings row. It checks the connection string, the local id, the remote bewindvoerder
		/// row, the remote schema and encryption, and then the website. The returned text is the
		/// same HTML that is saved.
		/// </summary>
		[EvalMethod]
		public string Test2lookConnection(int taskId, string environment, string openArgs)
		{
			// Must run before Get2LookConString and Get2lookWebsite, because both read server2Look
			// and the website fields that it fills.
			ReadConfig(environment);
			Dictionary<string, object> argsDict = openArgs.ToValueDictionary(false, true);
			StringBuilder info = new StringBuilder();
			// Without a "bedrijfid" argument the test runs for administration 1.
			var bedrijfId = argsDict.GetAs<int>("bedrijfid", 1);
			dontEncrypt = argsDict.GetAs("dontencrypt", dontEncrypt);
			// Version has to be set before the connection string is built, because
			// Get2LookConString branches on it.
			version = argsDict.GetAs("versie", "22");
			Console.WriteLine(openArgs);
			// encryptStyle and the score are the two verdicts saved at the end. Any failed check
			// sets the score to 8, and 3 survives only when every check passes.
			var encryptStyle = 0;
			// Example: a reachable database whose website reply lacks both marker words still
			// saves score 8, together with the encryptStyle derived from the schema.
			var bewindvoerderScore = 3;
			if (Instance.PracticeDB)
			{
				info.AppendLine("<br><font color='blue'><i>Dit is een oefendatabase</i></font><br>");
			}

			// The encryptStyle read from settings is discarded here; the value saved at the end is
			// derived again from the remote schema below.
			var tolookconstring =  Get2LookConString(bedrijfId, dontEncrypt, out _);
			// Turns "key=value;" pairs into "&"-separated pairs so ToValueDictionary can parse
			// them, and takes the "database" entry. Strings built by Get2LookConString always
			// include a Database= part.
			var database = tolookconstring.Replace(";", "&").ToValueDictionary().GetAs("database", (string)null);
			if (string.IsNullOrEmpty(tolookconstring))
			{
				info.AppendLine(
					"<font color='#FF0000'><b>2look Database connectie is niet gevuld, geen 2look mogelijk</b></font>");
				bewindvoerderScore = 8;
			}
			else
			{
				// A zero id stops the database checks. The website check is skipped too, because
				// it sits in the same else branch.
				int velravexId = sqlBase.RetrieveScalar<int>("select zworkid from a2database");
				if (velravexId == 0)
				{
					info.AppendLine("<br><br><font color='#FF0000'><b>In zalvitor staat geen 2lookid, vraag deze op bij zalvitor</b></font>");
					bewindvoerderScore = 8;
				}
				else
				{
					try
					{
						// Constructing and opening the connection can throw; the catch below
						// reports the message and sets score 8.
						ISqlBase tolookcn = new SqlBase(tolookconstring);
						var lookconn = tolookcn.CreateConnection();
						info.AppendLine("<font color='#009933'>Verbinding database " + database + " lukt</font>");
						// Looks up the remote bewindvoerder row keyed by administration and local
						// id. An empty name means it is missing.
						var name = tolookcn.RetrieveScalar<string>($"select naam from {prefix}bewindvoerder where administratieid= {bedrijfId} and bewindvoerderid= {velravexId}");
						if (string.IsNullOrEmpty(name))
						{
							// A failed creation marks the run as failed, but the name is queried
							// again anyway, so the report can still show a partly created row.
							if(!CreateBewindvoerder(bedrijfId, velravexId, version, tolookcn))
							{
								info.AppendLine(
									"<br><br><font color='#FF0000'><b>Toegang tot de database is niet toegestaan (bewindvoerder onbekend)</b></font>");
								bewindvoerderScore = 8;
							}
							name = tolookcn.RetrieveScalar<string>($"select naam from {prefix}bewindvoerder where administratieid= {bedrijfId} and bewindvoerderid= {velravexId}");
						}

						// Schema and encryption checks run only while no earlier failure is
						// recorded.
						if (bewindvoerderScore != 8)
						{
							info.AppendLine($"<font color='#009933'>Geregistreerd als {name} <br>met bewindvoerderid: {velravexId}</font>");
							// The data type of the remote dossier.referentie column shows where
							// encryption happens. varchar holds text that was encrypted in C#
							// (style 1), and varbinary holds values encrypted by the database's
							// own key (style 0).
							var keytype = tolookcn
								.RetrieveScalar<string>("select data_type from [" + database +
								                        "].INFORMATION_SCHEMA.COLUMNS where table_name='dossier' and COLUMN_NAME  = 'referentie'")
								.ToLower();
							// True when the remote database's master key is encrypted by the
							// server, which style 0 needs for the key-based statements.
							var keys = tolookcn.RetrieveScalar<bool>("SELECT is_master_key_encrypted_by_server, name FROM sys.databases where name = " + database.Quote());

							if (dontEncrypt)
							{
								info.AppendLine("<br><font color='blue'><i>dontencrypt2look staat aan</i></font><br>");
							}

							// Outcomes: varchar without master key gives style 1 and passes;
							// varchar with a key gives 0 and fails; varbinary with a key gives 0
							// and passes; varbinary without a key gives 0 and fails; any other
							// type gives 1 and fails.
							if (keytype == "varchar")
							{
								if (keys)
								{
									info.AppendLine(
										"<br><br><font color='#FF0000'>Database heeft niet de juiste structuur voor een database zonder masterkey, waarde aangepast</font><br>");
									encryptStyle = 0;
									bewindvoerderScore = 8;
								}
								else
								{
									encryptStyle = 1;
								}
							}
							else if (keytype == "varbinary")
							{
								if (!keys)
								{
									info.AppendLine("<br><br><font color='#FF0000'>Database is NIET encrypted met masterkey</font><br>");
									bewindvoerderScore = 8;
									encryptStyle = 0;
								}
								else
								{
									encryptStyle = 0;
								}
							}
							else
							{
								// The stored style is 1 on this branch, while the score of 8 still
								// marks the setup as broken.
								info.AppendLine("<br><br><font color='#FF0000'>Database heeft een foute structuur, waarde aangepast</font><br>");
								bewindvoerderScore = 8;
								encryptStyle = 1;
							}
						}

						// Not reached when an exception is thrown above; the catch only reports
						// the error.
						tolookcn.CloseConnection();
					}
					catch (Exception e)
					{
						info.AppendLine("<font color='#FF0000'><b>Verbinding database " + database + " is mislukt.</b> " + e.Message + "</font>");
						bewindvoerderScore = 8;
					}

					// The website is checked even when the database check failed, as long as a
					// connection string and a local id exist.
					var website = Get2lookWebsite(bedrijfId);
					if (string.IsNullOrEmpty(website))
					{
						info.AppendLine("<br><br><font color='#FF0000'>Er is geen website opgegeven.</font><br>");
						bewindvoerderScore = 8;
					}
					else
					{
						string reply;
						try
						{
							// A plain GET of the site's root. The check passes when the reply text
							// contains either marker word, compared case-insensitively.
							using (var client = new WebClient())
							{
								reply = client.DownloadString(website);
							}
						}
						catch (Exception e)
						{
							// The catch leaves an empty reply, so the marker test below fails and
							// sets score 8 in its else branch.
							reply = string.Empty;
							info.AppendLine("<font color='#FF0000'><b>Verbinding met " + website + " is mislukt.</b> " + e.Message + "</font>");
						}
						if (reply.Contains("zalvitor", StringComparison.CurrentCultureIgnoreCase) ||
						    reply.Contains("2look", StringComparison.CurrentCultureIgnoreCase))
						{
							info.AppendLine("<font color='#009933'>Verbinding met " + website + " lukt</font>");
						}
						else
						{
							info.AppendLine("<font color='#FF0000'>Website is niet juist of geen 2look website</b></font>");
							bewindvoerderScore = 8;
						}
					}
				}
			}
			// Writes the report, score, work date and style into the settings row. The l3 column
			// receives encryptStyle, the same column Get2LookConString and Get2lookWebsite read
			// later, so this test decides the encryption path and test/live site of later syncs.
			if (version == "22")
			{
				sqlBase.ExecuteQuery("update a set m3 = " + info.ToString().Quote() + ",l6=" + bewindvoerderScore + ", d2=" + Instance.WorkDate.Quote(null, 1) + ", l3 = " + encryptStyle + " from dodata a join dossier d on d.dossierid = a.dossierid where onderwerpid=200 and administratieid = " + bedrijfId);
			}
			else
			{
				// The non-"22" layout stores the same values in gepaneeldata, where regel holds
				// the administration id.
				sqlBase.ExecuteQuery("update gepaneeldata set m4=" + info.ToString().Quote() + ",l4=" + bewindvoerderScore + ", n1=" + Instance.WorkDate.Quote(null, 1) + ", l3 = " + encryptStyle + " where  regel = " + bedrijfId);
			}
			return info.ToString();
		}

		/// <summary>
		/// Main sync entry. Besides the plain run it has two narrowed modes: "mgcommid" limits the
		/// run to one communication record and forces reset, and "event" runs for an administration
		/// only when the first dodata row of its settings dossier allows automatic events. Each
		/// step's outcome is collected in the returned text.
		/// </summary>
		[EvalMethod]
		public string Sync2LookDossiers(int taskid, string environment, string args)
		{
			ReadConfig(environment);
			// Event 0 means a full run. The value 2 stops after the payment pass, and other values
			// are only passed along.
			var Event = 0;
			var info = new StringBuilder();
			Dictionary<string, object> arguments = args.ToValueDictionary();
			var reset = arguments.GetAs("reset", false);
			var bedrijfid = arguments.GetAs("bedrijfid", 0);
			var velravexId = arguments.GetAs("velravexId", 0);
			// Starts equal to the administration id and is only looked up in event mode. After
			// that it serves for the log line and as a pass-through argument.
			var dossierid = bedrijfid;
			var extrawc = "";
			version = arguments.GetAs("versie", "22");
			dontEncrypt = arguments.GetAs("dontencrypt", dontEncrypt);

			if (!string.IsNullOrEmpty(args))
			{
				info.AppendLine("aanroep is " + args);
			}
			// Returns before any database work when no local id was supplied.
			if (velravexId == 0)
			{
				return "Geen bewindvoerderid ingevoerd, vraag deze bij zalvitor";
			}

			// Loads the communication record to narrow both passes to its dossier and relation.
			if (arguments.ContainsKey("mgcommid"))
			{
				var rs = sqlBase.RetrieveDataTable("select * from mgcommunicatie where mgcommunicatieid=" + arguments.GetAs("mgcommid", 0),
					out var er2);
				if (rs == null || !string.IsNullOrEmpty(er2))
				{
					info.AppendLine("mgcommid= geeft fout " + er2);
					return info.ToString();
				}
				if (rs.Rows.Count == 0)
				{
					info.AppendLine("mgcommid= geeft geen record");
					return info.ToString();
				}
				DataRow r = rs.Rows[0];
				// Builds a clause like " and dossierid=12 and relatieid=40". Remote queries append
				// it unchanged, while local queries replace both column names with
				// mgcommunicatie-qualified ones.
				extrawc = " and dossierid=" + r.GetAs<int>("dossierid") + " and relatieid=" +
				          r.GetAs<int>("relatieid");
				// The record's own administration replaces any bedrijfid argument.
				bedrijfid = r.GetAs<int>("administratieid");
				Event = arguments.GetAs("event", 1);
				// Forces a reset, so payments are re-read in full and pages are resent even when
				// already marked as synced.
				reset = true;
			}
			else if (arguments.ContainsKey("event"))
			{
				// In event mode the administration comes from "administratie" (default 1), not
				// from "bedrijfid".
				bedrijfid = arguments.GetAs("administratie", 1);
				dossierid = sqlBase.RetrieveScalar<int>(
					"select dossierid from dossier  where onderwerpid=200 and dossier.administratieid = " + bedrijfid);
				if (dossierid == 0)
				{
					return info.ToString();
				}
				Event = arguments.GetAs("event", 1);
				// An l1 of 0 in regel 1 of the settings dossier marks events as handled manually,
				// and the run stops.
				if (sqlBase.RetrieveScalar<int>("SELECT l1 FROM dodata  WHERE dossierid=" + dossierid + " and regel=1") ==
				    0)
				{
					info.AppendLine("event staat op handmatig, dus stoppen ");
					return info.ToString();
				}
			}

			// Opens the remote connection and gets the website and encryptStyle from the
			// administration's settings (style 1 on a practice database).
			var er = InitiateToLookDatabase(bedrijfid, velravexId, out var tolookcn, out var btolook, out var encryptStyle);
			if (!string.IsNullOrEmpty(er))
			{
				info.AppendLine("Geen connectie met 2look : " + er);
				return info.ToString();
			}

			// The password is the key CleanEncryptSTR uses for every C#-side encryption and
			// decryption in this run.
			var password = Instance.GetZwkPassword(velravexId);
			// Style 3 comes from Get2LookConString for a version other than "22" or "k", and from
			// InitiateToLookDatabase when opening the connection throws.
			if (encryptStyle == 3)
			{
				info.AppendLine("Encryptie staat/is fout, Geen connectie met 2look");
				return info.ToString();
			}

			info.AppendLine("eigenaar=" + bedrijfid + ",dossierid=" + dossierid + ",encryptStyle=" + encryptStyle);
			// Payments run first. CreatePayment sets the matching earmark page to tosyncsub 3, so
			// the dossier pass that follows in the same run resends that earmark's balance.
			if (!Perform2LookPaymentSynchronisation(taskid, tolookcn, velravexId, password, extrawc, dossierid,
				encryptStyle, bedrijfid, btolook, Event, reset, info))
			{
				return info.ToString();
			}

			// Event 2 stops after the payment pass.
			if (Event != 2)
			{
				if (!Perform2Look2DossierSynchonisation(taskid, tolookcn, velravexId, password, extrawc, dossierid,
					encryptStyle, bedrijfid, btolook, Event, reset, info))
				{
					return info.ToString();
				}
			}
			return info.ToString();
		}

		/// <summary>
		/// Clears remote data for one administration or, with the default "*", for all of them,
		/// recreates each bewindvoerder row, resets the local sync flags and runs a fresh sync per
		/// administration.
		/// </summary>
		[EvalMethod]
		public string Whipe2Look(int taskId, string environment, string openArgs)
		{
			ReadConfig(environment);
			Dictionary<string, object> argsDict = openArgs.ToValueDictionary(false, true);
			// Kept as a string so that "*" can mean every administration.
			string bedrijfId = argsDict.GetAs<string>("bedrijfid", "*");
			int velravexId = argsDict.GetAs<int>("velravexId", 0);
			version = argsDict.GetAs("versie", "22");
			dontEncrypt = argsDict.GetAs("dontencrypt", dontEncrypt);

			DataTable reldossiers = null;

			string wheremargs = string.Empty;
			if (bedrijfId != "*")
			{
				// The id is quoted, so the condition compares the administration column with a
				// string literal.
				wheremargs = " and administratieid = " + bedrijfId.Quote();
			}
			reldossiers = GetCompanyData(version, wheremargs);
			if (reldossiers == null || reldossiers.Rows.Count == 0)
			{
				return "Geen 2look dossiers";
			}

			foreach (DataRow r in reldossiers.Rows)
			{
				// Each administration opens its own connection. The first failure returns at once,
				// before the local flags below are reset.
				string er = InitiateToLookDatabase(r.GetAs<int>("administratieid"), velravexId, out ISqlBase tolookcn, out _, out _);
				if (!string.IsNullOrEmpty(er))
				{
					return "Geen connectie met 2look : " + er;
				}
				tolookcn.ExecuteQuery($"delete from {prefix}bewindvoerder where administratieid = {r.GetAs<int>("administratieid")}");
				tolookcn.ExecuteQuery($"delete from {prefix}betaling where administratieid = {r.GetAs<int>("administratieid")}");
				tolookcn.ExecuteQuery($"delete from {prefix}dossier where administratieid = {r.GetAs<int>("administratieid")}");
				tolookcn.ExecuteQuery($"delete from {prefix}tabblad where administratieid = {r.GetAs<int>("administratieid")}");
				// The melding table is emptied completely, without an administration filter, on
				// every loop pass.
				tolookcn.ExecuteQuery($"truncate table {prefix}melding");
				tolookcn.ExecuteQuery($"delete from {prefix}meekijker where administratieid = {r.GetAs<int>("administratieid")}");
				// Recreated right after the wipe, so the row exists before dossiers are pushed
				// again.
				CreateBewindvoerder(r.GetAs<int>("administratieid"), velravexId, version, tolookcn);
			}

			// Sets every remote-channel communication (wijze=5), except those at tosync 2, 5 or 7,
			// to 3, which makes the next pass create each dossier again.
			sqlBase.ExecuteQuery("update mgcommunicatie set tosync=3 where tosync not in (2,7,5)  and wijze=5");
			// Resets every page to tosyncsub 0 so tabs are inserted fresh, and clears syncmemo so
			// debt pages rebuild every month and earmark balances are recalculated.
			sqlBase.ExecuteQuery("update mglook set tosyncsub=0, syncmemo=''");
			foreach (DataRow rel in reldossiers.Rows)
			{
				// The argument string carries no versie or dontencrypt key, so for these calls
				// Sync2LookDossiers sets version back to "22" and dontEncrypt back to the
				// ReadConfig value.
				Sync2LookDossiers(taskId, environment, $"ask=nee&bedrijfid={rel.GetAs<int>("administratieid")}&velravexId={velravexId}");
			}

			return "2look compleet gereset";
		}

		/// <summary>
		/// Returns the settings rows joined to the administration master, with stylesheet and logo
		/// aliased the same way for both layouts. queryCondition must refer to the unqualified
		/// column administratieid.
		/// </summary>
		private DataTable GetCompanyData(string version, string queryCondition)
		{
			DataTable reldossiers;
			if (version == "22")
			{
				// Every occurrence of "administratieid" is qualified; for example " and
				// administratieid = 5" becomes " and i.administratieid = 5".
				queryCondition = queryCondition.Replace("administratieid", "i.administratieid");
				reldossiers = sqlBase.RetrieveDataTable("select a.*, d.*, i.administratie, t6 as stijlblad, t7 as logo from dodata a " +
				                                        " join dossier d on d.dossierid = a.dossierid " +
				                                        " join iladministratie i on d.administratieid = i.administratieid where onderwerpid=200" + queryCondition);
			}
			else
			{
				// The other layout maps the stylesheet from t6 and the logo from t5, instead of t6
				// and t7.
				reldossiers = sqlBase.RetrieveDataTable("select p.*, p.t6 as stijlblad, p.t5 as logo,  " +
				                                        "a.administratie, a.administratieid " +
				                                        "from gepaneeldata p " +
				                                        "inner join iladministratie a on p.regel=a.administratieid " +
				                                        "where p.gridid=22" + queryCondition.Replace("administratieid", "a.administratieid"));
			}

			return reldossiers;
		}

		/// <summary>
		/// Makes sure the remote bewindvoerder row exists, using the name, stylesheet and logo from
		/// the local settings. It returns true even when no settings row exists and nothing was
		/// inserted; false means a query reported an error or threw.
		/// </summary>
		private bool CreateBewindvoerder(int companyId, int velravexId, string version, ISqlBase tolookcn)
		{
			string error = string.Empty;

			try
			{
				var companies = GetCompanyData(version, " and administratieid = " + companyId);
				if (companies != null && companies.Rows.Count > 0)
				{
					var company = companies.Rows[0];
					// The lookup's error text lands in error, so a failed lookup also makes the
					// method return false below.
					var exists =
						tolookcn.RetrieveDataRow(
							"select * from " + prefix + "bewindvoerder where administratieid=" + companyId + " and bewindvoerderid=" + velravexId, out error);
					if (exists == null)
					{
						// laatstesync starts one day before the remote server's current date.
						tolookcn.ExecuteQuery("insert into " + prefix + "bewindvoerder(bewindvoerderid,administratieid, naam, stijlblad, logo, mededeling, laatstesync) values (" +
						                 velravexId
						                 + "," + company.GetAs<int>("administratieid") + "," + company.GetAs<string>("administratie").Quote()
						                 + "," + company.GetAs<string>("stijlblad").Quote() + "," + company.GetAs<string>("logo").Quote() + ", '', dateadd(d,-1,getdate()) )"
						                 , out error);
					}
				}

				// error holds the last statement's message: the lookup's, or the insert's when an
				// insert ran.
				if (!string.IsNullOrEmpty(error))
				{
					Logger.Error("Creating Curator " + error);
					return false;
				}
			}
			catch (Exception e)
			{
				Logger.Error(e, "Creating Curator");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dossier pass for one owner. It prepares sync flags, selects the communication rows to
		/// handle, and for each row creates, deletes or updates the remote dossier, syncs its tab
		/// pages and payment statuses, and stores the row's new tosync and date. Returns false only
		/// when the row selection fails.
		/// </summary>
		private bool Perform2Look2DossierSynchonisation(int taskId, ISqlBase tolookcn, int zworkid, string password, string extrawc, int het2lookdossier,
			int encryptStyle, int eigenaar, string webSite, int metevent, bool reset, StringBuilder steps)
		{
			int synccode;

			// One batch. Pages with betreft 8 that were synced (6) go back to 3 so they are resent
			// every run, and their communications are set to tosync 9 when the page has any other
			// tosyncsub than 3, 5, 6 or 7.
			sqlBase.ExecuteQuery("update mglook set  tosyncsub = 3 from mglook inner join mgcommunicatie on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid " +
			                     "where mgcommunicatie.administratieid=" + eigenaar + " and betreft=8 and mglook.tosyncsub=6;\r\n" +
			                     "update mgcommunicatie set tosync = 9 from mglook " +
			                     "inner join mgcommunicatie on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid " +
			                     " where  mgcommunicatie.administratieid=" + eigenaar + " and betreft=8  and mglook.tosyncsub NOT IN (3,6,5,7)"
				, out var error);
			if (!string.IsNullOrEmpty(error))
			{
				steps.AppendLine("Voorbereiden syncinstellingen geeft fout " + error);
			}

			DataTable syncDossiers;
			// Reset selects every remote-channel row except tosync 5, including rows without a
			// relation, so already synced dossiers (6) are revisited.
			if (reset)
			{
				if (!string.IsNullOrEmpty(extrawc))
				{
					steps.AppendLine("reset2lookdossiers: administratie="  + eigenaar);
				}

				// The two layouts differ only in where the dossier reference comes from:
				// referentie for "22", the dossier column otherwise.
				if (version == "22")
				{
					syncDossiers = sqlBase.RetrieveDataTable(
						"select mgcommunicatieid, wachtwoord, informatie as aanmeldnaam,  pincode, totenmet, relatieid, werkzaamid, " +
						"mgcommunicatie.dossierid, referentie as dossier, tosync " +
						"from mgcommunicatie inner join dossier on dossier.dossierid=mgcommunicatie.dossierid  " +
						" where wijze=5 and isnull(tosync,0) <> 5 and mgcommunicatie.administratieid=" + eigenaar + extrawc.Replace("dossierid=",
							"mgcommunicatie.dossierid=").Replace("relatieid=", "mgcommunicatie.relatieid="), out error);
				}
				else
				{

					syncDossiers = sqlBase.RetrieveDataTable(
						"select mgcommunicatieid, wachtwoord, informatie as aanmeldnaam,  pincode, totenmet, relatieid, werkzaamid, " +
						"mgcommunicatie.dossierid, dossier, tosync " +
						"from mgcommunicatie inner join dossier on dossier.dossierid=mgcommunicatie.dossierid  " +
						" where wijze=5 and isnull(tosync,0) <> 5 and mgcommunicatie.administratieid=" + eigenaar + extrawc.Replace("dossierid=",
							"mgcommunicatie.dossierid=").Replace("relatieid=", "mgcommunicatie.relatieid="), out error);
				}

				// Moves synced rows back to 3 after the select, so this run still sees their
				// earlier value. For rows in the selection, the tosync written at the end of the
				// loop replaces it.
				sqlBase.ExecuteQuery("update mgcommunicatie set tosync=3 where tosync=6 and wijze=5 and mgcommunicatie.administratieid=" + eigenaar + extrawc.Replace("dossierid=",
					"mgcommunicatie.dossierid=").Replace("relatieid=", "mgcommunicatie.relatieid="), out var lasterror);
				if (!string.IsNullOrEmpty(lasterror))
				{
					steps.AppendLine("reset2lookdossiers: " + lasterror);
				}
			}
			else
			{
				// A normal run skips rows at 5 or 6 and rows without a relation, and handles them
				// in reference order. extrawc is appended unqualified here.
				syncDossiers = sqlBase.RetrieveDataTable(
					"select mgcommunicatieid, wachtwoord, informatie as aanmeldnaam,  pincode,  totenmet, relatieid, mgcommunicatie.dossierid, " +
					(version == "22" ? "referentie as dossier" : "dossier") + ", tosync, werkzaamid from mgcommunicatie inner join dossier on dossier.dossierid=mgcommunicatie.dossierid " +
					" where wijze=5  and  isnull(tosync,0) not in (5,6) and relatieid > 0 and mgcommunicatie.administratieid=" + eigenaar + extrawc + " order by dossier." + (version == "22" ? "referentie":"dossier"));
			}

			// The normal-branch select reports no error, so error still holds the result of the
			// preparation batch, and a failure there also ends the pass.
			if (syncDossiers == null || !string.IsNullOrEmpty(error))
			{
				steps.AppendLine("te syncen records opvragen geeft fout " + error);
				return false;
			}
			else
			{
				if (syncDossiers.Rows.Count == 0)
				{
					steps.AppendLine("er zijn geen records te syncen");
				}
				else
				{
					// The main progress bar is sized to the row count; per-row progress is
					// reported as a percentage below.
					Instance.SetProgress?.Invoke(taskId, ProgressBarType.Main, syncDossiers.Rows.Count, "sync dossiers", true);
					steps.AppendLine(syncDossiers.Rows.Count + " dossiers in loop");
				}
			}

			int countrows = 0;
			int i = 0;
			foreach (DataRow row in syncDossiers.Rows)
			{
				// countrows becomes the row's new tosync: 6 after a create or update, 5 after an
				// expiry delete, -1 after a full removal, 0 when nothing applied.
				countrows = 0;
				// Remote rows use negative ids for werkzaamid-based relations. For example
				// werkzaamid 12 gives -12, and werkzaamid 0 with relatieid 40 gives 40.
				var relid = row.GetAs<int>("werkzaamid") > 0 ? row.GetAs<int>("werkzaamid") * -1 : row.GetAs<int>("relatieid");
				// State 3 asks for a (re)create; CreateDossier returns 6 in every case.
				if (row.GetAs<int>("tosync") == 3)
				{
					countrows = CreateDossier(relid, zworkid, eigenaar, row, encryptStyle, password, tolookcn, steps);
				}
				else if((row.GetAs("totenmet", DateTime.MaxValue) <Instance.WorkDate && row.GetAs<int>("tosync") != 7)
				        || row.GetAs<int>("tosync") == 7)
				{
					// Deletes when the end date lies before the work date, or when tosync is 7. A
					// missing totenmet defaults to DateTime.MaxValue and so never expires.
					countrows = DeleteDossier(tolookcn, zworkid, eigenaar, relid, row, steps);
				}
				else
				{
					// dossier is present, check changes and meekijker
					if (row.GetAs<int>("tosync") == 6 || (row.GetAs<int>("tosync") != 6 & reset))
					{
						// Check for new Meekijker
						if (!string.IsNullOrEmpty(row.GetAs<string>("aanmeldnaam")))
						{

							// This branch is reached for rows at tosync 6, or for any row under
							// reset; other states, such as 0 or 9 without reset, leave countrows
							// at 0. The meekijker is written only when a login name exists.
							InsertOrUpdateMeekijker(tolookcn, zworkid, eigenaar, relid, row, encryptStyle, password, out var error2);
							if (!string.IsNullOrEmpty(error2))
							{
								steps.AppendLine("Insert or update meekijker geeft error : " + error2);
							}
						}

						string lasterror;
						// Returns the affected row count; 0 means no remote dossier matched, and a
						// negative value is an error code.
						synccode = UpdateDossier(tolookcn, zworkid, password, encryptStyle, eigenaar, row, relid, out lasterror);
						// No matching dossier leads to an insert; CreateDossier runs its own
						// existence check first.
						if (synccode == 0)
						{
							countrows = CreateDossier(relid, zworkid, eigenaar, row, encryptStyle, password, tolookcn, steps);
						}
						if (synccode < 0)
						{
							steps.AppendLine("update dossier #2 geeft fout " + lasterror);
						}

						if (synccode < 0)
						{
							steps.AppendLine("update dossier #1 geeft fout " + lasterror);
						}

						// The row is recorded as synced (6) whatever the update's outcome.
						countrows = 6;
						// dossier and meekijker exists, making sure meekijker stays the same
					}
				}

				// Content and payments are processed for every row, deleted ones included. After a
				// full removal (tosync 7) the page rows are already gone, so the content query
				// finds nothing.
				SynchronizeDossierContent(taskId, row, tolookcn, zworkid, eigenaar, relid, reset, encryptStyle, password,
					steps);

				SynchronizePayments(taskId, row, tolookcn, zworkid, eigenaar, relid, reset, encryptStyle, password,
					steps);

				// A negative code means DeleteDossier removed the communication row itself, so
				// there is nothing left to update.
				if (countrows >= 0)
				{
					sqlBase.ExecuteQuery("UPDATE mgcommunicatie SET laatste=" + Instance.WorkDate.Quote(null, 1) + ", tosync = " + countrows +
					                     " WHERE mgcommunicatieid = " + row.GetAs<int>(
						                     "mgcommunicatieid"), out error);
				}
				i++;
				// Example: row 3 of 8 gives 3 / 0.08 = 37.5, which Convert.ToInt32 rounds to even,
				// reporting 38.
				Instance.InformProgress?.Invoke(taskId, ProgressBarType.Main, Convert.ToInt32(i / (syncDossiers.Rows.Count / 100.0)), "tolook synchronisatie");
			}
			return true;
		}

		/// <summary>
		/// Pushes status changes of local obligations (gridid 4280, tekst1 holding the remote
		/// betaalid) to the remote betaling rows of one dossier and relation. After each row it
		/// sets aantal2 to aantal, marking that status as sent.
		/// </summary>
		private void SynchronizePayments(int taskId, DataRow row, ISqlBase tolookcn, int zworkid, int eigenaar, int relid, bool reset,
			int encryptStyle, string password, StringBuilder steps)
		{
			var b = 0;
			var syncBets = sqlBase.RetrieveDataTable(
				"select adverplgrid.t1, a4combo.inhoud, adverplichting.verplichtingid, tekst1, relatieid, dossierid, datum2, aantal, aantal2, DateDiff(day,datum2,dbo.werkdatum()) as dagen from adverplichting \r\n join a4combo on adverplichting.aantal=a4combo.cid and a4combo.comboid='2lookbetaalstatus' " +
				"left join adverplgrid on adverplichting.verplichtingid=adverplgrid.verplichtingid and adverplgrid.regel=1 " +
				" where adverplichting.gridid=4280 and adverplichting.tekst1 > '' and dossierid=" + row.GetAs<int>("dossierid") + " and relatieid=" + relid +
				" and (aantal2<>aantal or DateDiff(day,datum2,dbo.werkdatum())>7)"
				, out var error);
			if (syncBets == null || !string.IsNullOrEmpty(error))
			{
				steps.Append("Syncen betalingen geeft fout " + error);
			}
			else if (syncBets.Rows.Count > 0)
			{
				foreach (DataRow rs in syncBets.Rows)
				{
					// Statuses 21 and 32 that are older than 7 days remove the remote payment
					// instead of updating it. Because such rows keep matching the age test, the
					// delete is repeated on later runs.
					if (rs.GetAs<int>("dagen") > 7 && (rs.GetAs<int>("aantal") == 21 || rs.GetAs<int>("aantal") == 32))
					{
						// The delete is scoped by the obligation's own dossier and relation, the
						// local id, and the payment id.
						b = tolookcn.ExecuteQuery(
							"delete from " + prefix + "betaling where dossierid =" + rs.GetAs<int>("dossierid") + " and relatieid = " + rs.GetAs<int>("relatieid") +
							" and bewindvoerderid=" + zworkid +
							" and betaalid=" + rs.GetAs<string>("tekst1").Quote(), out error);
						if (b < 0 || !string.IsNullOrEmpty(error))
						{
							steps.AppendLine("Verwijderen betaling " + rs.GetAs<string>("tekst1") + " geeft fout " + error);
						}
					}
					else
					{
						// Style 0 encrypts the note inside the remote database; any other style
						// encrypts it in C#.
						if (encryptStyle == 0)
						{
							b = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;update betaling set " +
							                     "status=" + rs.GetAs<string>("inhoud").Quote() +
							                     ", toelichting = dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max), " + rs.GetAs<string>("t1").Quote() + ")) " +
							                     "where dossierid=" + rs.GetAs<int>("dossierid") +
							                     " and relatieid = " + rs.GetAs<int>("relatieid") +
							                     " and bewindvoerderid=" + zworkid +
							                     " and betaalid=" + rs.GetAs<string>("tekst1").Quote(), out error);
						}
						else
						{
							b = tolookcn.ExecuteQuery("update " + prefix + "betaling set " +
							                     "status=" + rs.GetAs<string>("inhoud").Quote() +
							                     ", toelichting = " + CleanEncryptSTR(rs.GetAs<string>("t1", " "), password, true).Quote() +
							                     " where dossierid=" + rs.GetAs<int>("dossierid") +
							                     " and relatieid = " + rs.GetAs<int>("relatieid") +
							                     " and bewindvoerderid=" + zworkid +
							                     " and betaalid=" + rs.GetAs<string>("tekst1").Quote(), out error);
						}
						if (b < 0 || !string.IsNullOrEmpty(error))
						{
							steps.AppendLine("Update betaling " + rs.GetAs<string>("tekst1") + " geeft fout " + error);
						}
					}

					// Runs even when the remote statement failed, so a failed push is not retried
					// until the status changes again or the age test matches.
					sqlBase.ExecuteQuery("update adverplichting set aantal2=aantal where verplichtingid=" + rs.GetAs<int>("verplichtingid"));
				}
			}
		}

		/// <summary>
		/// Updates the remote dossier reference and clears controle in two steps. First it matches
		/// the full key including mgcommunicatieid; when no row matches, it matches the same
		/// dossier with a different or empty mgcommunicatieid and takes over the new id. Returns
		/// the last statement's count: 0 when neither matched, negative on an error.
		/// </summary>
		private int UpdateDossier(ISqlBase tolookcn, int zworkid, string password, int encryptStyle, int eigenaar, DataRow row,
			int relid, out string error)
		{
			int r;
			// The key-based form opens the symmetric key in the same batch, because dbo.encrypt
			// needs it open within the session.
			if (encryptStyle == 0)
			{
					r = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;update dossier set referentie=dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
						row.GetAs<string>("dossier").Quote() + ")), controle=0, bijgewerkt=" + Instance.WorkDate.Quote(null, 1) + " where bewindvoerderid=" + zworkid + " and administratieid=" +
						eigenaar + " and relatieid=" + relid + " and dossierid=" + row.GetAs<int>("dossierid") + " and mgcommunicatieid=" +
						row.GetAs<int>("mgcommunicatieid"), out error);
			}
			else
			{
				r = tolookcn.ExecuteQuery("update " + prefix + "dossier set referentie= " + CleanEncryptSTR(row.GetAs<string>("dossier"), password, true).Quote()
				                     + ", controle=0, bijgewerkt=" + Instance.WorkDate.Quote(null, 1)
				                     + " where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar +
				                     " and relatieid=" + relid + " and dossierid=" + row.GetAs<int>("dossierid") + " and mgcommunicatieid=" +
				                     row.GetAs<int>("mgcommunicatieid"), out error);
			}
			// The second attempt catches a dossier whose communication record was replaced: the
			// row is kept and relinked instead of duplicated.
			if (r == 0)
			{
				if (encryptStyle == 0)
				{
					r = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;update dossier set referentie= dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
						row.GetAs<string>("dossier").Quote() + ")), controle=0, bijgewerkt=" + Instance.WorkDate.Quote(null, 1) + ", mgcommunicatieid= " + row.GetAs<int>("mgcommunicatieid") + " where bewindvoerderid=" +
					                      zworkid + " and administratieid=" + eigenaar + " and relatieid=" + relid +
					                      " and dossierid=" + row.GetAs<int>("dossierid") + " and isnull(mgcommunicatieid,0)<>" +
					                      row.GetAs<int>("mgcommunicatieid"), out error);
				}
				else
				{
					r = tolookcn.ExecuteQuery("update " + prefix + "dossier set referentie= " + CleanEncryptSTR(row.GetAs<string>("dossier"), password, true).Quote()
					                    + ", controle=0, bijgewerkt=" + Instance.WorkDate.Quote(null, 1) +  ", mgcommunicatieid= " + row.GetAs<int>("mgcommunicatieid") + " where bewindvoerderid=" +
					                    zworkid + " and administratieid=" + eigenaar + " and relatieid=" + relid +
					                    " and dossierid=" + row.GetAs<int>("dossierid") + " and isnull(mgcommunicatieid,0)<>" +
					                    row.GetAs<int>("mgcommunicatieid"), out error);
				}
			}

			return r;
		}

		/// <summary>
		/// Sends the tab pages of one communication row. Without metshift (reset), pages already at
		/// tosyncsub 6 are skipped. Errors per page are numbered in steps, and the secondary
		/// progress bar tracks the pages.
		/// </summary>
		private void SynchronizeDossierContent(int taskId, DataRow syncDossier, ISqlBase tolookcn, int zworkid, int eigenaar,
			int relid, bool metshift, int encryptStyle, string password, StringBuilder steps)
		{
			// contentid comes from the '2looktabbladen' combo entry matching the page's betreft
			// value, and is null when none matches.
			DataTable syncpages = sqlBase.RetrieveDataTable(
				"select mglook.*, a4combo.specificatie as contentid from mglook left join a4combo on mglook.betreft=a4combo.cid and a4combo.comboid='2looktabbladen' where " +
				(metshift ? "" : "mglook.tosyncsub<>6 and") + "" +
				" mglook.mgcommunicatieid=" + syncDossier.GetAs<int>(
					"mgcommunicatieid"), out var error);

            if (syncpages == null || !string.IsNullOrEmpty(error))
			{
				steps.AppendLine("Ophalen tabbladen geeft fout " + error);
			}
			else
			{
				steps.AppendLine(syncpages.Rows.Count + " tabbladen:");
			}

			// The secondary bar is sized to this dossier's page count and cleared after the loop.
			Instance.SetProgress?.Invoke(taskId, ProgressBarType.HILITE, syncpages.Rows.Count, "Dossier content", true);

			var counter = 0;
			foreach (DataRow syncPage in syncpages.Rows)
			{
				counter++;
				Instance.InformProgress?.Invoke(taskId, ProgressBarType.HILITE, counter, syncPage.GetAs<string>("referentie"));
				var er = set2looktabblad(zworkid, eigenaar, relid, syncDossier.GetAs<int>("dossierid"), syncPage, tolookcn, encryptStyle,
					password, metshift);
				if (!string.IsNullOrEmpty(er))
				{
					// set2looktabblad always starts its text with a tosyncsub line, so every page
					// adds an entry here.
					steps.AppendLine($"({counter}) " + syncPage.GetAs<string>("referentie") + ": " + er);
				}
			}

			Instance.ClearProgress?.Invoke(taskId, ProgressBarType.HILITE);
		}

		/// <summary>
		/// Chooses the action for one page. tosyncsub 0 inserts a normal page; betreft 70 updates
		/// an earmark and betreft 20 a debt page unless marked 7; state 3, or forced, updates;
		/// every other case deletes. Example: betreft 40 at state 5 without reset falls through to
		/// DeleteDossierSheet.
		/// </summary>
		private string set2looktabblad(int bewindvid, int adminid, int relatieid, int dossierId, DataRow syncPage, ISqlBase tolookcn,
			int encryptStyle, string password, bool forced)
		{
			var steps = new StringBuilder();

			int b = 0;
			int aantal;
			string saldo = string.Empty;
			string pagina = string.Empty;
			// The content is generated before the branch, so a report is built even for pages that
			// end up deleted, earmarked or paged by month.
			pagina = CreateContent(dossierId, syncPage.GetAs<int>("betreft"), syncPage.GetAs<int>("id"), syncPage.GetAs<string>("contentid"));
			steps.AppendLine("tosyncsub=" + syncPage.GetAs<int>("tosyncsub") + " en betreft=" + syncPage.GetAs<int>("betreft"));
			// Searches the work year in the comma list m5 by wrapping both sides in commas, so
			// only a whole entry matches. When the dossier lacks it, the stored procedure runs
			// before the page is sent.
			if (sqlBase.RetrieveDataTable("select dossierid from dodata where dossierid=" + dossierId  +" and charindex('," + Instance.WorkDate.Year + ",',','+ m5 + ',') = 0").Rows.Count > 0)
			{
				sqlBase.ExecuteQuery("exec verantwoordingbijwerken");
			}
			// Normal pages at 0 are inserted. Earmark (70) and debt (20) pages are excluded here
			// because their own branches below insert them.
			if (syncPage.GetAs<int>("tosyncsub") == 0 && syncPage.GetAs<int>("betreft") != 20 && syncPage.GetAs<int>("betreft") != 70)
			{
				InsertTabblad(bewindvid, adminid, relatieid, dossierId, pagina, syncPage, tolookcn, encryptStyle, password,
					steps);
			}
			else if (syncPage.GetAs<int>("betreft") == 70 && syncPage.GetAs<int>("tosyncsub") != 7)
			{
				UpdateTabBladEarmark(bewindvid, adminid, relatieid, dossierId, syncPage, tolookcn, encryptStyle, password, 
					steps, out b, out aantal, out saldo);
			}
			else if (syncPage.GetAs<int>("betreft") == 20 && syncPage.GetAs<int>("tosyncsub") != 7)
			{
				saldo = GenerateDebtPage(bewindvid, adminid, relatieid, dossierId, syncPage, tolookcn, encryptStyle, password, forced, steps);
			}
			else if (syncPage.GetAs<int>("tosyncsub") == 3 || (forced && syncPage.GetAs<int>("tosyncsub") != 7))
			{
				UpdateTabblad(bewindvid, adminid, relatieid, dossierId, pagina, syncPage, tolookcn, encryptStyle, password, steps,
					out b,
					out saldo);

			}
			else
			{
				// Returns the remote error text as saldo; the caller only reads steps.
				saldo = DeleteDossierSheet(bewindvid, adminid, relatieid, dossierId, syncPage, tolookcn, steps, saldo);
			}
			return steps.ToString();
		}

		/// <summary>
		/// Deletes one page remotely and its local mglook row. At state 7 an earmark page is
		/// matched by name and subid, and the remote payments that carry that earmark name are
		/// removed too; otherwise the tab is matched by volgnummer and subid. Returns the last
		/// error text.
		/// </summary>
		private string DeleteDossierSheet(int bewindvid, int adminid, int relatieid, int dossierId, DataRow ts,
			ISqlBase tolookcn, StringBuilder steps, string lasterror)
		{
			// At state 7, non-earmark pages skip the tab delete, so the check below sees the
			// incoming lasterror.
			if (ts.GetAs<int>("tosyncsub") == 7)
			{
				if (ts.GetAs<int>("betreft") == 70)
				{
					tolookcn.ExecuteQuery("DELETE from " + prefix + "tabblad where  bewindvoerderid=" + bewindvid +
					                 " and administratieid=" + adminid +
					                 " and relatieid=" + relatieid + " and dossierid=" +
					                 dossierId + " and volgnummer=70 and subid=" + ts.GetAs<int>("id") + " and tabblad=" +
					                 ts.GetAs<string>("referentie").Quote(), out lasterror);
				}

				if (!string.IsNullOrEmpty(lasterror))
				{
					steps.AppendLine("verwijderen tabblad geeft fout " + lasterror);
				}

				tolookcn.ExecuteQuery(
					"delete from " + prefix + "betaling where  bewindvoerderid=" + bewindvid + " and administratieid=" +
					adminid +
					" and relatieid=" +
					relatieid + " and dossierid=" + dossierId + " and oormerk=" +
					ts.GetAs<string>("referentie").Quote(), out lasterror);
				if (!string.IsNullOrEmpty(lasterror))
				{
					steps.AppendLine("verwijderen betaling geeft fout " + lasterror);
				}

				// The local page row is removed even when the remote deletes report an error.
				sqlBase.ExecuteQuery("delete from mglook where mglook.mglookid=" + ts.GetAs<int>("mglookid"));
			}
			else
			{
				tolookcn.ExecuteQuery("DELETE from " + prefix + "tabblad where  bewindvoerderid=" + bewindvid +
				                 " and administratieid=" + adminid +
				                 " and relatieid=" + relatieid + " and dossierid=" +
				                 dossierId + " and volgnummer=" + ts.GetAs<int>("betreft") + " and subid=" +
				                 ts.GetAs<int>("id"), out lasterror);
				if (!string.IsNullOrEmpty(lasterror))
				{
					steps.AppendLine("verwijderen tabblad geeft fout " + lasterror);
				}

				sqlBase.ExecuteQuery("delete from mglook where mglook.mglookid=" + ts.GetAs<int>("mglookid"));
			}

			return lasterror;
		}

		/// <summary>
		/// Rewrites an existing remote tab. When no row matches it falls back to InsertTabblad,
		/// which marks the page itself; a positive count marks the page synced (6) here. saldo
		/// carries the error text from each statement.
		/// </summary>
		private void UpdateTabblad(int bewindvid, int adminid, int relatieid, int dossierId, string pagina, DataRow syncPage, 
			ISqlBase tolookcn, int encryptStyle, string password, StringBuilder steps, out int result, out string saldo)
		{
			// Only logged: the update still runs and stores the empty content.
			if (string.IsNullOrEmpty(pagina))
			{
				steps.AppendLine("bijwerken geeft lege pagina");
			}

			if (encryptStyle == 0)
			{
					result = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;update tabblad set tabblad=" +
					                      syncPage.GetAs<string>("referentie").Quote() + ", controle=0, syncdate=" +
					                      Instance.WorkDate.Quote(null, 1) + " , inhoud =dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max), " + pagina.Quote() +
					                      "))" +
					                      " where  bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
					                      " and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=" +
					                      syncPage.GetAs<int>("betreft") + " and subid=" +
					                      syncPage.GetAs<int>("id"), out saldo);

			}
			else
			{
				result = tolookcn.ExecuteQuery("update " + prefix + "tabblad set tabblad=" +
				                      syncPage.GetAs<string>("referentie").Quote() + ", controle=0, syncdate=" +
				                      Instance.WorkDate.Quote(null, 1) + ", inhoud = " + CleanEncryptSTR(pagina, password, true).Quote() +
				                      " where  bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
				                      " and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=" +
				                      syncPage.GetAs<int>("betreft") + " and subid=" +
				                      syncPage.GetAs<int>("id"), out saldo);
			}

			// Zero rows updated means the tab never existed remotely; after the insert, result
			// stays 0, so the marking below does not run twice.
			if (result == 0)
			{
				InsertTabblad(bewindvid, adminid, relatieid, dossierId, pagina, syncPage, tolookcn, encryptStyle, password,
					steps);
			}
			else if (result < 0)
			{
				steps.AppendLine("updaten geeft fout " + saldo);
				Console.WriteLine(" -> error " + saldo);
			}

			// saldo is reused as the error output of the local update.
			if (result > 0)
			{
				sqlBase.ExecuteQuery("update mglook set tosyncsub=6 where mglook.mglookid=" +
				                     syncPage.GetAs<int>("mglookid"), out saldo);
				Console.WriteLine(" -> updated");
			}
		}

		/// <summary>
		/// Maintains one remote tab per month, with pagina holding the month code as yyyyMM, for
		/// stuur1 months back from the work month. syncmemo lists the months already sent; months
		/// still listed but outside the window are deleted afterwards. Example with stuur1 3 and
		/// syncmemo "P-1,P-3": P-1 is kept, P and P-2 are generated, P-3 is deleted, and syncmemo
		/// becomes the three current codes.
		/// </summary>
		private string GenerateDebtPage(int bewindvid, int adminid, int relatieid, int dossierId, DataRow ts, ISqlBase tolookcn, int encryptStyle,
			string password, bool forced, StringBuilder steps)
		{
			int r;
			string saldo;
			string oldsync = string.Empty;
			string newsync = string.Empty;
			// A "refresh" mark in syncmemo or a forced run wipes every month of this page first
			// and starts the list from the marker "0", so every month in the window is
			// regenerated.
			if (ts.GetAs<string>("syncmemo").Contains("refresh") | forced)
			{
				oldsync = "0";
				r = tolookcn.ExecuteQuery(
					"delete from " + prefix + "tabblad where bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
					" and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=20 AND subid  = " + ts.GetAs<int>("id"), out saldo);
				if (r < 0)
				{
					steps.AppendLine("delete tabblad geeft fout " + saldo);
				}
			}
			else
			{
				// Without a refresh, the stored list decides which months are skipped.
				oldsync = ts.GetAs<string>("syncmemo").AsList();
			}

			// A stuur1 of 0 generates no months; everything in the stored list is then deleted
			// below.
			for (int i = 0; i < ts.GetAs<int>("stuur1"); i++)
			{
				string pagina = string.Empty;

				var maand = Instance.WorkDate.AddMonths(i * -1);
				// Moving to the first day makes AddMonths(1) the next month's first day, so start
				// and eind bound exactly one month.
				maand = new DateTime(maand.Year, maand.Month, 1);
				var code = int.Parse(maand.ToString("yyyyMM"));
				// Months already sent are not regenerated; they count as done through r = 1 below.
				if (!oldsync.InList(code))
				{
					// The period and account id are passed along with the content id and dossier
					// to the report generator.
					var wc = "&rekdogid=" + ts.GetAs<int>("id") + " & start=" + maand.ToString("yyyyMMdd") + "&eind=" + maand.AddMonths(1).ToString("yyyyMMdd");
					// The content id is chosen from the two page flags stuur3 and stuur2.
					if (ts.GetAs<int>("stuur3") == 0)
					{
						if (ts.GetAs<int>("stuur2") == 0)
						{
							pagina = "170";
						}
						else
						{
							pagina = "172";
						}
					}
					else
					{
						if (ts.GetAs<int>("stuur2") == 0)
						{
							pagina = "171";
						}
						else
						{
							pagina = "169";
						}
					}
					// An empty page is only logged; the delete and insert still run.
					var framepag = framepagina("content=" + pagina + "&setdossierid=" + dossierId + wc, true);
					if (string.IsNullOrEmpty(framepag))
					{
						steps.AppendLine("lege framepagina " + pagina);
					}
					// Delete-then-insert replaces the month's row whether or not it existed.
					if (encryptStyle == 0)
					{
						r = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ; delete from tabblad where bewindvoerderid=" +
							bewindvid + " and administratieid=" + adminid + " and relatieid=" + relatieid + " and dossierid=" +
							dossierId + " and volgnummer=" + ts.GetAs<int>("betreft") + " and pagina=" + code + " AND subid = " + ts.GetAs<int>("id"),
							out saldo);
						r = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ; insert into tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad," +
						                     "inhoud, mglookid, subid, pagina, controle, syncdate) " +
						                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + ts.GetAs<int>("betreft") +
						                     ", " + ts.GetAs<string>("referentie").Quote() +
						                     ",dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," + framepag.Quote() + "))," + ts.GetAs<int>("mglookid") + ", " +
						                     ts.GetAs<int>("id") + ", " + code + ",0," + Instance.WorkDate.Quote(null, 1) + ")", out saldo);
					}
					else
					{
						r = tolookcn.ExecuteQuery("delete from " + prefix + "tabblad where bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
						                     " and relatieid=" + relatieid + " and dossierid=" +
						                     dossierId + " and volgnummer=" + ts.GetAs<int>("betreft") + " and pagina=" + code + " AND subid = " + ts.GetAs<int>("id"),
							out saldo);
						// Without database-side encryption the row is inserted without content
						// first; the encrypted content is set by the UPDATE that follows, whose
						// count becomes r.
						r = tolookcn.ExecuteQuery("insert into " + prefix + "tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad," +
						                     " mglookid, subid, pagina, controle, syncdate) " +
						                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + ts.GetAs<int>("betreft") +
						                     ", " + ts.GetAs<string>("referentie").Quote() + ", " + ts.GetAs<int>("mglookid") +
						                     ", " +
						                     ts.GetAs<int>("id") + ", " + code + ",0," +
						                     Instance.WorkDate.Quote(null, 1) + ")", out saldo);
						// Only r == 1 from this last statement adds the month to newsync, so a
						// failed update leaves the month out and it is regenerated next run.
						r = tolookcn.ExecuteQuery("UPDATE " + prefix + "tabblad SET inhoud = " + CleanEncryptSTR(framepag, password, true).Quote()
						                     + " WHERE bewindvoerderid = " + bewindvid + " AND administratieid = " + adminid + " and relatieid = " + relatieid +
						                     " and dossierid = " + dossierId + " and volgnummer = " + ts.GetAs<int>("betreft") + " and pagina = " + code +
						                     " and subid = " + ts.GetAs<int>("id"), out saldo);
					}
					if (r < 0)
					{
						steps.AppendLine("delete en insert tabblad geeft fout " + saldo);
					}
					Console.WriteLine(" => inserted");
				}
				else
				{
					// Months already sent count as success.
					r = 1;
				}
				// Whatever remains in oldsync after the loop lies outside the current window.
				oldsync = oldsync.RemoveFromList(code);
				if (r == 1)
				{
					newsync = newsync.AddToList(code);
				}
			}
			// After a refresh the list starts as "0", and it is left untouched, so the delete runs
			// only when real month codes remain.
			if (oldsync.AsList() != "0")
			{
				// delete the ones still in oldsync from the 2lookdatabase
				r = tolookcn.ExecuteQuery("delete from " + prefix + "tabblad where  bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
				                     " and relatieid=" + relatieid + " and dossierid=" +
				                     dossierId + " and subid =" + ts.GetAs<int>("id")+ " and pagina in (" + oldsync + ")", out saldo);
				if (!string.IsNullOrEmpty(saldo))
				{
					steps.AppendLine("delete tabbladen voor maanden " + oldsync + " geeft fout " + saldo);
				}
			}

			// The new list and state 6 are stored together; the returned saldo is this statement's
			// error text.
			sqlBase.ExecuteQuery("update mglook set syncmemo = " + newsync.Quote() + ",tosyncsub=6 where mglook.mglookid=" +
			                     ts.GetAs<int>("mglookid"), out saldo);
			if (!string.IsNullOrEmpty(saldo))
			{
				steps.AppendLine("update mglook voor maanden " + oldsync + " geeft fout " + saldo);
			}

			return saldo;
		}

		/// <summary>
		/// Sends an earmark page, whose pagina column holds a balance and whose inhoud holds the
		/// work date. With id 0 the balance is the earmark's own total; otherwise it is the
		/// account's year-end balance minus the amount reserved in earmarks, when that is positive.
		/// Example: eindsaldo 1000 and potje 250 give 750; a potje of 0 leaves 1000.
		/// </summary>
		private void UpdateTabBladEarmark(int bewindvid, int adminid, int relatieid, int dossierId, DataRow syncPage, 
			ISqlBase tolookcn, int encryptStyle, string password, StringBuilder steps, out int R, out int saldo, out string lasterror)
		{
			// An id of 0 means the page is an earmark by name and not tied to an account.
			if (syncPage.GetAs<int>("id") == 0)
			{
				saldo = OormerkSaldo(dossierId, syncPage.GetAs<string>("referentie"));
			}
			else
			{
				// The year-end balance of the account for the work year.
				saldo = sqlBase.RetrieveScalar<int>("select eindsaldo from adbanksaldo where rekdogid=" +
				                                    syncPage.GetAs<int>("id") + " and jaar = " + Instance.WorkDate.Year
				);
				if (version == "22")
				{
					R = sqlBase.RetrieveScalar<int>("SELECT potje FROM adoormerkenSALDOS(" + dossierId + ", " +
					                                Instance.WorkDate.Quote() + ", " +
					                                Instance.WorkDate.AddDays(1).Quote() +
					                                ") WHERE  tegenrekening = " + syncPage.GetAs<int>("id"));
				}
				else
				{
					R = sqlBase.RetrieveScalar<int>("select saldo from adzoormerk where bankrekeningid=" +
					                                syncPage.GetAs<int>("id"));
				}
				// Only a positive reserved amount is subtracted.
				if (R > 0)
				{
					saldo = saldo - R;
				}
			}

			// State 0 inserts directly; any other state first tries an update keyed by name and
			// subid.
			if (syncPage.GetAs<int>("tosyncsub") == 0)
			{
				AddEarMark(bewindvid, adminid, relatieid, dossierId, syncPage, tolookcn, encryptStyle, password, out R, saldo, out lasterror);
			}
			else
			{

				if (encryptStyle == 0)
				{
						R = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData; update tabblad set l1=" + syncPage.GetAs<int>("stuur3") + ", tabblad=" +
                                     syncPage.GetAs<string>("referentie").Quote() + ", controle=0, syncdate=" +
                                     Instance.WorkDate.Quote(null, 1) + " , inhoud=dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
                                     Instance.WorkDate.ToString("dd-MM-yyyy").Quote() + ")), pagina=" +
                                     saldo +
                                     " where  bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
                                     " and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=70 and subid=" +
                                     syncPage.GetAs<int>("id") + " and tabblad=" + syncPage.GetAs<string>("referentie").Quote(),
                                     out lasterror);
				}
				else
				{
					R = tolookcn.ExecuteQuery("update " + prefix + "tabblad set l1=" + syncPage.GetAs<int>("stuur3") + ", tabblad=" +
					                     syncPage.GetAs<string>("referentie").Quote() + ", controle=0, syncdate=" +
					                     Instance.WorkDate.Quote(null, 1) + " , inhoud= " + CleanEncryptSTR(Instance.WorkDate.ToString("dd-MM-yyyy"), password, true).Quote() + " , pagina=" +
					                     saldo +
					                     " where  bewindvoerderid=" + bewindvid + " and administratieid=" + adminid +
					                     " and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=70 and subid=" +
					                     syncPage.GetAs<int>("id") + " and tabblad=" + syncPage.GetAs<string>("referentie").Quote(),
					                     out lasterror);
				}

				// A failed update is logged and R reset to 0, so the check below neither logs
				// twice nor marks the page.
				if (R < 0)
				{
					steps.AppendLine("update tabblad geeft fout " + lasterror);
					// An update that matched no row falls through to an insert.
					R = 0;
				}
				else if (R == 0)
				{
					AddEarMark(bewindvid, adminid, relatieid, dossierId, syncPage, tolookcn, encryptStyle, password, out R, saldo, out lasterror);
				}
			}

			if (R < 0)
			{
				steps.AppendLine("update tabblad geeft fout " + lasterror);
			}
			else if (R == 1)
			{
				// Storing the balance in syncmemo and setting state 6 happen only when exactly one
				// row was written.
				sqlBase.ExecuteQuery("update mglook set syncmemo = " + saldo.Quote() + ",tosyncsub=6 where mglook.mglookid=" +
				                     syncPage.GetAs<int>("mglookid"));
			}
		}

		/// <summary>
		/// Reads an earmark's balance for a dossier. "22" uses the table function for the one-day
		/// window starting at the work date; other layouts sum the stored balances.
		/// </summary>
		private int OormerkSaldo(int dossierid, string oormerk)
			{
				int r = 0;
				if (version == "22")
				{
					// The earmark name is quoted inline in the interpolated query.
					r = sqlBase.RetrieveScalar<int>($"SELECT potje FROM adoormerkenSALDOS({dossierid}, {Instance.WorkDate.Quote()}, {Instance.WorkDate.AddDays(1).Quote()}) WHERE oormerk = {oormerk.Quote()}");
				}
				else
				{
					r = sqlBase.RetrieveScalar<int>($"select sum( saldo) from adzoormerk where dossierid= {dossierid}  and oormerk={oormerk.Quote()}");
				}

				return r;
			}

			/// <summary>
			/// Inserts an earmark tab with volgnummer taken from betreft, the balance in pagina and
			/// the work date as encrypted content; R receives the row count.
			/// </summary>
			private void AddEarMark(int bewindvid, int adminid, int relatieid, int dossierId, DataRow syncPage, ISqlBase tolookcn, int encryptStyle, string password, out int R, int saldo, out string lasterror)
			{
			// The date text differs by path: dd-MM-yyyy for style 0 and yyyy-MM-dd otherwise, for
			// both inhoud and syncdate.
			if (encryptStyle == 0)
			{
					R = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData;insert into tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad,inhoud, mglookid, subid, pagina, controle, syncdate, l1) " +
					                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + syncPage.GetAs<int>("betreft") +
					                     "," + syncPage.GetAs<string>("referentie").Quote() + ",dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
					                     Instance.WorkDate.ToString("dd-MM-yyyy").Quote() + "))," + syncPage.GetAs<int>("mglookid") +
					                     "," + syncPage.GetAs<int>("id") + "," +
					                     saldo + ", 0, " +
					                     Instance.WorkDate.ToString("dd-MM-yyyy").Quote() + "," + syncPage.GetAs<int>("stuur3") + ")",
					                     out lasterror);
			}
			else
			{
				R = tolookcn.ExecuteQuery("insert into " + prefix + "tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad," +
				                     "inhoud, mglookid, subid, pagina, controle, syncdate, l1) " +
				                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + syncPage.GetAs<int>("betreft") +
				                     "," + syncPage.GetAs<string>("referentie").Quote() + "," +
				                     CleanEncryptSTR(Instance.WorkDate.ToString("yyyy-MM-dd"), password, true).Quote() + "," + syncPage.GetAs<int>("mglookid") +
				                     "," + syncPage.GetAs<int>("id") + "," +
				                     saldo + ", 0, " +
				                     Instance.WorkDate.ToString("yyyy-MM-dd").Quote() + "," + syncPage.GetAs<int>("stuur3") + ")", out lasterror);
			}
		}

		/// <summary>
		/// Replaces a normal tab. The delete is keyed on volgnummer without subid, so every tab of
		/// that kind for the dossier is cleared before the insert. subid takes the page's id,
		/// pagina is 0, and a successful insert marks the page synced (6).
		/// </summary>
		private void InsertTabblad(int bewindvid, int adminid, int relatieid, int dossierId, string pagina, DataRow syncPage, 
			ISqlBase tolookcn, int encryptStyle, string password, StringBuilder steps)
		{
			// An empty page sends nothing and leaves tosyncsub unchanged, so the page is tried
			// again on the next run.
			if (string.IsNullOrEmpty(pagina))
			{
				steps.AppendLine("lege pagina, geen insert tabblad");
			}
			else
			{
				var er = "";
				// A failed delete is only logged; the insert is still tried.
				var r = tolookcn.ExecuteQuery("DELETE FROM " + prefix + "tabblad WHERE  bewindvoerderid=" + bewindvid + " and administratieid=" +
				                         adminid + " and relatieid=" + relatieid + " and dossierid=" + dossierId + " and volgnummer=" +
				                         syncPage.GetAs<int>("betreft"), out er);
				if (r < 0)
				{
					steps.AppendLine("delete tabblad geeft fout " + er);
				}

				if (encryptStyle == 0)
				{
						r = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;insert into tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad," +
						                     "inhoud, mglookid, subid, pagina, controle, syncdate) " +
						                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + syncPage.GetAs<int>("betreft") +
						                     ", " + syncPage.GetAs<string>("referentie").Quote() + ",dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
						                     pagina.Quote() + "))," +
						                     syncPage.GetAs<int>("mglookid") + ", " +
						                     syncPage.GetAs<int>("id") + ", 0, 0, " +
						                     Instance.WorkDate.Quote(null, 1) + ")", out er);
				}
				else
				{
					r = tolookcn.ExecuteQuery("insert into " + prefix + "tabblad(bewindvoerderid, administratieid, relatieid, dossierid, volgnummer, tabblad," +
					                     "inhoud, mglookid, subid, pagina, controle, syncdate) " +
					                     " values (" + bewindvid + "," + adminid + "," + relatieid + "," + dossierId + "," + syncPage.GetAs<int>("betreft") +
					                     ", " + syncPage.GetAs<string>("referentie").Quote() + "," +
					                     CleanEncryptSTR(pagina, password, true).Quote() +" ," +
					                     syncPage.GetAs<int>("mglookid") + ", " +
					                     syncPage.GetAs<int>("id") + ", 0, 0, " +
					                     Instance.WorkDate.Quote(null, 1) + ")", out er);
				}

				// r of 0 (no row inserted) neither logs nor marks.
				if (r < 0)
				{
					steps.AppendLine("insert tabblad geeft fout " + er);
					Console.WriteLine(" -> error inserting => " + er);
				}
				else if (r > 0)
				{
					sqlBase.ExecuteQuery("update mglook set tosyncsub=6 where mglook.mglookid=" +
					                     syncPage.GetAs<int>("mglookid"));
					Console.WriteLine(" -> inserted");
				}
			}
		}

		/// <summary>
		/// Builds a page's content by its betreft value. 40 returns a stored report text; 1
		/// generates the dossier web page for the current version; a contentid of "begroting" (in
		/// any case) builds the year budget; anything else renders the report named by contentid.
		/// </summary>
		private string CreateContent(int dossierId, int concerning, int reportId, string contentId)
		{
			var pagina = "";
			// reportId is the page's id column and selects the stored report.
			if (concerning == 40)
			{
				pagina = sqlBase.RetrieveScalar<string>("select rapport from dorapportage where rapportageid=" + reportId);
			}
			else if (concerning == 1)
			{
				pagina = webpagina("dossier=" + dossierId + "&versie=" + version, true);
			}
			else if (contentId?.Equals("begroting", StringComparison.OrdinalIgnoreCase) ?? false)
			{
				pagina = jaarbegroting("dossierid=" + dossierId + "&tekst=ja");
			}
			else
			{
				pagina = framepagina("content=" + contentId + " & setdossierid=" +
				                     dossierId, true);
			}
			return pagina;
		}

		/// <summary>
		/// Inserts the remote dossier when none exists for this relation, dossier and local id,
		/// otherwise updates it. The meekijker is created only when the insert wrote exactly one
		/// row and a password exists. Returns 6 in every case.
		/// </summary>
		private int CreateDossier(int relid, int zworkid, int eigenaar, DataRow rs, int encryptStyle, string password, ISqlBase tolookcn, StringBuilder steps)
		{
			var r = 0;
			string error;

			// The existence check does not filter by administration.
			if (tolookcn.RetrieveScalar<int>($"select count(*) from {prefix}dossier where  relatieid = {relid} and dossierid = {rs.GetAs<int>("dossierid")} and bewindvoerderid = {zworkid}") == 0)
			{
				if (encryptStyle == 0)
				{
					r = tolookcn.ExecuteQuery(
						"OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData;Insert into dossier(bewindvoerderid, " +
						"administratieid, " +
						"relatieid, dossierid, referentie, mgcommunicatieid, bijgewerkt, controle) values (" + zworkid +
						"," + eigenaar + "," + relid + "," +
						rs.GetAs<int>(
							"dossierid") + ", dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," + rs.GetAs<string>("dossier").Quote() + "))," +
						rs.GetAs<int>("mgcommunicatieid") + ", " + Instance.WorkDate.Quote(null, 1) + ",0)", out error);
					// Creating the meekijker is tied to the dossier insert; for an existing
					// dossier it happens in the dossier pass's update branch instead.
					if (r == 1 && !string.IsNullOrEmpty(rs.GetAs<string>("wachtwoord")))
					{
						InsertOrUpdateMeekijker(tolookcn, zworkid, eigenaar, relid, rs, encryptStyle, password, out error);
					}
				}
				else
				{
					r = tolookcn.ExecuteQuery(
						"Insert into " + prefix + "dossier(bewindvoerderid, administratieid, " +
						"relatieid, dossierid, referentie, mgcommunicatieid, bijgewerkt, controle) values (" + zworkid + "," + eigenaar + "," + relid + "," +
						rs.GetAs<int>(
							"dossierid") + ", " + CleanEncryptSTR(rs.GetAs<string>("dossier"), password, true).Quote() + ", " + rs.GetAs<int>("mgcommunicatieid") + ", " + Instance.WorkDate.Quote(null, 1) + ",0)", out error);
					if (r == 1 && !string.IsNullOrEmpty(rs.GetAs<string>("wachtwoord")))
					{
						InsertOrUpdateMeekijker(tolookcn, zworkid, eigenaar, relid, rs, encryptStyle, password, out error);
					}
				}
			}
			else
			{
				// Errors from the update path are logged here; r stays 0, so the check below does
				// not log again.
				UpdateDossier(tolookcn, zworkid, password, encryptStyle, eigenaar, rs, relid, out error);
				if (!string.IsNullOrEmpty(error))
				{
					steps.AppendLine("update dossier en/of meekijker geeft fout " + error);
				}
			}

			// Negative insert results are logged except -2147217873.
			if (r < 0 && r != -2147217873)
			{
				steps.AppendLine("Insert dossier en/of meekijker geeft fout " + error);
			}
			// The caller stores this as the row's new tosync.
			return 6;
		}

		/// <summary>
		/// Writes the meekijker row with lookerid 0 for this relation, choosing insert or update by
		/// whether the lookup returns a row.
		/// </summary>
		private void InsertOrUpdateMeekijker(ISqlBase tolookcn, int zworkid, int eigenaar, int relid, DataRow rs, int encryptStyle,
			string password, out string error)
		{
			// The lookup's error text is passed out; the insert or update then replaces it with
			// its own.
			var er = tolookcn
				.RetrieveDataRow("select * from " + prefix + "meekijker where bewindvoerderid = " + zworkid +
				                 " and administratieid = " + eigenaar + " and relatieid = " + relid + "and lookerid = 0",
					out error);
			if (er == null)
			{
				InsertMeekijker(tolookcn, zworkid, eigenaar, relid, rs, encryptStyle, password, out error);
			}
			else
			{
				UpdateMeekijker(tolookcn, zworkid, eigenaar, relid, rs, encryptStyle, password, out error);
			}
		}

		/// <summary>
		/// Resets the meekijker's login name, password and pincode and sets pogingen to 0.
		/// Passwords and pincodes are SHA-1 hashed inside the remote database; on the C# path they
		/// are stored as plain quoted text when dontEncrypt is on.
		/// </summary>
		private void UpdateMeekijker(ISqlBase tolookcn, int zworkid, int eigenaar, int relid, DataRow row, int encryptStyle, string password, out string error)
		{
			if (encryptStyle == 0)
			{
				tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;UPDATE meekijker SET aanmeldnaam = " +
				                     "dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," + row.GetAs<string>("aanmeldnaam").Quote() + ")), wachtwoord = " +
				                     "hashbytes('sha1', '" + row.GetAs<string>("wachtwoord")?.Replace("'", "''") + "'),  " +
				                     "pincode= hashbytes('sha1','" + row.GetAs<string>("pincode")?.Replace("'", "''") + "'), " +
				                     "pogingen =0" + " WHERE bewindvoerderid = " + zworkid + "  AND administratieid = " + eigenaar +
				                     "  AND relatieid = " + relid + " AND lookerid = 0", out error);

			}
			else
			{
				// Single quotes are doubled because the value is written straight into a T-SQL
				// string literal passed to hashbytes.
				var passwstr = dontEncrypt ? row.GetAs<string>("wachtwoord").Quote() : "hashbytes('sha1','" + row.GetAs<string>("wachtwoord")?.Replace("'", "''") + "')";
				var pincodestr = dontEncrypt ? row.GetAs<string>("pincode").Quote() : "hashbytes('sha1','" + row.GetAs<string>("pincode")?.Replace("'", "''") + "')";
				tolookcn.ExecuteQuery("UPDATE " + prefix + "meekijker SET aanmeldnaam = " +
				                      CleanEncryptSTR(row.GetAs<string>("aanmeldnaam"), password, true).Quote() + ", wachtwoord = " + passwstr + ",  pincode= " + pincodestr + ", pogingen =0" + " WHERE bewindvoerderid = " + zworkid + "  AND administratieid = " + eigenaar +
				                      "  AND relatieid = " + relid + " AND lookerid = 0", out error);
			}
		}

		/// <summary>
		/// Inserts the meekijker row with lookerid 0, pogingen 0, lastlogin null and controle 0,
		/// hashing or encrypting the fields as UpdateMeekijker does.
		/// </summary>
		private void InsertMeekijker(ISqlBase tolookcn, int zworkid, int eigenaar, int relid, DataRow row, int encryptStyle, string password, out string error)
		{
			if (encryptStyle == 0)
			{
					tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;Insert into meekijker(bewindvoerderid,administratieid, relatieid, aanmeldnaam, wachtwoord, " +
					                     "lookerid,pincode, pogingen, lastlogin, controle) " +
					                     "values" +
					                     " (" + zworkid + "," + eigenaar + "," + relid + ",dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max)," +
					                     row.GetAs<string>("aanmeldnaam").Quote() + "))," +
					                     "hashbytes('sha1','" + row.GetAs<string>("wachtwoord")?.Replace("'", "''") + "'),0," +
					                     " hashbytes('sha1','" + row.GetAs<string>("pincode")?.Replace("'", "''") + "'),0,null,0)", out error);
			}
			else
			{
				var passwstr = dontEncrypt ? row.GetAs<string>("wachtwoord").Quote() : "hashbytes('sha1','" + row.GetAs<string>("wachtwoord")?.Replace("'", "''") + "')";
				var pincodestr = dontEncrypt ? row.GetAs<string>("pincode").Quote() : "hashbytes('sha1','" + row.GetAs<string>("pincode")?.Replace("'", "''") + "')";
				tolookcn.ExecuteQuery("Insert into " + prefix + "meekijker(bewindvoerderid,administratieid, relatieid, aanmeldnaam, wachtwoord, " +
				                     "lookerid,pincode, pogingen, lastlogin, controle) " +
				                     "values" +
				                     " (" + zworkid + "," + eigenaar + "," + relid + "," +
				                     CleanEncryptSTR(row.GetAs<string>("aanmeldnaam"), password, true).Quote() +
				                     ", " +
				                     passwstr + ",0, "
				                     + pincodestr + ",0,null,0)", out error);
			}
		}

		/// <summary>
		/// Removes the remote dossier for a communication row and, when a password is set, its
		/// meekijker. A tosync of 7 also deletes the local page and communication rows and returns
		/// -1; otherwise it returns 5, which the caller stores as the new tosync.
		/// </summary>
		private int DeleteDossier(ISqlBase tolookcn, int zworkid, int eigenaar, int relid, DataRow rs, StringBuilder steps)
		{
			int sync;
			// -1 tells the caller not to update the communication row, which no longer exists.
			if (rs.GetAs<int>("tosync") == 7)
			{
				sync = -1;
			}
			else
			{
				sync = 5;
			}
			var r = tolookcn.ExecuteQuery(
				"delete from " + prefix + "dossier where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar +
				" and relatieid=" + relid + " and mgcommunicatieid=" + rs.GetAs<int>("mgcommunicatieid"), out var error);
			if (!string.IsNullOrEmpty(error))
			{
				steps.AppendLine("delete 2lookdossier geeft fout " + error);
			}

			// A blank password means no meekijker was created, so none is deleted.
			if (!string.IsNullOrWhiteSpace(rs.GetAs<string>("wachtwoord")))
			{
				r = tolookcn.ExecuteQuery(
					"delete from " + prefix + "meekijker where bewindvoerderid=" + zworkid + " and administratieid=" +
					eigenaar +
					" and relatieid=" + relid + " and lookerid=0", out error);
				if (!string.IsNullOrEmpty(error))
				{
					steps.AppendLine("delete meekijker geeft fout " + error);
				}
			}

			// Local pages go before the communication row they belong to.
			if (sync == -1)
			{
				sqlBase.ExecuteQuery("delete from mglook where mgcommunicatieid=" +
				                     rs.GetAs<int>("mgcommunicatieid"));
				sqlBase.ExecuteQuery("delete from mgcommunicatie where mgcommunicatieid=" +
				                     rs.GetAs<int>("mgcommunicatieid"));
			}
			return sync;
		}

		/// <summary>
		/// Reads remote payments and books them locally through PerformPayment. With metshift
		/// (reset) it first sets controle=1 on the owner's remote dossiers, tabs and payments;
		/// later writes set controle back to 0, so rows still at 1 after the run were not touched.
		/// Returns false only when the payment query fails.
		/// </summary>
		private bool Perform2LookPaymentSynchronisation(int taskId, ISqlBase tolookcn, int zworkid, string password, string extrawc, int het2lookdossier, int encryptStyle, int eigenaar, string webSite, int metevent, bool metshift, StringBuilder steps)
		{
			DataTable syncBetalingen;
			string error;
			int r;

			// Reset reads every payment of the owner; a normal run reads only sent payments
			// without an obligation id.
			if (metshift)
			{
				r = tolookcn.ExecuteQuery("update " + prefix + "dossier set controle=1 where bewindvoerderid=" + zworkid + " and administratieid=" +
				                     eigenaar + extrawc, out error);
				if (r < 0 || !string.IsNullOrEmpty(error))
				{
					steps.AppendLine("dossier  controle=1 geeft fout " + error);
				}

				r = tolookcn.ExecuteQuery("update " + prefix + "tabblad set controle=1 where bewindvoerderid=" + zworkid + " and administratieid=" +
				                 eigenaar + extrawc, out error);
				if (r < 0 || !string.IsNullOrEmpty(error))
				{
					steps.AppendLine("tabblad  controle=1 geeft fout " + error);
				}

				r = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=1 where bewindvoerderid=" + zworkid + " and administratieid=" +
				                 eigenaar + extrawc, out error);
				if (r < 0 || !string.IsNullOrEmpty(error))
				{
					steps.AppendLine("betaling  controle=1 geeft fout " + error);
				}

				// Style 0 decrypts the text columns in the query. Other styles return the stored
				// encrypted text, which CreatePayment decrypts with CleanEncryptSTR.
				if (encryptStyle == 0)
				{
					syncBetalingen = tolookcn.RetrieveDataTable(
						"OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData;select betaalid, bewindvoerderid, dossierid, oormerkid, datum, bedrag,  " +
						"convert(nvarchar(max),dbo.decrypt(rekeningnr)) AS rekeningnr, " +
						"convert(nvarchar(max),dbo.decrypt(naam)) AS naam, betaalkenmerk, convert(nvarchar(max),dbo.decrypt(betaalomschrijving)) AS betaalomschrijving, " +
						" status,convert(nvarchar(max),dbo.decrypt(toelichting)) as toelichting, verplichtingid, aangemaakt, administratieid, relatieid, oormerk, door, gepind, controle " +
						" from betaling where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar + extrawc, out error);
				}
				else
				{
					syncBetalingen = tolookcn.RetrieveDataTable(
						"select betaalid, bewindvoerderid, dossierid, oormerkid, datum, bedrag,  " +
						"rekeningnr AS rekeningnr, " +
						"naam AS naam, betaalkenmerk, betaalomschrijving AS betaalomschrijving, " +
						" status, toelichting as toelichting, verplichtingid, aangemaakt, administratieid, relatieid, oormerk, door, gepind, controle " +
						" from " + prefix + "betaling where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar + extrawc, 
						out error);
				}

			}
			else
			{
				// isnull treats a missing obligation id as 0, so only payments not yet booked are
				// read.
				if (encryptStyle == 0)
				{
					syncBetalingen = tolookcn.RetrieveDataTable(
						"OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData; select betaalid, bewindvoerderid, dossierid, oormerkid, datum, bedrag,  " +
						"convert(nvarchar(max),dbo.decrypt(rekeningnr)) AS rekeningnr, " +
						"convert(nvarchar(max),dbo.decrypt(naam)) AS naam, betaalkenmerk, convert(nvarchar(max),dbo.decrypt(betaalomschrijving)) AS betaalomschrijving, " +
						" status, convert(nvarchar(max),dbo.decrypt(toelichting)) as toelichting, verplichtingid, aangemaakt, administratieid, relatieid, oormerk, door, gepind, controle " +
						" from betaling where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar + extrawc + " and isnull(verplichtingid,0)=0 and status='verzonden'", 
						out error);
				}
				else
				{
					syncBetalingen = tolookcn.RetrieveDataTable(
						"select betaalid, bewindvoerderid, dossierid, oormerkid, datum, bedrag,  " +
						"rekeningnr AS rekeningnr, " +
						"naam AS naam, betaalkenmerk, betaalomschrijving AS betaalomschrijving, " +
						" status,toelichting as toelichting, verplichtingid, aangemaakt, administratieid, relatieid, oormerk, door, gepind, controle " +
						" from " + prefix + "betaling where bewindvoerderid=" + zworkid + " and administratieid=" + eigenaar + extrawc + " and isnull(verplichtingid,0)=0 and status='verzonden'", 
						out error);
				}
			}
			
			// A null table or an error text stops the whole sync, because the caller returns when
			// this yields false.
			if (syncBetalingen == null || !string.IsNullOrEmpty(error))
			{
				steps.AppendLine("betalingen geeft fout " + error);
				return false;
			}

			steps.AppendLine(syncBetalingen.Rows.Count + " betalingen in loop");
			// Each payment's messages are appended without a separating newline.
			foreach (DataRow row in syncBetalingen.Rows)
			{
				steps.Append(PerformPayment(row, zworkid, password, eigenaar, encryptStyle, tolookcn));
			}

			return true;
		}

		/// <summary>
		/// Decides what happens to one remote payment based on its status and on whether a local
		/// earmark page (betreft 70) with the payment's earmark name exists for the dossier and
		/// relation. Booking happens through CreatePayment; other cases only set controle.
		/// </summary>
		private string PerformPayment(DataRow rs, int velravexId, string password, int eigenaar, int encryptStyle, ISqlBase tolookcn)
		{
			var steps = new StringBuilder();
			var relId = rs.GetAs<int>("relatieId");
			var error = 0;

			// The selected columns serve only to test for a matching earmark page; CreatePayment
			// reads the row again itself.
			var rrc = sqlBase.RetrieveDataTable("select mglookid, dossierid, stuur1, stuur2, id, referentie, adxrubriek.adxrubriekid as rekeningid,naam from mglook " +
				" inner join mgcommunicatie " +
				" on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid" +
				" left join adxrubriek on mglook.stuur2=adxrubriek.adxrubriekid " +
				" where betreft = 70 And dossierid=" + rs.GetAs<int>("dossierid") +
				" and relatieid=" + relId + " and referentie=" + rs.GetAs<string>("oormerk").Quote(), out var lasterror);
			if (rrc == null || !string.IsNullOrEmpty(lasterror))
			{
				steps.AppendLine("ophalen oormerk " + rs.GetAs<string>("oormerk") + " geeft fout " + lasterror);
			}
			else
			{
				// Without a matching earmark, controle stays at 1.
				if (rrc.Rows.Count == 0)
				{
					error = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=1 where betaalid=" +
					                              rs.GetAs<string>("betaalid").Quote());
				}
				else
				{
					// Status names are trimmed and compared case-insensitively.
					var status = rs.GetAs<string>("status").Trim();
					if (status.Equals("ingevoerd", StringComparison.OrdinalIgnoreCase))
					{
						error = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=0 where betaalid=" +
						                         rs.GetAs<string>("betaalid").Quote());
					}
					else if (status.Equals("Geaccepteerd", StringComparison.OrdinalIgnoreCase) ||
					         status.Equals("Aangevraagd", StringComparison.OrdinalIgnoreCase))
					{
						// Accepted or requested payments are booked only when they have no
						// obligation id yet; otherwise only controle is cleared.
						if (rs.GetAs<int>("verplichtingid") == 0)
						{
							CreatePayment(rs, relId, velravexId, password, eigenaar, encryptStyle, tolookcn);
						}
						else
						{
							error = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=0 where betaalid=" +
							                         rs.GetAs<string>("betaalid").Quote());
						}
					}
					else if (status.Equals("verzonden", StringComparison.OrdinalIgnoreCase))
					{
						CreatePayment(rs, relId, velravexId, password, eigenaar, encryptStyle, tolookcn);
					}
					else
					{
						error = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=0 where betaalid=" +
						                         rs.GetAs<string>("betaalid").Quote());
					}

					if (error < 0)
					{
						steps.AppendLine("update betaling geeft fout " + lasterror);
					}
				}
			}

			return steps.ToString();
		}


		/// <summary>
		/// Books one remote payment locally and updates its remote status. Without a matching
		/// earmark page the payment gets the afgewezen status with a fixed message. Otherwise it
		/// settles the payment type and account, picks the paying account bv, and, unless an
		/// obligation already carries this betaalid, inserts the obligation, its note row and a
		/// forecast row.
		/// </summary>
		private string CreatePayment(DataRow rs, int relId, int velravexId, string password, int eigenaar, int encryptStyle, ISqlBase tolookcn)
		{
			var steps = new StringBuilder();
			string newStatus = string.Empty;
			var error = 0;
			var oormerk = string.Empty;
			var lasterror = string.Empty;
			var extrawc = "";
			// stuur2 is read as rekeningid, the payment account set on the earmark page.
			DataRow rrc = sqlBase.RetrieveDataRow("select mglookid, dossierid, stuur1, stuur2 as rekeningid, id, referentie, adxrubriek.adxrubriekid,naam from mglook " +
			                              " inner join mgcommunicatie " +
			                              " on mglook.mgcommunicatieid=mgcommunicatie.mgcommunicatieid" +
			                              " left join adxrubriek on mglook.stuur2=adxrubriek.adxrubriekid " +
			                              " where betreft = 70 And dossierid=" + rs.GetAs<int>("dossierid") +
			                              " and relatieid=" + relId + " and referentie=" + rs.GetAs<string>("oormerk").Quote(),
				out lasterror);
			var bv = 0;
				
			// The earmark page is missing, for example after it was deleted locally.
			if (rrc == null)
			{
				if (encryptStyle == 0)
				{
						error = tolookcn.ExecuteQuery("OPEN SYMMETRIC KEY Look_sensitive   DECRYPTION BY CERTIFICATE LookData ;update betaling set controle=0, " +
						                     "status='afgewezen', toelichting= dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max),'Betaling kan niet verwerkt worden')) " +
						                     "where bewindvoerderid=" + velravexId + " and betaalid=" + rs.GetAs<string>("betaalid").Quote());
				}
				else
				{
					error = tolookcn.ExecuteQuery("update " + prefix + "betaling set controle=0, status='afgewezen', toelichting=" +
					                         CleanEncryptSTR("Betaling kan niet verwerkt worden", password, true).Quote()
					                         + " where bewindvoerderid=" + velravexId + " and betaalid=" + rs.GetAs<string>("betaalid").Quote());
				}

				if (error < 0)
				{
					Logger.Warn("error reported " + lasterror);
				}
			}
			else
			{
				// Check if it is a proper rubriek
				oormerk = rs.GetAs<string>("oormerk");
				var stuur1 = rrc.GetAs<int>("stuur1");
				var rekeningid = rrc.GetAs<int>("rekeningid");
				
				// When the type is neither 1 nor 21 and no account is set, the payment falls back
				// to type 1 with the first soort 14 account, and the earmark page is updated so
				// later payments use the same choice.
				if (stuur1 != 1 && stuur1 != 21 && rekeningid <= 0)
				{
					stuur1 = 1;
					rekeningid = sqlBase.RetrieveScalar<int>("select top 1 adxrubriekid from adxrubriek where soort=14",
						sqlBase.RetrieveScalar<int>("select adxrubriekid from adxrubriek where soort=1"));
					sqlBase.ExecuteQuery("update mglook set stuur1=" + stuur1 + ",stuur2=" + rekeningid +
					                     " where mglook.mglookid = " + rrc.GetAs<int>("mglookid"));
				}

				// A page tied to an account (id > 0) pays from that account and clears the earmark
				// name on the obligation.
				if (rrc.GetAs<int>("id") > 0)
				{
					oormerk = "";
					bv = rrc.GetAs<int>("id");
				}
				else
				{
					// Otherwise the account holding the largest balance for this earmark is used,
					// with the dogrid gridid 530 query as fallback when none is found.
					bv = sqlBase.RetrieveScalar<int>("select top 1 rekdogid from adzoormerk where dossierid=" + rs.GetAs<int>("dossierid") +
					                            " and oormerk = " + rs.GetAs<string>("oormerk").Quote() + " order by saldo desc");
					if (bv == 0)
					{
						bv = sqlBase.RetrieveScalar<int>(
							"select * from dogrid where gridid=530 and dossierid=" + rs.GetAs<int>("dossierid") + " and l1 < 6 order by l1");
					}
				}

				// An obligation whose tekst1 already holds this betaalid means the payment was
				// booked before, so it is not inserted twice.
				var verplichtingid = sqlBase.RetrieveScalar<int>("SELECT verplichtingid FROM adverplichting WHERE dossierid = " + rrc.GetAs<int>("dossierid") +
				                                             " AND gridid = 4280 AND tekst1 = " + rs.GetAs<string>("betaalid").Quote());
				if (verplichtingid == 0)
				{
					// first fetch if the account number is correct

					string tegrekwc;
					if (encryptStyle == 0)
					{
						// Style 0 already decrypted the account number in the query.
						tegrekwc = rs.GetAs<string>("rekeningnr");
					}
					else
					{
						// decrypt with standard cipher	
						tegrekwc = CleanEncryptSTR(rs.GetAs<string>("rekeningnr"), password, false);
					}

					Console.WriteLine(utility.NumberProof(tegrekwc));

					// Accepted only for type 11 with an account on the earmark page, and an
					// account number that passes both the SEPA test and NumberProof. Otherwise it
					// is requested, which includes the case where a failed decryption left an
					// empty string.
					if (stuur1 == 11 && rrc.GetAs<int>("rekeningid") != 0
					                 && ExtensionMethodsString.IsSepa(tegrekwc)
					                 && utility.NumberProof(tegrekwc) == string.Empty)
					{
						newStatus = "Geaccepteerd";
					}
					else
					{
						// Changing the type to 1 here also changes the value written to the aantal
						// column below.
						newStatus = "Aangevraagd";
						stuur1 = 1; // save payment as giro if account number is incorrect
					}
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}

					// The new id is one above the current maximum; for example a maximum of 100
					// gives 101, and the hek text becomes "2L101".
					var vid = sqlBase.RetrieveScalar<int>("select max(verplichtingid) from adverplichting") +
					          1;

					var naam = string.Empty;
					var betaalomschrijving = string.Empty;
					if (encryptStyle == 0)
					{
						naam = rs.GetAs<string>("naam");
						betaalomschrijving = rs.GetAs<string>("betaalomschrijving");
					}
					else
					{
						naam = CleanEncryptSTR(rs.GetAs<string>("naam"), password, false);
						betaalomschrijving = CleanEncryptSTR(rs.GetAs<string>("betaalomschrijving"), password, false);
					}
					// aantal receives the type (stuur1), rekeningid is written to both rekeningid
					// and aantal2, datum2 gets the work date, and tekst1 links the obligation to
					// the remote betaalid.
					error = sqlBase.ExecuteQuery("insert into adverplichting(verplichtingid, dossierid, relatieid, gridid, naam, adres, " +
					                     "bedrag, bankrekening, naamstelling, tegenrekening, oormerk, eerstekeer, " +
					                     "op,  alszin, betaalomschrijving, aantal, prioriteit, rekeningid, hek, tekst1, aantal2,datum2) values " +
					                     "( " + vid + "," +
					                     rrc.GetAs<int>("dossierid") + ", " + rs.GetAs<int>("relatieid") + ",4280," + rrc.GetAs<string>("naam").Quote() +
					                     ", '', " + rs.GetAs<long>("bedrag") +
					                     "," + alsrekeningnummer(tegrekwc).Quote() + "," + naam.Quote() + "," + bv +
					                     "," + oormerk.Quote() + ","
					                     + rs.GetAs<DateTime>("datum").Quote() + ", " + Instance.WorkDate.Quote(null, 1) + ", " +
					                     (rs.GetAs<string>("betaalkenmerk").Quote()) + "," + betaalomschrijving.Quote() + ","
					                     + stuur1 + ",1," + rekeningid + "," + ("2L" + vid).Quote() + "," +
					                     (rs.GetAs<string>("betaalid").Quote()) + ", " + rekeningid + ", "
					                     + Instance.WorkDate.Quote(null, 1) + ")", out lasterror);

					// The note row with the door and gepind values is written when door is set or
					// gepind is empty.
					if (!string.IsNullOrEmpty(rs.GetAs<string>("door")) || string.IsNullOrEmpty(rs.GetAs<string>("gepind")))
					{
						error = sqlBase.ExecuteQuery("insert into adverplgrid(verplichtingid, regel, t2,t3) values (" + vid +
						                             ",1," + (rs.GetAs<string>("door")).Quote() + ", " +
						                             (rs.GetAs<string>("gepind")).Quote() + ")", out lasterror);
					}

					extrawc = "verplichtingid=" + vid + ", ";
					// Forecast amounts are negated; for example a bedrag of 2500 is stored as
					// -2500. The payment date fills all three date columns.
					error = sqlBase.ExecuteQuery("insert into adprognose(verplichtingid, dossierid, eigenaarid, datum, plandatum, " +
					                     "overmaken, statusid, betaalkenmerk, betaalbaar, verwerken, bedrag, basisbedrag, " +
					                     "betaalwijzeid, dogid, prioriteit, tegenrekening, oormerk) values " +
					                     "(" + vid + "," + rrc.GetAs<int>("dossierid") + ", " + eigenaar + ", " +
					                     (rs.GetAs<DateTime>("datum")).Quote() + "," +
					                     (rs.GetAs<DateTime>("datum")).Quote() + ", "
					                     + (rs.GetAs<DateTime>("datum")).Quote() + ",0," +
					                     (rs.GetAs<string>("betaalkenmerk")).Quote()
					                     + ",1,0," + (rs.GetAs<long>("bedrag") * -1) + ", " +
					                     (rs.GetAs<long>("bedrag") * -1) + ",1,0,1," + bv + "," + oormerk.Quote() + ")", out lasterror);
				}

				// Setting the earmark page to 3 makes the dossier pass send its new balance.
				error = sqlBase.ExecuteQuery("UPDATE mglook SET tosyncsub  = 3 WHERE mglookid=" + rrc.GetAs<int>("mglookid"), out lasterror);
				if (error < 0)
				{
					Logger.Error(lasterror);
				}
			}


				// update 2lookpayment
				if (encryptStyle == 0)
				{
					// Runs whether or not the earmark page was found. extrawc adds verplichtingid
					// only when a new obligation was inserted above, and newStatus is empty unless
					// that insert path set it.
					error = tolookcn.ExecuteQuery("update betaling set " + extrawc + "status=" + newStatus.Quote() +
					                         ",controle=0, toelichting=dbo.encrypt(Key_GUID('Look_sensitive'), convert(varbinary(max),'')) where betaalid=" +
					                         (rs.GetAs<string>("betaalid")).Quote());
				}
				else
				{
					error = tolookcn.ExecuteQuery("update " + prefix + "betaling set " + extrawc + "status=" + newStatus.Quote() +
					                         ",controle=0, toelichting='' where betaalid=" +
					                         (rs.GetAs<string>("betaalid")).Quote());
				}

				if (error < 0)
				{
					steps.Append("update betaling geeft fout " + lasterror);
				}
			
			return steps.ToString();
		}

		/// <summary>
		/// Encrypts or decrypts text with the Encryption2Look helper keyed by password. When
		/// dontEncrypt is on it returns the input unchanged, and on any exception it logs and
		/// returns an empty string.
		/// </summary>
		private string CleanEncryptSTR(string source, string password, bool encrypt)
		{
			// The field, not a parameter, decides this, so whatever the last entry point or
			// Get2LookConString set applies here.
			if (dontEncrypt)
			{
				return source;
			}
			try
			{
				var e = new Encryption2Look();
				e.Clave = password;
				if (encrypt)
				{
					return e.Cifrar(source);
				}

				// Decryption is the non-encrypt case; it is used for remote payment fields read
				// without database-side decryption.
				return e.Descifrar(source);
			}
			catch (Exception e)
			{
				Logger.Error(e);
				return "";
			}
		}

		/// <summary>
		/// Normalises an account number to uppercase letters and digits. An NL number of 19
		/// characters that ends in a non-digit loses that last character, so 18 characters remain.
		/// </summary>
		private string alsrekeningnummer(string nummer, bool oudnl = false, bool metopzoeken = true)
		{
			string s = lettersencijfers(nummer, false, true).ToUpper();
			// The length test applies after punctuation and spaces were stripped by
			// lettersencijfers.
			if (s.StartsWith("NL", StringComparison.OrdinalIgnoreCase) && s.Length == 19 && !s.Last().ToString().IsNumeric())
			{
				s = s.Substring(0, s.Length - 1);
			}

			return s;
		}

		/// <summary>
		/// Keeps ASCII letters and digits. Spaces are kept only with metspace. The punctuation , -
		/// . / : ; is kept as-is, or with leestekensalsspatie turned into a space when metspace is
		/// on and the text does not end in a space. magwel lists extra characters to keep. Example:
		/// "ab-12 c" with (false, true) gives "ab12c".
		/// </summary>
		private string lettersencijfers(string t, bool metspace = false, bool leestekensalsspatie = false,
			string magwel = "")
		{
			string s = string.Empty;
			string tt = vertaalaccenten(t);
			foreach (char ch in tt)
			{
				int ah = ch;
				switch (ah)
				{
					case 32:
						if (metspace)
						{
							s += " ";
						}

						break;

					// The character codes of comma, hyphen, full stop, slash, colon and semicolon.
					case 44:
					case 45:
					case 46:
					case 47:
					case 58:
					case 59:
						if (leestekensalsspatie)
						{
							// The test looks at the last character of the whole text, not of the
							// output built so far.
							if (metspace && tt.Last() != ' ')
							{
								s += " ";
							}
						}
						else
						{
							s += ch;
						}

						break;

					// Any other character outside 0-9, A-Z and a-z is dropped unless magwel
					// contains it.
					default:
						if (!string.IsNullOrEmpty(magwel) && magwel.Contains(ch))
						{
							s += ch;
						}
						else
						{
							if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') ||
							    (ch >= 'a' && ch <= 'z'))
							{
								s += ch;
							}
						}

						break;
				}
			}

			return s;
		}
		/// <summary>
		/// Returns the text unchanged, so accented letters reach lettersencijfers as-is and are
		/// dropped there unless magwel lists them.
		/// </summary>
		private string vertaalaccenten(string tekst)
		{
			return tekst;
		}
		/// <summary>
		/// Opens the remote connection for an administration and resolves its website and
		/// encryptStyle. Returns an empty string on success, or the exception message with a null
		/// connection, an empty website and encryptStyle 3.
		/// </summary>
		private string InitiateToLookDatabase(int bedrijfid, int zworkid, out ISqlBase tolookcn, out string website, out int encryptStyle)
		{
			try
			{
				// Get2LookConString also sets encryptStyle and, on a practice database, the
				// dontEncrypt field.
				tolookcn = new SqlBase(Get2LookConString(bedrijfid, dontEncrypt, out encryptStyle));
				tolookcn.CreateConnection();
				website = Get2lookWebsite(bedrijfid);
				if ((object)tolookcn == null)
				{
					return "Geen connectie met de database"; // return with error
				}
			}
			catch (Exception e)
			{
				// Out parameters must be assigned before returning, so the failure path sets all
				// three.
				tolookcn = null;
				website = "";
				encryptStyle = 3;
				return "Geen connectie met de database : " + e.Message;
			}
			return "";
		}

		/// <summary>
		/// Finds the website for an administration. When Within2work is 1 it picks the configured
		/// test or live site by the l3 setting, where 0 means test; otherwise it reads the site
		/// stored in the settings row. Any non-empty result ends in "/".
		/// </summary>
		private string Get2lookWebsite(int companyId)
		{
			// let's fetch the web site for this company
			string website;
			int inserv;
			if (version == "22")
			{
				// l3 is the same column Get2LookConString reads as encryptStyle, so style 0 also
				// selects the test site here.
				if (Instance.Within2work == 1)
				{
					inserv = sqlBase.RetrieveScalar<int>(
						"select l3 from  dossier d join  dodata a on d.dossierid = a.dossierid where onderwerpid=200 and administratieid =" + companyId);
					// Returns the test site when l3 is 0, and the live site otherwise.
					if (inserv == 0)
					{
						website = testWebsite2Look;
					}
					else
					{
						website = website2Look;
					}
				}
				else
				{
					website = sqlBase.RetrieveScalar<string>(
						"select t3 from  dossier d  join  dodata a on d.dossierid = a.dossierid where onderwerpid=200 and administratieid = " + companyId);
				}
			}
			else if (version.Equals("k", StringComparison.OrdinalIgnoreCase))
			{
				if (Instance.Within2work == 1)
				{
					inserv = sqlBase.RetrieveScalar<int>(
						"SELECT l3 FROM gepaneeldata WHERE gridid=22 and regel= " + companyId);
					if (inserv == 0)
					{
						website = testWebsite2Look;
					}
					else
					{
						website = website2Look;
					}
				}
				else
				{
					website = sqlBase.RetrieveScalar<string>(
						"SELECT t4 FROM gepaneeldata WHERE gridid=22 and regel= " + companyId);
				}
			}
			else
			{
				website = "";
			}

			// A site without a trailing slash gains one; an empty site stays empty.
			if (!string.IsNullOrEmpty(website) && !website.EndsWith("/"))
			{
				website += "/";
			}

			return website;
		}
		/// <summary>
		/// Builds the remote connection string and returns the stored encryptStyle. A practice
		/// database reuses the local connection with style 1 and forces the dontEncrypt field on.
		/// When Within2work is 1 the string is built from server2Look; otherwise the stored m2
		/// string is used. Other versions give "" and style 3.
		/// </summary>
		private string Get2LookConString(int bedrijfId, bool dontEncrypt, out int encryptStyle)
		{
			// The parameter dontEncrypt shadows the field; the field is assigned explicitly so
			// CleanEncryptSTR sees the change.
			if (Instance.PracticeDB)
			{
				encryptStyle = 1;
				this.dontEncrypt = true;
				return sqlBase.ConnectionString;
			}
			if (version == "22")
			{
				encryptStyle = sqlBase.RetrieveScalar<int>("select l3 from  dossier d join dodata a on d.dossierid = a.dossierid where onderwerpid=200 and administratieid = " + bedrijfId);
				// The catalog depends on the style: any non-zero style or dontEncrypt picks the
				// C#-encrypted catalog, with a "C" suffix when dontEncrypt is set, while style 0
				// picks the master-key catalog.
				if (Instance.Within2work == 1)
				{
					// Example: style 1 without dontEncrypt gives server2Look followed by the
					// catalog name without suffix in both Initial catalog and Database.
					if (encryptStyle != 0 || dontEncrypt)
					{
						return $"{server2Look};Initial catalog=2look{(dontEncrypt ? "C" : "")};Database=2look{(dontEncrypt ? "C" : "")}";
					}
					else
					{
						return server2Look + ";Initial catalog=4masterkey;Database=4masterkey";
					}
				}

				string consstr = sqlBase.RetrieveScalar<string>("select m2 from  dossier d join  dodata a on d.dossierid = a.dossierid where onderwerpid=200 and administratieid =" + bedrijfId);
				// A missing string becomes empty, and doubled separators are collapsed, so "a;;b"
				// becomes "a;b".
				return (consstr ?? "").Replace(";;", ";");
			}
			else if (version.Equals("k", StringComparison.OrdinalIgnoreCase))
			{
				encryptStyle = sqlBase.RetrieveScalar<int>("SELECT l3 FROM gepaneeldata WHERE gridid=22 and regel= " + bedrijfId);
				if (Instance.Within2work == 1)
				{
					if (encryptStyle != 0 || dontEncrypt)
					{
						return $"{server2Look};Initial catalog=2look{(dontEncrypt ? "C" : "")};Database=2look{(dontEncrypt ? "C" : "")}";
					}
					else
					{
						return server2Look + ";Initial catalog=4masterkey;Database=4masterkey";
					}
				}

				string consstr = sqlBase.RetrieveScalar<string>("select m2 from gepaneeldata where gridid=22 and regel=" + bedrijfId);
				return (consstr ?? "").Replace(";;", ";");
			}
			encryptStyle = 3;
			return "";
		}
		private string webpagina(string openArgs, bool asText)
		{
			string report = reportGenerator.GenerateWebPage(openArgs, asText);
			return report;
		}

		private string jaarbegroting(string openArgs)
		{
			string report = reportGenerator.GenerateYearBudget(openArgs);
			return report;
		}

		/// <summary>
		/// Returns the generated report when asText is true; with false it returns an empty string.
		/// Every caller here passes true.
		/// </summary>
		private string framepagina(string openArgs, bool asText)
		{
			string report = reportGenerator.GenerateReport(openArgs);
			if (asText)
			{
				return report;
			}
			else
			{
				Debugger.Break();
				return string.Empty;
			}
		}

		/// <summary>
		/// Reads the sync settings for an environment. A "&lt;MachineName&gt;.config" file in the
		/// current directory takes precedence over the executable's own config, and each key is
		/// prefixed with the environment name.
		/// </summary>
		private void ReadConfig(string environment)
		{
			Configuration config;
			// Example: on machine HOST the file HOST.config in the working directory is used when
			// present.
			if (File.Exists(Path.Combine(Environment.CurrentDirectory,
				Environment.MachineName + ".config")))
			{
				ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
				configFile.ExeConfigFilename = Path.Combine(Environment.CurrentDirectory,
					Environment.MachineName + ".config");
				config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
			}
			else
			{
				config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			}

			// Only the exact lowercase "true" turns it on, because string.Equals compares
			// ordinally; "True" leaves it off, and a missing key counts as "false".
			dontEncrypt = (config.AppSettings.Settings[environment + ".DontEncrypt"]?.Value ?? "false").Equals("true");
			// the 2look website (and its test site) and the server part of the 2look database's connection string
			website2Look = config.AppSettings.Settings[environment + ".2lookwebsite"]?.Value ?? "";
			// Missing keys give empty strings, which makes Get2lookWebsite return an empty site
			// and the website check fail.
			testWebsite2Look = config.AppSettings.Settings[environment + ".2looktestwebsite"]?.Value ?? "";
			server2Look = config.AppSettings.Settings[environment + ".2lookserver"]?.Value ?? "";
		}
	}
}
