// Stand-in for WindowsSpellCheck (the Windows spell checking API, not served): the checking is handed on to
// WeCantSpell.Hunspell with a Hunspell dictionary (e.g. Debian's hunspell-nl: /usr/share/hunspell/nl_NL.dic).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WeCantSpell.Hunspell;

namespace WindowsSpellCheck
{
    public class SpellError
    {
        public uint Start { get; set; }
        public uint Length { get; set; }
    }

    public class SpellChecker : IDisposable
    {
        private static readonly Regex Words = new Regex(@"[\p{L}\p{M}]+(?:['’\-][\p{L}\p{M}]+)*", RegexOptions.Compiled);

        private readonly WordList _words;

        /// <summary>
        /// language is a tag such as "nl-NL"; its dictionary (nl_NL.dic/.aff, else nl.dic/.aff) is looked up in the
        /// program's Dictionaries folder, /usr/share/hunspell and /usr/share/myspell.
        /// </summary>
        public SpellChecker(string language)
        {
            var tag = (language ?? "").Trim();
            var names = new[] { tag.Replace('-', '_'), tag, tag.Split('-', '_')[0] }.Where(n => n.Length > 0).Distinct();
            var folders = new[]
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dictionaries"),
                "/usr/share/hunspell",
                "/usr/share/myspell",
                "/usr/share/myspell/dicts"
            };
            var dic = folders.SelectMany(f => names.Select(n => Path.Combine(f, n + ".dic")))
                .FirstOrDefault(p => File.Exists(p) && File.Exists(Path.ChangeExtension(p, ".aff")));
            if (dic == null)
                throw new ArgumentException("Language " + language + " is not supported", nameof(language));
            _words = WordList.CreateFromFiles(dic);
        }

        public IEnumerable<SpellError> GetErrors(string text)
        {
            foreach (Match m in Words.Matches(text ?? ""))
            {
                if (!_words.Check(m.Value))
                    yield return new SpellError { Start = (uint)m.Index, Length = (uint)m.Length };
            }
        }

        public List<string> GetSuggestions(string word)
        {
            return _words.Suggest(word).ToList();
        }

        public void Dispose()
        {
        }
    }
}
