using System;
using System.IO;
using System.Linq;
using _velneRel.BankStatement;
using _velneRel.MT940;
using Xunit;

namespace Tests.velneRel
{
    public class Mt940Tests
    {
        internal static string Data(string name) =>
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "velneRel", "Data", name));

        [Fact]
        public void IngStatementGivesBalancesPostsAndReferences()
        {
            var collection = BankStatementCollection.FromMT940(Mt940Document.Parse(Data("ing.mt940")));

            var account = Assert.Single(collection.Accounts);
            Assert.Equal("NL20INGB0001234567", account.IBAN);
            Assert.Equal("INGB", account.Bank);
            var statement = Assert.Single(account.Statements);
            Assert.Equal(12, statement.SequenceNumber);
            Assert.Equal(1000.00m, statement.OpeningsBalance);
            Assert.Equal(1074.50m, statement.ClosingBalance);
            Assert.Equal(new DateTime(2024, 3, 4), statement.StartDate);
            Assert.Equal(new DateTime(2024, 3, 5), statement.EndDate);

            var rent = statement.Posts[0];
            Assert.Equal(-25.50m, rent.Amount);
            Assert.Equal(new DateTime(2024, 3, 5), rent.BookingDate);
            Assert.Equal("NL91ABNA0417164300", rent.IBAN);
            Assert.Equal("J. JANSEN", rent.Name);
            Assert.Equal("HUUR MAART", rent.Description);
            Assert.Equal(4711, rent.EndToEndId);
            Assert.Equal("00000000001005", rent.PaymentReference);

            var allowance = statement.Posts[1];
            Assert.Equal(100.00m, allowance.Amount);
            Assert.Equal("NL39RABO0300065264", allowance.IBAN);
            Assert.Equal(0, allowance.EndToEndId);
            Assert.Equal("0096741331", allowance.PaymentReference);
        }

        [Fact]
        public void RaboCounterIbanComesFromTheSecondLineOf61()
        {
            var statement = BankStatementCollection.FromMT940(Mt940Document.Parse(Data("rabo.mt940"))).Accounts.Single().Statements.Single();

            Assert.Equal("RABO", statement.BankName);
            Assert.Equal("NL34RABO0142623393", statement.IBAN);
            // D balances count negative
            Assert.Equal(-50.00m, statement.OpeningsBalance);
            Assert.Equal(-62.34m, statement.ClosingBalance);
            var post = Assert.Single(statement.Posts);
            Assert.Equal(-12.34m, post.Amount);
            Assert.Equal("NL93RABO0157787990", post.IBAN);
            Assert.Equal("Kerkgenootschap", post.Name);
            Assert.Equal(815, post.EndToEndId);
        }

        [Fact]
        public void SnsTakesAccountAndNameFromTheFirstLineAndTheReferenceFromTheText()
        {
            var document = Mt940Document.Parse(Data("sns.mt940"));
            var post = document.Statements.Single().Posts.Single();
            Assert.Equal("NL86SNSB0987654321", post.IBAN);
            Assert.Equal("J. JANSEN", post.Name);
            Assert.Equal("12345", post.Eref);
            // the lines after the first are joined, the reference phrase is taken out
            Assert.Equal("Europese overboekingHuur januari", post.Description);

            var statement = BankStatementCollection.FromMT940(document).Accounts.Single().Statements.Single();
            Assert.Equal(24, statement.SequenceNumber);
            Assert.Equal(975.00m, statement.ClosingBalance);
            var bankPost = statement.Posts.Single();
            Assert.Equal(-25.00m, bankPost.Amount);
            Assert.Equal(12345, bankPost.EndToEndId);
            Assert.Equal("0096741331", bankPost.PaymentReference);
        }

        [Fact]
        public void TextWithoutAccountLineGivesNoDocument()
        {
            Assert.Null(Mt940Document.Parse(":20:P240305000000001\r\n:28C:00012\r\n-}"));
        }
    }
}
