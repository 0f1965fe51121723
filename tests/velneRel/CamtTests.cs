using System;
using System.Linq;
using _velneRel.BankStatement;
using _velneRel.CAMT;
using Xunit;

namespace Tests.velneRel
{
    public class CamtTests
    {
        [Fact]
        public void Camt053GivesBalancesPostsAndReferences()
        {
            var collection = BankStatementCollection.FromCAMT(CAMTDocument.Parse(Mt940Tests.Data("camt053.xml")));

            Assert.Equal("CAMT053RBB000000001", collection.ID);
            Assert.Equal(new DateTime(2024, 3, 6, 7, 0, 0), collection.Date);
            var account = Assert.Single(collection.Accounts);
            Assert.Equal("NL39RABO0300065264", account.IBAN);
            Assert.Equal("RAB", account.Bank);
            Assert.Equal(new DateTime(2024, 3, 5), account.FirstDate);
            var statement = Assert.Single(account.Statements);
            Assert.Equal(12, statement.SequenceNumber);
            Assert.Equal(500.00m, statement.OpeningsBalance);
            Assert.Equal(612.25m, statement.ClosingBalance);
            Assert.Equal(150.00m, statement.TotalCredit);
            Assert.Equal(37.75m, statement.TotalDebet);

            var rent = statement.Posts[0];
            Assert.Equal(150.00m, rent.Amount);
            Assert.Equal(new DateTime(2024, 3, 5), rent.BookingDate);
            Assert.Equal("NL91ABNA0417164300", rent.IBAN);
            Assert.Equal("J. Jansen", rent.Name);
            Assert.Equal(4711, rent.EndToEndId);
            Assert.Equal("Huur maart", rent.Description);

            var energy = statement.Posts[1];
            Assert.Equal(-37.75m, energy.Amount);
            Assert.Equal("NL20INGB0001234567", energy.IBAN);
            Assert.Equal("Energie BV", energy.Name);
            Assert.Equal(0, energy.EndToEndId);
            Assert.Equal("1234567890123456", energy.Description);
        }

        [Fact]
        public void AbnExampleReadsAStatementWithAnAlphanumericMessageId()
        {
            var parser = new _velneRel.Example.AbnParserExample();

            Assert.True(parser.Parse(Mt940Tests.Data("camt053.xml")));
            Assert.True(parser.IsRelated());
        }

        [Fact]
        public void Camt053ExportReadsBackTheSame()
        {
            var document = CAMTDocument.Parse(Mt940Tests.Data("camt053.xml"));
            var again = CAMTDocument.Parse(CAMTDocument.Export(document));

            var before = BankStatementCollection.FromCAMT(document).Accounts.Single().Statements.Single();
            var after = BankStatementCollection.FromCAMT(again).Accounts.Single().Statements.Single();
            Assert.Equal(before.IBAN, after.IBAN);
            Assert.Equal(before.OpeningsBalance, after.OpeningsBalance);
            Assert.Equal(before.ClosingBalance, after.ClosingBalance);
            Assert.Equal(before.Posts.Select(x => (x.Amount, x.BookingDate, x.IBAN, x.Name, x.EndToEndId, x.Description)),
                         after.Posts.Select(x => (x.Amount, x.BookingDate, x.IBAN, x.Name, x.EndToEndId, x.Description)));
        }

        [Fact]
        public void OldAccountNumberBecomesAnIbanFromTheBic()
        {
            var document = CAMTDocument.Parse(Mt940Tests.Data("camt053.xml"));
            var account = document.Data.Statements[0].Account;
            account.ID.IBAN = "417164300";
            account.SVCR.FinancialInstitutionIdentification.BIC = "ABNANL2A";

            var statement = BankStatement.FromCAMT(document).Single();
            Assert.Equal("ABNA", statement.BankName);
            Assert.Equal("NL91 ABNA 0417 1643 00", statement.IBAN);
        }

        [Fact]
        public void AccountWithOnlyAnOtherIdBecomesAnIbanFromTheBic()
        {
            var document = CAMTDocument.Parse(Mt940Tests.Data("camt053.xml"));
            var account = document.Data.Statements[0].Account;
            account.ID.IBAN = null;
            account.ID.Other = new _velneRel.CAMT.SubElements.Othr { ID = "417164300" };
            account.SVCR.FinancialInstitutionIdentification.BIC = "ABNANL2A";

            var statement = BankStatement.FromCAMT(document).Single();
            Assert.Equal("417164300", statement.OtherId);
            Assert.Equal("NL91 ABNA 0417 1643 00", statement.IBAN);
        }

        [Fact]
        public void Camt052ReportGivesItsInterimBalances()
        {
            var collection = BankStatementCollection.FromCamt052(CAMT052Document.Parse(Mt940Tests.Data("camt052.xml")));

            Assert.Equal("CAMT052ING000000007", collection.ID);
            var account = Assert.Single(collection.Accounts);
            Assert.Equal("NL20INGB0001234567", account.IBAN);
            Assert.Equal("INGBNL2A", account.BIC);
            // a report without posts and without opening/closing balance is dated by its creation
            Assert.Equal(new DateTime(2024, 3, 5, 12, 30, 0), account.FirstDate);
            Assert.Equal(new DateTime(2024, 3, 5, 12, 30, 0), account.LastDate);
            var statement = Assert.Single(account.Statements);
            Assert.Equal("INTRADAY-2024-03-05", statement.Id);
            Assert.Equal(new[] { "ITBD", "ITAV" }, statement.Balances.Select(x => x.Balans));
            Assert.Equal(new[] { 1234.56m, -20.00m }, statement.Balances.Select(x => x.Amount));
            Assert.Equal(new[] { 1234.56m, 20.00m }, statement.Balances.Select(x => x.Bedrag));
            Assert.All(statement.Balances, x => Assert.Equal(new DateTime(2024, 3, 5), x.Date));
        }

        [Fact]
        public void XmlOfAnotherKindIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => CAMTDocument.Parse(Mt940Tests.Data("camt052.xml")));
            Assert.Throws<InvalidOperationException>(() => CAMT052Document.Parse("<Document><BkToCstmrAcctRpt>"));
        }
    }
}
