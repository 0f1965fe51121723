/*
 * Filter step for a property's format chain: it keeps the value if it contains the given substring
 * and returns an empty string otherwise; the default order of 999 runs it late.
 */
using System;

namespace _velneRel.MT940.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
    public class FormatContains : FormatDescriptor
    {
        protected string Containing { get; set; }
        public FormatContains(string str, int order = 999) : base(order)
        {
            Containing = str;
        }

        public override string Apply(string val)
        {
            return val.Contains(Containing) ? val : "";
        }
    }
}
