namespace _elmeVik.Mail
{
    /// <summary>
    /// Protocol of an incoming mail account, as stored in the protocol column (MailConfig casts the int).
    /// </summary>
    public enum MailProtocol
    {
        IMAP = 0,
        POP3 = 1
    }
}
