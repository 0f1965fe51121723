/*
 * Holds the configuration strings for the organisation, register, external relations and software
 * identity.
 */
namespace _selraLio.Kei;

public class KeiConfig
{
    public string ExternalRelations { get; set; }
    public string Organisation { get; set; }
    public string Register { get; set; }
    public string SoftwareProvider { get; set; }
    public string SoftwareId { get; set; }
    public string SoftwareName { get; set; }

    /// <summary>
    /// DefaultDomain is a public static field and is not readonly, so any code can reassign it for
    /// every user.
    /// </summary>
    public static string DefaultDomain = "TZ:Curatele/Bewind";
}
