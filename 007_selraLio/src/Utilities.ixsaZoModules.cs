using System;
using System.Diagnostics;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using _elmeVik;

namespace _selraLio
{
    /// <summary>
    /// The members that 012 ixsaZo calls (start-up, layout, eval modules): html pages around a
    /// fragment, file sizes as text, UNC paths of mapped drives, running a program, and whether a
    /// font is installed.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// Makes a complete utf-8 html page of an html fragment. With style 1 (the default) the
        /// page gets the screen look (font, table lines and margins); with 0 only the fragment's
        /// own markup counts, for documents that bring their own layout.
        /// </summary>
        public string Wrap(string content, int style = 1)
        {
            var css = style == 0
                ? string.Empty
                : "<style>body{font-family:Tahoma,Arial,sans-serif;font-size:10pt;margin:1cm}table{border-collapse:collapse}th,td{border:1px solid #c0c0c0;padding:2px 6px;text-align:left;vertical-align:top}th{background:#f0f0f0}</style>";
            return $"<!DOCTYPE html><html><head><meta charset=\"utf-8\">{css}</head><body>{content}</body></html>";
        }

        /// <summary>
        /// A byte count as people read it: 512 gives "512 B", 1536 gives "1,5 KB" (in the current
        /// culture), then MB, GB and TB.
        /// </summary>
        public string FormatFileSize(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            var unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return unit == 0 ? $"{bytes} B" : $"{size:0.#} {units[unit]}";
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        /// <summary>
        /// A path on a mapped network drive ("N:\map\x.txt") as its UNC path
        /// ("\\server\share\map\x.txt"), so that a service or another workstation finds it. Other
        /// paths, and every path where Windows has no drive mappings, are returned unchanged.
        /// </summary>
        public string MapToUncPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || !char.IsLetter(path[0])
                || Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return path;
            }
            var remote = new StringBuilder(512);
            int length = remote.Capacity;
            if (WNetGetConnection(path.Substring(0, 2), remote, ref length) != 0)
            {
                return path;
            }
            return remote.ToString().TrimEnd('\\') + path.Substring(2);
        }

        /// <summary>
        /// Runs program with arguments, hidden, and waits for it to end. Returns its exit code, or -1
        /// (logged) when it could not be started, such as subst where there is no Windows.
        /// </summary>
        public int DoProcess(string program, string arguments)
        {
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"DoProcess {program} {arguments}: {ex.Message}");
                return -1;
            }
        }

        /// <summary>
        /// True when a font family of that name (case-insensitive) is installed.
        /// </summary>
        public bool IsFontInstalled(string fontName)
        {
            using (var fonts = new InstalledFontCollection())
            {
                return fonts.Families.Any(f => string.Equals(f.Name, fontName, StringComparison.OrdinalIgnoreCase));
            }
        }
    }

    public static class ExtensionMethodsIxsaZo
    {
        /// <summary>
        /// The name of the registered dictionary of a window's variables: 12 gives "var12".
        /// </summary>
        public static string VarName(this int hWnd) => $"var{hWnd}";
    }
}
