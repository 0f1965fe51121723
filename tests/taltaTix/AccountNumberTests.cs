using _ralveTia;
using _selraLio;
using _selraLio.General;
using _taltaTix.Objects;
using Xunit;

namespace Tests.taltaTix
{
    /// <summary>
    /// AccountNumber's IBAN and elfproef rules. Allowed characters come from the combo list
    /// tekenset 'bankrekening' of the test database, read through the session the program sets
    /// for the string extensions.
    /// </summary>
    public class AccountNumberTests
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);

        public AccountNumberTests()
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            ExtensionMethodsString.Instance = instance;
        }

        [Fact]
        public void DutchIbanIsCleanedAndItsCheckDigitsAndAccountAreChecked()
        {
            var account = new AccountNumber("NL91 ABNA 0417.1643.00");

            Assert.Equal("NL91ABNA0417164300", account.RekeningNummer);
            Assert.True(account.IsSepa);
            Assert.True(account.IsNlIban);
            Assert.Equal("NL", account.LandIdentificatie);
            Assert.True(account.IsCorrectSepaControlDigit);
            Assert.Equal("0417164300", account.ShortRekening);
            Assert.True(account.IsElfProef);
        }

        [Fact]
        public void IbanWithWrongCheckDigitsIsNotCorrect()
        {
            var account = new AccountNumber("NL92ABNA0417164300");

            Assert.True(account.IsNlIban);
            Assert.False(account.IsCorrectSepaControlDigit);
        }

        [Fact]
        public void ForeignIbanIsCheckedAgainstItsCountrysLengthInTheDatabase()
        {
            // the program's session, whose design database holds the lengths
            VelraVexSession.CreateInstance(sqlBase);
            sqlBase.ExecuteQuery("delete from a4combo where comboid = 'IntIban' and inhoud = 'BE'");
            sqlBase.ExecuteQuery("insert into a4combo (comboid, cid, inhoud, volgnummer) values ('IntIban', 32, 'BE', 16)");

            var account = new AccountNumber("BE68 5390 0754 7034", sqlBase);

            Assert.False(account.IsNlIban);
            Assert.True(account.IsForeignIban);
        }

        [Theory]
        [InlineData("123456789", "", true)]
        [InlineData("123456788", "<li>Voldoet niet aan de 11-proef</li>", false)]
        [InlineData("1234567", "", true)] // a former Postbank number has no check digit
        [InlineData("", "<li>Geen geldig rekeningnummer</li>", false)]
        [InlineData("12345678AB", "<li>Mag maar een letter op het einde bevatten</li>", false)]
        [InlineData("1234+56789", "<li>Bankrekening bevat ongeldige tekens</li>", false)]
        public void ElfProofOfADutchAccountNumber(string number, string message, bool passes)
        {
            var account = new AccountNumber(sqlBase);

            Assert.Equal(message, account.ElfProof(number));
            Assert.Equal(passes, account.IsElfProef);
        }
    }
}
