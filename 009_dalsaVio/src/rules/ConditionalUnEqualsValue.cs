/*
 * Negated equality rules: ConditionalUnEqualsValue tests a field against a fixed value, and
 * ConditionalUnEquals tests one field against another. ConditionalAnd checks for both types by
 * name after each passing child.
 */
using System.Collections.Generic;
using _selraLio;

namespace _dalsaVio.rules
{
    public class ConditionalUnEqualsValue : Conditional
    {
        private readonly string fieldName;
        private readonly object testValue;

        public ConditionalUnEqualsValue(string fieldName, object value)
        {
            this.fieldName = fieldName;
            this.testValue = value;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            object foundValue = modelData.GetAs<object>(fieldName,null);
			// An absent field counts as unequal, so this returns true whatever testValue is.
			if (foundValue == null) { return true; }
            // The fixed value goes first, so testValue "7" against a field holding int 7 is equal
            // and returns false, while testValue 7 against "7" returns true.
            bool result = compareEqual(testValue, foundValue);
            return result == false;
        }
    }

    internal class ConditionalUnEquals : Conditional
    {
        private readonly string fieldName, compareField;

        public ConditionalUnEquals(string fieldname, string compareField)
        {
            this.fieldName = fieldname;
            this.compareField = compareField;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            object foundValue = modelData.GetAs<object>(fieldName, null);
            object compareValue = modelData.GetAs<object>(compareField, null);
			// A missing compareField returns true here. A missing fieldName with a present
			// compareField also returns true, because compareEqual(null, value) is false and is
			// then negated.
			if (compareValue == null) { return true; }

			return compareEqual(foundValue, compareValue) == false;
		}
    }
}
