namespace _selraLio.Interfaces
{
    /// <summary>
    /// The portal's mail server: checks the mail accounts named in accounts and hands back its
    /// report as xml.
    /// </summary>
    public interface IVelravexMailer
    {
        void CheckMailAccounts(string accounts, out string xmlString);
    }
}
