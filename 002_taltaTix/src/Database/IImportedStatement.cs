using System;
using _selraLio.Interfaces;

namespace _taltaTix.Database
{
    /// <summary>
    /// An imported bank statement, as ImportedStatementXp (adbank) and ImportedStatementCee
    /// (adbankafschrift) hold it.
    /// </summary>
    public interface IImportedStatement
    {
        long AfschriftID { get; set; }
        long AfschriftNummer { get; set; }
        DateTime BoekDatum { get; set; }
        decimal StartSaldo { get; set; }
        decimal EndSaldo { get; set; }
        int AantalPosten { get; set; }
        int ProbleemID { get; set; }
        long BankrekeningId { get; set; }
        int Methode { get; set; }
        int Skipped { get; set; }
        bool Intrastat { get; }
        bool Delete(ISqlBase sqlBase);
    }
}
