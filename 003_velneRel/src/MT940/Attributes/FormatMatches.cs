/*
 * Filter step that keeps a value when the regular expression matches anywhere in it, or, with
 * inverse set, when it does not match; otherwise it yields an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace _velneRel.MT940.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
    public class FormatMatches : FormatDescriptor
    {
        protected string Containing { get; set; }

        protected bool Inverse { get; set; }

        public FormatMatches(string str, bool inverse = false, int order = 999) : base(order)
        {
            Containing = str;
            Inverse = inverse;
        }

        public override string Apply(string val)
        {
            var match = Regex.IsMatch(val, Containing);
            // True exactly when match differs from Inverse.
            if ((!Inverse & match) || (Inverse && !match))
            {
                return val;
            }

            return "";
        }
    }
}
