namespace _taltaTix.Betalen
{
    /// <summary>
    /// One earmark (oormerk) of a payment proposal: its name, the amount still reserved for it and
    /// the amount that goes through the company account.
    /// </summary>
    public class BetaalReservering
    {
        public string Naam { get; set; }
        public decimal Som { get; set; }
        public int ViaBedRek { get; set; }
    }
}
