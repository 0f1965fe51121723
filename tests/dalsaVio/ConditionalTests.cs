using System;
using System.Collections.Generic;
using _dalsaVio.rules;
using Xunit;

namespace Tests.dalsaVio
{
    /// <summary>
    /// The WUS visibility rules (rules/Conditional*) on the values of a form.
    /// </summary>
    public class ConditionalTests
    {
        private static Dictionary<string, object> Data(object value) => new Dictionary<string, object> { ["veld"] = value };

        [Fact]
        public void EqualsValue_ComparesTextWithoutCaseAndTextWithNumbersAndDates()
        {
            Assert.True(new ConditionalEqualsValue("veld", "Ja").Execute(Data("ja")));
            Assert.False(new ConditionalEqualsValue("veld", "ja").Execute(Data("nee")));
            // text against a number: as a number, else as a yes/no
            Assert.True(new ConditionalEqualsValue("veld", "2").Execute(Data(2)));
            Assert.False(new ConditionalEqualsValue("veld", "3").Execute(Data(2)));
            Assert.True(new ConditionalEqualsValue("veld", "true").Execute(Data(1)));
            Assert.True(new ConditionalEqualsValue("veld", "2024-05-01").Execute(Data(new DateTime(2024, 5, 1))));
            Assert.True(new ConditionalEqualsValue("veld", "12").Execute(Data(12m)));
            // two dates: the day counts, not the time
            Assert.True(new ConditionalEqualsValue("veld", new DateTime(2024, 5, 1, 9, 0, 0)).Execute(Data(new DateTime(2024, 5, 1, 17, 30, 0))));
            // kinds that are not compared are unequal; a missing value only equals a missing test value
            Assert.False(new ConditionalEqualsValue("veld", 2).Execute(Data(2L)));
            Assert.False(new ConditionalEqualsValue("veld", "ja").Execute(new Dictionary<string, object>()));
        }

        [Fact]
        public void UnEqualsValue_IsTrueForAnotherOrAMissingValue()
        {
            Assert.True(new ConditionalUnEqualsValue("veld", "ja").Execute(Data("nee")));
            Assert.False(new ConditionalUnEqualsValue("veld", "ja").Execute(Data("JA")));
            Assert.True(new ConditionalUnEqualsValue("veld", "ja").Execute(new Dictionary<string, object>()));
            Assert.True(new ConditionalNotEqualsValue("veld", "1").Execute(Data(2)));
            Assert.False(new ConditionalNotEqualsValue("veld", "2").Execute(Data(2)));
            Assert.True(new ConditionalNotEqualsValue("veld", "2").Execute(new Dictionary<string, object>()));
        }

        [Fact]
        public void HasValue_NeedsNonEmptyText()
        {
            Assert.True(new ConditionalHasValue("veld").Execute(Data("x")));
            Assert.True(new ConditionalHasValue("veld").Execute(Data(0)));
            Assert.False(new ConditionalHasValue("veld").Execute(Data("")));
            Assert.False(new ConditionalHasValue("veld").Execute(Data(null)));
            Assert.False(new ConditionalHasValue("veld").Execute(new Dictionary<string, object>()));
        }

        [Fact]
        public void NotOrAnd_Combine()
        {
            var filled = Data("ja");
            var empty = Data("");
            var hasValue = new ConditionalHasValue("veld");
            var isJa = new ConditionalEqualsValue("veld", "ja");

            Assert.False(new ConditionalNot(hasValue).Execute(filled));
            Assert.True(new ConditionalNot(hasValue).Execute(empty));

            Assert.True(new ConditionalOr(new List<Conditional> { new ConditionalNot(hasValue), isJa }).Execute(filled));
            Assert.False(new ConditionalOr(new List<Conditional> { new ConditionalNot(hasValue), isJa }).Execute(Data("nee")));
            Assert.False(new ConditionalOr(new List<Conditional>()).Execute(filled));

            Assert.True(new ConditionalAnd(new List<Conditional> { hasValue, isJa }).Execute(filled));
            Assert.False(new ConditionalAnd(new List<Conditional> { hasValue, new ConditionalNot(isJa) }).Execute(filled));
            Assert.True(new ConditionalAnd(new List<Conditional>()).Execute(empty));
        }

        [Fact]
        public void And_ChecksTheRulesAfterAnUnequalsRuleThatHolds()
        {
            var rules = new List<Conditional> { new ConditionalUnEqualsValue("veld", "nee"), new ConditionalHasValue("ander") };

            // the has-value rule after it is checked too
            Assert.False(new ConditionalAnd(rules).Execute(Data("ja")));
            Assert.False(new ConditionalAnd(rules).Execute(Data("nee")));
        }
    }
}
