namespace _selraLio.Enums;

/// <summary>
/// The dossier groups, compared with a dossier's groepid. Clienten is 10, as the SQL of the
/// maintenance functions has it (groepid = 10 for the client characteristics); the other numbers
/// are this enum's own and must match the groepid values of the database's groups.
/// </summary>
public enum DossierGroup
{
    Clienten = 10,
    Werkmap = 20,
    Bedrijven = 30,
    Klantbedrijven = 40,
    Contactpersonen = 50,
    MijnMedewerkers = 60
}
