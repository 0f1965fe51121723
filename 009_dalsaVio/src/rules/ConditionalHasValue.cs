/*
 * Tests whether a model field holds something with non-empty text.
 */
using System.Collections.Generic;
using _selraLio;

namespace _dalsaVio.rules
{
    public class ConditionalHasValue : Conditional
    {
        private readonly string fieldName;

        public ConditionalHasValue(string fieldName)
        {
            this.fieldName = fieldName;
        }

        public override bool Execute(Dictionary<string, object> modelData)
        {
            object value = modelData.GetAs<object>(fieldName, null);
            // Missing, null and empty values are false; whitespace and 0 (text "0") count as
            // present.
            return value != null && !string.IsNullOrEmpty(value.ToString());
        }
    }
}
