using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using _selraLio.General;

namespace _selraLio
{
    /// <summary>
    /// The members that 002 taltaTix (bank import, matching, payment proposals) calls: database
    /// triggers switched off around bulk work, basic settings, and BankUtility for the payment
    /// proposals.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// Switches database triggers off or on around bulk work: "action=disable&amp;ids=25" or
        /// "action=enable&amp;ids=27,39". The ids are those of a8trigger, which names each
        /// trigger and its table. Ids without a row there are left alone.
        /// </summary>
        public void SetTriggers(string openArgs)
        {
            var args = openArgs.ToValueDictionary(false, true);
            string action = args.GetAs<string>("action", "enable").Equals("disable", StringComparison.OrdinalIgnoreCase) ? "disable" : "enable";
            var ids = args.GetAs<string>("ids", "").Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _)).ToList();
            if (ids.Count == 0) return;

            var triggers = sqlBase.RetrieveData($"select tabel, naam from a8trigger where triggerid in ({string.Join(",", ids)})");
            foreach (var trigger in triggers)
            {
                sqlBase.ExecuteQuery($"alter table {trigger.GetAs<string>("tabel", "")} {action} trigger {trigger.GetAs<string>("naam", "")}");
            }
        }

        /// <summary>
        /// True when basic setting nummer (inbasisinstelling.biid) has waarde 1.
        /// </summary>
        public bool BasisInstelling(int nummer)
        {
            return sqlBase.RetrieveScalar<int>("select waarde from inbasisinstelling where biid = @biid",
                new List<SqlParameter> { new SqlParameter("@biid", nummer) }, 0) == 1;
        }

        /// <summary>
        /// Dates and texts of the payment proposals (002 BetaalDossier), on the shared Utility's
        /// database.
        /// </summary>
        public static class BankUtility
        {
            /// <summary>
            /// The next significant date of a dossier: the first date after the work date of a
            /// prognose of the dossier's significant obligation (dodata.l1 of regel 1). Null when
            /// the dossier has none; sigVerplichting is then 0.
            /// </summary>
            public static DateTime? GetvolgendeSignificanteDatum(int dossierId, out string sigString, out int sigVerplichting)
            {
                var sqlBase = Utility.sqlBase;
                sigVerplichting = sqlBase.RetrieveScalar<int>("select isnull(l1, 0) from dodata where dossierid = @dossierid and regel = 1",
                    new List<SqlParameter> { new SqlParameter("@dossierid", dossierId) }, 0);
                sigString = string.Empty;
                if (sigVerplichting <= 0) return null;

                var row = sqlBase.RetrieveData("select top 1 p.datum, v.betaalomschrijving from adprognose p inner join adverplichting v on p.verplichtingid = v.verplichtingid " +
                    "where p.verplichtingid = @verplichtingid and p.datum > @werkdatum order by p.datum",
                    new List<SqlParameter> { new SqlParameter("@verplichtingid", sigVerplichting), new SqlParameter("@werkdatum", (Utility.instance ?? VelraVexSession.Instance).WorkDate) }).FirstOrDefault();
                if (row == null) return null;
                sigString = row.GetAs<string>("betaalomschrijving", "");
                return row.GetAs<DateTime>("datum");
            }

            /// <summary>
            /// Fills the [&amp;name] words in the payment description of the prognose's obligation
            /// with the prognose's own columns. With save the text is stored in
            /// adprognose.betaalomschrijvingkt1.
            /// </summary>
            public static string WoordenInBetaalOmschrijving(string prognoseId, bool save)
            {
                var sqlBase = Utility.sqlBase;
                var parameters = new List<SqlParameter> { new SqlParameter("@prognoseid", int.Parse(prognoseId)) };
                var row = sqlBase.RetrieveData("select p.*, v.betaalomschrijving from adprognose p inner join adverplichting v on p.verplichtingid = v.verplichtingid where p.prognoseid = @prognoseid", parameters).FirstOrDefault();
                if (row == null) return string.Empty;
                string text = row.GetAs<string>("betaalomschrijving", "").ReplaceVariables(row.ToCaseInsensitiveDictionary(), false);
                if (save)
                {
                    sqlBase.ExecuteQuery("update adprognose set betaalomschrijvingkt1 = @tekst where prognoseid = @prognoseid",
                        new List<SqlParameter> { new SqlParameter("@tekst", text), new SqlParameter("@prognoseid", int.Parse(prognoseId)) });
                }
                return text;
            }

            /// <summary>
            /// The execution date of a payment due on datum: the work date when paid directly;
            /// otherwise beloofdeDag working days (calendar kalender) before datum, but not
            /// before the work date.
            /// </summary>
            public static DateTime DatumUitvoering(DateTime datum, int beloofdeDag, int kalender, bool direct)
            {
                DateTime werkdatum = (Utility.instance ?? VelraVexSession.Instance).WorkDate;
                if (direct) return werkdatum;
                DateTime uitvoering = datum.AddDays(datum.WerkDagen(kalender, -beloofdeDag, Utility.sqlBase));
                return uitvoering < werkdatum ? werkdatum : uitvoering;
            }
        }
    }
}
