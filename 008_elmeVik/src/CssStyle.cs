/*
 * Snapshots one ExCSS style rule as a name plus a dictionary of property text, and answers lookups
 * by property name ignoring case.
 */
using ExCSS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _elmeVik
{
  public class CssStyle
  {
    public string Name { get; private set; }

    public Dictionary<string, string> Properties { get; private set; }

    public CssStyle(StyleRule rule)
    {
      Logger.Trace("CssStyle.Constructor(rule)");
      // The same rule Value that Css.Style matches names against.
      this.Name = rule.Value;
      // A property declared more than once keeps its last value, and the
      // keys are case-sensitive. Lookups below therefore scan the entries ignoring case rather
      // than indexing.
      this.Properties = rule.Declarations.Properties.GroupBy<Property, string>((Func<Property, string>) (p => p.Name)).ToDictionary<IGrouping<string, Property>, string, string>((Func<IGrouping<string, Property>, string>) (g => g.Key), (Func<IGrouping<string, Property>, string>) (g => g.Last<Property>().Term.ToString()));
    }

    public bool HasProperty(string name)
    {
      Logger.Trace("CssStyle.HasProperty({0})", new object[1]
      {
        (object) name
      });
      return this.Properties.Any<KeyValuePair<string, string>>((Func<KeyValuePair<string, string>, bool>) (p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Gives null, not an empty string, when the property is absent; a present one is found by a
    /// second scan after the one in HasProperty.
    /// </summary>
    public string Property(string name)
    {
      Logger.Trace("CssStyle.Property({0})", new object[1]
      {
        (object) name
      });
      if (this.HasProperty(name))
        return this.Properties.First<KeyValuePair<string, string>>((Func<KeyValuePair<string, string>, bool>) (p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase))).Value;
      return (string) null;
    }
  }
}
