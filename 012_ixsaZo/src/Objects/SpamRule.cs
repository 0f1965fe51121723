namespace _ixsaZo
{
    /// <summary>
    /// A row of tkxspam (a rule that marks mail as spam, or as ham when IsHam is 1), and the spam
    /// ids a mail gets: 0 for none, a negative number for the built-in checks (as MailProcessorXP
    /// sets them: -1 not addressed to the account, -2 flagged by the server), else the rule's SpamId.
    /// </summary>
    public class SpamRule
    {
        public const int OK = 0;
        public const int UNKNOWN = -1;
        public const int POSSIBLE_SPAM = -2;

        public int SpamId { get; set; }
        /// <summary>
        /// Where the rule looks: 1 to, 2 DKIM domain (header), 3 from, 4 subject, 5 content.
        /// </summary>
        public int SoortSpamId { get; set; }
        public string Regel { get; set; }
        public int IsHam { get; set; }
    }

    /// <summary>
    /// The spam verdict on one mail: SpamRule and HamRule hold the spam ids of the rules that
    /// matched; ServerSpam when the mail server (or its subject mark) called it spam.
    /// </summary>
    public class SpamObject
    {
        public bool IsSpam { get; set; }
        public bool ServerSpam { get; set; }
        public int SpamRule { get; set; }
        public int HamRule { get; set; }
    }
}
