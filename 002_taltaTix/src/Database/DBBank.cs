using System;
using System.Collections.Generic;
using System.Linq;
using _taltaTix.Model.Control;
using _elmeVik;
using _priviVel;
using _selraLio;

using _selraLio.Attributes;
using _selraLio.Interfaces;
using _velneRel.BankStatement;
using _ralveTia;
using System.Text;
using System.Globalization;
using _ralveTia.Base;

namespace _taltaTix.Database
{
    #region DBControlStatement

    /// <summary>
    /// Deze class bevat een afschrift uit de bank
    /// </summary>
    [Obsolete]
    public class DBControlStatement
    {
        #region Properties
        /// <summary>
        /// Identificatienummer van dit afschrift
        /// </summary>
        [ColumnAttribute("afschriftid")]
        public int StatementId { get; set; }

        /// <summary>
        /// Datum van dit afschrift
        /// </summary>
        [ColumnAttribute("afschriftdatum")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Afschriftennummer uit de bank
        /// </summary>
        [ColumnAttribute("afschriftnummer")]
        public int StatementNumber { get; set; }

        /// <summary>
        /// Aantal posten uit de bank
        /// </summary>
        [ColumnAttribute("aantalposten")]
        public int PostCount { get; set; }

        /// <summary>
        /// Aantal posten in onze database
        /// </summary>
        [ColumnAttribute("postcount")]
        public int ActualPostCount { get; set; }

        /// <summary>
        /// Af in het bankafschrift
        /// </summary>
        [ColumnAttribute("credit")]
        public decimal Credit { get; set; }

        /// <summary>
        /// Af in onze administratie
        /// </summary>
        [ColumnAttribute("postscredit")]
        public decimal ActualCredit { get; set; }

        /// <summary>
        /// Bij in het bankafschrift
        /// </summary>
        [ColumnAttribute("debet")]
        public decimal Debet { get; set; }

        /// <summary>
        /// Bij in onze administratie
        /// </summary>
        [ColumnAttribute("postsdebet")]
        public decimal ActualDebet { get; set; }

        /// <summary>
        /// Mutatiebedrag in de bank
        /// </summary>
        public decimal Mutation { get { return (Credit - Debet); } }

        /// <summary>
        /// Aangegeven beginsaldo
        /// </summary>
        [ColumnAttribute("beginsaldo")]
        public decimal StartBalance { get; set; }

        /// <summary>
        /// Aangegeven eindsaldo
        /// </summary>
        [ColumnAttribute("eindsaldo")]
        public decimal EndBalance { get; set; }

        /// <summary>
        /// Methode van ontvangst
        /// </summary>
        [ColumnAttribute("methode")]
        public int Method { get; set; }

        /// <summary>
        /// Probleem waardoor dit bankafschrift werd gesignaleerd
        /// </summary>
        [ColumnAttribute("probleemid")]
        public int ProblemId { get; set; }

        /// <summary>
        /// Gesignaleerd probleem
        /// </summary>
        public Model.Control.Problems Problem
        {
            // Any int casts to Problems, including values with no defined member, so a stored id
            // outside the enum still reads back without error.
            get { return (Problems)ProblemId; }
            set { ProblemId = (int)value; }
        }

        /// <summary>
        /// True als het bankafschrift valuta(a)ir is
        /// </summary>
        public bool IsValutair
        {
            // True only for a statement without posts whose balance either stays the same or
            // starts at zero. With PostCount 0: start 0 and end 250 gives true, start 100 and end
            // 100 gives true, start 100 and end 250 gives false. Any statement with posts is never
            // valutair.
            get { return PostCount == 0 && ((StartBalance != EndBalance && StartBalance == 0) || StartBalance == EndBalance); }
        }

        /// <summary>
        /// Bankafschrift voorgaande aan deze
        /// </summary>
        public DBControlStatement PreviousStatement { get; set; }

        /// <summary>
        /// Bankafschrift na deze
        /// </summary>
        public DBControlStatement NextStatement { get; set; }
        #endregion Properties

        #region Methoden
        
        /// <summary>
        /// Wijzig het signaleringsprobleem
        /// </summary>
        /// <returns>True als gelukt</returns>
        public bool SaveProblem(ISqlBase sqlBase)
        {
            Logger.Trace("DBControlStatement.SaveProblem()");

            // ProblemId is written as it stands. The result is true only when a row with this
            // StatementId was updated, so an unknown id gives false, not an exception.
            string q = string.Format("update adbankafschrift set probleemid={0} where afschriftid={1}", ProblemId, StatementId);
            return sqlBase.ExecuteQuery(q, "", true) > 0;
        }

        /// <summary>
        /// Geeft het aanvangssaldo van het opgegeven record terug dat wordt aangetroffen vóór de minimale datum
        /// </summary>
        /// <param name="accountId">BankrekeningId van het bankafschrift</param>
        /// <param name="minDate">Vroegste datum</param>
        /// <returns>De eindsaldo van dit gedeclareerde bankafschrift. Als er geen record wordt aangetroffen wordt null terug gegeven.</returns>
        public static decimal? GetOpeningsBalance(int accountId, DateTime minDate, ISqlBase sqlBase)
        {
            Logger.Trace("DBControlStatement.GetOpeningsBalance({0},{1})", accountId, minDate);

            // Takes the end balance of the latest statement strictly before minDate, which serves
            // as the opening balance for the period. The yyyy-MM-dd format keeps the date literal
            // independent of the machine culture.
            var q = string.Format("select top 1 eindsaldo from adbankafschrift where bankrekeningid={0} and afschriftdatum < '{1}' order by afschriftdatum desc", accountId, minDate.ToString("yyyy-MM-dd"));
            var row = sqlBase.RetrieveDataTable(q,40).Select().FirstOrDefault();
            if (row != null) return (decimal)row["eindsaldo"];
            // No earlier statement yields null, not zero, so callers can tell "no history" apart
            // from a zero balance.
            return default;
        }

        /// <summary>
        /// Geeft de afschriften van het opgegeven bankafschrift terug
        /// </summary>
        /// <param name="accountId">BankrekeningId rekening</param>
        /// <param name="minDate">Minimale datum</param>
        /// <returns></returns>
        public static List<DBControlStatement> GetStatements(int accountId, DateTime minDate, ISqlBase sqlBase)
        {
            Logger.Trace("DBControlStatement.GetStatements({0}, {1})", accountId, minDate);

            // The left join keeps statements that have no posts yet, with postcount 0. The 'af'
            // column feeds postscredit and the 'bij' column feeds postsdebet. The aliases must
            // match the ColumnAttribute names, because RetrieveObjects maps columns by those
            // names. Rows come out in date order, then by statement number.
            string q = string.Format(@"
                select 
                    af.afschriftid as afschriftid, 
                    af.afschriftdatum as afschriftdatum, 
                    af.afschriftnummer as afschriftnummer, 
                    af.aantalposten as aantalposten, 
                    af.credit as credit, 
                    af.debet as debet, 
                    af.beginsaldo as beginsaldo, 
                    af.eindsaldo as eindsaldo, 
                    af.methode as methode, 
                    count(posts.bankpostid) as postcount, 
                    sum(af) as postscredit, 
                    sum(bij) as postsdebet, 
                    probleemid as probleemid
                from adbankafschrift as af 
                left join adbankpost as posts On 
                    posts.afschriftid=af.afschriftid 
                where 
                    af.bankrekeningid={0} and    
                    af.afschriftdatum >= {1}
                group by af.afschriftid, afschriftdatum, af.afschriftnummer, af.aantalposten, af.credit, af.debet, af.beginsaldo, af.eindsaldo, af.methode, probleemid
                order by afschriftdatum, af.afschriftnummer, af.aantalposten, af.credit, af.debet, af.beginsaldo, af.eindsaldo, af.methode
            ", accountId, minDate.Quote());

            return sqlBase.RetrieveObjects<DBControlStatement>(q, false);
        }
        #endregion Methoden
    }

    #endregion DBControlStatement

    #region DBPrognose

    /// <summary>
    /// Deze class bevat informatie over een prognose
    /// </summary>
    public class DBPrognose
    {
        #region Externe Properties
        /// <summary>
        /// Identificatienummer van deze prognose
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// PartnerId van deze prognose
        /// </summary>
        public int RelatieID { get; set; }

        /// <summary>
        /// AccountId van deze prognose
        /// </summary>
        public int AccountID { get; set; }

        /// <summary>
        /// ReferentieID van deze prognose
        /// </summary>
        public string ReferenceID { get; set; }

        /// <summary>
        /// Bedrag in centen van deze prognose
        /// </summary>
        public decimal AmountCents { get; set; }

        /// <summary>
        /// Bedrag van deze prognose
        /// </summary>
        public decimal Amount
        { get { return AmountCents; } }

        /// <summary>
        /// Betaalwijze van deze prognose
        /// </summary>
        public int PaymentMethod { get; set; }

        /// <summary>
        /// StatusId van deze prognose
        /// </summary>
        public int StatusID { get; set; }

        /// <summary>
        /// Schuldnummer van deze prognose
        /// </summary>
        public int DebtID { get; set; }

        /// <summary>
        /// Uitvoeringsdatum van deze prognose
        /// </summary>
        public DateTime PaymentDate { get; set; }

        /// <summary>
        /// Datum van deze prognose
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// PlusPlusbedrag in centen van deze prognose
        /// </summary>
        public decimal DeltaPlusAmountCents { get; set; }

        /// <summary>
        /// PlusMinBedrag in centen van deze prognose
        /// </summary>
        public decimal DeltaMinAmountCents { get; set; }

        /// <summary>
        /// Dagen van deze prognose
        /// </summary>
        public int DeltaDays { get; set; }

        /// <summary>
        /// Bankrekening van deze prognose
        /// </summary>
        public string Partner { get; set; }

        /// <summary>
        /// Naamstelling van deze prognose
        /// </summary>
        public string PartnerName { get; set; }

        /// <summary>
        /// PaymentCode van deze prognose
        /// </summary>
        public int PaymentType { get; set; }

        /// <summary>
        /// Betaalomschrijving van deze prognose
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// VerplichtingsId van deze prognose
        /// </summary>
        public int ObligationID { get; set; }

        /// <summary>
        /// Rubriek/type
        /// </summary>
        public int Type { get; set; }
        #endregion Externe Properties

        #region Methoden
        /// <summary>
        /// Geeft de gegevens van de oorsponkelijke prognose
        /// </summary>
        /// <param name="id">Onze prognose</param>
        /// <returns>DBPrognose</returns>
        public static DBPrognose GetPrognoseByID(int id, ISqlBase sqlBase)
        {
            Logger.Trace("DBPrognose.GetPrognoseByID({0})", id);

            string q = string.Format(@"
                select 
                    adprognose.prognoseid as ID, 
                    adprognose.bankrekeningid As AccountID, 
                    adverplichting.plusminbedrag As DeltaMinAmountCents, 
                    adverplichting.plusplusbedrag As DeltaPlusAmountCents, 
                    adverplichting.vsoortid As PaymentType, 
                    adprognose.bedrag As AmountCents, 
                    adprognose.betaalwijzeid as PaymentMethod, 
                    statusid as StatusID, 
                    adverplichting.schuldid as DebtID, 
                    adprognose.uitvoering as PaymentDate, 
                    adprognose.datum As Date, 
                    adverplichting.bankrekening as Partner, 
                    adverplichting.naamstelling as PartnerName,
                    adverplichting.plusmindag As DeltaDays,
                    adverplichting.betaalomschrijving As Description, 
                    adprognose.betaalkenmerk As ReferenceID,
                    adprognose.verplichtingid As ObligationID,
                    adverplichting.rubriekid As Type
                from adprognose
                inner join adverplichting on adprognose.verplichtingid=adverplichting.verplichtingid
                
                where adprognose.prognoseid = {0}", id);
            // Null when no prognose has this id, or when its obligation is missing, since the
            // inner join drops such rows.
            return sqlBase.RetrieveObjects<DBPrognose>(q, false).FirstOrDefault();
        }

        /// <summary>
        /// Leest alle prognoses behorende bij de opgegeven bankrekening
        /// </summary>
        /// <param name="accountId">BankrekeningId</param>
        /// <returns>List van DBPrognose</returns>
        public static List<DBPrognose> GetPrognosesByAccount(int accountId, ISqlBase sqlBase, int extraDays = 0)
        {
            Logger.Trace("DBPrognose.GetPrognoseByAccount({0},{1})", accountId, extraDays);

            // Only prognoses marked for processing are read. The date window reaches past
            // dbo.werkdatum() by the obligation's plusmindag plus extraDays. With plusmindag 3 and
            // extraDays 2, prognoses dated up to five days after the work date are included. The
            // left join keeps prognoses whose obligation account has no rlbankrekeningen row.
            var q = string.Format(@"
                    select 
                        adprognose.prognoseid as ID, 
                        adprognose.bankrekeningid As AccountID, 
                        adverplichting.plusminbedrag As DeltaMinAmountCents, 
                        rlbankrekeningen.relatieid,
                        adverplichting.plusplusbedrag As DeltaPlusAmountCents, 
                        adverplichting.vsoortid As PaymentType, 
                        adprognose.bedrag As AmountCents, 
                        adprognose.betaalwijzeid as PaymentMethod, 
                        statusid as StatusID, 
                        adverplichting.schuldid as DebtID, 
                        adprognose.uitvoering as PaymentDate, 
                        adprognose.datum As Date, 
                        adverplichting.bankrekening as Partner, 
                        adverplichting.naamstelling as PartnerName,
                        adverplichting.plusmindag As DeltaDays,
                        adverplichting.betaalomschrijving As Description, 
                        adverplichting.betaalkenmerk As ReferenceID,
                        adprognose.verplichtingid As ObligationID,
                        adverplichting.rubriekid As Type
                    from adprognose
                    inner join adverplichting on adprognose.verplichtingid=adverplichting.verplichtingid
                    LEFT JOIN rlbankrekeningen ON adverplichting.bankrekeningid = rlbankrekeningen.bankrekeningid 
                    where adprognose.verwerken = 1 AND adprognose.bankrekeningid = {0} AND adprognose.datum <= dateadd(day, adverplichting.plusmindag + {1}, dbo.werkdatum())",
               accountId, extraDays);

            // Aliases must equal the DBPrognose property names for RetrieveObjects to fill them.
            // The selected relatieid column, named after the RelatieID property, is spelled in
            // lower case.
            return sqlBase.RetrieveObjects<DBPrognose>(q, false);
        }

        /// <summary>
        /// Geeft de lijst met alle storno te verwachten facturen terug
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="amountpost"></param>
        /// <param name="postDate"></param>
        /// <returns></returns>
        public static List<DBPrognose> GetStornoPrognoses(int accountId, decimal amountpost, DateTime postDate, ISqlBase sqlBase)
        {
            Logger.Trace("DBPrognose.GetStornpPrognoses({0}, {1}, {2})", accountId, amountpost, postDate);

            // Finds expected payments that a reversal post may undo. The stored amount must be the
            // exact negation of the post amount, so a post of 50 matches a prognose of -50.
            // Execution must fall in the seven days before the post date, so a post on the 10th
            // matches execution on the 3rd or later. Only prognoses in a payment run with status
            // 22 to 29, or 97, are returned.
            string q = string.Format(@"
                SELECT 
                    adprognose.prognoseid as ID, 
                    adprognose.betaalwijzeid as PaymentMethod, 
                    adverplichting.schuldid as DebtID, 
                    adprognose.uitvoering as PaymentDate, 
                    adverplichting.bankrekening as Partner, 
                    adverplichting.naamstelling as PartnerName,
                    adprognose.verplichtingid As ObligationID,
                    adverplichting.rubriekid As Type
                FROM adprognose INNER JOIN adverplichting ON adprognose.verplichtingid = adverplichting.verplichtingid
                WHERE adprognose.bankrekeningid={0}
                AND adprognose.bedrag=- {1}
                AND adprognose.datum<= '{2}'
                AND adprognose.uitvoering >= '{3}'
                AND adprognose.betaalrunid>0 AND ((adprognose.statusid >= 22 AND adprognose.statusid < 30) or adprognose.statusid=97)", accountId, amountpost.ToString(CultureInfo.InvariantCulture), postDate.ToString("yyyy-MM-dd"), postDate.Subtract(new TimeSpan(7, 0, 0, 0)).ToString("yyyy-MM-dd"));

            // Only the selected fields are filled. Amount, StatusID, Date and the tolerance fields
            // keep their default values on these results.
            return sqlBase.RetrieveObjects<DBPrognose>(q, false);
        }
        #endregion Methoden
    }
    #endregion

    #region ImportedStatementXp

    /// <summary>
    /// Deze class bevat een ingelezen afschrift
    /// </summary>
    [TableAttribute("adbank")]
    public class ImportedStatementXp : SqlObject<ImportedStatementXp>, IImportedStatement
    {
        #region Properties

        /// <summary>
        /// Afschriftid van dit afschrift
        /// </summary>
        [ColumnAttribute("afschriftid")]
        public long AfschriftID { get; set; }

        /// <summary>
        /// Afschriftnummer uit de bank
        /// </summary>
        [ColumnAttribute("nummer")]
        public long AfschriftNummer { get; set; }

        /// <summary>
        /// Boekdatum van dit afschrift
        /// </summary>
        [ColumnAttribute("boekdatum")]
        public DateTime BoekDatum { get; set; }

        /// <summary>
        /// Beginsaldo van dit afschrift
        /// Pelvitia runs into annoying overflow errors if the type is decimal. Only the money.dll supports decimals for beginsaldo/eindsaldo. 
        /// This is because the type in the xp database is an int.
        /// This parameter is not used for anything important and only informational, so changing these types should be a safe thing to do.
        /// </summary>
        [ColumnAttribute("beginsaldo")]
        public int BeginSaldoXp { get; set; }

        /// <summary>
        /// Beginsaldo van dit afschrift
        /// </summary>
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        public decimal StartSaldo
        {
            get
            {
                // The column holds a whole number, so the decimal read back never has a fractional
                // part.
                return Convert.ToDecimal(this.BeginSaldoXp);
            }

            set
            {
                // Convert.ToInt32 rounds to the nearest even whole number, so 12.5 is stored as 12
                // and 13.5 as 14. It throws OverflowException for values outside the int range, so
                // fractional balances do not survive a round trip.
                this.BeginSaldoXp = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Eindsaldo van dit afschrift
        /// </summary>
        [ColumnAttribute("eindsaldo")]
        public int EindSaldoXp { get; set; }

        /// <summary>
        /// Eindsaldo van dit afschrift
        /// </summary>
        public decimal EndSaldo
        {
            get
            {
                return Convert.ToDecimal(this.EindSaldoXp);
            }

            set
            {
                // Same conversion as StartSaldo: rounds half to even, so 13.5 becomes 14, and it
                // throws OverflowException outside the int range.
                this.EindSaldoXp = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Aantal posten in dit afschrift
        /// </summary>
        [ColumnAttribute("aantalposten")]
        public int AantalPosten { get; set; }

        /// <summary>
        /// ProbleemId met dit afschrift
        /// </summary>
        [ColumnAttribute("probleemid")]
        public int ProbleemID { get; set; }

        /// <summary>
        /// Bankrekeningid van het mandant
        /// </summary>
        [ColumnAttribute("rekdogid")]
        public long BankrekeningId { get; set; }

        /// <summary>
        /// Encoding methode
        /// </summary>
        [ColumnAttribute("methode")]
        public int Methode { get; set; }

        /// <summary>
        /// True indien intrastatafschrift
        /// </summary>
        public bool Intrastat
        {
            // Methode 10 marks an intrastat statement; all other methods give false.
            get { return Methode == 10; }
        }

        /// <summary>
        /// Wordt bepaald in DBBankImport
        /// </summary>
        public int Skipped { get; set; }
        #endregion Properties

        #region Methoden

        /// <summary>
        /// Geeft alle ingelezen afschriften terug
        /// </summary>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements()");

            // Every item implements IImportedStatement, so the 'as' cast never yields null here.
            return GetObjects(sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft een InternalStatement terug
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(string accoundId, DateTime startDate, DateTime endDate, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0},{1},{2}", accoundId, startDate, endDate);

            // Quotes in the account are doubled for the SQL literal, and a null account becomes an
            // empty string. Both dates are inclusive and formatted yyyy-MM-dd.
            return GetObjects("afschriftdatum >= '" + startDate.ToString("yyyy-MM-dd") + "' AND afschriftdatum <= '" + endDate.ToString("yyyy-MM-dd") + "' \r\n                                 AND rekening = '" + (accoundId ?? string.Empty).Replace("'", "''") + "'", sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft een InternalStatement terug
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(string accountId, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0})", accountId);

            return GetObjects("rekening = '" + (accountId ?? string.Empty).Replace("'", "''") + "'", sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft het laatste afschrift van de rekening terug
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public static IImportedStatement GetLastStatement(string accountId, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0})", accountId);

            // Ordering by date descending places the most recent statement first. Quotes are
            // doubled and null is treated as an empty account.
            return GetObject("rekening = '" + (accountId ?? string.Empty).Replace("'", "''") + "' Order By afschriftdatum desc ", sqlBase);
        }

        /// <summary>
        /// Deletes this bankafschrift
        /// </summary>
        /// <returns></returns>
        public bool Delete(ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.Delete()");

            // Removes the adbank row with this AfschriftID. The result is true only when
            // at least one row was deleted.
            string query = string.Format("DELETE from adbank where afschriftid = {0}", this.AfschriftID);
            return sqlBase.ExecuteQuery(query, "", true) > 0;
        }

        /// <summary>
        /// Deze equals gebruikt niet de ID's maar simpelweg het aantal posten en daarvan het saldo
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Logger.Trace("ImportedStatement.Euals(obj)");

            if (obj == null) return false;
            // Only an object of exactly type BankStatement is compared on content; subclasses fall
            // through to base.Equals. Equality means the same post count, end balance and start
            // balance, so two different statements with matching totals count as equal.
            if (obj.GetType() == typeof(BankStatement))
            {
                var s = obj as BankStatement;
                // For this class the saldi are whole-number values converted from int, so a
                // BankStatement balance with cents never equals them.
                return (this.AantalPosten == s.Posts.Count && this.EndSaldo == s.CurrentBalance.Amount && this.StartSaldo == s.InitialBalance.Amount);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Gets this bankstatement's hash code
        /// </summary>
        /// <returns> The hash code </returns>
        public override int GetHashCode()
        {
            // Left on the base implementation, so the hash agrees with base.Equals but not with
            // the content comparison against BankStatement. Don't use BankStatement and this type
            // together as keys in one hash set.
            return base.GetHashCode();
        }
        #endregion Methoden
    }
    #endregion ImportedStatementXp

    #region ImportedStatementCee

    /// <summary>
    /// Deze class bevat een ingelezen afschrift
    /// </summary>
    [TableAttribute("adbankafschrift")]
    public class ImportedStatementCee : SqlObject<ImportedStatementCee>, IImportedStatement
    {
        #region Properties

        /// <summary>
        /// Afschriftid van dit afschrift
        /// </summary>
        [ColumnAttribute("afschriftid")]
        public long AfschriftID { get; set; }

        /// <summary>
        /// Afschriftnummer uit de bank
        /// </summary>
        [ColumnAttribute("afschriftnummer")]
        public long AfschriftNummer { get; set; }

        /// <summary>
        /// Boekdatum van dit afschrift
        /// </summary>
        [ColumnAttribute("afschriftdatum")]
        public DateTime BoekDatum { get; set; }

        /// <summary>
        /// Beginsaldo van dit afschrift
        /// </summary>
        [ColumnAttribute("beginsaldo")]
        public decimal StartSaldo { get; set; }

        /// <summary>
        /// Eindsaldo van dit afschrift
        /// </summary>
        [ColumnAttribute("eindsaldo")]
        public decimal EndSaldo { get; set; }

        /// <summary>
        /// Aantal posten in dit afschrift
        /// </summary>
        [ColumnAttribute("aantalposten")]
        public int AantalPosten { get; set; }

        /// <summary>
        /// ProbleemId met dit afschrift
        /// </summary>
        [ColumnAttribute("signaalid")]
        public int ProbleemID { get; set; }

        /// <summary>
        /// Bankrekeningid van het mandant
        /// </summary>
        [ColumnAttribute("bankrekeningid")]
        public long BankrekeningId { get; set; }

        /// <summary>
        /// Encoding methode
        /// </summary>
        [ColumnAttribute("methode")]
        public int Methode { get; set; }

        /// <summary>
        /// Wordt bepaald in DBBankImport
        /// </summary>
        public int Skipped { get; set; }

        /// <summary>
        /// True indien intrastatafschrift
        /// </summary>
        public bool Intrastat
        {
            // Methode 10 marks an intrastat statement, as in the Xp variant.
            get { return Methode == 10; }
        }


        #endregion Properties


        #region Methoden

        /// <summary>
        /// Geeft alle ingelezen afschriften terug
        /// </summary>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements()");

            return GetObjects(sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft een InternalStatement terug
        /// </summary>
        /// <param name="accoundId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(string accoundId, DateTime startDate, DateTime endDate, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0},{1},{2}", accoundId, startDate, endDate);

            // Same filter as the Xp variant: inclusive dates in yyyy-MM-dd, quotes doubled, and
            // null read as an empty account.
            return GetObjects("afschriftdatum >= '" + startDate.ToString("yyyy-MM-dd") + "' AND afschriftdatum <= '" + endDate.ToString("yyyy-MM-dd") + "' \r\n                                 AND rekening = '" + (accoundId ?? string.Empty).Replace("'", "''") + "'", sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft een InternalStatement terug
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public static List<IImportedStatement> GetStatements(string accountId, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0})", accountId);

            return GetObjects("rekening = '" + (accountId ?? string.Empty).Replace("'", "''") + "'", sqlBase).Select(x => x as IImportedStatement).ToList();
        }

        /// <summary>
        /// Geeft het laatste afschrift van de rekening terug
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public static IImportedStatement GetLastStatement(string accountId, ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.GetStatements({0})", accountId);

            // Descending date order puts the latest statement of the account first.
            return GetObject("rekening = '" + (accountId ?? string.Empty).Replace("'", "''") + "' Order By afschriftdatum desc ", sqlBase);
        }

        /// <summary>
        /// Deletes this bankafschrift
        /// </summary>
        /// <returns></returns>
        public bool Delete(ISqlBase sqlBase)
        {
            Logger.Trace("ImportedStatement.Delete()");

            // True only when a row with this AfschriftID was deleted.
            string query = string.Format("DELETE from adbankafschrift where afschriftid = {0}", this.AfschriftID);
            return sqlBase.ExecuteQuery(query, "", true) > 0;
        }

        /// <summary>
        /// Deze equals gebruikt niet de ID's maar simpelweg het aantal posten en daarvan het saldo
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Exact type check as in the Xp variant: subclasses of BankStatement use base.Equals.
            // Post count and both saldi must all match.
            if (obj.GetType() == typeof(BankStatement))
            {
                var s = obj as BankStatement;
                return (this.AantalPosten == s.Posts.Count && this.EndSaldo == s.CurrentBalance.Amount && this.StartSaldo == s.InitialBalance.Amount);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Gets this bankstatement's hash code
        /// </summary>
        /// <returns> The hash code </returns>
        public override int GetHashCode()
        {
            // Base hash only, consistent with base.Equals rather than the content comparison
            // above.
            return base.GetHashCode();
        }
        #endregion Methoden
    }
    #endregion ImportedStatementCee

    #region ReadReport

    /// <summary>
    /// Deze class bevat het bankindexverslag
    /// </summary>
    public class ReadReport
    {
        #region Properties
        /// <summary>
        /// Identifictieanummer van dit rapport
        /// </summary>
        [ColumnAttribute("verslagid")]
        public int ReportId { get; set; }

        /// <summary>
        /// DossierId van dit rapport
        /// </summary>
        [ColumnAttribute("dossierid")]
        public int Dossierid { get; set; }

        /// <summary>
        /// Model van dit rapport
        /// </summary>
        [ColumnAttribute("modelid")]
        public int ModelId { get; set; }

        /// <summary>
        /// Betreft van dit rapport
        /// </summary>
        [ColumnAttribute("betreft")]
        public string Betreft { get; set; }

        /// <summary>
        /// PartnerId van dit rapport
        /// </summary>
        [ColumnAttribute("door")]
        public int Door { get; set; }

        /// <summary>
        /// The report counters are stored in generic columns t1, l1 to l23, m3 to m5, d1 and d2.
        /// The property names carry their meaning, so moving a property to another column changes
        /// which counter the stored report shows.
        /// </summary>
        [ColumnAttribute("start")]
        public DateTime Start { get; set; }

        [ColumnAttribute("klaar")]
        public DateTime Klaar { get; set; }

        [ColumnAttribute("resultaat")]
        public int Resultaat { get; set; }

        [ColumnAttribute("t1")]
        public string Bank { get; set; }

        /// <summary>
        /// l1 to l23 are read as int, so every counter must fit in an int column.
        /// </summary>
        [ColumnAttribute("l1")]
        public int AfschriftenCount { get; set; }

        [ColumnAttribute("l2")]
        public int BankpostenCount { get; set; }

        [ColumnAttribute("l3")]
        public int BijboekingenCount { get; set; }

        [ColumnAttribute("l4")]
        public int AfboekingenCount { get; set; }

        [ColumnAttribute("l5")]
        public int EerderIngelezenCount { get; set; }

        [ColumnAttribute("l6")]
        public int NieuwIngelezenAfschriftenCount { get; set; }

        [ColumnAttribute("l7")]
        public int NieuwIngelezenPostenCount { get; set; }

        [ColumnAttribute("l8")]
        public int VoorDatumBankControleCount { get; set; }

        [ColumnAttribute("l9")]
        public int OnvolledigCount { get; set; }

        [ColumnAttribute("l10")]
        public int AfgeslotenRekeningenCount { get; set; }

        [ColumnAttribute("l11")]
        public int BekendValutairSaldoCount { get; set; }

        [ColumnAttribute("l12")]
        public int VerbeterdCount { get; set; }

        [ColumnAttribute("l13")]
        public int ProblemenCount { get; set; }

        [ColumnAttribute("l14")]
        public int OnbekendeRekeningenCount { get; set; }

        [ColumnAttribute("l15")]
        public int FoutCount { get; set; }

        [ColumnAttribute("l16")]
        public int ValutairSaldoCount { get; set; }

        [ColumnAttribute("l17")]
        public int AantalBestandenCount { get; set; }

        [ColumnAttribute("l18")]
        public int VerwerkteAfboekingenCount { get; set; }

        [ColumnAttribute("l19")]
        public int MogelijkOnvolledigCount { get; set; }

        [ColumnAttribute("l20")]
        public int AfgeslotenDossiersCount { get; set; }

        [ColumnAttribute("l21")]
        public int StornoCount { get; set; }

        [ColumnAttribute("l22")]
        public int VerkeerdDossierCount { get; set; }

        [ColumnAttribute("l23")]
        public int MogenOntbrekenCount { get; set; }

        /// <summary>
        /// m3 to m5 hold text lists next to their counters: unknown accounts (l14), closed dossiers
        /// (l20) and closed accounts (l10).
        /// </summary>
        [ColumnAttribute("m3")]
        public string OnbekendeRekeningen { get; set; }

        [ColumnAttribute("m4")]
        public string AfgeslotenDossiers { get; set; }

        [ColumnAttribute("m5")]
        public string AfgeslotenRekeningen { get; set; }

        /// <summary>
        /// d1 and d2 are the first and last dates stored with the report.
        /// </summary>
        [ColumnAttribute("d1")]
        public DateTime FirstDate { get; set; }

        [ColumnAttribute("d2")]
        public DateTime LastDate { get; set; }
        #endregion Properties
    }

    #endregion ReadReport

}
