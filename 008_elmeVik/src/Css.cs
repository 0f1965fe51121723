/*
 * Parses a stylesheet with ExCSS, from a string or from a stream read fully and decoded with
 * Encoding.Default, and returns the rule for a requested name wrapped as a CssStyle.
 */
using ExCSS;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace _elmeVik
{
  public class Css
  {
    private StyleSheet StyleSheet { get; set; }

    public Css(Stream cssStream)
    {
      Logger.Trace("Css.constructor()");
      using (MemoryStream memoryStream = new MemoryStream())
      {
        cssStream.CopyTo((Stream) memoryStream);
        this.StyleSheet = new ExCSS.Parser().Parse(Encoding.Default.GetString(memoryStream.ToArray()));
      }
    }

    public Css(string cssString)
    {
      Logger.Trace("Css.Constructor({0})", new object[1]
      {
        (object) cssString
      });
      this.StyleSheet = new ExCSS.Parser().Parse(cssString);
    }

    public CssStyle Style(string styleName)
    {
      Logger.Trace("Css.Style({0})", new object[1]
      {
        (object) styleName
      });
      // The first rule whose Value equals the name ignoring case wins; when none matches the
      // result is null, not an empty style.
      StyleRule styleRule = this.StyleSheet.StyleRules.FirstOrDefault<StyleRule>((Func<StyleRule, bool>) (r => r.Value.Equals(styleName, StringComparison.OrdinalIgnoreCase)));
      if (styleRule == null)
        return (CssStyle) null;
      return new CssStyle(styleRule);
    }
  }
}
