/*
 * Substring step in which -1 means unset: it cuts from Start to the end, or from 0 for Length
 * characters, or both, and passes the value through when both are unset; the default order of -1
 * runs it before descriptors with order 0.
 */
using System;

namespace _velneRel.MT940.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
    public class FormatPart : FormatDescriptor
    {
        public int Start { get; set; }
        public int Length { get; set; }
        public FormatPart(int start = -1, int length = -1, int order = -1) : base(order)
        {
            Start = start;
            Length = length;
        }
        public override string Apply(string val)
        {
            // Empty input stays empty, so an earlier filter's rejection carries through; for
            // example, Start 6 with no Length turns "1809190919C240N142" into "0919C240N142".
            if (string.IsNullOrEmpty(val))
                return "";
            if (Length == -1 && Start == -1)
                return val;
            if (Length == -1 && Start != -1)
                return val.Substring(Start);
            if (Length != -1 && Start == -1)
                return val.Substring(0, Length);
            if (Length != -1 && Start != -1)
                return val.Substring(Start, Length);

            return val;
        }
    }
}
