/*
 * Compares the values of two fields from the same model data.
 */
using System.Collections.Generic;
using _selraLio;

namespace _dalsaVio.rules
{
    internal class ConditionalEquals : Conditional
    {
        private readonly string fieldName, compareField;

        public ConditionalEquals(string fieldname, string compareField)
        {
            this.fieldName = fieldname;
            this.compareField = compareField;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            // A missing field is read as null, so when both fields are missing the result is true,
            // because compareEqual treats null and null as equal.
            object value = modelData.GetAs<object>(fieldName, null);
			object compareValue = modelData.GetAs<object>(compareField, null);

            // The first field is passed as value1, so string-to-number conversion happens only
            // when that field holds the string.
            bool result = compareEqual(value, compareValue);
            return result;
        }
    }
}
