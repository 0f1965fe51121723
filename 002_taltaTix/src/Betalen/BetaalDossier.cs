/*
 * Builds a payment or direct-debit advice for one bank account of a dossier. SetBetalingen finds
 * the open run and loads the forecasts that are due. It works out a spendable balance from the end
 * balance, money in transit, earmarked reservations, expected debits and the overdraft limit. It
 * then passes each forecast, in priority order, to CheckBetaling, which sets the forecast's error
 * code against that balance and returns an UPDATE statement; all statements run in one call, and a
 * summary row is updated or inserted in adzbetaalrun or adzincassorun. The running totals and the
 * reservation list are instance fields shared by both methods, and CheckBetaling reads the
 * approval thresholds that Setfiateringen fills into Fiateringen.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using _taltaTix.Objects;
using _elmeVik;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using static _selraLio.Utilities;

#endregion

namespace _taltaTix.Betalen
{
	public class BetaalDossier
	{
		/// <summary>
		/// Earmark reservations built from grouped oormerk sums in SetBetalingen. CheckBetaling
		/// picks one by name and lowers its Som as payments draw on it, and the names and sums end
		/// up in reserveringjson.
		/// </summary>
		private readonly List<BetaalReservering> Reserveringen = new List<BetaalReservering>();
		/// <summary>
		/// Number of forecasts passed to CheckBetaling, whatever their outcome; written as posten.
		/// </summary>
		private int _allePosten;
		/// <summary>
		/// Sum of the absolute amounts of all forecasts passed to CheckBetaling; written as
		/// totaalposten.
		/// </summary>
		private decimal _allesSamen;
		/// <summary>
		/// Total of forecasts with status 22 or 23 still in transit; subtracted from the start
		/// balance when pending payments are on.
		/// </summary>
		private decimal _betaald;
		private decimal _eindSaldo;
		/// <summary>
		/// Count of forecasts given an approval code; raised when an approval rule matches and
		/// lowered again when the forecast ends up as -14.
		/// </summary>
		private int _teFiatteren;
		/// <summary>
		/// Total of the non-negative earmark sums; lowered as earmarked payments are selected,
		/// written as reservering.
		/// </summary>
		private decimal _gereserveerd;
		/// <summary>
		/// Count of forecasts selected for payment; written as geselecteerd.
		/// </summary>
		private int _geselecteerd;
		/// <summary>
		/// Upper date for the living-allowance sum: 1899-12-31 for account kind 6, otherwise the
		/// next significant date from BankUtility.
		/// </summary>
		private DateTime? _horizon;
		/// <summary>
		/// True when a summary row already exists for this account, which makes the final write an
		/// UPDATE instead of an INSERT.
		/// </summary>
		private bool _hasRunOrAdvice;
		/// <summary>
		/// True when DossierId came in negative, which asks for error codes to be cleared before
		/// selection starts.
		/// </summary>
		private bool _isReset;
		/// <summary>
		/// Living allowance still to keep free during the walk; starts at _nogLeefgeld and drops as
		/// priority-5 forecasts are selected.
		/// </summary>
		private decimal _leefgeld;
		/// <summary>
		/// Money set aside for forecasts that wait for approval; balance checks use _rest - _nodig,
		/// so later forecasts cannot spend it.
		/// </summary>
		private decimal _nodig;
		/// <summary>
		/// Expected direct debits on the account, subtracted from the start balance when WithInc is
		/// on.
		/// </summary>
		private decimal _nogIncassos;
		/// <summary>
		/// Absolute sum of unearmarked priority-5 forecasts dated up to _horizon.
		/// </summary>
		private decimal _nogLeefgeld;
		/// <summary>
		/// When 1, only forecasts with VSoortID 2030 are kept from a preloaded BetaalbarePrognoses
		/// list.
		/// </summary>
		public int AlleenLeefgeld;
		public int BankRekeningId;
		public int DossierId;
		public int Eigenaar;
		public string ExtraWhereClause;
		public bool? HasWaarmerken;
		public Dictionary<string, object> Fiateringen;
		public int GefaseerdBetalen;
		public bool? HasChecked;
		public bool? IsIncassoRun;
		/// <summary>
		/// Age limit in days: a forecast older than this, measured from the working date, needs
		/// approval. Zero switches the check off, and incasso runs force it to zero.
		/// </summary>
		public int NietOuderDan;
		/// <summary>
		/// When 1, forecasts are due by Datum instead of Overmaken, and the execution date is
		/// computed as direct.
		/// </summary>
		public int NuDirect;
		public int Onderwerp;
		public string OvermakenCl;
		public DateTime RunDatum, RunDat;
		public int Runid;
		/// <summary>
		/// Reservation whose name matches the oormerk of the forecast being checked, or null.
		/// </summary>
		private BetaalReservering _reservering;
		private AccountNumber _rekening;
		/// <summary>
		/// Overdraft limit; added to the start balance and used as an extra margin for priority 3
		/// and higher.
		/// </summary>
		private decimal _rekeningCourant;
		/// <summary>
		/// When 1, a selected payment that leaves _rest - _nodig below the overdraft limit gets
		/// approval code -4.
		/// </summary>
		private int _rekeningCourantFiat;
		/// <summary>
		/// Spendable balance during the walk. Example: end balance 1000, in transit 200, reserved
		/// 150, debits 50, overdraft 500 gives 1100, and each selected amount is then subtracted.
		/// </summary>
		private decimal _rest;
		private int _sigVerplichting;
		private string _sigString;
		/// <summary>
		/// Account kind from rlbankrekeningen; kind 6 takes a branch with no overdraft and a fixed
		/// horizon.
		/// </summary>
		private int _soortRekening;
		private decimal _totPosten;
		/// <summary>
		/// Makes CheckBetaling weigh forecasts against the balance; only the payment-run path of
		/// SetBetalingen sets it.
		/// </summary>
		private bool _withSaldo;
		/// <summary>
		/// Working code for the forecast on the payment path: -2 when selected freely, -3 or -4
		/// when an approval rule matched, -14 when an approval case does not fit the money, -1 for
		/// priority 0.
		/// </summary>
		private int _prognoseFoutcode;
		/// <summary>
		/// Optional preloaded forecasts; when set, SetBetalingen filters and sorts this list in
		/// memory instead of querying adbetaalprognoses.
		/// </summary>
		public List<BetaalbarePrognoses> BetaalbarePrognoses;
		public VelraVexTable NietBetalen;
		public bool WithInc;
		public bool WithLeefgeld;
		public bool WithOnderweg;
		public bool WithPGB;
		public bool WithReserveringen;

		/// <summary>
		/// Setting this switches living allowance, direct debits, pending payments and reservations
		/// on or off together; reading it returns only WithLeefgeld, so the four can differ if they were
		/// set one by one.
		/// </summary>
		public bool SlimAdvies
		{
			set
			{
				WithInc = value;
				WithLeefgeld = value;
				WithOnderweg = value;
				WithReserveringen = value;
			}
			get { return WithLeefgeld; }
		}

		/// <summary>
		/// Copies of the With* flags taken at the start of SetBetalingen; the rest of the pass
		/// reads these copies.
		/// </summary>
		private bool _metIncassos;
		private bool _metLeefgeld;
		private bool _metOnderweg;
		private bool _metPgb;
		private bool _metReserveringen;
		private readonly ISqlBase sqlBase;


		public BetaalDossier(ISqlBase sqlBase)
		{
			this.sqlBase = sqlBase;
			Logger.Trace("BetaalDossier.Constructor()");
			// Eigenaar scopes the run lookups in ActueleBetaalRun and ActueleIncassoRun and the
			// approval rules in Setfiateringen.
			Eigenaar = Eigenaar == 0
				? sqlBase.RetrieveScalar<int>(
					string.Format("SELECT bedrijfid FROM dossier WHERE dossierid ={0}", DossierId), out _)
				: Eigenaar;
		}

		/// <summary>
		/// Returns true when no forecast is due (after deleting the summary row) or when the final
		/// summary write affects exactly one row; returns false when no open run exists.
		/// </summary>
		public bool SetBetalingen()
		{
			Logger.Trace("BetaalDossier.SetBetalingen()");
			var setBetalingenAllAvalaible = false;
			if (HasWaarmerken == null)
			{
				HasWaarmerken = sqlBase.HasRecords("SELECT certificaat FROM ilcertificaat WHERE certificaat='Waarmerken'");
			}
			// A negative DossierId requests a reset; for example -42 sets _isReset and continues
			// with dossier 42.
			_isReset = DossierId < 0;
			DossierId = Math.Abs(DossierId);
			Onderwerp = Onderwerp == 0
				? sqlBase.RetrieveScalar<int>(
					string.Format("SELECT onderwerpid FROM dossier WHERE dossierid ={0}", DossierId))
				: Onderwerp;
			// On an incasso run the run id is always looked up again, and the age check is
			// switched off for CheckBetaling.
			if (IsIncassoRun == true)
			{
				Runid = ActueleIncassoRun();
				_hasRunOrAdvice = sqlBase.HasRecords(string.Format("SELECT dossierid FROM adzincassorun WHERE rekdogid = {0}",
					BankRekeningId));
				NietOuderDan = 0;
			}
			else
			{
				// A payment run keeps a Runid the caller set and looks one up only when it is
				// zero.
				Runid = Runid == 0 ? ActueleBetaalRun() : Runid;
				_hasRunOrAdvice =
					sqlBase.HasRecords(string.Format("SELECT dossierid FROM adzbetaaladvies WHERE bankrekeningid= {0}",
						BankRekeningId));
			}
			_soortRekening =
				sqlBase.RetrieveScalar<int>(
					String.Format("SELECT soortid FROM rlbankrekeningen WHERE bankrekeningid = {0}", BankRekeningId));
			// A zero run id means no open run, so the method stops before any database write.
			if (Runid == 0)
			{
				return false;
			}
			// Snapshot of the flags; later changes to the public With* fields do not affect this
			// pass.
			_metLeefgeld = WithLeefgeld;
			_metOnderweg = WithOnderweg;
			_metReserveringen = WithReserveringen;
			_metIncassos = WithInc;
			_metPgb = WithPGB;
			// A reset clears error codes first. On an incasso run this covers every forecast of
			// the account in the run; on a payment run only payable ones coded -2 or -6 or due by
			// the run date.
			if (_isReset)
			{
				if (IsIncassoRun == true)
				{
					sqlBase.ExecuteQuery(
						string.Format(
							@"UPDATE adprognose SET foutcode = 0
                                        WHERE adprognose.tegenrekening = {0}
                                        AND adprognose.betaalrunid =  {1}",
							BankRekeningId,
							Runid));
				}
				else
				{
					sqlBase.ExecuteQuery(string.Format(
						@"UPDATE adprognose SET foutcode = 0
                                            FROM adprognose p LEFT JOIN adverplichting v ON p.verplichtingid = v.verplichtingid
                                        WHERE
                                         v.bankrekeningid = {0} AND p.betaalrunid = {1}
                                        AND p.betaalbaar = 1
                                        AND (p.foutcode=-2 OR p.foutcode=-6 OR p.overmaken <= {2})", BankRekeningId, Runid,
						RunDatum.Quote()));
				}
			}
			// Both branches produce forecasts ordered by error code, priority descending, date and
			// obligation id. CheckBetaling spends the balance in that order.
			List<BetaalbarePrognoses> prognoses;
			if (IsIncassoRun == true)
			{
				prognoses =
					sqlBase.RetrieveObjects<BetaalbarePrognoses>(string.Format(
						@"SELECT 0 AS aantal, 0 AS waarmerk, 0 AS controlegetal, dogrid.l2, dogrid.d2, incassoprognoses.prognoseid, incassoprognoses.gridid, incassoprognoses.foutcode,
                                         incassoprognoses.prioriteit, incassoprognoses.dossierid, incassoprognoses.tegenrekening AS soort, incassoprognoses.datum, incassoprognoses.overmaken,
                                         incassoprognoses.betaalrunid,incassoprognoses.bedrag, incassoprognoses.op__kt1 AS bankrekening, incassoprognoses.naamop AS naamstelling, incassoprognoses.statusid, incassoprognoses.oormerk,
                                         klantid AS relatieid, betaalomschrijving, betaalomschrijving__kt1, prognosedogid, plandatum,
                                         incassoprognoses.soort AS reksoort, dossiergrid.eenl9 AS l9, dossiergrid.tweel2 AS beloofd,dossiergrid.eenl8 AS exportformaat,
                                         incassoprognoses.verplichtingid FROM
                                         incassoprognoses({0},{1},{2})
                                         INNER JOIN dogrid ON incassoprognoses.tegenrekening = dogrid.dogid INNER JOIN dossiergrid ON dogrid.l8 = dossiergrid.dogid
                                         WHERE incassoprognoses.dossierid = {3} And incassoprognoses.tegenrekening = {4} {5}
                                         ORDER BY incassoprognoses.foutcode, incassoprognoses.prioriteit DESC, incassoprognoses.datum, incassoprognoses.verplichtingid",
							RunDatum.Quote(), Eigenaar, OvermakenCl, DossierId, BankRekeningId, ExtraWhereClause));
				// With nothing to collect, the account's summary row is removed and the method
				// returns true without writing any forecast.
				if (prognoses.Count == 0)
				{
					sqlBase.ExecuteQuery(String.Format("DELETE FROM adzincassorun WHERE rekdogid ={0}", BankRekeningId));
					setBetalingenAllAvalaible = true;
					return setBetalingenAllAvalaible;
				}
			}
			else
			{
				_withSaldo = true;
				// Without a preloaded list, due forecasts come from adbetaalprognoses, limited to
				// overmaken on or before the run date.
				if (BetaalbarePrognoses == null)
				{
					prognoses =
						sqlBase.RetrieveObjects<BetaalbarePrognoses>(
							string.Format(@"SELECT * from adbetaalprognoses
                                                                         where dossierid = {0} and adbetaalprognoses.overmaken <= {1} ", DossierId,
								RunDatum.Quote()));
				}
				else
				{
					if (AlleenLeefgeld == 1)
					{
						prognoses =
							BetaalbarePrognoses.Where(
								x => x.DossierID == DossierId && x.BankrekeningID == BankRekeningId && x.VSoortID == 2030).ToList();
					}
					else
					{
						prognoses =
							BetaalbarePrognoses.Where(x => x.DossierID == DossierId && x.BankrekeningID == BankRekeningId).ToList();
					}

					// Forecasts with error code -6 stay in regardless of date; others must be due
					// by Datum when NuDirect is 1, or by Overmaken otherwise.
					if (NuDirect == 1)
					{
						prognoses = prognoses.Where(x => x.FoutCode == -6 || x.Datum <= RunDatum).ToList();
					}
					else
					{
						prognoses = prognoses.Where(x => x.FoutCode == -6 || x.Overmaken <= RunDatum).ToList();
					}

					prognoses =
						prognoses.OrderBy(x => x.FoutCode)
						         .ThenByDescending(x => x.Prioriteit)
						         .ThenBy(x => x.Datum)
						         .ThenBy(x => x.VerplichtingID)
						         .ToList();
				}
				// Same as the incasso case: no due forecasts removes the summary row and returns
				// true.
				if (prognoses.Count == 0)
				{
					sqlBase.ExecuteQuery(String.Format("DELETE FROM adzbetaalrun WHERE bankrekeningid = {0}", BankRekeningId));
					setBetalingenAllAvalaible = true;
					return setBetalingenAllAvalaible;
				}
			}
			// Account kind 6 has no overdraft and a fixed old horizon, so the living-allowance sum
			// only counts forecasts dated on or before 1899-12-31.
			if (_soortRekening == 6)
			{
				var receiver =
					(from Dictionary<string, object> receiverData in
						 sqlBase.RetrieveData(string.Format(@"SELECT r.rekeningnummer, r.saldo as eindsaldo
                                                 FROM rlbankrekeningen r
                                                 WHERE r.bankrekeningid = {0}", BankRekeningId))
					 select receiverData).FirstOrDefault();
				// When the row has values, its saldo becomes the end balance; otherwise only the
				// bankrekening column is read and the balance is zero.
				if (receiver != null && receiver.Count > 0)
				{
					_eindSaldo = (decimal)receiver["eindsaldo"];
					_rekening = new AccountNumber(receiver["rekeningnummer"].NullDefaultString(""), sqlBase);
				}
				else
				{
					var account =
						(from Dictionary<string, object> row in
							 sqlBase.RetrieveData(
								 string.Format(@"SELECT r.bankrekening FROM rlbankrekeningen r
                                                 WHERE r.bankrekeningid= {0}", BankRekeningId))
						 select row).FirstOrDefault();
					if (account != null)
					{
						_eindSaldo = 0;
						_rekening = new AccountNumber(account["bankrekening"].NullDefaultString(""), sqlBase);
					}
				}
				_rekeningCourant = 0;
				_rekeningCourantFiat = 0;
				_horizon = new DateTime(1899, 12, 31);
			}
			else
			{
				var rekening =
					(from Dictionary<string, object> account in
						 sqlBase.RetrieveData(
							 string.Format(@"SELECT rl.rekeningnummer, rl.saldo as eindsaldo, rl.rcgebruiken, rl.roodstand
                                                FROM rlbankrekeningen rl
                                                WHERE rl.bankrekeningid = {0}", BankRekeningId))
					 select account).FirstOrDefault();

				if (rekening != null)
				{
					_eindSaldo = (decimal)rekening["eindsaldo"];
					_rekening = new AccountNumber(rekening["rekeningnummer"].NullDefaultString(""), sqlBase);
					// roodstand is divided by 100 here; for example 50000 gives an overdraft of
					// 500.
					_rekeningCourant = (decimal)rekening["roodstand"] / 100;
					_rekeningCourantFiat = rekening["rcgebruiken"].NullDefaultInt(0);
				}
				else
				{
					var account =
						(from Dictionary<string, object> row in
							 sqlBase.RetrieveData(
								 string.Format(@"SELECT rekeningnummer, roodstand, rcgebruiken FROM rlbankrekeningen WHERE bankrekeningid={0}", BankRekeningId))
						 select row).FirstOrDefault();
					_eindSaldo = 0;
					if (account != null)
					{
						_rekening = new AccountNumber(account["rekeningnummer"].NullDefaultString(""), sqlBase);
						_rekeningCourant = account["roodstand"].NullDefaultInt(0);
						_rekeningCourantFiat = account["rcgebruiken"].NullDefaultInt(0);
					}
				}
				// The horizon comes from BankUtility for this dossier and bounds the
				// living-allowance sum below.
				_horizon = BankUtility.GetvolgendeSignificanteDatum(DossierId, out _sigString, out _sigVerplichting);
			}

			// Sums unearmarked priority-5 forecasts with status below 22, dated up to the horizon,
			// for this account; Math.Abs makes the total positive whatever the sign of the
			// amounts.
			if (_metLeefgeld)
			{
				_nogLeefgeld = Math.Abs(
					sqlBase.RetrieveScalar<decimal>(
						string.Format(
							@"SELECT isnull(SUM(adprognose.bedrag),0) AS SomVanbedrag
                                                FROM adprognose INNER JOIN adverplichting ON adprognose.verplichtingid = adverplichting.verplichtingid
                                                 LEFT JOIN rlbankrekeningen r ON adverplichting.bankrekeningid= r.bankrekeningid
                                                    LEFT JOIN klanten({0}) k ON r.relatieid = k.klantid
                                                WHERE k.dossierid={1} AND (betaalbaar =  1 OR adverplichting.betaalwijzeid = 4)
                                                AND adverplichting.bankrekeningid = {2}
                                                AND isnull(adprognose.oormerk,'') = '' AND adprognose.prioriteit = 5 AND adprognose.datum<= {3} AND adprognose.statusid<22",
							VelraVexSession.Instance.SystemDictionary.GetAs("whoami", 0), DossierId, BankRekeningId,
							_horizon.GetValueOrDefault().NullDefaultDateTime().Quote())));
			}
			else
			{
				_nogLeefgeld = 0;
			}

			// Sums direct debits (betaalwijze 2 or 4, status below 22) dated from the working date
			// shifted by WerkDagen(1, -1) up to the run date.
			if (_metIncassos)
			{
				_nogIncassos = Math.Abs(
					sqlBase.RetrieveScalar<decimal>(
						String.Format(
							@"SELECT isnull(SUM(adprognose.bedrag),0) FROM adprognose
                                            INNER JOIN adverplichting ON adprognose.verplichtingid = adverplichting.verplichtingid
                                            WHERE adverplichting.bankrekeningid = {0} AND (adverplichting.Betaalwijzeid = 2 OR adverplichting.Betaalwijzeid = 4)
                                            AND adprognose.statusid < 22 AND adprognose.datum <= {1} AND adprognose.datum >= {2}", BankRekeningId, RunDatum.Quote(),
							VelraVexSession.Instance.SystemDictionary.GetAs("werkdatum", default(DateTime)).AddDays(
								VelraVexSession.Instance.SystemDictionary.GetAs("werkdatum", default(DateTime)).WerkDagen(1, -1, sqlBase)).Quote())));
			}
			else
			{
				_nogIncassos = 0;
			}

			// Groups earmarked amounts by oormerk from forecasts in reserved states and from bank
			// posts not yet matched to a forecast; status 90 amounts go to viabedrrek.
			if (_metReserveringen)
			{
				var oormerking =
					sqlBase.RetrieveData(String.Format(@"SELECT oormerk, SUM(bedrag) AS SomVanBedrag, SUM(viabedrrek) AS viabedrrek
                    FROM (SELECT p.oormerk,case when (p.datum<={0}
                        and ((p.statusid > 21 and p.statusid<30) or p.statusid=50 or p.statusid=70 or p.statusid=71
                        or p.statusid=97 or p.statusid=98))  or (p.datum={1} and (p.statusid=70
                            or p.statusid=71))  then p.bedrag else 0 end as bedrag, case when p.statusid=90
                            then p.bedrag else 0 end as viabedrrek FROM adprognose p
                    LEFT JOIN adverplichting v ON p.verplichtingid = v.verplichtingid
                    WHERE p.datum <= {2} and p.oormerk > ''
                    And  ((( p.statusid<30) or p.statusid=50 or p.statusid=70 or
                        p.statusid=71 or p.statusid=97 or p.statusid=98)
                    And v.bankrekeningid ={3}) or p.statusid=90
                    UNION all
                    SELECT adbankpostoormerk.oormerk, bp.bedrag, 0 AS viabedrrek
                    FROM (adbankpostoormerk INNER JOIN adbankpost bp ON adbankpostoormerk.bankpostid = bp.bankpostid)
                    LEFT JOIN adbankafschrift af ON bp.afschriftid = af.afschriftid
                    LEFT JOIN adverwerking ON adbankpostoormerk.bankpostid = adverwerking.bankpostid
                    WHERE bp.rekendatum < = {4}AND af.bankrekeningid = {5}
                    AND isnull(adverwerking.prognoseid,0)=0)  AS oormerken
                     GROUP BY oormerk HAVING oormerk>''",
						RunDatum.Quote(), RunDatum.Quote(), RunDatum.Quote(), BankRekeningId, RunDatum.Quote(), BankRekeningId));
				_gereserveerd = 0;
				foreach (var oorm in oormerking)
				{
					// Each group adds at least zero, so a negative group does not lower the total;
					// for example groups 100 and -30 give 100.
					_gereserveerd = (_gereserveerd + Convert.ToDecimal(oorm["somvanbedrag"]).DecimalMinimaal(0.00M)).DecimalMinimaal(0.00M);
					// Each group becomes a reservation that CheckBetaling can draw on by name.
					var res = new BetaalReservering
					{
						Naam = oorm["oormerk"].NullDefaultString(""),
						Som = oorm["somvanbedrag"].NullDefaultInt(0).Minimaal(0),
						ViaBedRek = oorm["viabedrrek"].NullDefaultInt(0)
					};


					Reserveringen.Add(res);
				}
			}
			else
			{
				_gereserveerd = 0;
			}

			// Money in transit: forecasts with status 22 or 23 whose execution date, or the
			// database working date when empty, is after the working date minus 6 days.
			if (_metOnderweg)
			{
				_betaald = Math.Abs(
					sqlBase.RetrieveScalar<decimal>(
						String.Format(
							@"SELECT DISTINCT isnull(SUM(adprognose.bedrag),0) AS bet FROM adprognose
                                        Left join adverplichting v on ADPRognose.verplichtingid=v.verplichtingid
                                                WHERE v.bankrekeningid={0} AND adprognose.statusid IN(22,23)
                                                 and isnull(uitvoering, dbo.werkdatum()) > {1}", BankRekeningId,
							VelraVexSession.Instance.SystemDictionary.GetAs("Werkdatum", default(DateTime)).AddDays(-6).Quote())));
			}
			else
			{
				_betaald = 0;
			}
			// The per-pass totals restart here because CheckBetaling only adds to or subtracts
			// from them.
			_allePosten = 0;
			_allesSamen = 0;
			_totPosten = 0;
			_leefgeld = _nogLeefgeld;
			_rest = _eindSaldo;
			if (_metOnderweg)
			{
				_rest = _rest - _betaald;
			}
			if (_metReserveringen)
			{
				_rest = _rest - _gereserveerd;
			}
			if (_metIncassos)
			{
				_rest = _rest - _nogIncassos;
			}
			// The overdraft limit is added whatever the flags are, so it always widens the start
			// balance.
			_rest = _rest + _rekeningCourant;
			_teFiatteren = 0;
			_nodig = 0;
			_geselecteerd = 0;
			// Every forecast yields one statement; they are joined with ';' and run in one call,
			// so no forecast is updated before all have been judged.
			var allBetalingen = new StringBuilder();
			foreach (var betaling in prognoses)
			{
				allBetalingen.Append(CheckBetaling(betaling) + ";");
			}

			sqlBase.ExecuteQuery(allBetalingen.ToString());
			int iRecordcount;
			// The summary row is updated when one exists for the account, otherwise inserted, with
			// status 2 in both cases.
			if (IsIncassoRun == true)
			{
				if (_hasRunOrAdvice)
				{
					iRecordcount = sqlBase.ExecuteQuery(String.Format(
						@"UPDATE adzincassorun SET eindsaldo = {0}
                                          , posten = {1}
                                          , totaalposten = {2}
                                          , rc = {3}
                                          , horizondatum = {4}
                                          , nogleefgeld={5}
                                          , geselecteerd = {6}
                                          ,teincasseren ={7}
                                          , betaald = {8}
                                          , reservering = {9}
                                          , incasso = {10}
                                          , status = 2 WHERE rekdogid = {11}", _eindSaldo.ToString(CultureInfo.InvariantCulture),
						_allePosten, _allesSamen.ToString(CultureInfo.InvariantCulture), _rekeningCourant.ToString(CultureInfo.InvariantCulture), _horizon.GetValueOrDefault().Quote(), _leefgeld.ToString(CultureInfo.InvariantCulture),
						_geselecteerd, _totPosten.ToString(CultureInfo.InvariantCulture), _betaald.ToString(CultureInfo.InvariantCulture),
						_gereserveerd.ToString(CultureInfo.InvariantCulture), _nogIncassos.ToString(CultureInfo.InvariantCulture), BankRekeningId));
				}
				else
				{
					iRecordcount = sqlBase.ExecuteQuery(string.Format(
						@"INSERT INTO adzincassorun ( dossierid, rekening, eigenaarid, rekdogid, eindsaldo,
                                         posten, totaalposten, horizondatum, geselecteerd, overtemaken, status, rc) VALUES (
                                         {0}, {1},{2},{3},
                                         {4},{5},{6},
                                         {7},{8},{9},2,{10})", DossierId,
						_rekening.RekeningNummer.Quote(),
						Eigenaar, BankRekeningId, _eindSaldo.ToString(CultureInfo.InvariantCulture), _allePosten, _allesSamen.ToString(CultureInfo.InvariantCulture), _horizon.GetValueOrDefault().Quote(), _geselecteerd,
						_totPosten.ToString(CultureInfo.InvariantCulture), _rekeningCourant.ToString(CultureInfo.InvariantCulture)));
				}
			}
			else
			{
				// gecontroleerd is written as 0 when basic setting 32 holds and as -1 otherwise.
				if (HasChecked == null)
				{
					HasChecked = Utility.BasisInstelling(32);
				}
				// Reservation names map to their remaining Som after the walk; Dictionary.Add
				// throws if a name appears twice.
				var orginjson = new Dictionary<string, object>();
				if (Reserveringen.Count > 0)
				{
					foreach (var reservering in Reserveringen)
					{
						orginjson.Add(reservering.Naam,reservering.Som);
					}
				}
				string reserveringen;
				reserveringen = string.Empty;
				// On update the reserveringjson column is only changed when there are
				// reservations; on insert it is written as NULL when there are none.
				if (_hasRunOrAdvice)
				{
					if (orginjson.Count>0)
					{
					reserveringen = ", reserveringjson = " + Json.ToJson(orginjson).Quote();
					}
					iRecordcount = sqlBase.ExecuteQuery(String.Format(
						@"UPDATE adzbetaalrun SET eindsaldo = {0}
                                                  ,  posten = {1}
                                                  , totaalposten = {2}
                                                  , rc = {3}
                                                  , horizondatum = {4}
                                                  , nogleefgeld={5}
                                                  , geselecteerd = {6}
                                                  ,overtemaken = {7}
                                                  , betaald = {8}
                                                  , reservering = {9}
                                                  , incasso = {10}
                                                  , fiatteren = {11}
                                                  , gecontroleerd ={12}
                                                  {13}
                                                  , status = 2 WHERE bankrekeningid = {14}", _eindSaldo.ToString(CultureInfo.InvariantCulture),
						_allePosten, _allesSamen.ToString(CultureInfo.InvariantCulture), _rekeningCourant.ToString(CultureInfo.InvariantCulture),
						_horizon.GetValueOrDefault().Quote(), _leefgeld.ToString(CultureInfo.InvariantCulture), _geselecteerd,
						_totPosten.ToString(CultureInfo.InvariantCulture), _betaald.ToString(CultureInfo.InvariantCulture),
						_gereserveerd.ToString(CultureInfo.InvariantCulture), _nogIncassos.ToString(CultureInfo.InvariantCulture),
						_teFiatteren, HasChecked == true ? 0 : -1, reserveringen, BankRekeningId));
				}
				else
				{
					if (orginjson.Count > 0)
					{
						reserveringen = Json.ToJson(orginjson).Quote() ?? "";
					}
					if (reserveringen == string.Empty)
					{
						reserveringen = "NULL";
					}
					iRecordcount = sqlBase.ExecuteQuery(string.Format(
						@"INSERT INTO adzbetaalrun ( dossierid, rekening, eigenaarid, bankrekeningid, eindsaldo,
                                                  posten, totaalposten, horizondatum, geselecteerd, overtemaken, status, rc, fiatteren, gecontroleerd, reserveringjson) VALUES (
                                                  {0}, {1},{2},{3},
                                                  {4},{5},{6},
                                                  {7},{8},{9},2, {10},{11},
                                                  {12}, {13})", DossierId,
						_rekening.RekeningNummer.Quote(), Eigenaar, BankRekeningId,
						_eindSaldo.ToString(CultureInfo.InvariantCulture), _allePosten, _allesSamen.ToString(CultureInfo.InvariantCulture), _horizon.GetValueOrDefault().Quote(),
						_geselecteerd, _totPosten.ToString(CultureInfo.InvariantCulture), _rekeningCourant.ToString(CultureInfo.InvariantCulture), _teFiatteren, HasChecked == true ? 0 : -1, reserveringen));
				}
			}

			// Exactly one affected row counts as success; zero or several return false.
			setBetalingenAllAvalaible = iRecordcount == 1;
			return setBetalingenAllAvalaible;
		}

		/// <summary>
		/// Loads the owner's approval rules and keeps one threshold per kind in Fiateringen: 1
		/// FiatEenmPlan, 2 FiatEenm, 3 FiatBetaalNohuur, 4 FiatBetaal, 9 FiatIntern. Any other kind
		/// throws IndexOutOfRangeException.
		/// </summary>
		public void Setfiateringen()
		{
			Logger.Trace("BetaalDossier.SetFiateringen()");
			List<Dictionary<string, object>> fiatregels = sqlBase.RetrieveData(
				String.Format(@"SELECT l1, l2 FROM dogrid INNER JOIN dossier ON dogrid.dossierid = dossier.dossierid INNER JOIN {0}a4combo ON dogrid.l1 = a4combo.cid AND a4combo.comboid = 'fiatteren'
                                                           WHERE gridid=2834 AND onderwerpid=692 AND dossier.bedrijfid={1}", VelraVexSession.Instance.DesignDb, Eigenaar));
			// All thresholds start at 0, and most checks in CheckBetaling treat 0 as switched off.
			Fiateringen = new Dictionary<string, object>
			              {
				              {"FiatEenmPlan", 0},
				              {"FiatEenm", 0},
				              {"FiatBetaalNohuur", 0},
				              {"FiatBetaal", 0},
				              {"FiatIntern", 0}
			              };
			foreach (var fiatregel in fiatregels)
			{
				// The l2 value is multiplied by 100; for example 5 becomes 500.
				var fiatbedrag = fiatregel["l2"].NullDefaultInt(0)*100;

				switch (fiatregel["l1"].NullDefaultInt(0))
				{
					// A value replaces the stored one when it is lower, or when it is positive and
					// nothing is stored yet. Example: rows 5 then 3 give 500 then 300.
					case 1:
						if (fiatbedrag < Fiateringen.GetAs("FiatEenmPlan", 0) ||
						    (fiatbedrag > 0 && Fiateringen.GetAs("FiatEenmPlan", 0) == 0))
							Fiateringen.Set("FiatEenmPlan", fiatbedrag, false);
						break;
					case 2:
						if (fiatbedrag < Fiateringen.GetAs("FiatEenm", 0) || (fiatbedrag > 0 &&  Fiateringen.GetAs("FiatEenm", 0) == 0))
							Fiateringen.Set("FiatEenm", fiatbedrag, false);
						break;
					case 3:
						if (fiatbedrag < Fiateringen.GetAs("FiatBetaalNohuur", 0) || (fiatbedrag > 0 && Fiateringen.GetAs("FiatBetaalNohuur", 0) == 0))
							Fiateringen.Set("FiatBetaalNohuur", fiatbedrag, false);
						break;
					case 4:
						if (fiatbedrag < Fiateringen.GetAs("FiatBetaal", 0) || (fiatbedrag > 0 && Fiateringen.GetAs("FiatBetaal", 0) == 0))
							Fiateringen.Set("FiatBetaal", fiatbedrag, false);
						break;
					case 9:
						if (fiatbedrag < Fiateringen.GetAs("FiatIntern", 0) || (fiatbedrag > 0 && Fiateringen.GetAs("FiatIntern", 0) == 0))
							Fiateringen.Set("FiatIntern", fiatbedrag, false);
						break;
					default:
						throw new IndexOutOfRangeException("Onverwachte fiateringsregel");
				}
			}
		}

		/// <summary>
		/// Weighs one forecast against the remaining balance and returns its UPDATE statement. It
		/// changes the running totals (_rest, _nodig, _leefgeld, _teFiatteren, _geselecteerd, _totPosten)
		/// and the reservation sums, so rows must be passed in priority order.
		/// </summary>
		private string CheckBetaling(BetaalbarePrognoses betaling)
		{
			Logger.Trace("BetaalDossier.CheckBetaling(betaling)");

			string query = string.Empty;

			// Absolute amount used for all comparisons; the sign of Bedrag is still checked for
			// internal transfers.
			var bedrag = Math.Abs(betaling.Bedrag);

			// Every forecast counts toward posten and totaalposten, selected or not.
			_allePosten++;
			_allesSamen = _allesSamen + bedrag;
			// Cleared so a reservation matched for the previous forecast is not reused.
			_reservering = null;

			if (!string.IsNullOrEmpty(betaling.BetaalOmschrijving) && betaling.BetaalOmschrijving.Contains("[&"))
			{
				BankUtility.WoordenInBetaalOmschrijving(betaling.PrognoseID.ToString(), true);
			}
			// Builds a SET fragment with a leading comma holding the execution date. It is
			// computed as direct when NuDirect is 1 or GefaseerdBetalen is 0, and the promised day
			// and L9 default to 1.
			var p = ",uitvoering=" + BankUtility.DatumUitvoering(betaling.Datum,
			                                                     betaling.BeloofdeDag.NullDefaultInt(1),
			                                                     betaling.L9.NullDefaultInt(1),
			                                                     (NuDirect == 1 || GefaseerdBetalen == 0)).Quote();
			int foutcode;

			// An end date before the working date gives code 7 and skips the account checks;
			// DateTime.MinValue means no end date.
			if (betaling.EindDatum != DateTime.MinValue &&
			    betaling.EindDatum.NullDefaultDateTime(VelraVexSession.Instance.SystemDictionary.GetAs("werkdatum", default(DateTime))) <
			    VelraVexSession.Instance.SystemDictionary.GetAs("werkdatum", default(DateTime)))
			{
				foutcode = 7;
			}
			else
			{
				foutcode = GetFoutcode(betaling.BankRekening, betaling.Naamstelling, betaling.Bedrag);
			}

			// On incasso runs the code is replaced: 6 when the current dossier has no grid 4010
			// record, otherwise 0, so codes 7, 1 and 2 from above do not apply.
			if (IsIncassoRun == true)
			{
				if (
					!
					sqlBase.HasRecords(string.Format("SELECT dogid FROM dogrid WHERE gridid=4010  AND dossierid={0}",
					                                 VelraVexSession.Instance.SystemDictionary.GetAs("currentid", 0).NullDefaultInt(0))))
				{
					foutcode = 6;
				}
				else
				{
					foutcode = 0;
				}
			}

			// The first reservation whose name equals the forecast's oormerk is used; without a
			// match _reservering stays null.
			if (_metReserveringen && betaling.Oormerk.NullDefaultString("") != string.Empty)
			{
				foreach (var oorm in Reserveringen)
				{
					if (betaling.Oormerk == oorm.Naam)
					{
						_reservering = oorm;
						break;
					}
				}
			}

			// A nonzero code is written as is at the end, and none of the running totals change.
			if (foutcode == 0)
			{
				// Without balance weighing, every forecast is selected as -2, except that an
				// incasso forecast already coded -1 keeps that code.
				if (!_withSaldo)
				{
					if (IsIncassoRun == true && betaling.FoutCode == -1)
					{
						query = string.Format("UPDATE adprognose SET foutcode =-1, betaalrunid = {0} {1} WHERE prognoseid = {2}",
						                      Runid, p,
						                      betaling.PrognoseID);
					}
					else
					{
						_geselecteerd++;
						_totPosten = _totPosten + bedrag;
						_rest = _rest - bedrag;
						query = string.Format("UPDATE adprognose SET foutcode =-2, betaalrunid = {0} {1}  WHERE prognoseid = {2}",
						                      Runid, p,
						                      betaling.PrognoseID);
					}
				}
				else if (IsIncassoRun == true)
				{
					if (foutcode == 0 && bedrag <= _rest - _nodig)
					{
						if (betaling.FoutCode == -1)
						{
							query =
								string.Format("UPDATE adprognose SET foutcode =-1, betaalrunid = {0} {1} WHERE prognoseid = {2}", Runid,
								              p, betaling.PrognoseID);
						}
						else if (_metLeefgeld)
						{
							if (bedrag > _rest - _nodig - _nogLeefgeld)
							{
								query = string.Format("UPDATE adprognose SET foutcode = -1 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
								                      Runid, betaling.PrognoseID);
							}
							else
							{
								query = string.Format("UPDATE adprognose SET foutcode = -2 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
								                      Runid, betaling.PrognoseID);
								_rest = _rest - bedrag;
								_totPosten = _totPosten + bedrag;
								_geselecteerd++;
							}
						}
						else
						{
							query =
								string.Format("UPDATE adprognose SET foutcode = -2 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
								              Runid,
								              betaling.PrognoseID);
							_rest = _rest - bedrag;
							_totPosten = _totPosten + bedrag;
							_geselecteerd++;
						}
					}
					else if (foutcode == 6)
					{
						query =
							string.Format("UPDATE adprognose SET foutcode = 6 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p, Runid,
							              betaling.PrognoseID);
					}
					else
					{
						query = string.Format("UPDATE adprognose SET foutcode = -1 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
						                      Runid, betaling.PrognoseID);
					}
				}
				else if (betaling.FoutCode == -6)
				{
					_totPosten = _totPosten + bedrag;
					_geselecteerd++;
					if (betaling.Prioriteit == 5)
					{
						_leefgeld -= bedrag;
					}
					_rest = _rest - bedrag;
					query = string.Format("UPDATE adprognose SET betaalrunid = {0} {1} WHERE prognoseid = {2}", Runid, p,
					                      betaling.PrognoseID);
				}
				else if (betaling.FoutCode != -1)
				{
					if (Fiateringen.GetAs("FiatBetaal", 0) > 0 && bedrag > Fiateringen.GetAs("FiatBetaal", 0))
					{
						_prognoseFoutcode = -4;
						_teFiatteren++;
					}
					else if (Fiateringen.GetAs("FiatBetaalNohuur", 0) > 0 &&
					         bedrag > Fiateringen.GetAs("FiatBetaalNohuur", 0) &&
					         (betaling.VSoortID != 1040 || !(betaling.RekSoortID == 12)))
					{
						_prognoseFoutcode = -4;
						_teFiatteren++;
					}
					else if (betaling.VSoortID == 2070 && bedrag > Fiateringen.GetAs("FiatIntern", 0) &&
					         Fiateringen.GetAs("FiatIntern", 0) > 0 &&
					         ((betaling.RekSoortID == 5 || betaling.RekSoortID == 13) && betaling.Bedrag < 0))
					{
						_prognoseFoutcode = -4;
						_teFiatteren++;
					}
					else if (betaling.VSoortID != 1040 && bedrag >= Fiateringen.GetAs("FiatEenmPlan", 0) && betaling.StatusID == 0 &&
					         Fiateringen.GetAs("FiatEenm", 0) > 0)
					{
						_prognoseFoutcode = -3;
						_teFiatteren++;
					}
					else if (betaling.VSoortID != 1040 && bedrag >= Fiateringen.GetAs("FiatEenm", 0) && Fiateringen.GetAs("FiatEenm", 0) > 0)
					{
						_prognoseFoutcode = -4;
						_teFiatteren++;
					}
					else if (NietOuderDan != 0 &&
					         ((VelraVexSession.Instance.WorkDate - betaling.Datum).TotalDays > NietOuderDan) && _rest - _nodig > 0)
					{
						_prognoseFoutcode = -3;
						_teFiatteren++;
					}
					else if (betaling.VSoortID == 4280 && betaling.Aantal == 1)
					{
						_prognoseFoutcode = -4;
						_teFiatteren++;
					}
					else
					{
						_prognoseFoutcode = -2;
					}

					// Priority 0 is never paid and is written as -1, whatever rule matched above.
					if (betaling.Prioriteit == 0)
					{
						_prognoseFoutcode = -1;
						query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}", _prognoseFoutcode,
						                      p,
						                      Runid,
						                      betaling.PrognoseID);
					}
					else if (_prognoseFoutcode == -4 || _prognoseFoutcode == -3)
					{
						if (_reservering == null && bedrag <= _rest - _nodig)
						{
							query = string.Format("UPDATE adprognose SET foutcode = {0} {1} , betaalrunid = {2} WHERE prognoseid= {3}",
							                      _prognoseFoutcode, p, Runid, betaling.PrognoseID);
							_nodig += bedrag;
						}
						else
						{
							if (_reservering != null)
							{
								// When the reservation is smaller than the amount, its Som is
								// still lowered and can go below zero; when it covers the amount,
								// the approval code stays and nothing is deducted.
								if (_reservering.Som < bedrag)
								{
									_prognoseFoutcode = -14;
									_teFiatteren--;
									_reservering.Som -= bedrag;
								}
								query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}",
								                      _prognoseFoutcode,
								                      p, Runid, betaling.PrognoseID);
							}
							else
							{
								_prognoseFoutcode = -14;
								_teFiatteren--;
								_nodig += bedrag;
								query =
									string.Format(
										"UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}", _prognoseFoutcode, p,
										Runid,
										betaling.PrognoseID);
							}
						}
					}
					else if (betaling.Prioriteit == 6 && bedrag <= _rest - _nodig)
					{
						_geselecteerd++;
						_totPosten = _totPosten + bedrag;
						_rest = _rest - bedrag;
						if (_reservering != null)
						{
							_reservering.Som -= bedrag;
							_gereserveerd -= bedrag;
						}
						query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}",
						                      _prognoseFoutcode,
						                      p, Runid, betaling.PrognoseID);
					}
					else if (_reservering == null && betaling.Oormerk != string.Empty)
					{
						query = string.Format("UPDATE adprognose SET foutcode = 0 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
						                      Runid,
						                      betaling.PrognoseID);
					}
					else if (betaling.VSoortID == 2560)
					{
						_totPosten = _totPosten + bedrag;
						_geselecteerd++;
						query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}", _prognoseFoutcode,
						                      p,
						                      Runid,
						                      betaling.PrognoseID);
					}
					else if (betaling.Oormerk == string.Empty
					         &&
					         (bedrag <= _rest - _nodig - _leefgeld ||
					          (Math.Abs(betaling.Bedrag) <= _rest - _nodig && betaling.Prioriteit == 5)))
					{
						_geselecteerd++;
						_totPosten = _totPosten + bedrag;
						if (_metLeefgeld && betaling.Prioriteit == 5)
						{
							_leefgeld = (_leefgeld - bedrag).DecimalMinimaal(0.00M);
						}
						_rest = _rest - bedrag;
						if (_reservering != null)
						{
							_reservering.Som -= bedrag;
							_gereserveerd -= bedrag;
						}
						// After a selection that leaves the balance under a nonzero overdraft
						// limit with rcgebruiken 1, the code becomes -4.
						if ((_rest - _nodig < _rekeningCourant) && (_rekeningCourant != 0) && _rekeningCourantFiat == 1)
						{
							_prognoseFoutcode = -4;
						}
						query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}", _prognoseFoutcode,
						                      p,
						                      Runid, betaling.PrognoseID);
					}
					else if (betaling.Prioriteit >= 3 && bedrag <= _rest - _nodig + _rekeningCourant - _leefgeld &&
					         betaling.Oormerk == string.Empty)
					{
						_geselecteerd++;
						_totPosten = _totPosten + bedrag;
						if (betaling.Prioriteit == 5 && _metLeefgeld)
						{
							_leefgeld = (_leefgeld - bedrag).DecimalMinimaal(0.00M);
						}
						if (_reservering != null)
						{
							_reservering.Som -= bedrag;
							_gereserveerd -= bedrag;
						}
						_rest = _rest - bedrag;
						query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}", _prognoseFoutcode,
						                      p,
						                      Runid, betaling.PrognoseID);
					}
					else
					{
						if (_reservering != null)
						{
							if (_reservering.Som >= bedrag && bedrag <= _rest - _nodig + _gereserveerd &&
							    bedrag < _rest + _gereserveerd + _rekeningCourant - _leefgeld)
							{
								_geselecteerd++;
								_totPosten = _totPosten + bedrag;
								_gereserveerd -= bedrag;
								_reservering.Som -= bedrag;
								query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid= {3}",
								                      _prognoseFoutcode, p,
								                      Runid, betaling.PrognoseID);
							}
							else
							{
								query = string.Format("UPDATE adprognose SET foutcode = 0 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
								                      Runid,
								                      betaling.PrognoseID);
							}
						}
						else
						{
							query = string.Format("UPDATE adprognose SET foutcode = 0 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
							                      Runid,
							                      betaling.PrognoseID);
							_rest = 0;
							if (_prognoseFoutcode == -3 || _prognoseFoutcode == -4)
							{
								_teFiatteren--;
							}
						}
					}
				}
				else
				{
					query = string.Format("UPDATE adprognose SET foutcode = -1 {0}, betaalrunid = {1} WHERE prognoseid= {2}", p,
					                      Runid,
					                      betaling.PrognoseID);
				}
			}
			else
			{
				query = string.Format("UPDATE adprognose SET foutcode = {0} {1}, betaalrunid = {2} WHERE prognoseid =  {3}",
				                      foutcode, p, Runid,
				                      betaling.PrognoseID);
			}

			return query;
		}

		/// <summary>
		/// Returns the newest open payment run (grid 2170, d3 empty) of the owner, 0 when there is
		/// none or it is locked, or -1 when a later run holds forecasts that do not point back to
		/// it.
		/// </summary>
		public int ActueleBetaalRun(bool alleenAlsKlaar = false)
		{
			Logger.Trace("BetaalDossier.ActueleBetaalRun({0})", alleenAlsKlaar);
			var runid =
				sqlBase.RetrieveScalar<int>(
					String.Format(@"SELECT dogrid.dogid FROM dogrid INNER JOIN dossier ON dogrid.dossierid = dossier.dossierid
                                                 WHERE dogrid.gridid=2170 AND dogrid.d3 IS NULL AND dossier.bedrijfid={0} ORDER BY dogid DESC", Eigenaar),0);
			// With alleenAlsKlaar, an existing record lock for creating this owner's advice makes
			// the result 0.
			if (runid > 1 & alleenAlsKlaar)
			{
				if (sqlBase.HasRecords(String.Format("SELECT tekst FROM udrecordlock WHERE tekst = 'aanmakenbetaaladvies{0}'", Eigenaar)))
				{
					runid = 0;
				}
			}
			// Unless dbis2show is set, the newest forecast in a later run is checked. Example: run
			// 100 and l5 120 closes run 100 by setting d3 and returns 0; any other nonzero l5 logs
			// an error and returns -1.
			if (runid > 0 && !VelraVexSession.Instance.SystemDictionary.GetAs("dbis2show", false))
			{
				var l5 =
					sqlBase.RetrieveScalar<int>(
						String.Format(@"SELECT TOP 1 l5 FROM adprognose LEFT JOIN dogrid ON adprognose.betaalrunid = dogrid.dogid WHERE eigenaarid=
                                                    {0} AND betaalrunid>{1} AND gridid = 2170 ORDER BY betaalrunid DESC", Eigenaar, runid), 0);
				if (l5 > runid)
				{
					sqlBase.ExecuteQuery(String.Format("UPDATE dogrid SET d3 = '3000/01/01' WHERE dogid = {0}", runid));
					runid = 0;
				}
				else if (l5 != 0)
				{
					Logger.Error("actuelebetaalrun({0},niet de juiste, pakt {1}", Eigenaar, runid);
					runid = -1;
				}
			}
			return runid;
		}

		/// <summary>
		/// Returns 1 when the account number is empty, shorter than 3 characters, or changed by
		/// BetaalbareTekens; else 2 when the name is empty; else 0.
		/// </summary>
		private int GetFoutcode(AccountNumber reknummer, string naamstelling, decimal bedrag)
		{
			Logger.Trace("BetaalDossier.GetFoutCode(reknummer,{0},{1})", naamstelling, bedrag);
			int foutcode = 0;
			if (reknummer.RekeningNummer == "" ||
			    reknummer.RekeningNummer.BetaalbareTekens("bankrekening") != reknummer.RekeningNummer ||
			    reknummer.RekeningNummer.Length < 3)
			{
				foutcode = 1;
			}
			else if (naamstelling == string.Empty)
			{
				foutcode = 2;
			}
			return foutcode;
		}

		/// <summary>
		/// Works like ActueleBetaalRun for incasso runs (grid 3140), without the lock check or the
		/// dbis2show switch.
		/// </summary>
		public int ActueleIncassoRun()
		{
			Logger.Trace("BetaalDossie.ActueleIncassoRun()");
			var runid =
				sqlBase.RetrieveScalar<int>(String.Format(
					@"SELECT dogrid.dogid FROM dogrid INNER JOIN dossier ON dogrid.dossierid = dossier.dossierid
                                                WHERE dogrid.gridid=3140 AND dogrid.d3 Is Null AND dossier.bedrijfid={0} ORDER BY dogid DESC",
					Eigenaar));
			if (runid > 0)
			{
				var l5 = sqlBase.RetrieveScalar<int>(String.Format(@"SELECT TOP 1 l5 FROM adprognose LEFT JOIN dogrid ON adprognose.betaalrunid = dogrid.dogid where eigenaarid=
                                                    {0} AND betaalrunid>{1} AND gridid = 3140 ORDER BY betaalrunid DESC", Eigenaar, runid)).NullDefaultInt(0);
				// A later run whose newest forecast has a higher l5 closes this run by setting d3
				// and gives 0; any other nonzero l5 is logged and gives -1.
				if (l5 > runid)
				{
					sqlBase.ExecuteQuery(String.Format("UPDATE dogrid SET d3 = '3000/01/01' WHERE dogid ={0}", runid));
					runid = 0;
				}
				else if (l5 != 0)
				{
					Logger.Error("ActueleIncassoRun({0},niet de juiste, pakt {1}", Eigenaar, runid);
					runid = -1;
				}
			}
			return runid;
		}
	}
}
