using System;

namespace _selraLio.Editor.Components.Conditionals
{
    /// <summary>
    /// Conditional class that checks the length of a field's text: at most Length characters, or
    /// with Minimum set at least Length. A missing field or a null value has length 0.
    /// </summary>
    [Serializable]
    public class ConditionalLength : Conditional
    {
        public string FieldID { get; set; }

        public int Length { get; set; }

        public bool Minimum { get; set; }

        public ConditionalLength(string field, int length, bool minimum = false)
        {
            this.FieldID = field;
            this.Length = length;
            this.Minimum = minimum;
        }

        public override bool Execute(ModelDescriptor descriptor)
        {
            int length = descriptor.GetFieldByID(FieldID)?.ValueObject?.ToString().Length ?? 0;
            return Minimum ? length >= Length : length <= Length;
        }
    }
}
