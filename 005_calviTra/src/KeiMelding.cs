/*
 * A value type whose only members are four public string fields.
 */
namespace _calviTra
{
    public struct KeiMelding
    {
        public string Code;
        public string Omschrijving;
        public string Gegeven;
        public string Identificatie;
    }

}
