/*
 * Groups debt amounts and text notes. Every integer starts at 0 and every string at an empty
 * string, so a new instance holds no nulls until a setter assigns one.
 */
namespace _selraLio.Document
{
    public class DebtInformation
    {
        public int Schuld_begin { get; set; } = 0;
        public int Schuld_toename { get; set; } = 0;
        public int Schuld_afgelost { get; set; } = 0;
        public int Schuld_betaald { get; set; } = 0;
        public int Schuld_anders { get; set; } = 0;
        public int Schuld_kosten { get; set; } = 0;
        public int Schuld_niet { get; set; } = 0;
        public int Schuld_eind { get; set; } = 0;
        public int Schuld_delta { get; set; } = 0;
        public string Schuld_eiser { get; set; } = "";
        public string Schuld_kenmerk { get; set; } = "";
        public string Schuld_opmerking { get; set; } = "";
        public string Schuld_note { get; set; } = "";
    }
}
