using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using _selraLio;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// The bookkeeping steps that DossierFunctions' journal handling calls: booking a journal and
    /// its posts, finding ledger accounts, and putting a forecast back.
    /// </summary>
    public partial class DossierFunctions
    {
        /// <summary>
        /// Books a journal (adjournaal) on the dossier, in the book year and period (yyyyMM) of
        /// datum. posten are (rekeningid, debet, credit) triples; a missing last amount counts as 0.
        /// Returns the new journaalid.
        /// </summary>
        private int journaliseer(string omschrijving, DateTime datum, int dossierid, int journaalsoortid, int prognoseid, int boekregelid, int verplichtingid, int inventarisid, params int[] posten)
        {
            int journaalid = sqlBase.GetPrimaryKey("adjournaal");
            sqlBase.ExecuteQuery("insert into adjournaal(journaalid, boekjaar, periode, omschrijving, journaalsoortid, prognoseid, boekregelid, verplichtingid, inventarisid, dossierid) " +
                                 "values (@journaalid, @boekjaar, @periode, @omschrijving, @journaalsoortid, @prognoseid, @boekregelid, @verplichtingid, @inventarisid, @dossierid)",
                new List<SqlParameter>
                {
                    new SqlParameter("@journaalid", journaalid),
                    new SqlParameter("@boekjaar", datum.Year),
                    new SqlParameter("@periode", datum.Year * 100 + datum.Month),
                    new SqlParameter("@omschrijving", omschrijving ?? ""),
                    new SqlParameter("@journaalsoortid", journaalsoortid),
                    new SqlParameter("@prognoseid", prognoseid),
                    new SqlParameter("@boekregelid", boekregelid),
                    new SqlParameter("@verplichtingid", verplichtingid),
                    new SqlParameter("@inventarisid", inventarisid),
                    new SqlParameter("@dossierid", dossierid)
                });
            for (int i = 0; i < posten.Length; i += 3)
            {
                insertjournaalpost(journaalid, posten[i], i + 1 < posten.Length ? posten[i + 1] : 0, i + 2 < posten.Length ? posten[i + 2] : 0);
            }
            return journaalid;
        }

        /// <summary>
        /// Adds a post to journal journaalid. A negative rekeningid is a ledger kind, booked on the
        /// journal's dossier's account of that kind (see getgrootboekrekeningid).
        /// </summary>
        private void insertjournaalpost(int journaalid, int rekeningid, int debet, int credit)
        {
            if (rekeningid < 0)
            {
                int dossierid = sqlBase.RetrieveScalar<int>("select dossierid from adjournaal where journaalid = @journaalid",
                    new List<SqlParameter> { new SqlParameter("@journaalid", journaalid) }, 0);
                rekeningid = getgrootboekrekeningid(dossierid, journaalid, rekeningid);
            }
            sqlBase.ExecuteQuery("insert into adjournaalpost(journaalid, rekeningid, debet, credit) values (@journaalid, @rekeningid, @debet, @credit)",
                new List<SqlParameter>
                {
                    new SqlParameter("@journaalid", journaalid),
                    new SqlParameter("@rekeningid", rekeningid),
                    new SqlParameter("@debet", debet),
                    new SqlParameter("@credit", credit)
                });
        }

        /// <summary>
        /// A negative rekeningid names a ledger kind: -180 is the dossier's account with soort 180
        /// in adxgrootboek (0 when it has none). Other ids are accounts already and are returned as
        /// they are. The journal is not needed for the lookup.
        /// </summary>
        private int getgrootboekrekeningid(int dossierid, int journaalid, int rekeningid)
        {
            if (rekeningid >= 0)
            {
                return rekeningid;
            }
            return sqlBase.RetrieveScalar<int>("select rekeningid from adxgrootboek where dossierid = @dossierid and soort = @soort",
                new List<SqlParameter> { new SqlParameter("@dossierid", dossierid), new SqlParameter("@soort", -rekeningid) }, 0);
        }

        /// <summary>
        /// The dossier whose book years (dogrid 3310) count for dossierId: the dossier itself, as
        /// text for the query it goes into.
        /// </summary>
        private string getboekhouddossier(int dossierId)
        {
            return dossierId.ToString();
        }

        /// <summary>
        /// Puts a forecast that an invoice had taken over back as it was: its previous status, its
        /// own amount, and no invoice.
        /// </summary>
        private void resetprognose(int prognoseid)
        {
            sqlBase.ExecuteQuery("update adprognose set statusid = coalesce(wasstatus1, 0), wasstatus1 = wasstatus2, wasstatus2 = 0, bedrag = coalesce(basisbedrag, bedrag), factuurid = 0 " +
                                 "where prognoseid = @prognoseid",
                new List<SqlParameter> { new SqlParameter("@prognoseid", prognoseid) });
        }

        /// <summary>
        /// Books a declaration (an obligation on grid 2700) again: its own journal, the one without
        /// a forecast, is replaced by one that debits the obligation's account and credits the
        /// creditors (ledger kind 160) with its amount.
        /// </summary>
        private void JournaliseerDeclaratie(int verplichtingid)
        {
            var declaratie = sqlBase.RetrieveData("select dossierid, rekeningid, bedrag, datum, hek from adverplichting where verplichtingid = @verplichtingid",
                new List<SqlParameter> { new SqlParameter("@verplichtingid", verplichtingid) }).FirstOrDefault();
            if (declaratie == null)
            {
                return;
            }
            sqlBase.ExecuteQuery("delete from adjournaalpost where journaalid in (select journaalid from adjournaal where verplichtingid = @verplichtingid and coalesce(prognoseid, 0) = 0)",
                new List<SqlParameter> { new SqlParameter("@verplichtingid", verplichtingid) });
            sqlBase.ExecuteQuery("delete from adjournaal where verplichtingid = @verplichtingid and coalesce(prognoseid, 0) = 0",
                new List<SqlParameter> { new SqlParameter("@verplichtingid", verplichtingid) });
            int bedrag = Math.Abs(declaratie.GetAs<int>("bedrag", 0));
            journaliseer("Declaratie " + declaratie.GetAs<string>("hek", ""), declaratie.GetAs<DateTime>("datum"), declaratie.GetAs<int>("dossierid", 0), 5, 0, 0, verplichtingid, 0,
                declaratie.GetAs<int>("rekeningid", 0), bedrag, 0, -160, 0, bedrag);
        }
    }
}
