/*
 * Builds an outgoing HTML letter for an incoming task record, stores it as a message with its
 * content, roles and dossier link, and then hands the task to a follow-up routine chosen by the
 * incoming message type. CreateWusLetter first inserts a tkbericht header row, then fills the body
 * and task fields in a switch on inberichtid, where each known branch sets a wusMaatregel code.
 * After the switch it completes the header, fills the "wusbrief" template, and writes the content,
 * two role rows and a tkberichtDossier row. On databases whose version prefix is 25 or higher it
 * also renders a PDF and registers it in dmocr; wusMaatregel then picks the follow-up call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using _selraLio.Eval;
using System.IO;
using System.Text;
using _selraLio;
using _2WorkResources;
using _elmeVik;
using Newtonsoft.Json.Linq;
using _ixsaZo.Helpers;

namespace _ixsaZo.EvalModules
{
	public partial class KeiFunctions : EvalBaseClass
	{
		#region Maak een wus-brief
		/// <summary>
		/// Returns the new berichtid, or 0 when the header insert yields no id or, on version 25+,
		/// when the dmocr insert fails; in that last case the header, content, role and dossier
		/// rows already written remain. currentWusTask is changed in place throughout and is then
		/// passed to the follow-up routine, so keys set here are visible there.
		/// </summary>
		private int CreateWusLetter(Dictionary<string, object> currentWusTask)
		{
			// Written as the archiefid value, the last column of the tkbericht insert below.
			var wusStapel = 2;
			// Each known switch branch sets this code; it becomes dmocr.dmsoortid and selects the
			// follow-up routine at the end. It stays 0 for an unknown inberichtid, so the final
			// switch takes its default path.
			var wusMaatregel = 0;
			// Key=value pairs of the task joined by "&", stored in dmocr.verwerkdata; only the
			// 3800, 3503, 3506 and 3508 branches fill it, so the others store an empty string.
			var qry = string.Empty;
			///maak het inkomend bericht op die uit wus-kei gekomen is zodat we ook in wus kunnen zien wat we met de zaak gedaan hebben
			///begin met het aanmaken van het wus-bericht
			var inberichtId = currentWusTask.GetAs<int>("inberichtid");
			var zaakId = currentWusTask.GetAs<int>("zaakid");
			// The comma list names alternative keys, and DateTime.Now is the fallback when none
			// gives a value; later code reads datumwijziging as the letter's own date.
			currentWusTask.Set("datumwijziging", currentWusTask.GetAs("datumwijziging,mutatiedatum,datumtijd", DateTime.Now));
			// The SQL-quoted form is kept under its own key so templates and placeholder queries
			// can insert it directly.
			currentWusTask.Set("datumwijziging.quote", currentWusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1));
			// The case row supplies beheerderreferentie, kantonid, soortid, rol, dossierid and
			// relatieid for the insert, the letter and the role rows below.
			var zaaktype = sqlBase.RetrieveData($"select * from rlzaken where zaakid = {zaakId}", "").FirstOrDefault();
			// A case with kantonid 0 falls back to kanton 54; for example kantonid 0 reads row 54,
			// while kantonid 12 reads row 12.
			var kanton = sqlBase.RetrieveData($"select * from a5kantons where kantonid  = {(zaaktype.GetAs<int>("kantonid") == 0 ? 54 : zaaktype.GetAs<int>("kantonid"))}", "").FirstOrDefault();
			// Merges dossier, client, administratie and onderwerp columns into the task, with
			// "dossier." keys plus klant and klantid; when no dossier row matches, an empty
			// dictionary is merged and the task is unchanged.
			currentWusTask.AddRange(sqlBase.RetrieveData("select dossierid, dossier.referentie as [dossier.dossier], dossier.beheerder__kh1 as [dossier.beheerder], dossier.kenmerk as [dossier.kenmerk], rlatie.officielenaam as klant,klantid, dossier.administratieid as [dossier.administratieid], adm.administratie aS [dossier.administratie], dossier.onderwerpid as [dossier.onderwerpid], ond.onderwerp as [dossier.onderwerp] from dossier left join rlatie on dossier.klantid=rlatie.relatieid left join inonderwerp ond on dossier.onderwerpid = ond.onderwerpid " +
															$"join iladministratie adm on dossier.administratieid = adm.administratieid where dossierid= {currentWusTask.GetAs<int>("dossierId")}", "").FirstOrDefault() ?? new Dictionary<string, object>());
			// OUTPUT inserted.berichtid returns the new key in the same statement. datumwijziging
			// fills both datumtijd and op, aan gets the case manager reference and afzender the
			// kanton Referentie; onderwerp and kenmerk start empty and are updated after the
			// switch, once the subject is final.
			var messageid = sqlBase.RetrieveScalar<int>("insert into tkbericht(kenmerk, hunkenmerk, datumtijd, inuit,inberichtid, berichtwijzeid, onderwerp,reactieop, kopievan, toestand, door, op, stijl, stuurinfo, aan, afzender, mailaccountid, messageid, archiefid) output inserted.berichtid values ('','',"
				+ $"{currentWusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1)},1,{inberichtId},6,'',0,0,1,-1, "
				+ $"{currentWusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1)},"
				+ $"{currentWusTask.GetAs<string>("stijl").Quote("null")},'', "
				+ $"{zaaktype.GetAs<string>("beheerderreferentie").Quote()}, "
				+ $"{kanton.GetAs<string>("Referentie").Quote()}, 0,"
				+ $"{currentWusTask.GetAs<string>("Identificatie").Quote()},"
				+ $"{wusStapel})");

			// Without a header id nothing else is written and the follow-up routines are not
			// called.
			if (messageid == 0)
				return 0;
			// maatregel is the verderetoelichting of the 'soortbeschikking' combo entry whose cid
			// equals the case's soortid.
			currentWusTask.Set("maatregel",
				sqlBase.RetrieveScalar<string>(
					$"select verderetoelichting from a4combo where comboid = 'soortbeschikking' and cid = {zaaktype.GetAs<int>("soortid")} "));
			// Collects the HTML that later replaces [&inhoud] in the template.
			var bijlage = new StringBuilder();
			// Reset to empty; only the 3508 branch sets a signal id.
			currentWusTask.Set("signaalids", "");
			// Both keys carry the new message id; the tkberichtDossier insert later resolves
			// [&berichtid] from the task.
			currentWusTask.Set("wusbrief", messageid);
			currentWusTask.Set("berichtid", messageid);
			// subject keeps the incoming onderwerp before the branches rewrite onderwerp (3700
			// replaces subject as well).
			currentWusTask.Set("subject", currentWusTask.GetAs<string>("onderwerp"));

			// Fetched once and reused as the tkbericht kenmerk, as dmocr.bestandsnaam and,
			// unquoted, in the PDF file name.
			var wusKenmerk = GetWusKenmerk();
			// Converts line breaks to HTML: real CRLF first, then LF, then literal backslash-n
			// text, and literal backslash-r is dropped; CRLF goes first because replacing LF alone
			// would leave a stray CR, e.g. "a\r\nb" becomes "a<br>b".
			currentWusTask.Set("voorwaarden", currentWusTask.GetAs<string>("voorwaarden", "").Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\n", "<br>").Replace("\\r", ""));
			currentWusTask.Set("vraag", currentWusTask.GetAs<string>("vraag", "").Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\n", "<br>").Replace("\\r", ""));
			currentWusTask.Set("toelichting", currentWusTask.GetAs<string>("toelichting", "").Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\n", "<br>").Replace("\\r", ""));
			//de inhoud van de brief hangt af van de binnengekomen wus opdracht
			switch (inberichtId)
			{
				// Report received: the letter names who submitted it and the header date is moved
				// to the report's datumtijd.
				case 3700: // verslag
				{
					var beheerder = zaaktype.GetAs<string>("beheerderreferentie");
					currentWusTask.Set("relatieid", currentWusTask.GetAs<int>("klantid"));
					currentWusTask.Set("subject", GetMissingSubject(currentWusTask.GetAs<int>("wusgroepid")));
					currentWusTask.Set("onderwerp", $"{currentWusTask.GetAs<string>("sjabloon")}{ReportPeriod(currentWusTask.GetAs<int>("formulierId"))} van {currentWusTask.GetAs<string>("dossier.dossier")}");
					currentWusTask.Set("actie", currentWusTask.GetAs<string>("onderwerp"));
					currentWusTask.Set("actie.quote", currentWusTask.GetAs<string>("onderwerp").Quote());
					// When the task's KvK number differs from the own one, the report came from
					// another office; zaaktype's manager name is overwritten and its relatie and
					// gebruiker ids set to 0, so the role row written later uses this name.
					// Example: blank kantoornaam and uitvoerdernaam "Jansen" give "vorige
					// bewindvoerder > Jansen".
					if (currentWusTask.GetAs<string>("eigenkvknummer", "") != currentWusTask.GetAs<string>("kvknummer", ""))
					{
						beheerder = currentWusTask.GetAs<string>("kantoornaam");
						if (beheerder.IsBlank())
							beheerder = "vorige bewindvoerder";
						if (currentWusTask.TryGetAs<string>("uitvoerdernaam", out string uitvoerder) && !uitvoerder.IsBlank())
							beheerder += " > " + uitvoerder;

						zaaktype.Set("beheerderreferentie", beheerder);
						zaaktype.Set("bhrdr_relatieid", 0);
						zaaktype.Set("bhrdr_gebruikerid", 0);
						// Only the exact fallback text gets "de " in front, and only in the local
						// variable used in the letter; zaaktype keeps the text without it.
						if (beheerder == "vorige bewindvoerder") beheerder = "de " + beheerder;
					}
					bijlage.Append(string.Format("Op {0:dd-MM-yyyy} heeft {1} het volgende {2} ingediend.<br><br>",
						currentWusTask.GetAs<DateTime>("datumtijd"),
						beheerder, currentWusTask.GetAs<string>("wustype")));
					// Moves the header's datumtijd and op from datumwijziging to the report's own
					// datumtijd.
					sqlBase.ExecuteQuery(string.Format(
						"update tkbericht set datumtijd = {0}, op = {1} where berichtid = {2}",
						currentWusTask.GetAs<DateTime>("datumtijd").Quote(null, 1), currentWusTask.GetAs<DateTime>("datumtijd").Quote(null, 1), messageid));
					wusMaatregel = 39;
					break;
				}
				// The 3900 and 3910 branches do the same work and differ only in wusMaatregel (40
				// against 41), which picks a different follow-up routine.
				case 3900: // dwangsom
				{
					bijlage.Append(currentWusTask.GetAs<string>("specificatie"));
					currentWusTask.Set("onderwerp",
						"Betreft " + currentWusTask.GetAs<string>("onderwerp").ToLower() + " voor de " + currentWusTask.GetAs<string>("soortmaatregel") + " zaak");
					// beslissingsdatum fills the template's [&datum] and the dmocr datum, so it is
					// set from datumwijziging here.
					currentWusTask.Set("beslissingsdatum", currentWusTask.GetAs<DateTime>("datumwijziging"));
					currentWusTask.Set("actie", currentWusTask.GetAs<string>("onderwerp", ""));
					currentWusTask.Set("actie.quote", currentWusTask.GetAs<string>("onderwerp", "").Quote());
					wusMaatregel = 40;
					break;
				}
				case 3910: // late-uitvoering
				{
					bijlage.Append(currentWusTask.GetAs<string>("specificatie"));
					currentWusTask.Set("onderwerp", "Betreft " + currentWusTask.GetAs<string>("onderwerp").ToLower() + " voor de " + currentWusTask.GetAs<string>("soortmaatregel") + " zaak");
					currentWusTask.Set("beslissingsdatum", currentWusTask.GetAs<DateTime>("datumwijziging"));
					currentWusTask.Set("actie", currentWusTask.GetAs<string>("onderwerp", ""));
					currentWusTask.Set("actie.quote", currentWusTask.GetAs<string>("onderwerp", "").Quote());
					wusMaatregel = 41;
					break;
				}
				// Decision letter: the body is built from decision date, explanation, conditions,
				// granted time, start date, amount, legal references and the judge's name.
				case 3800: // beloning
				{
					currentWusTask.Set("onderwerp", $"Beslissing {currentWusTask.GetAs<string>("onderwerp")} voor {currentWusTask.GetAs<string>("klant")}");

					// This date uses the current culture, while the start date and amount below
					// use nl-NL explicitly.
					bijlage.AppendLine($"<p>op {currentWusTask.GetAs<DateTime>("beslissingsdatum").ToString("d MMMM yyyy")} heeft de rechtbank hetvolgende besloten:</p>");
					if (!String.IsNullOrEmpty(currentWusTask.GetAs<string>("toelichting")))
					{
						bijlage.AppendLine($"<p>&nbsp;</p><p>{currentWusTask.GetAs<string>("toelichting")}</p>");
					}
					if (!String.IsNullOrEmpty(currentWusTask.GetAs<string>("voorwaarden")))
					{
						bijlage.AppendLine($"<p><u>Voorwaarden</u></p><p>{currentWusTask.GetAs<string>("voorwaarden")}</p><p>&nbsp;</p>");
					}


					// Granted time is listed when either part is positive; for example 2 hours and
					// 30 minutes gives "toegewezen 2 uren en 30 minuten", and 0 hours with 45
					// minutes gives "toegewezen 45 minuten".
					if (currentWusTask.GetAs<int>("aantalextrauren") > 0 || currentWusTask.GetAs<int>("aantalextraminuten") > 0)
					{
						bijlage.AppendLine($"<p>&nbsp;</p><p><u>toegewezen</u> ");
						if (currentWusTask.GetAs<int>("aantalextrauren") > 0)
						{
							bijlage.AppendLine($"{currentWusTask.GetAs<int>("aantalextrauren")} uren");
						}
						if (currentWusTask.GetAs<int>("aantalextraminuten") > 0)
						{
							if (currentWusTask.GetAs<int>("aantalextrauren") > 0)
							{
								bijlage.AppendLine($@" en ");
							}

							bijlage.AppendLine($"{currentWusTask.GetAs<int>("aantalextraminuten")} minuten");
							bijlage.AppendLine($"</p>");
						}
					}

					// Tests whether a value is present, not whether it is a meaningful date.
					if (currentWusTask.GetAs<object>("ingangsdatumbeloning") != null)
					{
						bijlage.AppendLine($"<p><u>ingangsdatum beloning</u></p><p>{currentWusTask.GetAs<DateTime>("ingangsdatumbeloning").ToString("dd MMMM yyyy", new System.Globalization.CultureInfo("nl-NL"))}</p>");
					}

					// The amount is formatted as currency with the nl-NL culture; zero or negative
					// amounts are left out.
					if (currentWusTask.GetAs<float>("toegewezenbedrag") > 0)
					{
						bijlage.AppendLine($"<p><u>toegewezen bedrag</u></p><p>{currentWusTask.GetAs<float>("toegewezenbedrag").ToString("C", new System.Globalization.CultureInfo("nl-NL"))}</p>");
					}




					// The references block, with its opening line, appears only when at least one
					// of the three numbers is filled.
					if (
						!currentWusTask.GetAs<string>("artikelnummer", "").IsBlank()
						|| !currentWusTask.GetAs<string>("lidnummer", "").IsBlank()
						|| !currentWusTask.GetAs<string>("subnummer", "").IsBlank()
					 )
					{
						bijlage.AppendLine("<p>Op basis vanm de onderstaande gegevens</p>");
						if (!currentWusTask.GetAs<string>("artikelnummer", "").IsBlank())
						{
							bijlage.AppendLine("<p>Artikelnummer " + currentWusTask.GetAs<string>("artikelnummer", ""));
						}
						if (!currentWusTask.GetAs<string>("lidnummer", "").IsBlank())
						{
							bijlage.AppendLine("<p>Lidnummer " + currentWusTask.GetAs<string>("lidnummer", ""));
						}
						if (!currentWusTask.GetAs<string>("subnummer", "").IsBlank())
						{
							bijlage.AppendLine("<p>Subnummer " + currentWusTask.GetAs<string>("subnummer", ""));
						}
					}

					bijlage.AppendLine("<p>&nbsp;</p>" +
									   "<p>&nbsp;</p>" +
									   $"<p>{currentWusTask.GetAs<string>("toezichthoudendrechter")}<br>" +
									   "Kantonrechter</p>");

					if (!currentWusTask.GetAs<string>("filename").IsBlank())
					{

						var foldername = (currentWusTask.GetAs<string>("filename"));
						// Keeps only the text after the last backslash: "C:\docs\besluit.pdf"
						// becomes "besluit.pdf"; without a backslash LastIndexOf gives -1, the
						// start becomes 0 and the whole name stays.
						foldername = foldername.Substring(Math.Max(0, foldername.LastIndexOf("\\") + 1));
						bijlage.AppendLine("<p>&nbsp;</p>" +
										   "<p>&nbsp;</p>" +
										   $"<p><u>Bijlage:</u> ");
						bijlage.AppendLine(
							$"{foldername}</p>");

					}
					// The first two characters of DBVersion are read as a number, e.g. "25.1"
					// gives 25; the stored script has [&id] replaced by beslissingid and its first
					// result row is merged into the task.
					if (sqlBase.DBVersion.Substring(0, 2).ToInt() >= 25)
					{
						var wusWord = sqlBase.RetrieveData(sqlBase.RetrieveScalar<string>("select script from isformscript where formid = 95 and scriptsoort = 23").Replace(
								"[&id]", currentWusTask.GetAs<int>("beslissingid").ToString()), "")
							.FirstOrDefault();
						currentWusTask.AddRange(wusWord);
					}

					// actie.quote is rebuilt from the final onderwerp, and the snapshot is taken
					// after it so verwerkdata holds the finished values.
					currentWusTask.Set("periode.Quote", "''");
					currentWusTask.Set("actie.quote", currentWusTask.GetAs<string>("onderwerp").Quote());
					qry = currentWusTask.ToValueString("=", "&");
					wusMaatregel = 50;
					break;
				}
				case 3503:  // beslissing tot beslissing wus-kei
				{
					
					// When the intaak row is missing or intaakid is 0 a generic subject is built;
					// otherwise the task's taakkort text is filled with the task's placeholders.
					var intaaktaak = sqlBase.RetrieveData($"select * from intaak where taakid = {currentWusTask.GetAs<int>("intaakid")}", "").FirstOrDefault();

					if (intaaktaak == null || currentWusTask.GetAs<int>("intaakid") == 0)
					{
						currentWusTask.Set("onderwerp", $"Beslissing {currentWusTask.GetAs<string>("sjabloon")} voor {currentWusTask.GetAs<string>("klant")}");
					}
					else
					{
						currentWusTask.Set("onderwerp", intaaktaak.GetAs<string>("taakkort", "").ReplaceVariables(currentWusTask));
					}

					// The request date comes from DatumTijd, with zittingdatum as the alternative
					// key.
					bijlage.AppendLine($"<p>U heeft op {currentWusTask.GetAs<DateTime>("DatumTijd,zittingdatum").ToString("d MMMM yyyy")} een verzoek ingediend." +
								$"<br><br>Mijn besluit op dit verzoek is: <br><br>{currentWusTask.GetAs<string>("Besluit")}.</p>");

					bijlage.AppendLine("<p>&nbsp;</p>");

					// A blank toelichting gets a default text with [&besluit] filled from the
					// task, so the Toelichting block further down usually has content.
					if (currentWusTask.GetAs<string>("toelichting").IsBlank())
						currentWusTask.Set("toelichting", "<p>Mijn besluit voor dit verzoek is : [&besluit]</p>".ReplaceVariables(currentWusTask));

					if (!String.IsNullOrEmpty(currentWusTask.GetAs<string>("voorwaarden")))
					{
						bijlage.AppendLine($"<p><u>Voorwaarden</u></p><p>{currentWusTask.GetAs<string>("voorwaarden")}</p><p>&nbsp;</p>");
					}
					Console.WriteLine("Aantal Extra uren, minuten en ingangsdatum beloning opnemen in tekst");
					if (currentWusTask.GetAs<int>("aantalextrauren") > 0 || currentWusTask.GetAs<int>("aantalextraminuten") > 0)
					{
						bijlage.AppendLine($"<p><u>toegewezen</u> ");
						if (currentWusTask.GetAs<int>("aantalextrauren") > 0)
						{
							bijlage.AppendLine($"{currentWusTask.GetAs<int>("aantalextrauren")} uren");
						}
						if (currentWusTask.GetAs<int>("aantalextraminuten") > 0)
						{
							if (currentWusTask.GetAs<int>("aantalextrauren") > 0)
							{
								bijlage.AppendLine($" en ");
							}

							bijlage.AppendLine($"{currentWusTask.GetAs<int>("aantalextraminuten")} minuten");
							bijlage.AppendLine($"</p><p>&nbsp;</p>");
						}
					}

					if (currentWusTask.GetAs<object>("ingangsdatumbeloning") != null)
					{
						bijlage.AppendLine($"<p><u>ingangsdatum beloning</u></p><p>{currentWusTask.GetAs<DateTime>("ingangsdatumbeloning").ToString("dd MMMM yyyy", new System.Globalization.CultureInfo("nl-NL"))}</p>");
					}

					if (currentWusTask.GetAs<float>("toegewezenbedrag") > 0)
					{
						bijlage.AppendLine($"<p><u>Toegewezen bedrag</u></p><p>{currentWusTask.GetAs<float>("toegewezenbedrag").ToString("C", new System.Globalization.CultureInfo("nl-NL"))}</p>");
					}



					// Unlike the 3800 branch, these references are written without an introductory
					// line.
					if (!currentWusTask.GetAs<string>("artikelnummer", "").IsBlank())
					{
						bijlage.AppendLine("<p>Artikelnummer " + currentWusTask.GetAs<string>("artikelnummer", ""));
					}
					if (!currentWusTask.GetAs<string>("lidnummer", "").IsBlank())
					{
						bijlage.AppendLine("<p>Lidnummer " + currentWusTask.GetAs<string>("lidnummer", ""));
					}
					if (!currentWusTask.GetAs<string>("subnummer", "").IsBlank())
					{
						bijlage.AppendLine("<p>Subnummer " + currentWusTask.GetAs<string>("subnummer", ""));
					}

					if (!String.IsNullOrEmpty(currentWusTask.GetAs<string>("toelichting")))
					{
						bijlage.AppendLine(
							$"<p>&nbsp;</p><p><u>Toelichting</u></p><p>{currentWusTask.GetAs<string>("toelichting")}</p>");

					}
					bijlage.AppendLine("<p>&nbsp;</p>" +
									   "<p>&nbsp;</p>" +
									   $"<p>{currentWusTask.GetAs<string>("toezichthoudendrechter")}<br>" +
									   "Kantonrechter</p>");

					if (sqlBase.DBVersion.Substring(0, 2).ToInt() >= 25)
					{
						
						var wusWord = sqlBase.RetrieveData(sqlBase.RetrieveScalar<string>("select script from isformscript where formid = 95 and scriptsoort = 23").Replace(
								"[&id]", currentWusTask.GetAs<int>("beslissingid").ToString()), "")
							.FirstOrDefault();
						currentWusTask.AddRange(wusWord);
					}

					currentWusTask.Set("periode.Quote", "''");
					currentWusTask.Set("actie.quote", currentWusTask.GetAs<string>("onderwerp").Quote());
					qry = currentWusTask.ToValueString("=", "&");
					wusMaatregel = 51;
					break;
				}
				// Report status decision: the semicolon-separated aansturing text becomes a
				// dictionary that is merged under "reportstatus." and also used to look up the
				// text for statusid, with "onbekend" when that key is absent.
				case 3513: // wus-beslissing beheerderaansturing
				{
					var wusSteering = currentWusTask.GetAs<string>("aansturing");
					var wusDict = _selraLio.ExtensionMethodsString.SplitSemicolonToDictionary(wusSteering);
					currentWusTask.AddRange(wusDict, "reportstatus.");
					bijlage.AppendLine($"<p>U heeft op {currentWusTask.GetAs<DateTime>("datumingediend").ToString("d MMMM yyyy")} een {currentWusTask.GetAs<string>("sjabloon")} verslag ingediend " +
									   $"<br>voor ");
					bijlage.Append($"{currentWusTask.GetAs<string>("klant")}.<br><br>Dit verslag in op de volgende wijze afgehandeld:  " +
									   $"<br><br>{wusDict.GetAs<string>(currentWusTask.GetAs<string>("statusid"), "onbekend")}.</p>");
					
					
					// formid is 0 when no form matches the identification, so the wuswaarden
					// lookup below then finds nothing.
					var formid =
						sqlBase.RetrieveScalar<int>("select formulierid from wusformulier where identificatie = " +
							currentWusTask.GetAs<string>("identificatie").Quote(), 0);
					var sjabloonIdentificatie = sqlBase.RetrieveScalar<string>("select sjabloonidentificatie from wusformulier where identificatie = " + currentWusTask.GetAs<string>("identificatie").Quote());

					// Maps the form's template identification to the wuswaarden identificatie to
					// read; any other value, including null, uses the last entry.
					var result = sjabloonIdentificatie switch
					{
						"TZ:59fa87e421ab4d5e9536d8208129ff77" => "937375c2317f4aeaa48361443afe9f75",
						"TZ:a931c3bf0c094dc88e1236e08910877a" => "e030877ada6e4c7b9c2d50d396fa7004",
						_ => "e02c56d4fda6440f80b105a49f6623cd"
					};

					var response = sqlBase.RetrieveScalar<string>(
						$"select waarde from wuswaarden where formulierid = {formid} and identificatie = {result.Quote()}", "");
					// A stored answer is added to the body with HTML line breaks and also becomes
					// the task's toelichting.
					if (!response.IsBlank())
					{
						response = response.Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\n", "<br>").Replace("\\r", "");
						bijlage.AppendLine("<p></p><p>" + response + "</p>");
						currentWusTask.Set("toelichting", response);
					}


					// onderwerp is derived from actie, which this branch does not set itself.
					currentWusTask.Set("onderwerp", $"Beslissing {currentWusTask.GetAs<string>("actie").FirstLower()}");
					bijlage.AppendLine($"<p>&nbsp;</p><p>&nbsp;</p><p><br>door</p>" + kanton.GetAs<string>("referentie"));
					currentWusTask.Set("actie.Quote",
						$@"Beslissing : {wusDict.GetAs<string>(currentWusTask.GetAs<string>("statusid"), "onbekend")}".Quote());

					// The numeric statusid is turned into the wusstatus value by GetTaskStatus;
					// this branch takes no qry snapshot.
					currentWusTask.Set("wusstatus", GetTaskStatus(currentWusTask.GetAs<int>("statusid")));
					currentWusTask.Set("periode.Quote", "''");
					wusMaatregel = 52;
					break;
				}
				// Submit task: with a behoordbijIdentificatie the letter asks for a form linked to
				// an earlier one; otherwise it asks for a new submission for a period.
				case 3506: // indienen taak
				{
					// bij een wijziging in het verzoek dat hoort bij een beoordelen/retour/aanvullen verzoek moet het indienen ook naar de rechtbank
					// we kunnen dit zien aan het feit dat er een behoordbijIdentificatie is
					if (!string.IsNullOrEmpty(currentWusTask.GetAs<string>("behoordbijIdentificatie", string.Empty)))
					{
						// The template is found by joining wusformulier to wussjabloon on both
						// identification and version, for the form named in
						// behoordbijIdentificatie.
						var template = sqlBase.RetrieveData(
							"select s.sjabloonid, s.sjabloon, s.sjabloonidentificatie, s.versiemodel from wusformulier f inner join wussjabloon s " +
							" on f.sjabloonidentificatie = s.sjabloonidentificatie and f.sjabloonversie = s.versiemodel " +
							" where f.identificatie = " + currentWusTask.GetAs<string>("behoordbijIdentificatie").Quote(), "").FirstOrDefault();

						bijlage.AppendLine(
							$"<p>Toezicht verzoekt u de {currentWusTask.GetAs<string>("sjabloon")}<br>" +
							$"van {currentWusTask.GetAs<string>("klant")} in te vullen.</p><p>&nbsp;</p>");
						bijlage.AppendLine(
							$"<p>Dit betreft het verslag {template.GetAs<string>("sjabloon")}. </p>");
						// Submission opens the day after peildatum, or after periodetotmet when
						// peildatum gives no value; a peildatum of 31 December 2023 prints "1
						// januari 2024" under a Dutch culture.
						bijlage.AppendLine(
							$"Het verslag dient uiterlijk {currentWusTask.GetAs<DateTime>("indienen").ToString("d MMMM yyyy")} " +
							$"ingediend te zijn." +
							$"<br>Indienen kan vanaf " +
							$"{currentWusTask.GetAs<DateTime>("peildatum,periodetotmet").AddDays(1).ToString("d MMMM yyyy")}.");
						// The linked template's columns are added under "behoordbij." keys.
						currentWusTask.AddRange(template, "behoordbij.");
						currentWusTask.Set("handeling.quote", "beoordelen".Quote());
						currentWusTask.Set("wusstatus", 201);
						currentWusTask.Set("wusstatus.quote", "'Beoordelen'");
						currentWusTask.Set("onderwerp", $"Beoordelen {currentWusTask.GetAs<string>("sjabloon")} van {currentWusTask.GetAs<string>("klant")}");
						currentWusTask.Set("actie.quote", $"Beoordelen {currentWusTask.GetAs<string>("sjabloon")}".Quote());
						currentWusTask.Set("periode.Quote", "''");
					}
					else
					{

						// For this one template identification the period end date replaces
						// peildatum before the period text is built.
						if (sqlBase.RetrieveScalar<string>(
							    "select sjabloonidentificatie from wussjabloon where sjabloonid = " +
							    currentWusTask.GetAs<int>("sjabloonid")) == "TZ:59fa87e421ab4d5e9536d8208129ff77")
						{
							currentWusTask.Set("peildatum", currentWusTask.GetAs<DateTime>("periodetotmet"));
						}
						var wusPeriod = GetWusPeriod(currentWusTask.GetAs<DateTime>("peildatum"),
							currentWusTask.GetAs<DateTime>("periodevanaf"), currentWusTask.GetAs<DateTime>("periodetotmet"));
						
						var opening = "Toezicht verzoekt u een ";
						// A still-active earlier task (statusid not 3) for the same form with a
						// lower taakid turns the letter into a change notice instead of a first
						// request.
						var earlierTaskId = sqlBase.RetrieveScalar<int>($"select taakid from wustaak where formulier = {currentWusTask.GetAs<string>("identificatie").Quote()} and taakid < {currentWusTask.GetAs<int>("taakid")} and statusid <> 3", 0);
						if (earlierTaskId > 0)
						{
							opening = "Toezicht heeft een wijziging aangebracht in de taak en verzoek u nu de ";
						}
						bijlage.AppendLine(
							$"<p>{opening}{currentWusTask.GetAs<string>("sjabloon")}{wusPeriod}<br>" +
							$"van {currentWusTask.GetAs<string>("klant")} in te dienen.</p><p>&nbsp;</p>");
						bijlage.AppendLine(
							$"Het verslag dient uiterlijk {currentWusTask.GetAs<DateTime>("indienen").ToString("d MMMM yyyy")} " +
							$"ingediend te zijn." +
							$"<br>Indienen kan vanaf " +
							$"{currentWusTask.GetAs<DateTime>("peildatum,periodetotmet").AddDays(1).ToString("d MMMM yyyy")}.");

						currentWusTask.Set("handeling.quote", "Indienen".Quote());
						currentWusTask.Set("wusstatus", 201);
						currentWusTask.Set("wusstatus.quote", "'Indienen'");
						currentWusTask.Set("onderwerp", $"Indienen {currentWusTask.GetAs<string>("sjabloon")} van {currentWusTask.GetAs<string>("klant")}{wusPeriod}");
						currentWusTask.Set("actie.quote", $"Indienen {currentWusTask.GetAs<string>("sjabloon")}".Quote());
						// Only this path fills periode.Quote with the period text; every other
						// branch stores an empty SQL string.
						currentWusTask.Set("periode.Quote", wusPeriod.Quote());
					}

					qry = currentWusTask.ToValueString("=", "&");
					wusMaatregel = 24;
					break;
				}
				case 3508: // informatieverzoek
				{
					// wusgroepid 1 names a report, 3 a request, and any other value a message.
					bijlage.AppendLine($"<p>U heeft op {currentWusTask.GetAs<DateTime>("DatumTijd").ToString("d MMMM yyyy")} een {(currentWusTask.GetAs<int>("wusgroepid") == 1 ? "verslag" : (currentWusTask.GetAs<int>("wusgroepid") == 3 ? "verzoek" : "bericht"))} ingediend." +
										"<br>Ik mis nog informatie om tot een besluit te komen: <br><br>");
					// The question comes from vraag, with toelichting as the alternative key.
					bijlage.AppendLine($"{currentWusTask.GetAs<string>("vraag,toelichting").WithLastChar(".")}</p>");
					bijlage.AppendLine("<p>&nbsp;</p>" +
									   "<p>&nbsp;</p>" +
									   $"<p>{currentWusTask.GetAs<string>("auteur")}<br>" +
									   "Kantonrechter</p>");

					currentWusTask.Set("onderwerp", $"Aanvullen {currentWusTask.GetAs<string>("sjabloon")} van {currentWusTask.GetAs<string>("klant")}");
					currentWusTask.Set("kanton", zaaktype.GetAs<int>("kantonid"));
					// wordtkoppelid takes the current task id.
					currentWusTask.Set("wordtkoppelid", currentWusTask.GetAs<int>("TAAKID"));
					currentWusTask.Set("periode.Quote", "''");
					currentWusTask.Set("wusstatus", 202);
					// Only this branch sets signaalids, here to "2".
					currentWusTask.Set("signaalids", "2");                             // direct een signaal opwekken
					currentWusTask.Set("wusstatus.quote", "'Aanvullen'");
					currentWusTask.Set("actie.Quote", currentWusTask.GetAs<string>("onderwerp").Quote());
					qry = currentWusTask.ToValueString("=", "&");
					wusMaatregel = 53;
					break;
				}
				// Unknown types are logged; the letter is still stored, but wusMaatregel stays 0
				// and no follow-up routine runs.
				default:
				{
					Logger.Warn($"onbekend inberichtId {inberichtId} bij {currentWusTask.GetAs<int>("taakid")}");
					break;
				}
			}
			// Runs after the switch because branches rewrite onderwerp; the kenmerk is stored here
			// too.
			sqlBase.ExecuteQuery("update tkbericht set onderwerp=" + currentWusTask.GetAs<string>("onderwerp").Quote() + ",kenmerk = " + wusKenmerk.Quote() + " where berichtid=" + messageid);
			// Placeholders are replaced in order: the fixed slots first, then task, kanton and
			// case values, then verbs.
			var wusDocument = Resources.GetContent("wusbrief");
			wusDocument = wusDocument.Replace("[&kenmerk]", currentWusTask.GetAs<string>("Identificatie"));
			wusDocument = wusDocument.Replace("[&inhoud]", bijlage.ToString());
			wusDocument = wusDocument.Replace("[&datum]", currentWusTask.GetAs<DateTime>("beslissingsdatum").ToString("d MMMM yyyy"));
			wusDocument = wusDocument.Replace("[&aanhef]", "Geachte " + zaaktype.GetAs<string>("rol").ToLower() + ",");
			// Run twice so that placeholders carried in by substituted task values are replaced as
			// well.
			wusDocument = wusDocument.ReplaceVariables(currentWusTask);
			wusDocument = wusDocument.ReplaceVariables(currentWusTask);
			// Kanton values are matched only under "kanton." names, which keeps them apart from
			// task keys with the same name.
			wusDocument = wusDocument.ReplaceVariables(kanton.Prefix("kanton."));
			wusDocument = wusDocument.ReplaceVariables(zaaktype);
			wusDocument = Instance.ReplaceVerbs(wusDocument);
			// The image is embedded as a base64 data URI, so the stored HTML and the PDF need no
			// separate file.
			wusDocument = wusDocument.Replace("[&toezicht.gif]", "data:image/gif;base64," + Resources.GetImage("toezicht.gif").ToBase64());
			sqlBase.ExecuteQuery("insert into tkberichtcontent(berichtid, invoer, inhoud) values (" + messageid + ",''," + wusDocument.Quote() + ")", out _);
			// Role 1 with status 11 is the manager from zaaktype; in the 3700 branch these fields
			// may already have been replaced with the other office's name and ids of 0.
			sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" +
								 sqlBase.GetPrimaryKey("tkberichtrol") + "," + messageid + ",1," +
								 zaaktype.GetAs<string>("beheerderreferentie").Quote("''") + "," +
								 zaaktype.GetAs<int>("bhrdr_relatieid") + ",0," +
								 zaaktype.GetAs<int>("bhrdr_gebruikerid") + ",11)");
			// Role 2 with status 15 is the kanton with its relatieid.
			sqlBase.ExecuteQuery("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, relatieid, werkzaamid, gebruikerid, statusid) values (" +
								sqlBase.GetPrimaryKey("tkberichtrol") + "," + messageid + ",2," +
								kanton.GetAs<string>("Referentie").Quote("''") + "," +
								kanton.GetAs<int>("relatieid") + ",0,0,15)");

			// The key is stored in the task before the follow-up routine is called, so that
			// routine can read messagedossierid.
			var bdid = sqlBase.GetPrimaryKey("tkberichtdossier");
			currentWusTask.Set("messagedossierid", bdid);

			// dossierid, berichtid, relatieid and actie.quote are filled from the task;
			// actie.quote is a quoted value set by most branches.
			var insertBd = ("insert into tkberichtDossier (bdid, dossierid, berichtid, onderwerpid, dosid, schuldid, verplichtingid, relatieid, afspraakid, toelichting ) "
						   + @$"values ( {bdid}, [&dossierid], [&berichtid], 0,0,0,0, [&relatieid],0,[&actie.quote]  )")
				.ReplaceVariables(currentWusTask, true, true);

			sqlBase.ExecuteQuery(insertBd);

			if (sqlBase.DBVersion.Substring(0, 2).ToInt() >= 25)
			{
				// Splitting on invalid file-name characters and joining with "_" replaces each
				// such character with an underscore; "a/b" becomes "a_b".
				var wusFileName = string.Join("_", $"{wusKenmerk.UnQuote()}.brief {currentWusTask.GetAs<string>("sjabloon")}.pdf".Split(Path.GetInvalidFileNameChars()));
				var htmlconverter = new Html2PdfConverter();
				// PDFs go to a toezicht folder per current month (yyyyMM) under the configured
				// archive; CreateDirectory does nothing when the folder already exists.
				var monthFolder = Path.Combine(Instance.SystemDictionary.GetAs<string>("archief"), "toezicht",DateTime.Now.ToString("yyyyMM"));
				Directory.CreateDirectory(monthFolder);
				File.WriteAllBytes(Path.Combine(monthFolder, wusFileName), htmlconverter.ConvertHtmlToBytes(wusDocument));

				// The PDF file name and month folder are passed on so the form attachments are
				// stored next to it.
				keiMessageHelper.SaveFormAttachments(messageid, currentWusTask.GetAs<string>("identificatie"), currentWusTask.GetAs<string>("sjabloon"), monthFolder, wusFileName);


				// dmsoortid gets wusMaatregel, verwerkdata the qry snapshot, referentie the
				// subject, bestandsnaam the kenmerk and datum the beslissingsdatum; the kanton
				// supplies relatieid and relatie, and the insert error text goes to e.
				var wusDocumentId = sqlBase.RetrieveScalar<int>("insert into dmocr(berichtid,attachmentid,dmsoortid,dossierid, klantid, verwerkstatus, bestandid, docid, koppelid, koppeltekst, volgnummer,regel,verwerkdata, referentie, mailaccountid, bestandsnaam,datum, relatieid, relatie, stapelid, stapel, persoonlijk) output inserted.ocrid values ("
										+ messageid + ",0," + wusMaatregel + ", " +
										zaaktype.GetAs<int>("dossierid") + "," + zaaktype.GetAs<int>("relatieid") + ",3,0,0," + currentWusTask.GetAs<int>("koppelid") + ",'',1,1"
										+ $",{qry.Quote()}," + $"{currentWusTask.GetAs<string>("onderwerp").Quote()},0," + wusKenmerk.Quote()
										+ $",{currentWusTask.GetAs<DateTime>("beslissingsdatum").Quote()},"
										+ $"{kanton.GetAs<int>("relatieid")},"
										+ $"{kanton.GetAs<string>("Referentie").Quote("null")},{currentWusTask.GetAs<int>("stapelid")},{currentWusTask.GetAs<string>("stapel").Quote()},0)", out string e);
				
				if (wusDocumentId <= 0)
				{
					Logger.Error($"fout bij het aanmaken van de wusbrief: {e}");
					return 0;
				}

				// binnenocrid is set to the row's own id.
				sqlBase.ExecuteQuery("update dmocr set binnenocrid=" + wusDocumentId + " where ocrid=" + wusDocumentId);
			}
			
			// The code chosen in the switch picks the follow-up; for 24 the case columns are
			// merged into the task first, and an unmatched code only breaks into an attached
			// debugger.
			switch (wusMaatregel)
			{
				case 39:
					ProcessFormulier(currentWusTask);
					break;
				case 40:
					EindeZaakRegistratie(currentWusTask);
					break;
				case 41:
					RestartRegistratie(currentWusTask);
					break;
				case 50:
					LinkDecisionFile(currentWusTask);
					break;
				case 24:
					currentWusTask.AddRange(zaaktype);
					VerwerkWusOpdracht(currentWusTask);
					break;
				case 51:
					ProcessWusDecision(currentWusTask);
					break;
				case 53:
					VerwerkWusExtra(currentWusTask);
					break;
				case 52:
					ProcessReportDecision(currentWusTask);
					break;
				default:
					if (System.Diagnostics.Debugger.IsAttached)
						System.Diagnostics.Debugger.Break();
					break;
			}

			// An actieid present in the task after the follow-up is copied to the form with the
			// same identification.
			if (currentWusTask.GetAs<int>("actieid") > 0)
			{
				sqlBase.ExecuteQuery(
					$"update wusformulier set actieid = {currentWusTask.GetAs<int>("actieid")} where identificatie = {currentWusTask.GetAs<string>("identificatie").Quote()}");
			}
			
			// Returns the header id, also when no follow-up ran.
			return messageid;
		}
		#endregion
	}
}
