namespace _ixsaZo.Mail2Work
{
    /// <summary>
    /// The role of an address in a message, as the rolid column of the berichtrol tables holds it.
    /// </summary>
    public enum MailbaseRol
    {
        aan = 1,
        afzender = 2,
        cc = 3,
        bcc = 4
    }

    /// <summary>
    /// The status of a role (statusid, a4combo 'berichtrolstatus'), as the mail code sets and reads
    /// it: 0 for a user the mail is meant for, 2 for a role that has settled it (an incoming mail
    /// with such a role counts as done).
    /// </summary>
    public enum MailbaseRolStatus
    {
        Bestemmeling = 0,
        Besloten = 2
    }
}
