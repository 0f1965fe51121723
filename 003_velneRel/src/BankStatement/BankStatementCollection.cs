/*
 * Turns parsed CAMT.052, CAMT, MT940 or ING CSV input into one collection of bank accounts. Each
 * factory converts its document into BankStatement objects through the matching BankStatement
 * factory. It groups them by AccountId and builds one BankAccount per group, copying the
 * identifying fields from the group's first statement. Format records the source: 2 for both CAMT
 * kinds, 1 for MT940 and 5 for ING CSV. Merge then folds accounts from another collection into
 * this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _velneRel.CAMT;
using _velneRel.ING.CSV;
using _velneRel.MT940;

namespace _velneRel.BankStatement
{
    public class BankStatementCollection
    {
        public int Format { get; set; }
        public string ID { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Fixed at false for every source format.
        /// </summary>
        public bool HasIntrastat => false;
        public List<BankAccount> Accounts { get; set; } = new List<BankAccount>();

        /// <summary>
        /// Accounts whose AccountId is new here are added as they stand. For an existing account,
        /// only the statements are appended, with no de-duplication, so merging the same input
        /// twice doubles them. The account's FirstDate and LastDate are left unchanged.
        /// </summary>
        public void Merge(BankStatementCollection otherCollection)
        {
            foreach (var account in otherCollection.Accounts)
            {
                // Only the first account with an equal AccountId receives the statements.
                var currentAccount = Accounts.FirstOrDefault(x => x.AccountId == account.AccountId);
                if (currentAccount == null)
                {
                    Accounts.Add(account);
                }
                else
                {
                    currentAccount.Statements.AddRange(account.Statements);
                }
            }
        }

        public static BankStatementCollection FromCamt052(CAMT052Document doc)
        {
            // Within each group, FirstDate is the FirstPostDate of the statement with the earliest
            // CreationDate. LastDate is the LastPostDate of the statement with the latest one. For
            // example, with statements created on day 1 and day 3, the bounds come from those two
            // statements. GroupBy never yields an empty group, so the MinValue branch is not
            // reached. A missing header leaves Date at MinValue and ID at null.
            var collection = new BankStatementCollection()
            {
                Format = 2,
                Date = doc.Data.Header != null ? doc.Data.Header.CreationDateTime : DateTime.MinValue,
                ID = doc.Data.Header != null ? doc.Data.Header.MessageId : null,
                Accounts = BankStatement.FromCAMT052(doc).GroupBy(x => x.AccountId).Select(g => new BankAccount
                {
                    AccountId = g.FirstOrDefault()?.AccountId,
                    IBAN = g.FirstOrDefault()?.IBAN,
                    BIC = g.FirstOrDefault()?.BIC,
                    OtherId = g.FirstOrDefault()?.OtherId,
                    FirstDate = g.Any() ? g.OrderBy(x => x.CreationDate).FirstOrDefault().FirstPostDate : DateTime.MinValue,
                    LastDate = g.Any() ? g.OrderByDescending(x => x.CreationDate).FirstOrDefault().LastPostDate : DateTime.MinValue,
                    Statements = g.ToList()
                }).ToList()
            };
            return collection;
        }

        public static BankStatementCollection FromCAMT(CAMTDocument doc)
        {
            // Works like FromCamt052 but also fills Id, Bank and DownLoadDate. The unguarded
            // FirstOrDefault() for DownLoadDate relies on groups being non-empty.
            var collection = new BankStatementCollection()
            {
                Format = 2,
                Date = doc.Data.Header != null ? doc.Data.Header.CreationDateTime : DateTime.MinValue,
                ID = doc.Data.Header != null ? doc.Data.Header.MessageId : null,
                Accounts = BankStatement.FromCAMT(doc).GroupBy(x => x.AccountId).Select(g => new BankAccount
                {
                    Id = g.FirstOrDefault()?.Id,
                    DownLoadDate = g.FirstOrDefault().CreationDate,
                    AccountId = g.FirstOrDefault()?.AccountId,
                    IBAN = g.FirstOrDefault()?.IBAN,
                    BIC = g.FirstOrDefault()?.BIC,
                    Bank = g.FirstOrDefault()?.Bank,
                    OtherId = g.FirstOrDefault()?.OtherId,
                    FirstDate = g.Any() ? g.OrderBy(x => x.CreationDate).FirstOrDefault().FirstPostDate : DateTime.MinValue,
                    LastDate = g.Any() ? g.OrderByDescending(x => x.CreationDate).FirstOrDefault().LastPostDate : DateTime.MinValue,
                    Statements = g.ToList()
                }).ToList()
            };
            return collection;
        }

        public static BankStatementCollection FromMT940(Mt940Document doc)
        {
            // MT940 has no message header, so Date is the first statement's OpeningBalanceDate, or
            // MinValue when the document has no statements. FirstDate and LastDate come only from
            // the first statement's StartDate and EndDate, without ordering by date.
            var collection = new BankStatementCollection()
            {
                Format = 1,
                Date = doc.Statements.FirstOrDefault()?.OpeningBalanceDate ?? DateTime.MinValue,
                ID = null,
                Accounts = BankStatement.FromMT940(doc).GroupBy(x => x.AccountId).Select(g => new BankAccount
                {
                    Id = g.FirstOrDefault()?.Id,
                    AccountId = g.Key,
                    OtherId = g.FirstOrDefault()?.OtherId,
                    IBAN = g.FirstOrDefault()?.IBAN,
                    BIC = g.FirstOrDefault()?.BIC,
                    FirstDate = g.FirstOrDefault()?.StartDate ?? DateTime.MinValue,
                    LastDate = g.FirstOrDefault()?.EndDate ?? DateTime.MinValue,
                    Bank = g.FirstOrDefault()?.BankName,
                    Statements = g.ToList()
                }).ToList()
            };
            return collection;
        }

        public static BankStatementCollection FromIngCSV(List<INGStatement> statements)
        {
            // Date is always MinValue and ID null. Both account bounds are read from LastPostDate:
            // FirstDate from the earliest-created statement, LastDate from the latest.
            var collection = new BankStatementCollection()
            {
                Format = 5,
                Date = DateTime.MinValue,
                ID = null,
                Accounts = BankStatement.FromIngCSV(statements).GroupBy(x => x.AccountId).Select(g => new BankAccount
                {
                    AccountId = g.Key,
                    IBAN = g.FirstOrDefault()?.IBAN,
                    BIC = g.FirstOrDefault()?.BIC,
                    InleesLabel = g.FirstOrDefault()?.InleesLabel,
                    Bank = g.FirstOrDefault()?.BankName,
                    FirstDate = g.Any() ? g.OrderBy(x => x.CreationDate).FirstOrDefault().LastPostDate : DateTime.MinValue,
                    LastDate = g.Any() ? g.OrderByDescending(x => x.CreationDate).FirstOrDefault().LastPostDate : DateTime.MinValue,
                    Statements = g.ToList()
                }).ToList()
            };
            return collection;
        }
    }
}
