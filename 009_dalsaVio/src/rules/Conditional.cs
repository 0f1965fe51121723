/*
 * Base type for rule nodes that evaluate to true or false against a dictionary of model data.
 * Subclasses override Execute, and the leaf comparisons share compareEqual, which decides equality
 * by the runtime types of the two values. The internal constructor means only types in this
 * assembly can derive from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using _selraLio;

namespace _dalsaVio.rules
{
    public class Conditional
    {
        internal Conditional()
        {
        }

        /// <summary>
        /// The base implementation always throws, so every concrete rule must override Execute.
        /// </summary>
        public virtual bool Execute(Dictionary<string, object> modelData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the listed type pairs can return true, and argument order matters: the string
        /// conversions apply only when value1 is the string. Any exception returns false.
        /// </summary>
        protected bool compareEqual(object value1, object value2)
        {
            try
            {
                // When value1 is null and value2 is not, no type pattern below matches, so the
                // result is false.
                if (value2 == null) { return value1 == null; }

                // String compare
                if (value1 is string f1 && value2 is string f2)
                {
                    return string.Equals(f1, f2, StringComparison.OrdinalIgnoreCase);
                }

				// Compare int with string - as string-to-integer-conversion is not guaranteed!
				if (value1 is string s1str && value2 is int i2)
				{
					// For example, "42" compared with 42 returns true. A non-numeric string falls
					// back to the ReturnValue result, which is mapped to 1 or 0 and compared with
					// i2.
					if (int.TryParse(s1str, out var intValue))
					{
						return intValue == i2;
					}
					else
					{
						// Fallback to booleans
						bool boolValue = value1.ReturnValue(false);
						return (boolValue ? 1 : 0) == i2;
					}
				}

				// Compare DateTime with string - as conversion is not guaranteed!
				if (value1 is string s2str && value2 is DateTime dt2)
				{
					// If the string yields no date, null compared with a DateTime is false.
					DateTime? e1Value = s2str.DetermineDateTime();
					return e1Value == dt2;
				}

				// Compare float with string
				if (value1 is string s3str && value2 is float f3)
				{
                    // A string that is not numeric makes Convert throw, and the catch below turns
                    // that into false.
                    decimal converted = System.Convert.ToDecimal(value1);
                    return (float)converted == f3;
				}

				// Compare decimal with string
				if (value1 is string s4str && value2 is decimal d4)
				{
					decimal converted = System.Convert.ToDecimal(value1);
                    return converted == d4;
				}

                // Integer compare
                if (value1 is int e1 && value2 is int e2)
                {
                    return e1== e2;
                }

                // Double compare
                if (value1 is double d1 && value2 is double d2)
                {
                    // Values closer than 0.00001 count as equal, so 0.1 + 0.2 matches 0.3.
                    return Math.Abs(d1 - d2) < 0.00001;
                }

                // Float compare
                if (value1 is float valueFloat1 && value2 is float valueFloat2)
                {
                    float diff = Math.Abs(valueFloat1 - valueFloat2);
                    return diff < 0.00001;
                }

                // Date compare
                if (value1 is DateTime e11 && value2 is DateTime e12)
                {
                    // Only the calendar day is compared, so 10:00 and 18:00 on the same day are
                    // equal.
                    return e11.Date == e12.Date;
                }
            }
            catch (Exception)
            {
                // This pauses in an attached debugger to expose the failing conversion, then
                // reports the values as unequal.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return false;
            }

            // Type pairs not handled above, such as int against long or double against float, are
            // never equal.
            return false;
        }
    }
}
