/*
 * Turns one supervision task record into a row in tkactie, either by finding an existing action
 * for the same case and period or by inserting a new one. The dictionary is passed along and
 * enriched throughout: lookup results, the user row and derived dates are written into it, and the
 * SQL templates then read those keys through [&name] placeholders. The match rules depend on the
 * task type (intaakid). After the action is found or created, the method can generate an
 * assignment letter and its attachments, then link the wustaak row to the action.
 */
using _dalsaVio;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace _ixsaZo.EvalModules
{
	public partial class KeiFunctions : EvalBaseClass
	{
		/// <summary>
		/// Mutates wusTask in place, but also reassigns it after Extend2Works, so later reads and
		/// writes go to the returned dictionary.
		/// </summary>
		private void VerwerkWusOpdracht(Dictionary<string, object> wusTask)
		{
			// A value of 0 means no match was found; further down, 0 sends the record to the
			// insert branch instead of the update branch.
			int vgnActieId = 0;
			int vgnTaakId = 0;
			int intaakId = wusTask.GetAs("intaakid", 0);
			string sql = "select actieId from tkactie where zaakid = " + wusTask.GetAs("zaakid", 0).ToString()
				;
			// Looks up an existing tkTaak for the same dossier and relation. Each case adds its
			// own intaakid filter to this base query.
			string sqlTaak = "select taakId from tkTaak where dossierid = " + wusTask.GetAs("dossierid", 0).ToString()
				+ " and klantId= " + wusTask.GetAs("relatieid", 0).ToString()
				; switch (intaakId)
			{
				case 1: // start (inclusief niet actieve zaken)
				case 6: // Tijdig stukken aanvragen
				case 7: // Tijdig ingediend
				case 8: // misschien incompleet
				case 10: // tijdig compleet (jaarverslag)
				case 25: // supportats aanvullen
					// Types 1 and 25 need an exact match on both period bounds. The other types in
					// this group only need periodevan to match and periodetot on or after the
					// task's end.
					if (intaakId == 1 || intaakId == 25)
					{
						sql = sql + " and taakId = " + intaakId.ToString()
							;
						vgnActieId = sqlBase.RetrieveScalar<int>(sql + " and periodevan = "
							+ wusTask.GetAs("periodevanaf", new DateTime()).Quote()
							+ " and periodetot = " + wusTask.GetAs("periodetotmet", new DateTime()).Quote()
							);
					}
					else
					{
						// For intaakId 7 this produces "taakId in ( 1,25, 7) ". An action created
						// for a start task can therefore be reused by its follow-up types.
						sql = sql + " and taakId in ( 1,25, " + intaakId.ToString()
							+ ") ";
						vgnActieId = sqlBase.RetrieveScalar<int>(sql + " and periodevan = "
							+ wusTask.GetAs("periodevanaf", new DateTime()).Quote()
							+ " and periodetot >= " + wusTask.GetAs("periodetotmet", new DateTime()).Quote()
							);
						// Fallback that ignores periodetot. It is accepted only when exactly one
						// action matches; with zero or several matches, vgnActieId stays 0.
						if (vgnActieId == 0)
						{
							var acties = sqlBase.RetrieveData(sql + " and periodevan = "
								+ wusTask.GetAs("periodevanaf", new DateTime()).Quote()
								);
							if (acties.Count == 1)
								vgnActieId = acties.First().GetAs("actieid", 0);
						}
					}
					// Types 6, 7 and 8 reuse the taak of type 1, and type 10 reuses the taak of
					// type 25. Types 1 and 25 look up their own type.
					if (new List<int> { 6, 7, 8 }.Contains(intaakId))
					{
						vgnTaakId = sqlBase.RetrieveScalar<int>(sqlTaak
							 + " and intaakid = 1 "
							);
					}
					else if (intaakId == 10)
					{
						vgnTaakId = sqlBase.RetrieveScalar<int>(sqlTaak
							 + " and intaakid = 25 "
							);
					}
					else
					{
						vgnTaakId = sqlBase.RetrieveScalar<int>(sqlTaak
							 + $" and intaakid = {intaakId} "
							);
					}
					break;
				// Matches on the end date only. Any other intaakId that reaches this switch also
				// leaves both ids at 0.
				case 2: // ingang / eind   status wijziging altijd vervangen
					vgnActieId = sqlBase.RetrieveScalar<int>(sql + " and taakId = " + intaakId.ToString()
						 + " and periodetot = " + wusTask.GetAs("periodetotmet", new DateTime()).Quote()
						);
					vgnTaakId = 0;  // is altijd een nieuwe periode
					break;
				case 3:  // ingang
						 // taak verdwijnt samen met opdracht / einde
						 // deze zaak ombuigen naar start
					vgnActieId = sqlBase.RetrieveScalar<int>(sql + " and taakId = " + intaakId.ToString()
						 + " and periodevan = " + wusTask.GetAs("peildatum", new DateTime()).Quote()
						 + " and (periodetot = '30000101' or periodetot is null)"
						 );
					// Collapses the period to the peildatum, so the later insert/update and the
					// letter file name use that single date. The .quote variants are rewritten
					// too; otherwise the templates would still read the old values.
					wusTask.Set("periodevanaf", wusTask.GetAs("peildatum", new DateTime()), false);
					wusTask.Set("periodevanaf.quote", wusTask.GetAs("peildatum", new DateTime()).Quote(), false);
					wusTask.Set("periodetotmet", wusTask.GetAs("peildatum", new DateTime()), false);
					// Reads periodetotmet after the line above has overwritten it, so the value
					// quoted here is the peildatum.
					wusTask.Set("periodetotmet.quote", wusTask.GetAs("periodetotmet", new DateTime()).Quote(), false);

					vgnTaakId = sqlBase.RetrieveScalar<int>(sqlTaak + " and intaakid = 1 ");
					break;
				case 5:  // levering
					// Accepts an action with an open end date or with an end equal to the task's
					// periodetotmet.
					vgnActieId = sqlBase.RetrieveScalar<int>(sql + " and taakId = " + intaakId.ToString()
						 + " and (periodetot is null or  periodetot = "
						  + wusTask.GetAs("periodetotmet", new DateTime()).Quote()
						 + ")"
						 );
					vgnTaakId = sqlBase.RetrieveScalar<int>(sqlTaak + " and intaakid = " + intaakId.ToString() + " "
						 );
					break;
				case 4:   // wijziging   // standaard negeren
				case 9:  // controle    // nogmaals negeren, wordt zelden gebruikt
					break;
			}

			int berichtId = wusTask.GetAs("wusbrief", 0);
			// Merges the handler's user row into wusTask, making its columns available to the
			// placeholders below.
			var gebruiker = sqlBase.RetrieveData("select gebruiker, aanmeldnaam, afkorting, handtekening, "
				 + "toestel from ilgebruiker where gebruikerid = "
				 + wusTask.GetAs("bhrdr_gebruikerid", 0).ToString()
				 ).FirstOrDefault();
			wusTask.AddRange( gebruiker );
			DateTime indienen = wusTask.GetAs("indienen", new DateTime());
			// All target dates derive from "indienen". begindatum is three months earlier,
			// telaatdatum is one day later, and streefeindsort is yyyyMMdd followed by four zeros.
			wusTask.Set("begindatum", indienen.AddMonths(-3), false);
			wusTask.Set("berichtid", berichtId, false);
			wusTask.Set("actie.quote", wusTask.GetAs("onderwerp", (string)null).Quote(), false);
			wusTask.Set("actiekort.quote", wusTask.GetAs("sjabloon", (string)null).Quote(), false);
			wusTask.Set("telaatdatum", indienen.AddDays(1).Quote(), false);
			wusTask.Set("streefeind.quote", indienen.Quote(), false);
			wusTask.Set("streefeindformat", indienen.ToString("dd-MM-yyyy").Quote(), false);
			wusTask.Set("streefeindsort", indienen.ToString("yyyyMMdd0000").Quote(), false);
			// indienenvanaf is the day after the date read through the comma-separated key list.
			wusTask.Set("indienenvanaf", wusTask.GetAs("peildatum,periodetotmet,datumvanaf", new DateTime()).AddDays(1), false);
			// Strips every J from signaalids. The insert template later prepends a single 'J'.
			wusTask.Set("signaalids", wusTask.GetAs("signaalids", "")
				.ReplaceCaseInsensitive("J", ""), false);

			wusTask.Set("start", CalculateStartDate(indienen, intaakId, wusTask.GetAs("indienenvanaf", new DateTime()))
				, false);
			wusTask = wusTask.Extend2Works(false);
			if (vgnActieId == 0)
			{
				vgnActieId = sqlBase.GetPrimaryKey("tkactie");
				int vgnactielogid = sqlBase.GetPrimaryKey("tkactielog");
				// Uses only the first two characters of DBVersion as a number. The insert is
				// executed only when that number is below 25.
				if (sqlBase.DBVersion.Substring(0, 2).ToInt() < 25)
				{
					// Both new keys come from GetPrimaryKey before anything is written. The log id
					// is stored here as lastlogid and reused for the tkactielog row inserted
					// below.
					var actieSql = "insert into tkactie(actieid, lastlogid, actiesoortid, stapid, procstapid, procid, actiestatus"
						 + ", dossierid, klantid, actie, start, streefeind, bijnietid, pagina"
						 + ", onderwerpid, telaatdatum, streefeindformat, streefeindsort"
						 + ", actiekort, status__kl1, zaakid,taakid,periodevan,periodetot,indienenvanaf,sjabloonid, signaalids) "
						 + "values  ("
						 + vgnActieId.ToString() + "," + vgnactielogid.ToString() + ",1,0,0,0,"
						 + "[&wusstatus],[&dossierid],[&relatieid],"
						 + "[&actie.quote], [&start.quote],[&indienen.quote],5,"
						 + ($"actieid={vgnActieId}").Quote() + ",[&legendaid],"
						 + "[&telaatdatum],[&streefeindformat],[&streefeindsort],"
						 + "[&actiekort.quote],[&wusstatus.quote],[&zaakid],[&intaakid],"
						 + "[&periodevanaf.quote],[&periodetotmet.quote],[&indienenvanaf.quote], [&sjabloonid], 'J[&signaalids]')";
					// Two substitution passes with different flags, both filling [&name]
					// placeholders from wusTask. The betrokken insert below runs only the first
					// pass.
					actieSql = actieSql.ReplaceVariables(wusTask, false, false);
					actieSql = actieSql.ReplaceVariables(wusTask, true, true);
					sqlBase.ExecuteQuery(actieSql);
					// wusstatus is bij het begin nog niet belangrijk.
					var betrokkenSql = "insert into tkbetrokken(stapid, actieid, naam, relatieid, werkzaamid, "
						 + "gebruikerid,rolid, statusid) values "
						 + $"(1, {vgnActieId},  [&beheerdernaam.quote], [&bhrdr_relatieid],0,[&bhrdr_gebruikerid], 'x', 6 )";
					betrokkenSql = betrokkenSql.ReplaceVariables(wusTask, false, false);
					sqlBase.ExecuteQuery(betrokkenSql);
					// The log row's logmeldingid is the wusstatus, and its timestamp is
					// datumwijziging. navberichtid records the wusbrief id.
					sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values ("
						 + vgnactielogid.ToString()
						 + "," + vgnActieId.ToString()
						 + "," + wusTask.GetAs("wusstatus", 0).ToString()
						 + ",'Opdracht door Toezicht aangemaakt',"
						 + Instance.UserId.ToString()
						 + ", "
						 + wusTask.GetAs("datumwijziging", new DateTime()).Quote(null, 1)
						 + ", "
						 + wusTask.GetAs("wusbrief", 0).ToString()
						 + ")");

					ReportNewInfo(301
						 , wusTask.GetAs("bhrdr_gebruikerid", 0), ""
						 , vgnActieId
						 , wusTask.GetAs("onderwerp", (string)null), "", true);
				}
				else
				{
					if (Debugger.IsAttached) Debugger.Break();
				}
			}
			else
			{
				if (sqlBase.DBVersion.Substring(0, 2).ToInt() < 25)
				{
					// Every "2" and J is removed, then "J2" is appended. For example, "J1" becomes
					// "1J2", and rerunning on "1J2" gives "1J2" again.
					var signalen = wusTask.GetAs("signaalids", (string)null);
					signalen = signalen.Replace("2", "").ReplaceCaseInsensitive("J", "") + "J2";
					wusTask.Set("signaalids", signalen, false);
					wusTask.Set("signaalids.quote", signalen.Quote(), false);
					var vgnactielogid = sqlBase.GetPrimaryKey("tkactielog");
					var toelichting = "Opdracht door Toezicht gepland";
					// Looks for an earlier wustaak on the same form (lower taakid, statusid not
					// 3). If one exists, it is detached from its action and set to statusid 3, and
					// the log text changes to "aangepast".
					var oldTaskId = sqlBase.RetrieveScalar<int>($"select taakid from wustaak where formulier = {wusTask.GetAs("identificatie", (string)null).Quote()} and taakid < {wusTask.GetAs("taakid", 0)} and statusid <> 3");
					if (oldTaskId > 0)
					{
						toelichting = "Opdracht door Toezicht aangepast";
						sqlBase.ExecuteQuery($"update wustaak set actieid = null, statusid = 3 where taakid = {oldTaskId} ");
					}
					sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values ("
						 + vgnactielogid.ToString()
						 + "," + vgnActieId.ToString()
						 + "," + wusTask.GetAs("wusstatus", 0).ToString()
						 + ", " + toelichting.Quote() + ","
						 + Instance.UserId.ToString()
						 + ", "
						 + wusTask.GetAs("datumwijziging", new DateTime()).Quote(null, 1)
						 + ", "
						 + wusTask.GetAs("wusbrief", 0).ToString()
						 + ")");
					// The update does not touch periodevan, dossierid or klantid. It does
					// overwrite the end date, texts, target dates, status and taakid.
					var actieSql = $"update tkactie set lastlogid={vgnactielogid}, actiestatus=[&wusstatus],actie =[&actie.quote], start=[&start.quote],"
						 + "streefeind=[&indienen.quote],indienenvanaf = [&indienenvanaf.quote] "
						 + ",telaatdatum=[&telaatdatum],streefeindformat=[&streefeindformat],streefeindsort=[&streefeindsort],"
						 + "actiekort=[&actiekort.quote], periodetot = [&periodetotmet.quote], sjabloonid = [&sjabloonid], "
						 + $" status__kl1 = (select inhoud from intaakstatus where cid = [&wusstatus]), taakid = [&intaakid],"
						 + $" signaalids = [&signaalids.quote] "
						 + $" where actieid = {vgnActieId}";
					actieSql = actieSql.ReplaceVariables(wusTask, false, false);
					sqlBase.ExecuteQuery(actieSql);
					// Finds other actions in the same dossier whose period starts no earlier than
					// this action's period. They must have the same taakid, or be type 1 under a
					// parent of type 6/7/8, or type 25 under a parent of type 10. For types 6/7/8,
					// an action ending later still counts. Because the parent id is fixed, at most
					// one grouped row comes back.
					var replaced = sqlBase.RetrieveData("SELECT      parent.actieid AS ConsumingActieId," +
						"     parent.taakid," +
						"     parent.periodevan AS ConsumingStart," +
						"     parent.periodetot AS ConsumingEnd," +
						"     string_agg( child.actieid, ',') AS ConsumedActieIds," +
						"     COUNT(child.actieid) AS ConsumedActionsCount " +
						" FROM dbo.tkactie parent " +
						" JOIN dbo.tkactie child " +
						"     ON (parent.taakid = child.taakid or (parent.taakid in (6, 7, 8) and child.taakid = 1) or (parent.taakid = 10  and child.taakid = 25))" +
						"     and parent.dossierid = child.dossierid " +
						"     AND child.actieid <> parent.actieid " +
						"     AND child.periodevan >= parent.periodevan " +
						"     AND (child.periodetot <= parent.periodetot " +
						"          or (parent.taakid in (6, 7, 8) and  child.periodetot > parent.periodetot)" +
						"          or (parent.taakid = 10 and child.taakid = 25)" +
						"	     )" +
						$" where parent.dossierid = {wusTask.GetAs("dossierid", 0)}  and parent.actieid = {vgnActieId}" +
						" GROUP BY " +
						"     parent.actieid, parent.taakid, parent.periodevan, parent.periodetot " +
						" HAVING COUNT(child.actieid) >= 1 ");
					if (replaced != null && replaced.Count > 0)
					{
						// ConsumedActieIds is a comma-joined list from string_agg. Each id gets
						// its own log row with logmeldingid 9 and is set to actiestatus 9
						// "vervangen".
						foreach (int consumedActieId in replaced.First().GetAs<string>("consumedactieids").Split(',').Select(x => x.ToInt()))
						{
							vgnactielogid = sqlBase.GetPrimaryKey("tkactielog");
							toelichting = "vervangen, hoeft niet meer";
							sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op ) values ("
							 + vgnactielogid.ToString()
							 + "," + consumedActieId.ToString()
							 + ",9 , " + toelichting.Quote()
							 + ", "
							 + Instance.UserId.ToString()
							 + ", "
							 + wusTask.GetAs("datumwijziging", new DateTime()).Quote(null, 1)
							 + ")");
							sqlBase.ExecuteQuery($"update tkactie set lastlogid={vgnactielogid},actiestatus=9, status__kl1 = 'vervangen' where actieid = {consumedActieId}");
						}
					}
				}
				else
				{
					if (Debugger.IsAttached) Debugger.Break();
				}
			}
			// Set before the letter is generated, so the document data can read the action id.
			wusTask.Set("actieid", vgnActieId, false);
			// aanmaken opdrachtbrief
			if (!string.IsNullOrEmpty(wusTask.GetAs("behoordbijIdentificatie", string.Empty)))
			{
				Dictionary<string, object> wusData = null;
				var sjabloonNaam = sqlBase.RetrieveScalar<string>("select sjabloon from wusSjabloon where sjabloonid = " + wusTask.GetAs("behoordbij.sjabloonid", 0).ToString()
					);
				// The file name is built from the dossier mark, the action id, the report topic
				// and the first available start date as yyMMdd.
				var filePath = wusTask.GetAs("dossier.kenmerk", (string)null) + "_" + vgnActieId.ToString()
					 + "_" + 
					 GetReportTopic(intaakId) + "_"
					 + wusTask.GetAs("periodevanaf,peildatum,datumvanaf", new DateTime()).ToString("yyMMdd");
				var archief = Instance.SystemDictionary.GetAs("archief", (string)null);
				// Files go into a per-month folder, using the current date, under
				// archief\toezicht. The folder is created if missing.
				archief = Path.Combine(archief, "toezicht", DateTime.Now.ToString("yyyyMM"));
				if (!Directory.Exists(archief)) { Directory.CreateDirectory(archief); }
				filePath = Path.Combine(archief, filePath);
				var formulierId = sqlBase.RetrieveScalar<int>("select formulierid from wusformulier where identificatie = " + wusTask.GetAs("behoordbijIdentificatie", (string)null).Quote()
					 );
				// Report values are keyed by their identificatie. Then every kanton* and dossier.*
				// entry from wusTask is added, so the template can use them too.
				wusData = documentGenerator.CollectReportData(formulierId, wusTask.GetAs("behoordbij.sjabloonid", 0), true).
					ToDictionary(k => k.GetAs("identificatie", (string)null), v => v.GetAs("waarde", (object)null));
				wusData.AddRange(wusTask.Where(x => x.Key.StartsWith("kanton", StringComparison.OrdinalIgnoreCase))
					.ToDictionary(k => k.Key, v => v.Value));
				wusData.AddRange(wusTask.Where(x => x.Key.StartsWith("dossier.", StringComparison.OrdinalIgnoreCase))
					.ToDictionary(k => k.Key, v => v.Value));
				filePath = documentGenerator.GenerateWUSFormulier(wusTask.GetAs("behoordbij.sjabloonid", 0)
					 , wusTask.GetAs("behoordbijIdentificatie", (string)null), wusData, "username=" + Instance.UserName,
					 filePath, 0, true
					 );
				Console.Write(",");
				// The archive root is replaced by the [&archief] placeholder before the path is
				// stored, keeping the gebestand row independent of that root.
				filePath = filePath.Replace(Instance.SystemDictionary.GetAs("archief", (string)null), "[&archief]");
				sqlBase.ExecuteQuery($"insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) values ( {filePath.Quote()}, {sjabloonNaam.Quote()}, 586, {vgnActieId}, 0 )"
					 );
				var bijlagen = sqlBase.RetrieveData("select * from wusbijlagen where formulierid = " + formulierId.ToString()
					 );
				// Each attachment row is stamped with the action id before it is saved into the
				// same monthly folder.
				foreach (var item in bijlagen)
				{
					item.Set("actieid", vgnActieId, false);
					SaveDocument(archief, item);
				}
			}
			// Links the wustaak row to the action only when the task carries a taakid.
			if (wusTask.TryGetAs("taakid", out int taakid))
			{
				sqlBase.ExecuteQuery("update wustaak set actieid=" + vgnActieId.ToString()
					 + " where taakid=" + taakid.ToString()
					);
			}
			// Writes the final action id back into the dictionary for the caller.
			wusTask.Set("actieid", vgnActieId, false);
		}
	}
}
