using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using _selraLio.General;

namespace _selraLio
{
    /// <summary>
    /// The helpers the eval classes of 006 (priviVel) call: highlighting ("arceren") of search words
    /// in html, emptying folders, counter variables and speech.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// The words the user asked to have highlighted: the session variable "arceer" (system
        /// verbs); clear empties it once read.
        /// </summary>
        public string Arceer(bool clear)
        {
            var session = instance ?? VelraVexSession.Instance;
            var words = session.SystemDictionary.GetAs<string>("arceer", "") ?? "";
            if (clear)
            {
                session.SystemDictionary["arceer"] = "";
            }
            return words;
        }

        /// <summary>
        /// Highlights in html (outside its tags) every one of the words in arceer; the words "en"
        /// and "of" (and/or) between them only join them.
        /// </summary>
        public string ArceerEnOfOf(string html, string arceer)
        {
            var words = arceer.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(w => !w.Equals("en", StringComparison.OrdinalIgnoreCase) && !w.Equals("of", StringComparison.OrdinalIgnoreCase))
                .Select(w => Regex.Escape(w.Trim('"', '\''))).Where(w => w.Length > 0).ToList();
            if (words.Count == 0 || string.IsNullOrEmpty(html))
            {
                return html;
            }
            var word = new Regex($"({string.Join("|", words)})", RegexOptions.IgnoreCase);
            return Regex.Replace(html, "(?<=^|>)[^<]+", text => word.Replace(text.Value, "<span style=\"background-color:yellow\">$1</span>"));
        }

        /// <summary>
        /// Deletes everything in folder (files and subfolders); the folder itself stays.
        /// </summary>
        public void KillFolder(string folder)
        {
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(folder))
            {
                File.Delete(file);
            }
            foreach (var directory in Directory.GetDirectories(folder))
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Sets counter variable tellerVar in variables to value.
        /// </summary>
        public void UpdateTeller(Dictionary<string, object> variables, string tellerVar, int value)
        {
            variables[tellerVar] = value;
        }

        /// <summary>
        /// Says text with the session's speech synthesizer, faster when fast.
        /// </summary>
        public void Speak(string text, bool fast)
        {
            var synthesizer = (instance ?? VelraVexSession.Instance).SpeechSynthesizer;
            synthesizer.Rate = fast ? 3 : 0;
            synthesizer.SpeakAsync(text);
        }
    }
}
