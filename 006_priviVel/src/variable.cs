using System;
using System.Collections.Generic;
using _selraLio.General;

namespace _priviVel
{
  /// <summary>
  /// The session's variables as eval code reads them: a variable name written as "[&amp;name]", and
  /// the variables of a window, held in the session's registered dictionaries.
  /// </summary>
  public static class variable
  {
    /// <summary>
    /// The bare name of a variable written as "[&amp;name]" (or already bare), put between openBrace
    /// and closeBrace; "" when there is none.
    /// </summary>
    public static string Clean(string name, string openBrace = "[&", string closeBrace = "]")
    {
      if (string.IsNullOrWhiteSpace(name))
      {
        return "";
      }
      string bare = name.Trim();
      if (bare.StartsWith("[&"))
      {
        bare = bare.Substring(2);
      }
      bare = bare.TrimEnd(']').Trim();
      return bare.Length == 0 ? "" : openBrace + bare + closeBrace;
    }

    /// <summary>
    /// The variables of window hwnd: of the '|'-separated dictionary names, the first one the
    /// session has registered, for this window (name + hwnd) or as such; the first name's
    /// dictionary when none is. Changes made to it stay in the session.
    /// </summary>
    public static Dictionary<string, object> Dictionary(int hwnd, string names)
    {
      VelraVexSession session = VelraVexSession.Instance;
      string[] nameList = names.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string name in nameList)
      {
        if (session.RegisteredDictionaries.ContainsKey($"{name}{hwnd}"))
        {
          return session.GetRegisteredDictionary($"{name}{hwnd}");
        }
        if (session.RegisteredDictionaries.ContainsKey(name))
        {
          return session.GetRegisteredDictionary(name);
        }
      }
      return session.GetRegisteredDictionary($"{nameList[0]}{hwnd}");
    }
  }
}
