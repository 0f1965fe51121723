/*
 * Checks one model field against a fixed value given at construction.
 */
using System.Collections.Generic;
using _selraLio;

namespace _dalsaVio.rules
{
    public class ConditionalEqualsValue : Conditional
    {
        private readonly string fieldName;
        private readonly object testValue;

        public ConditionalEqualsValue(string fieldName, object value)
        {
            this.fieldName = fieldName;
            this.testValue = value;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            object value = modelData.GetAs<object>(fieldName, null);
			// The fixed value is passed first, so testValue "5" matches a field holding int 5, but
			// testValue 5 does not match a field holding "5".
			bool result = compareEqual(testValue, value);
            return result;
        }
    }
}
