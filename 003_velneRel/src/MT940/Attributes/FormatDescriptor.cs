/*
 * Base attribute for per-property string transformations. Each subclass overrides Apply, and the
 * static Apply runs every descriptor on a property in ascending Order, feeding each result into
 * the next; a descriptor that does not override Apply throws when it is run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace _velneRel.MT940.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
    public class FormatDescriptor : System.Attribute
    {
        public int Order { get; private set; }

        public FormatDescriptor(int order)
        {
            Order = order;
        }

        public static List<FormatDescriptor> GetDescriptors(PropertyInfo prop)
        {
            var attributes = prop.GetCustomAttributes<FormatDescriptor>();
            // OrderBy is stable, so descriptors with equal Order keep the sequence that reflection
            // returns them in.
            return attributes?.OrderBy(x => x.Order).ToList();
        }

        public virtual string Apply(string val)
        {
            throw new NotImplementedException("No Apply Implemented for attribute");
        }

        public static string Apply(PropertyInfo prop, string val)
        {
            var toApply = GetDescriptors(prop);

            foreach (var format in toApply)
            {
                // Each step works on the previous step's output, so once a filter returns an empty
                // string, later steps see empty input; FormatPart, for example, then also returns
                // an empty string.
                val = format.Apply(val);
            }

            return val;
        }
    }
}
