using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;

namespace _elmeVik.Mail
{
    /// <summary>
    /// Word counts of the mails the user marks as ham or spam (subject and text, lower case, words of 3 letters
    /// or more), the learning half of a naive Bayes spam filter. The counts are kept for the life of the process.
    /// </summary>
    public static class MyBayesionMailFilter
    {
        public static Dictionary<string, int> HamWords { get; } = new Dictionary<string, int>();
        public static Dictionary<string, int> SpamWords { get; } = new Dictionary<string, int>();

        public static void LearnHam(IMail mail) => Learn(mail, HamWords);

        public static void LearnSpam(IMail mail) => Learn(mail, SpamWords);

        private static void Learn(IMail mail, Dictionary<string, int> words)
        {
            var text = mail.Subject + " " + (mail.Text ?? Regex.Replace(mail.Html ?? "", "<[^>]*>", " "));
            lock (words)
            {
                foreach (Match word in Regex.Matches(text.ToLowerInvariant(), @"\w{3,}"))
                    words[word.Value] = words.TryGetValue(word.Value, out var count) ? count + 1 : 1;
            }
        }
    }
}
