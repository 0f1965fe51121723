/*
 * Records a decision on a WUS task against an action in the tk tables, with the dictionary wusTask
 * as both input and output. When the task carries an outgoing message id, it finds the action for
 * that message, appends an HTML explanation to a new tkactielog row and updates tkactie and
 * wusbeslissing. It can also register a document in gebestand. Otherwise it looks up the form and
 * its latest field values, derives extra form keys per WusgroepId and searches for the action by
 * period. Both paths end by writing the action id back into wusTask under "actieid".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _elmeVik;
using System.Resources;
using System.Windows.Forms;
using Newtonsoft.Json;
using HtmlAgilityPack;
using System.Globalization;
using System.Net.Mail;
using System.Xml.Serialization;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        private void ProcessWusDecision(Dictionary<String, object> wusTask)
        {
            // Both ids stay 0 unless a lookup below assigns them, so a task that matches nothing
            // reports actieid 0.
            int actieId = 0;
            int oudtaakId = 0;
            int taakId = wusTask.GetAs<int>("intaakid", 0);
            if (wusTask.GetAs<int>("uitgaandberichtid", 0) > 0)
            {
                // The outgoing message id is matched against both navberichtid and berichtid, so
                // either link to the action log finds the action.
                actieId = sqlBase.RetrieveScalar<int>(String.Format("select actieid from tkactielog where navberichtid = {0} or berichtid = {1}", wusTask.GetAs<int>("uitgaandberichtid", 0), wusTask.GetAs<int>("uitgaandberichtid", 0)));
                // An explicit besluitid wins; only when it is 0 does a besluit text containing
                // "Toegewezen" (any case) select 211, and otherwise the log id stays 0.
                int logmeldingId = wusTask.GetAs<int>("besluitid", 0);
                if (logmeldingId == 0)
                {
                    if (wusTask.GetAs<string>("besluit").Contains("Toegewezen", StringComparison.OrdinalIgnoreCase))
                    {
                        logmeldingId = 211;
                    }
                }
                // The key is taken before the insert because the same value is written as
                // actielogid and later as tkactie.lastlogid.
                int actielogId = sqlBase.GetPrimaryKey("tkactielog");
                String toelichting = wusTask.GetAs<string>("toelichting");
                if (!String.IsNullOrWhiteSpace(wusTask.GetAs<string>("voorwaarden", "")))
                {
                    toelichting = toelichting + "<br> onder voorwaarde : " + wusTask.GetAs<string>("voorwaarden", "");
                }
                Console.WriteLine("Aantal Extra uren, minuten en ingangsdatum beloning opnemen in tekst");
                // With 2 hours and 30 minutes this appends "<p>toegewezen 2 u(u)r(en) en 30
                // minu(u)t(en)</p>"; " en " is only added when both parts are positive.
                if (wusTask.GetAs<int>("aantalextrauren", 0) > 0 || wusTask.GetAs<int>("aantalextraminuten", 0) > 0)
                {
                    toelichting += "<p>toegewezen ";
                    if (wusTask.GetAs<int>("aantalextrauren", 0) > 0)
                    {
                        toelichting += wusTask.GetAs<int>("aantalextrauren", 0).ToString() + " u(u)r(en)";
                    }
                    if (wusTask.GetAs<int>("aantalextraminuten", 0) > 0)
                    {
                        if (wusTask.GetAs<int>("aantalextrauren", 0) > 0)
                        {
                            toelichting += " en ";
                        }
                        toelichting += wusTask.GetAs<int>("aantalextraminuten", 0).ToString() + " minu(u)t(en)";
                        toelichting += "</p>";
                    }
                }

                if (wusTask.GetAs<float>("toegewezenbedrag", 0.0F) > 0.0)
                {
                    // Formatted as currency with the nl-NL culture, so the amount gets the euro
                    // sign and Dutch separators.
                    toelichting = toelichting + "<br> max toegewezen bedrag : " + wusTask.GetAs<float>("toegewezenbedrag", 0.0F).ToString("C", new CultureInfo("nl-NL"));
                }

                // The raw value is tested first so DateTime.Now is only a fallback for the
                // conversion; the date is printed with the full Dutch month name.
                if (wusTask.GetAs<object>("ingangsdatumbeloning", null) != null)
                {
                    toelichting = toelichting + "<p>ingangsdatum beloning: " + wusTask.GetAs<DateTime>("ingangsdatumbeloning", DateTime.Now).ToString("dd MMMM yyyy", new CultureInfo("nl-NL")) + "</p>";
                }
                // Single quotes in the text are doubled to keep it inside the SQL string literal,
                // and a null text becomes empty; door is the current user, op the task's
                // datumwijziging and navberichtid its wusbrief.
                sqlBase.ExecuteQuery("insert into tkactielog(actielogid, actieid, logmeldingid, toelichting, door, op, navberichtid) values (" + actielogId.ToString() + "," + actieId.ToString() + "," + logmeldingId.ToString() + ",'" + (toelichting ?? "").Replace("'", "''") + "'," + Instance.UserId.ToString() + ", " + wusTask.GetAs<DateTime>("datumwijziging").Quote(null, 1) + ", " + wusTask.GetAs<int>("wusbrief").ToString() + ")");

                // The action's status takes the log id chosen above and lastlogid points at the
                // row just inserted, so this must follow the insert.
                sqlBase.ExecuteQuery(String.Format("update tkactie set actiestatus = {0}, lastlogid = {1}, status__kl1 = {2} where actieId = {3} ", logmeldingId, actielogId, wusTask.GetAs<string>("besluit").Quote(), actieId));
                sqlBase.ExecuteQuery(String.Format("update wusbeslissing set actieid = {0} where beslissingid = {1}", actieId, wusTask.GetAs<int>("beslissingid", 0)));
                // ReportNewInfo receives code 301, bhrdr_gebruikerid, the action id and the
                // subject.
                ReportNewInfo(301, wusTask.GetAs<int>("bhrdr_gebruikerid", 0), "", actieId, wusTask.GetAs<string>("onderwerp"), "", true);
                if (wusTask.GetAs<int>("beschikking") > 0)
                {
                    string beschikking = sqlBase.RetrieveScalar<string>(" select inhoud from wusbeschikking where beschikkingid = " + wusTask.GetAs<int>("beschikking").ToString());
                    // The beschikking content is stored as bestandsnaam with tabelid 586 and the
                    // action as keyid; OUTPUT inserted.gebestandid returns the new id in the same
                    // statement.
                    int gebestandid = sqlBase.RetrieveScalar<int>(String.Format("insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) output inserted.gebestandid values ( {0}, null, 586, {1}, 0 )", beschikking.Quote(), actieId));
                    // Links the beschikking to the gebestand row just created.
                    sqlBase.ExecuteQuery(String.Format("update wusbeschikking set bestandid = {0} where beschikkingid = {1}", gebestandid, wusTask.GetAs<int>("beschikking")));
                }
                // Puts the action id into the task dictionary so it leaves the method with the
                // task.
                wusTask.Set("actieid", actieId);


            }
            else
            {
                Logger.Warn("processWusDecision zonder uitgaand bericht");
                // Only the first wusbehoortbij row for the decision's identificatie is used.
                var wusbeslissing = sqlBase.RetrieveData("select bb.* from wusbeslissing b join wusbehoortbij bb on b.beslissingid = bb.beslissingid where b.identificatie = " + wusTask.GetAs<string>("Identificatie").Quote()).FirstOrDefault();
                // The form is joined to its template and found through the identificatie of that
                // wusbehoortbij row.
                var mijnformulier = sqlBase.RetrieveData("select * from wusformulier f join wussjabloon s on f.sjabloonidentificatie = s.sjabloonidentificatie where f.identificatie = " + wusbeslissing.GetAs<string>("identificatie").Quote()).FirstOrDefault();
                // row_number per formulierid and identificatie, ordered by waardeid descending,
                // keeps only the newest value: rows with waardeid 5 and 9 for one field yield 9.
                // Keys are therefore unique per form.
                var mijnwaarden = sqlBase.RetrieveData("with latestrow as ( select *, row_number() over (partition by formulierid, identificatie order by waardeid desc) as rn    from wuswaarden  )select  w.waarde, w.identificatie from latestrow w  where rn=1 and  formulierid = " + mijnformulier.GetAs<int>("formulierid", 0).ToString()).ToDictionary(k => k.GetAs<String>("identificatie"), v => v.GetAs<Object>("waarde"));

                // Each group adds derived entries to the form dictionary, with ".quote" keys
                // holding the Quote() form next to the raw value.
                switch (mijnformulier.GetAs<int>("WusgroepId", 0))
                {
                    case 1:
                        // Both period bounds are read from form fields stored under those keys.
                        mijnformulier.Set("periodevanaf", mijnformulier.GetAs<DateTime>("e3ef43ca2a474ded80dc06e1f52c10e5"));
                        mijnformulier.Set("periodevanaf.quote", mijnformulier.GetAs<DateTime>("periodevanaf").Quote());
                        mijnformulier.Set("periodetotmet", mijnformulier.GetAs<DateTime>("15d27af911b340e786a0e73a66e50967"));
                        mijnformulier.Set("periodetotmet.quote", mijnformulier.GetAs<DateTime>("periodetotmet").Quote());
                        // Status 3 is paired with the literal 'Automatisch', and datumvanaf is
                        // given the SQL text null.
                        mijnformulier.Set("wusstatus", 3);
                        mijnformulier.Set("wusstatus.Quote", "'Automatisch'");
                        mijnformulier.Set("datumvanaf.Quote", "null");
                        break;
                    case 2:
                        Console.WriteLine("Verwerk taken?????");
                        break;
                    case 3:
                        // The indienen date is spread over several keys, among them a dd-MM-yyyy
                        // text and a sortable yyyyMMdd value followed by four zeros.
                        mijnformulier.Set("streefeind.quote", mijnformulier.GetAs<DateTime>("indienen").Quote());
                        mijnformulier.Set("telaatdatum", mijnformulier.GetAs<DateTime>("indienen").Quote());
                        mijnformulier.Set("streefeindformat", mijnformulier.GetAs<DateTime>("indienen").ToString("dd-MM-yyyy").Quote());
                        mijnformulier.Set("streefeindsort", mijnformulier.GetAs<DateTime>("indienen").ToString("yyyyMMdd0000").Quote());
                        mijnformulier.Set("actie.quote", (mijnformulier.GetAs<string>("inbericht") + "<br>" + mijnformulier.GetAs<string>("dossier.klant")).Quote());
                        break;
                    case 4:
                        Console.WriteLine("Verwerk beloning taken?????");
                        break;
                }

                // Both base queries end in a condition so each case can append further " and ..."
                // filters.
                String sqlActies = "select actieId from tkactie where zaakid = " + wusTask.GetAs<int>("zaakid", 0).ToString() + " and taakId= " + taakId.ToString();

                String sqlTaken = "select taakId from tkTaak where dossierid = " + wusTask.GetAs<int>("dossierid", 0).ToString() + " and klantId= " + wusTask.GetAs<int>("relatieid", 0).ToString();
                // Any taakId other than 1, 2 or 3 skips the lookups and leaves both ids 0.
                switch (taakId)
                {
                    case 1: // taak aaneengesloten verzuimperiode

                        actieId = sqlBase.RetrieveScalar<int>(sqlActies + " and periodevan = " + wusTask.GetAs<DateTime>("periodevanaf").Quote() + " and periodetot = " + wusTask.GetAs<DateTime>("periodetotmet").Quote());
                        oudtaakId = sqlBase.RetrieveScalar<int>(sqlTaken + " and intaakid = 1 ");
                        break;
                    case 2: // taak is loondoorbetalingsperioden

                        // Only the period end is matched here, and no earlier task is looked up.
                        actieId = sqlBase.RetrieveScalar<int>(sqlActies + " and periodetot = " + wusTask.GetAs<DateTime>("periodetotmet").Quote());
                        oudtaakId = 0;
                        break;
                    case 3: // taak is einde loondoorbetaling

                        // The peildatum is the period start, and the end must equal the fixed
                        // literal '30000101'.
                        actieId = sqlBase.RetrieveScalar<int>(sqlActies + " and periodevan = " + wusTask.GetAs<DateTime>("peildatum").Quote() + " and periodetot = '30000101'");
                        // Cases 1 and 3 look up the task with intaakid 1 for the same dossier and
                        // client.
                        oudtaakId = sqlBase.RetrieveScalar<int>(sqlTaken + " and intaakid = 1 ");
                        break;
                }
                {
                    // This block follows the switch, so the message is printed for every taakId.
                    Console.WriteLine("verwerk verzoek beslissingen?");
                }


                // Reports the action found, or 0 when no case matched.
                wusTask.Set("actieid", actieId);
            }


        }



    }
}
