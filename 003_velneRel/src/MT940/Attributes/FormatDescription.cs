/*
 * String transforms attached to properties. Each one overrides Apply to turn one value into
 * another and passes an order, 999 when omitted, to the FormatDescriptor base. Between them they
 * cut a value at a marker, replace by regex, substitute a fixed text or trim a character.
 */
using System;
using System.Linq;

namespace _velneRel.MT940.Attributes
{
    /// <summary>
    /// Only get af the value after this string.
    /// "/TRTP/BEA, NR:1427" with start ": " -> "1427"
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormatPartStart : FormatDescriptor
    {
        protected string Start { get; set; }
        protected bool After { get; set; }
        public FormatPartStart(string start, bool after = true, int order = 999) : base(order)
        {
            Start = start;
            After = after;
        }

        /// <summary>
        /// Cuts at the first occurrence of Start. With After set, the marker is dropped, so NR:1427
        /// with start NR: gives 1427; without After it gives NR:1427. A value that lacks Start is
        /// returned whole.
        /// </summary>
        public override string Apply(string val)
        {
            if (!val.Contains(Start)) return val;

            int c = val.IndexOf(Start);
            if (After) c += Start.Length;
            return val.Substring(c);
        }
    }
    /// <summary>
    /// Only get af the value before this string.
    /// "12341234100.23100.23/TRTP/B EA, NR:14271427" with till "100.23" -> "12341234"
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormatPartTill : FormatDescriptor
    {
        protected string Till { get; set; }
        public FormatPartTill(string till, int order = 999) : base(order)
        {
            Till = till;
        }

        /// <summary>
        /// Keeps the text before the first occurrence of Till, so ABC/DEF with till / gives ABC. A
        /// value that lacks Till is returned whole.
        /// </summary>
        public override string Apply(string val)
        {
            if (!val.Contains(Till)) return val;

            int c = val.IndexOf(Till);
            return val.Substring(0, c);
        }
    }

    /// <summary>
    /// Replace regex with a string.
    /// </summary>
    public class FormatReplace : FormatDescriptor
    {
        protected string RegexVal { get; set; }
        protected string Replacement { get; set; }

        public FormatReplace(string regex, string replacement, int order = 999) : base(order)
        {
            RegexVal = regex;
            Replacement = replacement;
        }

        /// <summary>
        /// Replaces every match, and the replacement may refer to groups such as $1. For example,
        /// the pattern \s+ with a single space collapses runs of whitespace.
        /// </summary>
        public override string Apply(string val)
        {
            return System.Text.RegularExpressions.Regex.Replace(val, RegexVal, Replacement);
        }
    }

    /// <summary>
    /// Always return value if the class is executed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormatOverride : FormatDescriptor
    {
        public string Override { get; private set; }

        public FormatOverride(string overrideVal, int order = 999) : base(order)
        {
            Override = overrideVal;
        }

        /// <summary>
        /// Ignores the incoming value entirely.
        /// </summary>
        public override string Apply(string val) => Override;
    }

    /// <summary>
    /// Trim a specific character.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormatTrim : FormatDescriptor
    {
        public char Trim { get; private set; }

        public FormatTrim(char trim, int order = 999) : base(order)
        {
            Trim = trim;
        }

        /// <summary>
        /// Removes the character repeatedly from both ends only, so trimming '0' turns 00120 into
        /// 12.
        /// </summary>
        public override string Apply(string val) => val.Trim(Trim);
    }
}
