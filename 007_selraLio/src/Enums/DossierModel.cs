/*
 * Maps dossier model names to explicit codes, listed alphabetically rather than by value. No
 * member is 0, so a default DossierModel matches no name.
 */
namespace _selraLio.Enums;

public enum DossierModel
{
    Administratie=730,
    Bank = 692,
    BegeleidingAdvies = 606,
    Budgetcoaching = 611,
    Debiteuren= 731,
    Doel = 80,
    Dossier = 70,
    Instellingsfacturatie = 693,
    Kantoor = 695,
    Kasboek= 691,
    Mailinglijst = 60,
    Medewerker = 733,
    Mentorschap = 800,
    OnzeKlant = 701,
    Personeel = 732,
    PGBBeheer = 602,
    Project = 90,
    Schuldhulpverlening = 605,
    Stabilisatie = 600,
    Toezicht = 681,
    ToLook = 200,
    Vacature = 734,
    Vermogenstoeslag = 696,
    Voorschotrekening = 690,
    WSNP = 630,
    Zakgeld = 612


}
