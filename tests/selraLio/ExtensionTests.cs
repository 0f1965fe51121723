using System;
using System.Collections.Generic;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using Xunit;

namespace Tests.selraLio
{
    public class ExtensionTests
    {
        [Fact]
        public void GetAsConvertsStoredValuesAndFindsKeysIgnoringCase()
        {
            var args = "Bedrag=12&actief=ja&datum=20240305".ToValueDictionary();
            args.Add("tiepeid", 700);

            Assert.Equal(12, args.GetAs<int>("Bedrag"));
            Assert.True(args.GetAs<bool>("actief"));
            Assert.Equal(new DateTime(2024, 3, 5), args.GetAs<DateTime>("datum"));
            Assert.Equal(RubriekEnum.Datum, args.GetAs<RubriekEnum>("tiepeid"));
            Assert.Equal("12", args.GetAs<string>("bedrag"));
        }

        [Fact]
        public void GetAsReadsAStoredFieldKindAsItsOwnMember()
        {
            var field = new Dictionary<string, object> { { "tiepeid", 818 } };

            Assert.Equal("Attachment", field.GetAs<RubriekEnum>("tiepeid").ToString());
            Assert.NotEqual(RubriekEnum.HtmlColor, field.GetAs<RubriekEnum>("tiepeid"));
        }

        [Fact]
        public void GetAsReadsAStoredLayoutKindAsItsOwnMember()
        {
            var layout = new Dictionary<string, object> { { "groepid", 11 } };

            Assert.Equal("Tool", layout.GetAs<LayoutTypes>("groepid").ToString());
            Assert.NotEqual(LayoutTypes.Gedeeld, layout.GetAs<LayoutTypes>("groepid"));
        }

        [Fact]
        public void GetAsGivesTheDefaultForMissingEmptyOrUnconvertibleValues()
        {
            var args = new Dictionary<string, object> { { "leeg", "" }, { "niets", DBNull.Value }, { "tekst", "abc" } };

            Assert.Equal(2210, args.GetAs("procedureid", 2210));
            Assert.Equal(7, args.GetAs("leeg", 7));
            Assert.Equal(7, args.GetAs("niets", 7));
            Assert.Equal(7, args.GetAs("tekst", 7));
            Assert.Null(args.GetAs<string>("procedureid"));
        }

        [Fact]
        public void GetAsWithAKeyListTakesTheFirstKeyThatIsPresent()
        {
            var task = new Dictionary<string, object> { { "datumvanaf", new DateTime(2023, 1, 1) }, { "periodetotmet", new DateTime(2023, 12, 31) } };

            Assert.Equal(new DateTime(2023, 12, 31), task.GetAs("peildatum,periodetotmet,datumvanaf", new DateTime()));
        }

        [Fact]
        public void GetAsReadsStringDictionariesToo()
        {
            var formSettings = new Dictionary<string, string> { { "split", "3" } };

            Assert.Equal(3, formSettings.GetAs<int>("split", 4));
            Assert.Equal(4, formSettings.GetAs<int>("layer", 4));
        }

        [Fact]
        public void TryGetAsIsFalseForAMissingOrNullValue()
        {
            var errs = new Dictionary<string, object> { { "errors", "2" }, { "field_0", null } };

            Assert.True(errs.TryGetAs<int>("errors", out var count));
            Assert.Equal(2, count);
            Assert.False(errs.TryGetAs<string>("field_0", out var field));
            Assert.Null(field);
            Assert.False(errs.TryGetAs<string>("sub_0", out _));
        }

        [Fact]
        public void SetOverwritesAndWithoutCaseSensitivityKeepsTheExistingKey()
        {
            var dict = new Dictionary<string, object> { { "Naam", "oud" } };

            dict.Set("Naam", "nieuw");
            Assert.Equal("nieuw", dict["Naam"]);

            dict.Set("naam", "anders", false);
            Assert.Single(dict);
            Assert.Equal("anders", dict["Naam"]);

            dict.Set("naam", "los");
            Assert.Equal(2, dict.Count);
        }

        [Fact]
        public void AddRangePrefixesKeysAndOverwrites()
        {
            var task = new Dictionary<string, object> { { "kanton.naam", "oud" }, { "dossierid", 4 } };

            task.AddRange(new Dictionary<string, string> { { "naam", "Utrecht" } }, "kanton.");

            Assert.Equal("Utrecht", task["kanton.naam"]);
            Assert.Equal(2, task.Count);
        }

        [Fact]
        public void Extend2WorksAddsQuotedVariantsAndCanKeepExistingOnes()
        {
            var task = new Dictionary<string, object>
            {
                { "onderwerp", "O'Brien" },
                { "start", new DateTime(2024, 3, 5, 14, 30, 0) },
                { "leeg", null },
                { "actie", "x" },
                { "actie.quote", "'vast'" },
                // a dotted name that is no variant of another entry
                { "zitting.datum", new DateTime(2099, 1, 12) }
            };

            var result = task.Extend2Works(false);

            Assert.Same(task, result);
            Assert.Equal("'O''Brien'", task["onderwerp.quote"]);
            Assert.Equal("'20240305 14:30:00'", task["start.quote"]);
            Assert.Equal("'05-03-2024'", task["start.datum"]);
            Assert.Equal("null", task["leeg.quote"]);
            Assert.Equal("'vast'", task["actie.quote"]);
            Assert.Equal("'20990112 00:00:00'", task["zitting.datum.quote"]);
        }

