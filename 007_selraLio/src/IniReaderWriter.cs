/*
 * Reads an INI file into an in-memory map of sections to key/value pairs, case-insensitive at both
 * levels, and answers lookups from that map. Keys that appear before any section header go into
 * the section named "". Writing goes through the Win32 WritePrivateProfileString straight to a
 * file and does not touch the in-memory map, so an instance keeps returning the values it read at
 * construction.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace _selraLio
{
    /// <summary>
    /// Class om een ini-bestand te lezen en te schrijven.
    /// </summary>
    public class IniReaderWriter
    {
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        private Dictionary<string, Dictionary<string, string>> ini =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);

        public IniReaderWriter()
        {
        }

        public IniReaderWriter(string file)
        {
            // The whole file is read at once; a missing file makes File.ReadAllText throw.
            string s = File.ReadAllText(file);

            Dictionary<string, string> section = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            ini[""] = section;
            // Splitting on "\n" leaves a trailing "\r" on Windows line endings, which the Trim
            // removes.
            foreach (string line in s.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(t => !string.IsNullOrWhiteSpace(t))
                .Select(t => t.Trim()))
            {
                // Only lines starting with ";" are treated as comments.
                if (line.StartsWith(";"))
                {
                    continue;
                }
                else if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    // The name is the text between "[" and the last "]". A repeated header
                    // replaces the earlier section, and its keys are lost.
                    ini[line.Substring(1, line.LastIndexOf("]") - 1)] = section;
                }
                else
                {
                    // The line is split at the first "=", so "a=b=c" gives key "a" and value
                    // "b=c"; a later duplicate key overwrites an earlier one.
                    int index = line.IndexOf("=");
                    // A line without "=" is stored as a key with an empty value.
                    if (index == -1)
                        section[line] = "";
                    else
                    {
                        var key = line.Substring(0, index).Trim();
                        var value = line.Substring(index + 1).Trim();
                        section[key.UnQuote()] = value.UnQuote();
                    }
                }

            }
        }

        public string GetValue(string key)
        {
            return GetValue(key, "", "");
        }

        public string GetValue(string key, string section)
        {
            return GetValue(key, section, "");
        }

        public string GetValue(string key, string section, string @default)
        {
            if (!ini.ContainsKey(section))
                return @default;
            if (!ini[section].ContainsKey(key))
                return @default;
            return ini[section][key];
        }

        public string[] GetKeys(string section)
        {
            if (!ini.ContainsKey(section))
                return new string[] { };
            return ini[section].Keys.ToArray();
        }

        public string[] GetSections()
        {
            // The implicit section "" for keys above the first header is left out.
            return ini.Keys.Where(t => t != "").ToArray();
        }
        public void IniWriteValue(string Section, string Key, string Value, string path)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }


    }
}
