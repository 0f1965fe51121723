// Stand-in for EO.Pdf (not served): finds TrueType fonts for PDFsharp where it has none of its own (Linux, Mono),
// in the system's font folders, falling back on the Segoe WP fonts that ship with PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace EO.Pdf.Internal
{
    internal class FontFinder : IFontResolver
    {
        private const string Fallback = "*SegoeWP";
        private static readonly object Lock = new object();
        private static bool _installed;

        private static readonly string[][] Families =
        {
            new[] { "sans", "LiberationSans", "DejaVuSans", "FreeSans", "arial" },
            new[] { "serif", "LiberationSerif", "DejaVuSerif", "FreeSerif", "times" },
            new[] { "mono", "LiberationMono", "DejaVuSansMono", "FreeMono", "cour" }
        };

        private readonly Dictionary<string, string> _files;

        private FontFinder()
        {
            var folders = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                "/usr/share/fonts", "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts")
            };
            _files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
            {
                foreach (var file in Directory.EnumerateFiles(folder, "*.*", SearchOption.AllDirectories)
                             .Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)))
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    if (!_files.ContainsKey(name))
                        _files.Add(name, file);
                }
            }
        }

        /// <summary>Sets this finder as PDFsharp's fallback font resolver, once.</summary>
        public static void Install()
        {
            lock (Lock)
            {
                if (_installed)
                    return;
                _installed = true;
                if (GlobalFontSettings.FontResolver == null && GlobalFontSettings.FallbackFontResolver == null)
                    GlobalFontSettings.FallbackFontResolver = new FontFinder();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            var family = (familyName ?? "").Trim().ToLowerInvariant();
            var kind = family.Contains("mono") || family.Contains("courier") || family.Contains("consol") ? 2
                : family.Contains("serif") && !family.Contains("sans") || family.Contains("times") || family.Contains("georgia") || family.Contains("cambria") ? 1
                : 0;
            var plain = family.Replace(" ", "");
            var candidates = new List<string>();
            foreach (var stem in new[] { plain }.Concat(Families[kind].Skip(1)))
            {
                if (bold && italic) candidates.AddRange(new[] { stem + "-BoldItalic", stem + "-BoldOblique", stem + "bi", stem + "z" });
                else if (bold) candidates.AddRange(new[] { stem + "-Bold", stem + "bd" });
                else if (italic) candidates.AddRange(new[] { stem + "-Italic", stem + "-Oblique", stem + "i" });
                candidates.AddRange(new[] { stem + "-Regular", stem, stem + "-Book" });
            }
            foreach (var candidate in candidates)
            {
                if (_files.TryGetValue(candidate, out var file))
                {
                    bool styled = candidate.Contains("Bold") || candidate.EndsWith("bd") || candidate.EndsWith("bi") || candidate.EndsWith("z");
                    bool slanted = candidate.Contains("Italic") || candidate.Contains("Oblique") || candidate.EndsWith("i") || candidate.EndsWith("z");
                    return new FontResolverInfo(file, bold && !styled, italic && !slanted);
                }
            }
            return new FontResolverInfo(bold ? Fallback + "Bold" : Fallback, false, italic);
        }

        public byte[] GetFont(string faceName)
        {
            if (faceName == Fallback)
                return PdfSharp.WPFonts.FontDataHelper.SegoeWP;
            if (faceName == Fallback + "Bold")
                return PdfSharp.WPFonts.FontDataHelper.SegoeWPBold;
            return File.ReadAllBytes(faceName);
        }
    }
}
