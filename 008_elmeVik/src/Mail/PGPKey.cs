namespace _elmeVik.Mail
{
    /// <summary>
    /// A PGP secret key ring file and its pass phrase, used to decrypt PGP mail.
    /// </summary>
    public class PGPKey
    {
        public string FileName { get; set; }
        public string Password { get; set; }
    }
}
