/*
 * Builds and stores "new information" notices in the tkvernieuwd table, plus a few date and text
 * helpers for the eval module. ReportNewInfo is the core. It takes the notice category (knop) from
 * the first digit of soortId and clears earlier notices that conflict. It then fills in missing
 * title and explanation text from the task, action, appointment or dossier row, and either fans
 * out by calling itself for involved users, group members or certificate holders, or inserts one
 * row for the given user. CalculateStartDate, GetWusPeriod, AddBrLines and ToIdList supply derived
 * dates, period text, joined lines and sanitised id lists. CreateOrUpdateWusObject hands entity
 * data to AddOrUpdate.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using System.Timers;
using System.Web;

using _selraLio;
using _selraLio.Eval;

using _zalviTorGeneral;

using _calviTra;

using _ralveTia;

#endregion

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {

        /// <summary>
        /// Reads the intaak row's offset count (aantaleerder) and unit (eenheideerder) and steps
        /// that far back from streefeind; for example, count 2 with unit weken gives streefeind
        /// minus 14 days.
        /// </summary>
        private DateTime CalculateStartDate(DateTime streefeind, int intaakId, DateTime defaultDate)
        {
            DateTime result;

            var actieKort =
                sqlBase.RetrieveData(
                    "Select aantaleerder, eenheideerder from intaak where taakid = " + intaakId, "", true).FirstOrDefault();

            // A missing intaak row reads as count 0, so both no row and a zero offset return
            // defaultDate unchanged.
            if ((actieKort?.GetAs<int>("aantaleerder") ?? 0) == 0)
                return defaultDate;

            switch (actieKort?.GetAs<int>("eenheideerder") ?? 0)
            {
                case (int)ERefTijdEenheid.dagen:
                    result = streefeind.AddDays(-actieKort.GetAs<int>("aantaleerder"));
                    break;
                case (int)ERefTijdEenheid.weken:
                    // Weeks are converted to days, and quarters below to three months each.
                    result = streefeind.AddDays(-actieKort.GetAs<int>("aantaleerder") * 7);
                    break;
                case (int)ERefTijdEenheid.maanden:
                    result = streefeind.AddMonths(-actieKort.GetAs<int>("aantaleerder"));
                    break;
                case (int)ERefTijdEenheid.kwartalen:
                    result = streefeind.AddMonths(-actieKort.GetAs<int>("aantaleerder") * 3);
                    break;
                case (int)ERefTijdEenheid.jaren:
                    result = streefeind.AddYears(-actieKort.GetAs<int>("aantaleerder"));
                    break;
                // An unknown or missing unit also falls back to defaultDate.
                default:
                    result = defaultDate;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only the two fixed actions get their own topic suffix; every other intaak id maps to
        /// "_Verslag".
        /// </summary>
        private string GetReportTopic(int intaakId)
        {
            switch (intaakId)
            {
                case (int)EFixedActions.BoedelBehandelen:
                    return "_RenV";
                case (int)EFixedActions.JaarverslagBoedel:
                    return "_Boedel";
                default:
                    return "_Verslag";
            
            }
        }
        private void ReportNewInfo(int soortId, int userId, string beheerform, int id, string toelichting, string zoomVeld,
            bool anker, bool isGeenGroep = false, string tenzijNieuw = "", string andereids = "")
        {
            // For a real user whose eigeninvoeralsnieuw comes back as 2, nothing is cleared or
            // recorded; userId 0 skips this check.
            if (userId > 0)
                if (sqlBase.RetrieveScalar<int>("select eigeninvoeralsnieuw from ilgebruiker where gebruikerid = " + userId, 2, "", true) == 2)
                    return;

            // knop is the leading digit of soortId, e.g. soortId 345 gives knop 3; it selects both
            // the record type handled below and the soortid range cleared for "-1".
            var knop = Int32.Parse(soortId.ToString().Substring(0, 1));

            // tenzijNieuw lists soortids that cancel this notice: if the user already has one of
            // those for the same id, that notice is deleted and nothing new is recorded.
            if (!string.IsNullOrEmpty(tenzijNieuw) && tenzijNieuw != "-1")
            {                
                // Each entry goes through int.Parse, so only numbers reach the IN clause and a
                // non-numeric entry throws.
                var soortIds = ToIdList(tenzijNieuw);
                //als er al iets anders is, verwijder dat
                if (sqlBase.RetrieveDataTable("select nieuwId from tkvernieuwd where gebruikerid = " + userId +
                    " and soortid in (" + soortIds + ") and id = " + id, 40, "", true).Rows.Count > 0)
                {
                    sqlBase.ExecuteQuery("delete from tkvernieuwd where gebruikerid = " + userId + " and soortid in (" + soortIds + ") and id = " + id,
                            "", true);
                    return;
                }
            }
            else if (tenzijNieuw == "-1" && userId > 0)
                sqlBase.ExecuteQuery("delete from tkvernieuwd where gebruikerid = " + userId + " and soortid > " + knop + "00 and soortid <= " +
                                     knop + "99 and (id = " + id + (string.IsNullOrEmpty(andereids) ? "" : " or id in ( " + ToIdList(andereids) + " )") +
                                     ")", "", true);

            // An existing notice for exactly this soortId and id is removed, so the insert at the
            // end replaces it rather than adding a second one.
            sqlBase.ExecuteQuery("delete from tkvernieuwd where gebruikerid = " + userId + " and soortid = " + soortId +
                                 "and id = " + id, "", true);

            // Missing text is only looked up when either field is empty and the id refers to a
            // stored record.
            if ((string.IsNullOrEmpty(zoomVeld) || string.IsNullOrEmpty(toelichting)) && id > 0)
            {
                switch (knop)
                {
                    case (int)ERnType.Actie:
                        // Within the action category, soortIds starting with 34 point to a tktaak
                        // row; all others point to a tkactie row.
                        if (Int32.Parse(soortId.ToString().Substring(0, 2)) == 34)
                        {
                            var taskRow = sqlBase.RetrieveDataRow("select taak, d.referentie from tktaak t left join dossier d on t.dossierid = d.dossierid where taakid = " + id, out _, 40, "", true);
                            if (taskRow != null)
                            {
                                // The task title plus dossier reference always replaces zoomVeld,
                                // while toelichting is only filled when the caller gave none.
                                zoomVeld = taskRow.GetAs<string>("taak", "") + " voor " + taskRow.GetAs<string>("referentie", "");
                                if (string.IsNullOrEmpty(toelichting))
                                    toelichting = AddBrLines(taskRow.GetAs<string>("taak", ""),
                                        string.IsNullOrEmpty(taskRow.GetAs<string>("referentie"))
                                            ? ""
                                            : "Dossier : " + taskRow.GetAs<string>("referentie"));
                            }
                        }
                        else
                        {
                            // The explanation comes from the action's latest log entry, joined to
                            // the deadline and dossier reference.
                            var actionRow = sqlBase.RetrieveDataRow("select actiekort, streefeind, l.toelichting, d.referentie from tkactie a inner join tkactielog l on a.lastlogid = l.actielogid " +
                                                       " left join dossier d on a.dossierid = d.dossierid where a.actieid = " + id,
                                                       out _, 40, "", true);

                            if (actionRow != null)
                            {
                                zoomVeld = actionRow.GetAs<string>("actiekort", "");
                                if (string.IsNullOrEmpty(toelichting))
                                    toelichting = AddBrLines(actionRow.GetAs<string>("toelichting", ""),
                                        "Uiterlijk " + actionRow.GetAs<DateTime>("streefeind").ToString("d MMMM yyyy"),
                                        string.IsNullOrEmpty(actionRow.GetAs<string>("referentie"))
                                            ? ""
                                            : "Dossier : " + actionRow.GetAs<string>("referentie"));
                            }
                        }
                        break;
                    case (int)ERnType.Afspraak:
                        // The dossier shown is the first linked one by volgnummer.
                        var appointmentRow = sqlBase.RetrieveDataRow("select startdatum, starttijd, eindtijd, soortafspraak, afspraak, (select top 1 referentie from dossier inner join tkagenda on dossier.dossierid = tkagenda.dossierid where afspraakid=" + id + " order by volgnummer) as dossier from tkafspraak where afspraakid = " + id,
                            out _, 40, "", true);
                        if (appointmentRow == null)
                            break;
                        zoomVeld = appointmentRow.GetAs<string>("soortafspraak", "") + " op " + appointmentRow.GetAs<DateTime>("startdatum").ToString("dd-MM-yyyy");
                        // Equal start and end times give " om 09:00"; different ones give " van
                        // 09:00 tot 10:30".
                        zoomVeld += (appointmentRow.GetAs<DateTime>("eindtijd").ToString("HH:mm") ==
                                     appointmentRow.GetAs<DateTime>("starttijd").ToString("HH:mm")
                            ? " om " + appointmentRow.GetAs<DateTime>("starttijd").ToString("HH:mm")
                            : " van " + appointmentRow.GetAs<DateTime>("starttijd").ToString("HH:mm") + " tot " +
                              appointmentRow.GetAs<DateTime>("eindtijd").ToString("HH:mm"));
                        // Unlike the action case, the appointment text always overwrites a passed
                        // toelichting.
                        toelichting = AddBrLines(appointmentRow.GetAs<string>("afspraak", ""),
                            string.IsNullOrEmpty(appointmentRow.GetAs<string>("dossier"))
                                ? ""
                                : "Dossier : " + appointmentRow.GetAs<string>("dossier"));
                        break;
                    case (int)ERnType.Dossier:
                        var dossierRow = sqlBase.RetrieveDataRow("select d.referentie, d.kenmerk, i.onderwerp from dossier d inner join inonderwerp i on d.onderwerpid=i.onderwerpid where d.dossierid = " + id,
                            out _, 40, "", true);

                        if (dossierRow != null)
                        {
                            zoomVeld = dossierRow.GetAs<string>("referentie", "");
                            // For dossiers the description is appended to any existing toelichting
                            // rather than replacing it.
                            toelichting = AddBrLines(toelichting, "Dossier " + dossierRow.GetAs<string>("onderwerp", "") + " met kenmerk " +
                                                dossierRow.GetAs<string>("kenmerk", ""));
                        }
                        break;
                }
            }

            //voor gebruiker 0 lopen we alle betrokkenen af
            if (knop == (int)ERnType.Actie && userId == 0 && id != 1)
            {
                // With userId 0 the notice goes to every involved user with role x or w, each call
                // using "-1" so it clears that user's older notices of this knop; no row is
                // inserted for user 0.
                var involvedUsers = sqlBase.RetrieveDataTable("select gebruikerid from tkbetrokken where  gebruikerid > 0 and (rolid='x' or rolid='w') and actieid = " + id, 40, "", true);
                foreach (DataRow dr in involvedUsers.Rows)
                {
                    ReportNewInfo(soortId, dr.Field<int>("gebruikerid"), beheerform, id, toelichting, zoomVeld, anker, isGeenGroep, "-1", andereids);

                }
            }
            else
            {
                // Links are added once here; the recursive calls below pass anker false so the
                // already wrapped zoomVeld is not wrapped again.
                if (anker)
                {
                    switch (knop)
                    {
                        case (int)ERnType.Actie:
                            zoomVeld = "<a iref=zalvitor:voorblad('actieid=" + id + "')>" + zoomVeld + "</a>";

                            break;
                        case (int)ERnType.Afspraak:
                            zoomVeld = "<a iref=zalvitor:afspraakdetails('afspraakid=" + id + "')>" + zoomVeld + "</a>";
                            break;
                        case (int)ERnType.Dossier:
                            zoomVeld = "<a cursor=1 cursorid=nivo1" + id + " iref=zoom('dossierid=" + id + "')>" + zoomVeld + "</a>";
                            break;

                    }
                }
                if (!isGeenGroep)
                {
                    //subgroepen kijken:
                    var groupMembers = sqlBase.RetrieveDataTable("select gebruikerid from ilgebruiker where groepid = " + userId, 40, "", true);
                    // A userId with members is treated as a group: each member gets the notice,
                    // with isGeenGroep true so members are not expanded again, and the group
                    // itself gets no row.
                    if (groupMembers.Rows.Count > 0)
                    {
                        foreach (DataRow dr in groupMembers.Rows)
                        {
                            ReportNewInfo(soortId, dr.Field<int>("gebruikerid"), beheerform, id, toelichting, zoomVeld, false, true, tenzijNieuw, andereids);
                        }
                        return;
                    } 
                    // Users who hold a certificate named after this user's gebruiker name receive
                    // the notice instead, with " door " and the first certificate name added to
                    // the text.
                    var certificateHolders = sqlBase.RetrieveDataTable("SELECT DISTINCT ilcertificaat.gebruikerid, ilcertificaat.certificaat FROM ilcertificaat "+
                                                         "INNER JOIN ilgebruiker ON ilcertificaat.certificaat = ilgebruiker.gebruiker " +
                                                         " WHERE ilgebruiker.gebruikerid=" + userId, 40, "", true);
                    if (certificateHolders.Rows.Count > 0)
                    {
                        toelichting += " door " + certificateHolders.Rows[0].Field<string>("certificaat");
                        foreach (DataRow dr in certificateHolders.Rows)
                        {
                            ReportNewInfo(soortId, dr.Field<int>("gebruikerid"), beheerform, id, toelichting, zoomVeld, false, true, tenzijNieuw, andereids);
                        }
                        return;
                    }
                }
                // Long text is cut to 146 characters plus "...", giving 149 characters at most.
                if (toelichting.Length > 150)
                    toelichting = toelichting.Substring(0, 146) + "...";

                // The current session user is stored as door and the database clock as op.
                sqlBase.ExecuteQuery("insert into tkvernieuwd(knop, soortid, gebruikerid, beheerform, id, toelichting, zoomveld, op, door)  values (" + knop + ", " + soortId + ", " + userId + "," + beheerform.Quote() + ", " + id + "," + toelichting.Quote() + ", " + zoomVeld.Quote() + ", getdate(), " + Instance.UserId + ")", "", true);
            }
        }
        /// <summary>
        /// Builds the period phrase for a report, in order: all three dates empty gives an empty
        /// string, a set peilDatum wins as " per &lt;date&gt;", and otherwise vanaf and totmet are
        /// used.
        /// </summary>
        private string GetWusPeriod(DateTime peilDatum, DateTime periodevanaf, DateTime periodetotmet)
        {
            string periode = string.Empty;

            //Peildatum en periode is leeg
            if (periodevanaf == DateTime.MinValue && peilDatum == DateTime.MinValue &&
                periodetotmet == DateTime.MinValue)
            {
                periode = string.Empty;
            }

            //Peildatum is ingevuld
            else if (peilDatum != DateTime.MinValue)
            {
                periode = " per " + peilDatum.ToString("d MMMM yyyy");
            }

            //Geen van beide is leeg
            else
            {
                //Van is leeg:
                if (periodevanaf == DateTime.MinValue)
                {
                    // Only an end date gives " t/m <date>".
                    periode += " t/m " + periodetotmet.ToString("d MMMM yyyy");
                }
                else
                {
                    // A range from 1 January to 31 December of one year collapses to " over " plus
                    // the year; any other range spells out both dates.
                    periode = periodevanaf.Year == periodetotmet.Year && periodevanaf.ToString("ddMM") == "0101" &&
                              periodetotmet.ToString("ddMM") == "3112"
                        ? " over " + periodevanaf.Year
                        : " over " + periodevanaf.ToString("d MMMM yyyy") + " t/m " + periodetotmet.ToString("d MMMM yyyy");
                }

                //Als Van is leeg dan "t/m Datum"
            }
            return
                periode;
        }

        /// <summary>
        /// Trims and parses each comma-separated entry and rejoins them, so " 1, 2 ,3" becomes
        /// "1,2,3".
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", ids.Split(',').Select(x => int.Parse(x.Trim())));
        }

        /// <summary>
        /// Blank or whitespace-only parts are dropped before joining, so ("a", "", "b") gives
        /// "a&lt;br&gt;b" without empty lines.
        /// </summary>
        private string AddBrLines(params string[] lines)
        {
            return string.Join("<br>", lines.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Every key except "error" (any casing) becomes a column; the target name always has one
        /// "wus" prefix, since any "wus" in entity is removed first, so "wusx" and "x" both become
        /// "wusx".
        /// </summary>
        private void CreateOrUpdateWusObject(int reportId, string entity, Dictionary<string, object> entityDetails,
            int traceId = 0)
        {
            List<string> columns = entityDetails.Select(x => x.Key).Where(x => !x.Equals("error", StringComparison.OrdinalIgnoreCase)).ToList();
            AddOrUpdate(reportId, "wus" + entity.Replace("wus", ""), entityDetails, columns, traceId);
        }
    }

}
