using System;
using System.Globalization;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that checks if the value of a field is greater than a fixed number.
    /// </summary>
    [Serializable]
    public class ConditionalGreaterThanValue : Conditional
    {
        public string FieldID { get; set; }

        public decimal Value { get; set; }

        public ConditionalGreaterThanValue(string field, decimal value)
        {
            this.FieldID = field;
            this.Value = value;
        }

        public override bool Execute(ModelDescriptor descriptor)
        {
            object value = descriptor.GetFieldByID(FieldID)?.ValueObject;
            // A missing field or a null value yields false; numbers of any type are compared as
            // decimals. Strictly greater: an equal value gives false.
            return value != null && Convert.ToDecimal(value, CultureInfo.InvariantCulture) > Value;
        }
    }
}
