using System;
using System.Linq;
using _velneRel.BankStatement;
using _velneRel.ING.CSV;
using Xunit;

namespace Tests.velneRel
{
    public class IngCsvTests
    {
        [Fact]
        public void IngCsvGivesOneStatementPerDay()
        {
            var rows = INGStatement.Parse(Mt940Tests.Data("ing.csv"));
            Assert.Equal(3, rows.Count);
            // the labels are taken out of the remarks
            Assert.DoesNotContain("Naam:", rows[0].Description);
            Assert.Contains("Huur maart", rows[0].Description);

            var account = Assert.Single(BankStatementCollection.FromIngCSV(rows).Accounts);
            Assert.Equal("NL20INGB0001234567", account.IBAN);
            Assert.Equal(2, account.Statements.Count);
            var first = account.Statements[0];
            Assert.Equal(new[] { 1250.00m, -37.75m }, first.Posts.Select(x => x.Amount));
            Assert.Equal(new[] { "NL91ABNA0417164300", "NL39RABO0300065264" }, first.Posts.Select(x => x.IBAN));
            Assert.Equal(new DateTime(2024, 3, 5), first.Posts[0].BookingDate);
            Assert.Equal(2250.00m, first.ClosingBalance);
            var second = account.Statements[1];
            Assert.Equal(-12.50m, second.Posts.Single().Amount);
            Assert.Equal(2199.75m, second.ClosingBalance);
        }

        [Fact]
        public void IngCsvWithCommasKeepsASpaceInAnUnquotedValue()
        {
            var rows = INGStatement.Parse(
                "\"Datum\",\"Naam / Omschrijving\",\"Rekening\",\"Tegenrekening\",\"Code\",\"Af Bij\",\"Bedrag (EUR)\",\"MutatieSoort\",\"Mededelingen\",\"Saldo na mutatie\",\"Tag\"\r\n" +
                "20240305,J. Jansen,NL20INGB0001234567,NL91ABNA0417164300,OV,Bij,\"1250,00\",Overschrijving,Huur maart,\"2250,00\",\r\n");

            var row = Assert.Single(rows);
            Assert.Equal("J. Jansen", row.Name);
            Assert.Equal("NL91ABNA0417164300", row.ToIBAN);
            Assert.Equal(1250.00m, row.Mutation);
            Assert.Equal("Huur maart", row.Description);
        }

        [Fact]
        public void TextWithoutHeaderIsRefused()
        {
            var error = Assert.Throws<Exception>(() => INGStatement.Parse(""));
            Assert.Equal("First line should be header line", error.Message);
        }
    }
}
