using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that checks whether a field is empty: with IsNull false (the default) it
    /// holds when the field has a value, with IsNull true when it has none. A missing field, a null
    /// value and an empty text count as empty.
    /// </summary>
    [Serializable]
    public class ConditionalNull : Conditional
    {
        public string FieldID { get; set; }

        public bool IsNull { get; set; }

        public ConditionalNull(string field, bool isNull = false)
        {
            this.FieldID = field;
            this.IsNull = isNull;
        }

        public override bool Execute(ModelDescriptor descriptor)
        {
            object value = descriptor.GetFieldByID(FieldID)?.ValueObject;
            return (value == null || value as string == string.Empty) == IsNull;
        }
    }
}
