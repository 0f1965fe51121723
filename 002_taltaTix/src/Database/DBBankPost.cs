/*
 * Holds one bank statement line read from adbankpost joined to its statement in adbankafschrift.
 * It splits the signed cent amount into debit and credit parts and flags reversals by matching the
 * description against fixed phrases. It writes a matched prognose back to the database. Both
 * static loaders pass their results through WithBase, so each loaded post carries the ISqlBase and
 * session that SaveMapping needs later. A post built with the parameterless constructor has
 * neither, so SaveMapping can only run on loaded posts or on posts made with the two-argument
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using _selraLio.Interfaces;
using _selraLio.General;
using _selraLio;
using System.Globalization;
using _elmeVik;

namespace _taltaTix.Database
{
    [Obsolete]
    public class DBBankPost
    {
        public int ID { get; set; }

        public string Summary { get; set; } //The actual payment description (without reference id)
        public string Rest { get; set; } //Additional description free format like needed by bank
        /// <summary>
        /// Joins Summary and Rest with no separator. A null part adds nothing, so the result is
        /// null-free even when both parts are missing.
        /// </summary>
        public string Description { get { return Summary + Rest; } }

        /// <summary>
        /// True when any Stornos pattern matches the combined Description, ignoring case.
        /// Regex.IsMatch searches the whole text, so a pattern matches anywhere in it, including
        /// the last pattern, which is a plain phrase.
        /// </summary>
        public bool IsStorno
        {
            get
            {
                //-- zit er een storno instructie in de omschrijving? dan wordt het rechts betaalkenmerk van de payment genegeerd 
                return Stornos.Any(x => Regex.IsMatch(Description, x, RegexOptions.IgnoreCase));
            }
        }

        public string ReferenceID { get; set; } // betaalkenmerken
        public DateTime WorkDate { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountCents { get; set; } // cents
        /// <summary>
        /// Only a negative amount counts as debit, returned as a positive number: -1250 gives 1250
        /// here and 0 for CreditCents. An amount of 0 gives 0 for both.
        /// </summary>
        public decimal DebetCents { get { return AmountCents < 0 ? AmountCents * -1 : 0; } }
        /// <summary>
        /// Only a positive amount counts as credit. Together with DebetCents, at most one of the
        /// two is non-zero.
        /// </summary>
        public decimal CreditCents { get { return AmountCents > 0 ? AmountCents : 0; } }
        public string Partner { get; set; }
        public string PartnerName { get; set; }
        public int BankCode { get; set; }
        public int EndToEndID { get; set; } // end to end identificatie

        /// <summary>
        /// Written into adprognose.statusid by SaveMapping. The value 97 together with
        /// MapTo.PaymentType 4280 adds an extra obligation update.
        /// </summary>
        public int MapStatus { get; set; }
        /// <summary>
        /// The prognose this post is matched to. SaveMapping sends nothing and returns false while
        /// this is null.
        /// </summary>
        public DBPrognose MapTo { get; set; }
        public DBPrognose MapToStorno { get; set; }

        /// <summary>
        /// Leaves sqlBase and velraVexSession unset. For loaded posts, WithBase fills them in
        /// afterwards.
        /// </summary>
        public DBBankPost() { }

        private ISqlBase sqlBase;
        private VelraVexSession velraVexSession;

        /// <summary>
        /// Gives a new post the database and session that SaveMapping uses.
        /// </summary>
        public DBBankPost(ISqlBase sqlBase, VelraVexSession velravexSession)
        {
            this.sqlBase = sqlBase;
            this.velraVexSession = velravexSession;
        }

        /// <summary>
        // herkenningswoorden bij storno
        /// </summary>
        private static string[] Stornos = new string[] {
            @".*storno.*administratieve.*reden.*",
            @".*storno.*geen.*INCASSOMACHTIGING.*",
            @".*storno.*NIET.*AKKOORD.*AFSCHRIJVING.*",
            @".*storno.*CORRECTIE.*",
            @".*rekeningnummer.*onbekend.*",
            @".*stemmen.*niet.*overeen.*",
            @".*uw.*bet.*tgv.*is.*onjuist.*",
            @"Storno Europese incasso Reden"
        };

        /// <summary>
        /// Get bank post by id.
        /// </summary>
        /// <param name="post"></param>
        /// <returns></returns>
        [Obsolete]
        public static DBBankPost GetPostbyId(int post, ISqlBase sqlBase)
        {
            _elmeVik.Logger.Trace("DBBankPost.GetPostbyId({0})", post);

            // Loads Rest and ReferenceID from their own columns, unlike GetPostsForAccount. The
            // inner join leaves out a post that has no statement row. The result is null when no
            // row matches the id.
            return WithBase(sqlBase.RetrieveObjects<DBBankPost>($@"
                select p.bankpostid as ID, 
                    p.omschrijving as Summary, 
                    p.rest as Rest, 
                    p.betaalkenmerk as ReferenceID, 
                    p.rekendatum as WorkDate, 
                    p.datum as Date, 
                    p.bedrag as AmountCents, 
                    p.tegenrekening as Partner, 
                    p.naamstelling as PartnerName, 
                    p.bankcode as Bankcode, 
                    p.endtoendid as EndToEndID
                from adbankpost p 
                inner join adbankafschrift a on a.afschriftid=p.afschriftid 
                where p.bankpostid={post}"), sqlBase).FirstOrDefault();
        }

        /// <summary>
        /// Get account's bank posts.
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="sqlBase"></param>
        /// <param name="where"></param>
        /// <param name="notProcessed"></param>
        /// <returns></returns>
        [Obsolete]
        public static List<DBBankPost> GetPostsForAccount(int accountId, ISqlBase sqlBase, string where = "", bool notProcessed = true)
        {
            _elmeVik.Logger.Trace("DBBankPost.GetPostsForAccount({0},{1},{2})", accountId, where, notProcessed);

            // By default, only rows whose verwerking is 5 or 9 are returned. Passing notProcessed
            // as false drops this filter.
            string sNotProcessed = " AND p.verwerking in (5,9)";
            if (!notProcessed)
                sNotProcessed = "";

            // Rest and ReferenceID come back as empty strings, so Description equals Summary and
            // IsStorno sees only Summary. The where text is appended as-is after the account
            // filter, so it must start with its own connector such as AND.
            return WithBase(sqlBase.RetrieveObjects<DBBankPost>(
                $@"
                      select p.bankpostid as ID, 
                        p.omschrijving as Summary, 
                        '' as Rest, 
                        '' as ReferenceID, 
                        p.rekendatum as WorkDate, 
                        p.datum as Date, 
                        p.bedrag as AmountCents, 
                        p.tegenrekening as Partner, 
                        p.naamstelling as PartnerName, 
                        p.bankcode as Bankcode, 
                        p.endtoendid as EndToEndID
                        from adbankpost p 
                        inner join adbankafschrift a on a.afschriftid=p.afschriftid  
                        where a.bankrekeningid={accountId} {where} {sNotProcessed}"), sqlBase);
        }

        /// <summary>
        /// The posts that RetrieveObjects built get the database and session that SaveMapping uses.
        /// </summary>
        private static List<DBBankPost> WithBase(List<DBBankPost> posts, ISqlBase sqlBase)
        {
            // A null list passes through unchanged. The session always comes from
            // VelraVexSession.Instance, not from a constructor argument.
            posts?.ForEach(p => { p.sqlBase = sqlBase; p.velraVexSession = VelraVexSession.Instance; });
            return posts;
        }

        /// <summary>
        /// Saves the mapping of the Prognose to BankPost.
        /// </summary>
        /// <param name="creator"></param>
        /// <returns></returns>
        [Obsolete]
        public bool SaveMapping(string creator = "automatisch")
        {
            Logger.Trace("DBBankPost.SaveMapping({0})", creator);

            if (MapTo != null)
            {
                List<string> list = null;
                // Reads the "dotnet" flag, which defaults to false. Both branches build the same
                // three statements in the same order: the processing record, then the prognose
                // status, then the bank post marked as processed.
                if (velraVexSession.SystemDictionary.GetAs<bool>("dotnet", false))
                {
                    // AmountCents is formatted with the invariant culture, so 12.50 is sent as
                    // 12.50 and not 12,50 on a Dutch system. Single quotes in creator are doubled,
                    // so d'Arc becomes 'd''Arc'. A null creator becomes an empty quoted string.
                    list = new List<string>
                    {
                        $@"INSERT INTO adverwerking(bankpostid, verplichtingid, prognoseid, rubriekid, bedrag, schuldid,door) 
                        VALUES ({ID}, {MapTo.ObligationID}, {MapTo.ID},{MapTo.Type},{AmountCents.ToString(CultureInfo.InvariantCulture)}, {MapTo.DebtID}, '{creator?.Replace("'", "''")}')",
                        $@"UPDATE adprognose 
                        SET 
                            statusid = {MapStatus} , 
                            verwerken = 0, 
                            betaalbaar = 0
                        WHERE 
                            prognoseid = {MapTo.ID}",
                        $@"UPDATE adbankpost
                           SET
                                verwerking=6,
                                verwerkteposten=1,
                                verwerktbedrag={AmountCents.ToString(CultureInfo.InvariantCulture)}
                            WHERE
                                bankpostid = {ID}"
                    };
                }
                else
                {
                    list = new List<string>
                    {
                        $@"INSERT INTO adverwerking(bankpostid, verplichtingid, prognoseid, rubriekid, bedrag, schuldid,door) 
                        VALUES ({ID}, {MapTo.ObligationID}, {MapTo.ID},{MapTo.Type},{AmountCents.ToString(CultureInfo.InvariantCulture)}, {MapTo.DebtID}, '{creator?.Replace("'", "''")}')",
                        $@"UPDATE adprognose 
                        SET 
                            statusid = {MapStatus} , 
                            verwerken = 0, 
                            betaalbaar = 0
                        WHERE 
                            prognoseid = {MapTo.ID}",
                        $@"UPDATE adbankpost
                           SET
                                verwerking=6,
                                verwerkteposten=1,
                                verwerktbedrag={AmountCents.ToString(CultureInfo.InvariantCulture)}
                            WHERE
                                bankpostid = {ID}"
                    };
                }
                // Only this combination adds a fourth statement. It sets aantal to 32 and aantal2
                // to 0 on the obligation linked to the mapped prognose.
                if (MapTo.PaymentType == 4280 && MapStatus == 97)
                {
                    list.Add($@"
                            update adverplichting set aantal = 32, aantal2 = 0 
                            from adprognose 
                            inner join 
                                adverplichting on adprognose.verplichtingid = adverplichting.verplichtingid
                            where 
                                adprognose.prognoseid = {MapTo.ID}");
                }
                // The statements are handed over as one list, in the order built above. The method
                // returns whatever ExecuteQueriesSafely reports.
                return sqlBase.ExecuteQueriesSafely(list);
            }
            return false;
        }
    }
}
