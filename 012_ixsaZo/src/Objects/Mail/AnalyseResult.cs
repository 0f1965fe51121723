/*
 * Bundles several ids, Sjabloon and Relatie text, an Analyse dictionary and a Score into one
 * struct value; assigning it copies the fields but shares the dictionary.
 */
using _selraLio;

namespace _ixsaZo.Objects.Mail
{
    public struct AnalyseResult
    {
        public int DossierId { get; set; }
        public int RelatieId { get; set; }
        public int KlantId { get; set; }
        public int SjabloonId { get; set; }
        public string Sjabloon { get; set; }
        public ComDictionary Analyse { get; set; }
        public int Score { get; set; }
        public int TrefwoordSoortId { get; set; }
        public string Relatie { get; set; }
    }
}
