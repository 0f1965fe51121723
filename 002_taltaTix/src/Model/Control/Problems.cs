namespace _taltaTix.Model.Control
{
    /// <summary>
    /// Signalling problem of a bank statement (adbank.probleemid). The stored ids are cast to it
    /// as they are, so ids without a member here read back as well.
    /// </summary>
    public enum Problems
    {
        Geen = 0
    }
}
