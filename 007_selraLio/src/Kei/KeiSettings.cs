/*
 * Settings for one company's connection: company id, organisation, the Kvk value, a mail account
 * id, the service id and a running last number. Also holds the environment number and name, URL,
 * system certificate id, a name and the log folder.
 */
namespace _selraLio.Kei;

public class KeiSettings
{
    public int BedrijfId { get; set; }
    public string Organisation { get; set; }
    public string Kvk { get; set; }
    public int MailAccountId { get; set; }
    public string ServiceId { get; set; }
    public int LastNumber { get; set; }
    public int WusEnvironment { get; set; }
    public string WusEnvironmentName { get; set; }
    public string Url { get; set; }
    public int SystemCertificateId { get; set; }
    public string Name { get; set; }
    public string LogFolder { get; set; }
}
