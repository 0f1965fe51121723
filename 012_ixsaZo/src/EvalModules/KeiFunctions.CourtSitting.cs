/*
 * Turns a court notification into an agenda appointment. AnalyseCourtSitting matches the message
 * subject and then its body against two regular expressions and fills a dictionary of named
 * fields; the date is converted and DetermineEndTime derives an end time. CreateCourtMessage reads
 * the sitting's fields, derives target-date and action fields, and then either inserts a new
 * appointment through InsertCourtMeeting or updates the newest matching future one and logs the
 * change on its action. Both paths use appointment kind 29 and the same composed location text, so
 * a later change can find the appointment an earlier summons created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _selraLio;
using _selraLio.Eval;
using System.Data;

using System.Text.RegularExpressions;
using System.Drawing.Text;


namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        #region private methods

        
        /// <summary>
        /// Builds or updates the appointment for one court sitting and then reports it.
        /// zitting.tijd and zitting.eindtijd must be time-of-day strings, because TimeSpan.Parse
        /// throws on text it cannot read.
        /// </summary>
        private void CreateCourtMessage(int newLetterId, Dictionary<string, object> courtData)
        {
            System.Console.WriteLine("Bericht zitting");
            var afspraakId = 0;

            // This text is stored as the appointment's locatie on insert and compared with
            // existing appointments on a change, so both paths must compose it the same way.
            string locatieadres = courtData.GetAs<string>("zitting.locatie") + "<br>" +
                                  courtData.GetAs<string>("zitting.adres") + "<br>" + courtData.GetAs<string>("zitting.postcode") + "  " +
                                  courtData.GetAs<string>("zitting.plaats"); 
            courtData.Set("streefeind", courtData.GetAs<DateTime>("zitting.datum"));
            // The format copies "0000" literally after year, month and day, so 5 March 2024 gives
            // 202403050000.
            courtData.Set("streefeindsort", courtData.GetAs<DateTime>("zitting.datum").ToString("yyyMMdd0000").Quote());
            courtData.Set("streefeindformat", courtData.GetAs<DateTime>("zitting.datum").ToString("dd-MM-yyyy").Quote());
            courtData.Set("telaatdatum", courtData.GetAs<DateTime>("zitting.datum").Quote());
            courtData.Set("actie", courtData.GetAs<string>("zitting.onderwerp") + " " + courtData.GetAs<string>("zitting.locatie"));
            // the times as moments of the sitting's day, as the appointment's columns take them
            courtData.Set("zitting.tijd", courtData.GetAs<DateTime>("zitting.datum").Add(TimeSpan.Parse(courtData.GetAs<string>("zitting.tijd"))));
            courtData.Set("zitting.eindtijd", courtData.GetAs<DateTime>("zitting.datum").Add(TimeSpan.Parse(courtData.GetAs<string>("zitting.eindtijd"))));

            // The dictionary returned here is the one that the later queries and the report read
            // from.
            courtData = courtData.Extend2Works();
            var inhoud = courtData.GetAs<string>("inhoud");
            var betreftVv = courtData.GetAs<string>("betreftvv");
            // When a "betreftvv" value is present, the body is wrapped in paragraphs headed by it.
            // Both inhoud and inhoud.quote are reset because the appointment queries read the
            // quoted form.
            if (!betreftVv.IsBlank())
            {
                inhoud = $"<p>Inzake: {betreftVv}</p><p>&nbsp;</p><p>" + inhoud + "</p>";
                courtData.Set("inhoud", inhoud);
                courtData.Set("inhoud.quote", inhoud.Quote());
            }



            // A summons always creates a new appointment, while any other action first looks for
            // one to update.
            if (courtData.GetAs<string>("zitting.actie").Equals("Oproep voor", StringComparison.OrdinalIgnoreCase))
            {
                afspraakId = InsertCourtMeeting(courtData, locatieadres);
            }
            else
            {
                // Candidates are future appointments of kind 29, the kind InsertCourtMeeting
                // writes, joined through tkagenda to the dossier, with the newest id first.
                var sql =
                    "select af.*, ag.agendaid, ag.actieId from tkafspraak af inner join tkagenda ag on af.afspraakid = ag.afspraakid where onderwerpid = 29 and ag.dossierid = [&dossierid] and startdatum > dbo.werkdatum() order by af.afspraakid desc";
                sql = sql.ReplaceVariables(courtData);
                var records = sqlBase.RetrieveData(sql, "", true);
                // Matching is on the composed location text, ignoring case. A change that names a
                // different location finds nothing and creates a new appointment.
                records = records.Where(x => string.Equals(x.GetAs<string>("locatie"), locatieadres, StringComparison.OrdinalIgnoreCase)).ToList();
                if (records.Count == 0)
                {
                    afspraakId = InsertCourtMeeting(courtData, locatieadres);
                }
                else
                {
                    // With several matches, the highest afspraakid, which comes first in the
                    // descending order, is the one updated.
                    afspraakId = records.First().GetAs<int>("afspraakid");

                    var query = "update tkafspraak set berichtid = [&berichtid], startdatum = [&zitting.datum.quote], starttijd = [&zitting.tijd.quote], duur = [&zitting.duur], einddatum = [&zitting.datum.quote],eindtijd = [&zitting.eindtijd.quote], afspraak = [&inhoud.quote] where afspraakid = " +
                                afspraakId.ToString();
                    query = query.ReplaceVariables(courtData);
                    sqlBase.ExecuteQuery(query, "", true);


                    var firstRecord = records.First();
                    var actieId = firstRecord.GetAs<int>("actieid");

                    // The change is logged as code 200 'Wijziging' on the action of the agenda
                    // row. The action is then pointed at that entry and given status 200 with its
                    // status text.
                    var logId = sqlBase.GetPrimaryKey("tkactielog");
                    var logQuery =
                        "insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values (" +
                        logId.ToString() + "," + actieId.ToString() + ",200,'Wijziging'," +
                        Instance.UserId + ", " + DateTime.Now.Quote(null, 1) + ",[&berichtid])";
                    logQuery = logQuery.ReplaceVariables(courtData);
                    sqlBase.ExecuteQuery(logQuery, "", true);
                    sqlBase.ExecuteQuery("update tkactie set lastlogid = " + logId.ToString() +
                                         ", actiestatus = 200, status__kl1 = (select inhoud from intaakstatus where cid = 200) where actieid = " +
                                         actieId.ToString(), "", true);
                }
            }

            // The report uses code 401 and the appointment id from whichever branch ran.
            ReportNewInfo(401, courtData.GetAs<int>("bhrdr_gebruikerid"), "", afspraakId,
                courtData.GetAs<string>("onderwerp"), "", true, false, "", "");
        }

        /// <summary>
        /// Kind 29 and the locatie written here are the values CreateCourtMessage filters on when a
        /// change arrives later.
        /// </summary>
        private int InsertCourtMeeting(Dictionary<string, object> courtData, string locatieadres)
        {
            var afspraakId = sqlBase.GetPrimaryKey("tkafspraak");
            var soortId = 13;
            var soortAfspraak = sqlBase.RetrieveScalar<string>($@"select soortafspraak from inafspraaksoort where soortid = {soortId}");
            
            var requestQuery = "insert into tkafspraak(afspraakid, berichtid, startdatum, starttijd, einddatum,eindtijd, duur, soortafspraak, afspraak, locatie, onderwerpid, soortafspraakid)" +
                              $" values ( {afspraakId}, [&berichtid], [&zitting.datum.quote], [&zitting.tijd.quote], [&zitting.datum.quote], [&zitting.eindtijd.quote], [&zitting.duur], {soortAfspraak.Quote()}, [&inhoud.quote], {locatieadres.Quote()}, 29, {soortId})";
            requestQuery = requestQuery.ReplaceVariables(courtData);
            sqlBase.ExecuteQuery(requestQuery, "", true);

            var actieId = 0;
            // Two participants are added: step 1 is the judge under the court relation with status
            // 11, and step 2 is the manager with relation, user id and status 6. Both rows, like
            // the agenda row, carry action id 0.
            var betrokkenQuery = "insert into tkbetrokken(stapid, actieid, afspraakid, naam, relatieid, werkzaamid, gebruikerid,rolid, statusid) values " +
                $"(1, {actieId}, {afspraakId}, [&zitting.rechter.quote], [&kanton_relatieid],0,0, 'x', 11 ),"+
                 $"(2, {actieId}, {afspraakId}, [&beheerdernaam.quote], [&bhrdr_relatieid],0,[&bhrdr_gebruikerid], 'x', 6 )";
            betrokkenQuery = betrokkenQuery.ReplaceVariables(courtData);
            sqlBase.ExecuteQuery(betrokkenQuery, "", true);

            // The agenda row with sequence 1 ties the appointment to the dossier. The lookup in
            // CreateCourtMessage joins through it, so without this row the appointment cannot be
            // found for a later change.
            var agendaQuery = "insert into tkagenda ( afspraakid, volgnummer, actieid, dossierid) " +
                              $"values ( {afspraakId}, 1, {actieId}, [&dossierid] )";
            agendaQuery = agendaQuery.ReplaceVariables(courtData);
            sqlBase.ExecuteQuery(agendaQuery, "", true);
            return afspraakId;
        }

        /// <summary>
        /// Parses the subject (input) and the body (content). Returns true only when both patterns
        /// match. If only the subject matches, the dictionary is still filled and the date and
        /// end-time steps still run; if the subject fails, the dictionary stays empty.
        /// </summary>
        private bool AnalyseCourtSitting(string input, string content, out Dictionary<string, object> courtData)
        {
            var getCourtData = false;
            courtData = new Dictionary<string, object>();

            // Notification
            string notificationRegPattern = @"^(?<actie>Oproep voor|Wijziging in) (?<type>gesprek|zitting)(?: op (?<datum>\d{1,2} \w+ \d{4}))?(?: in de procedure met nummer (?<cbmnummer>\w+),)? over (?<onderwerp>.*?) \((?<locatie>Op de rechtbank|Op locatie|Online|Telefonisch|Videorechtspraak)\)$";

            var match = Regex.Match(input, notificationRegPattern);
            if (match.Success)
            {
                foreach (Group group in match.Groups)
                {
                    if (group.Name != "0")
                    {
                        // Every group is set, and a group that took no part in the match gives an
                        // empty string.
                        courtData.Set(group.Name, group.Value.UnQuote());
                    }
                }

                // Dagvaarding
                string dagvaardingPattern =
                    @"^In de procedure met nummer (?<cbmnummer>\w+), roep ik u op om te komen bij de (?<soortbehandeling>\w+) behandeling van (?<zaaktype>.*?)\. (?:.*?) zal worden behandeld door (?<rechter>.*?) op (?<datum>\d{1,2} \w+ \d{4}) om (?<tijd>\d{1,2}:\d{2})(:?|\.) (?<UitvoeringSpecificatie>(?:op het adres (?<adres1>(?<adres>.*?), (?<postcode>\d{4} \w{2}) (?<plaats>\w+)))|(?:(?<onderwerp>De zitting|Het gesprek) vindt (?<wijze>niet op de rechtbank|via videorechtspraak|online|telefonisch) plaats))\. (?<extra>|(?:In de toelichting hieronder vindt u de locatie\.)|(?:U kunt deelnemen via deze link: (?<link>.*?)\.)|(?:In de toelichting hieronder vindt u de instructies voor deelname\.))(:?| )De behandeling zal ongeveer (?<duurtext>\d+) minuten duren\.(?:| Toelichting: (?<toelichting>.*?))$";
                
                // The body yields the judge, date, time, duration in minutes, and either an
                // address split into address, postcode and town or the way of attending.
                Match dagvaarding = Regex.Match(content, dagvaardingPattern);
                if (dagvaarding.Success)
                {
                    foreach (Group group in dagvaarding.Groups)
                    {
                        if (group.Name != "0")
                        {
                            // Names already set from the subject, such as datum, cbmnummer and
                            // onderwerp, are overwritten, even with empty values. Unnamed
                            // capturing groups are stored under their numbers, and body values
                            // skip UnQuote.
                            courtData.Set(group.Name, group.Value);
                        }
                    }

                    getCourtData = true;
                }
                // As an example, a tijd of "09:30" with a duurtext of 45 gives an eindtijd of
                // "10:15".
                courtData.Set("datum", courtData.GetAs<string>("datum").ConvertNlDateToDateTime());
                courtData.Set("eindtijd", DetermineEndTime(courtData.GetAs<string>("tijd"), courtData.GetAs<int>("duurtext")));
                courtData.Set("duur", courtData.GetAs<int>("duurtext"));
                System.Console.WriteLine("Zittings informatie");
                foreach (var item in courtData)
                {
                    System.Console.WriteLine(item.Key + ":\t" + item.Value?.ToString());
                }
            }

            return getCourtData;
        }

        /// <summary>
        /// The time is placed on the calendar's first day, so only the clock part counts and a
        /// result past midnight wraps, e.g. "23:30" plus 60 gives "00:30". A start time that does
        /// not parse gives an empty string.
        /// </summary>
        private string DetermineEndTime(string startime, int duration)
        {
            if (TimeSpan.TryParse(startime, out TimeSpan timeOfDay))
            {
                DateTime dt = new DateTime(timeOfDay.Ticks).AddMinutes(duration);
                return dt.ToString("HH:mm");
            }
            return "";
        }
        #endregion
    }
}
