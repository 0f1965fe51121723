/*
 * Wraps a WindowsSpellCheck.SpellChecker for one language and converts its errors into this
 * namespace's SpellError with int offsets. GetCached hands out one shared Spelling per language
 * from a locked static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsSpellCheck;

namespace _elmeVik;

public class SpellError
{
    public int Start { get; set; }
    public int Length { get; set; }
    public static implicit operator SpellError(WindowsSpellCheck.SpellError error) => new SpellError { Start = (int)error.Start, Length = (int)error.Length };
}

public class Spelling : IDisposable
{

    private readonly SpellChecker _checker;
    private static readonly Dictionary<String, Spelling> _checkers = new Dictionary<string, Spelling>();

    public Spelling(string language)
    {
        _checker = new SpellChecker(language);
    }

    public List<SpellError> GetErrors(string? text)
    {
        // Null or empty text returns an empty list without calling the checker.
        if (String.IsNullOrEmpty(text))
            return new List<SpellError>();
        return _checker.GetErrors(text).Select(x=> (SpellError)x).ToList();
    }

    public List<string> GetSuggestions(string word)
    {
        return _checker.GetSuggestions(word);
    }

    public void Dispose()
    {
    }

    public static Spelling GetCached(string language)
    {
        // The lock makes check-and-add atomic, so concurrent callers asking for a new language get
        // the same instance.
        lock (_checkers)
        {
            if (!_checkers.ContainsKey(language))
                _checkers.Add(language, new Spelling(language));
            return _checkers[language];
        }
    }
}