        [Fact]
        public void ToValueStringIsReadBackByToValueDictionary()
        {
            var text = new Dictionary<string, object> { { "procedureid", 2210 }, { "where", "a & b = c" } }.ToValueString("=", "&");

            var back = text.ToValueDictionary();

            Assert.Equal("2210", back["procedureid"]);
            Assert.Equal("a & b = c", back["where"]);
        }

        [Fact]
        public void ToValueDictionaryLowercasesKeysAndUnquotesValues()
        {
            var dict = "Naam=Jan&Code='a=b'&modal".ToValueDictionary();

            Assert.Equal("Jan", dict["naam"]);
            Assert.Equal("a=b", dict["code"]);
            Assert.Equal("", dict["modal"]);
        }

        [Fact]
        public void ToValueDictionaryWithDefaultBoolMakesBareKeysTrue()
        {
            Assert.Equal(true, "modal&id=3".ToValueDictionary(defaultBool: true)["modal"]);
            Assert.Equal(true, "modal".ToValueDictionary(defaultBool: true)["modal"]);
            Assert.Empty("modal".ToValueDictionary());
        }

        [Fact]
        public void ToValueDictionaryReadsJsonWhenAsked()
        {
            var dict = "{\"Bijlagen\": true, \"reportid\": 5}".ToValueDictionary(caseInsensitive: true, fromJson: true);

            Assert.True(dict.GetAs<bool>("bijlagen"));
            Assert.Equal(5, dict.GetAs<int>("reportid"));
        }

        [Fact]
        public void WerkmomentPutsTheCurrentTimeOnTheWorkDate()
        {
            var workDate = new DateTime(2024, 3, 5);

            var moment = workDate.Werkmoment();

            Assert.Equal(workDate, moment.Date);
            Assert.InRange((DateTime.Now.TimeOfDay - moment.TimeOfDay).Duration(), TimeSpan.Zero, TimeSpan.FromMinutes(1));
            Assert.Equal(workDate, new DateTime(2024, 3, 5, 9, 0, 0).Werkmoment(1));
        }

        [Fact]
        public void GetWorkingDayGivesTheNextWorkingDayAfterTheDate()
        {
            if (VelraVexSession.Instance == null) VelraVexSession.CreateInstance(null);
            var sqlBase = FakeSqlBase.Create(""); // no holidays

            Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 11).GetWorkingDay(1, sqlBase)); // Friday
            Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 12).GetWorkingDay(1, sqlBase)); // Saturday
        }

        [Fact]
        public void DetermineDateTimeReadsDutchDatesDayFirst()
        {
            Assert.Equal(new DateTime(2024, 5, 3), "03-05-2024".DetermineDateTime());
            Assert.Equal(new DateTime(2024, 5, 3), "3-5-2024".DetermineDateTime());
        }

        [Fact]
        public void ReplaceVariablesFillsValuesAndEmptyIdsBecomeZero()
        {
            var data = new Dictionary<string, object> { { "naam", "'Jan'" }, { "klantid", null }, { "plaats", DBNull.Value } };

            var sql = "select [&naam], [&klantid], [&plaats], [&dossierid], [&rest]".ReplaceVariables(data);
            Assert.Equal("select 'Jan', 0, '', [&dossierid], [&rest]", sql);

            var forced = "select [&dossierid], [&rest]".ReplaceVariables(data, true, true);
            Assert.Equal("select 0, ''", forced);
        }

        [Fact]
        public void ReplaceVariablesWithTextValuesFindsANameWithCapitals()
        {
            var data = new Dictionary<string, string> { { "Naam", "Jan" } };

            Assert.Equal("beste Jan", "beste [&Naam]".ReplaceVariables(data));
        }

        [Fact]
        public void ReplaceAllGoesOnAfterAReplacementThatHoldsTheSearchText()
        {
            Assert.Equal("a--b--c", "a-b-c".ReplaceAll("-", "--"));
            Assert.Equal("a b", "a    b".ReplaceAll("  ", " "));
        }

        [Fact]
        public void FormatDropsTheOptionalDigitsOfAZero()
        {
            Assert.Equal("", "0".Format("###"));
            Assert.Equal("12-34", "1234".Format("##-##"));
        }

        [Fact]
        public void ToEnumFindsAMemberByItsDescription()
        {
            Assert.Equal(SystemStatusEnum.Searching, "zoeken".ToEnum<SystemStatusEnum>());
        }

        [Fact]
        public void BetweenWithoutItsStartMarkerGivesTheInputBack()
        {
            Assert.Equal("versie 3 van", "formulier versie 3 van 2024".Between("formulier ", " 2024"));
            Assert.Equal("formulier 3 van 2024", "formulier 3 van 2024".Between("versie", "van"));
        }

        [Fact]
        public void QuoteDoublesQuotesAndWritesDatesForSql()
        {
            Assert.Equal("'O''Brien'", "O'Brien".Quote());
            Assert.Equal("'Jans'", "Jansen".Quote(null, 4));
            Assert.Equal("'20240305'", new DateTime(2024, 3, 5, 14, 30, 0).Quote());
            Assert.Equal("'20240305 14:30:00'", new DateTime(2024, 3, 5, 14, 30, 0).Quote(null, 1));
            Assert.Equal("null", ((object)null).Quote("null"));
            Assert.Equal("''", ((object)null).Quote());
        }
    }
}
