/*
 * A plain record holding a dossier id and three text fields, without Column attributes.
 */
namespace _selraLio.Dossiers
{
    public class SimpleDossierInfo
    {
        public int Dossierid { get; set; }
        public string Description { get; set; }
        public string Subject { get; set; }
        public string Dossierfolder { get; set; }
    }
}
