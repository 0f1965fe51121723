/*
 * Filter step that keeps a value when it contains at least one of several substrings and yields an
 * empty string otherwise.
 */
using System;

namespace _velneRel.MT940.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
    public class FormatContainsOne : FormatDescriptor
    {
        protected string[] Containing { get; set; }

        public FormatContainsOne(int order, params string[] vals) : base(order)
        {
            Containing = vals;
        }

        public override string Apply(string val)
        {
            // Candidates are checked in order and the first hit returns at once; an empty
            // candidate list always yields an empty string.
            foreach (string s in this.Containing)
            {
                if (val.Contains(s))
                {
                    return val;
                }
            }

            return "";
        }
    }
}
