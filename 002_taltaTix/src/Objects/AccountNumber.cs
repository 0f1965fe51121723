/*
 * Parses a bank account string into IBAN and Dutch account details, and reformats it. Assigning
 * RekeningNummer runs SetRekeningProperties on every assignment. That step strips dots and spaces,
 * checks for an IBAN shape and sets the country and NL or foreign flags. It also runs the mod-97
 * check and runs ElfProof on the last ten characters or on the whole string. AlsRekeningnummer and
 * SepaBanknummer rewrite RekeningNummer through database lookups, so each rewrite parses the
 * number again. A foreign IBAN's length comes from the database, so those paths need the ISqlBase
 * given to the constructor.
 */
using _elmeVik;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace _taltaTix.Objects
{
    /// <summary>
    /// Rekeningstructuur
    /// </summary>
    public class AccountNumber
    {
        private ISqlBase sqlBase;

        /// <summary>
        /// Holds the remainder left by SetSepaControlDigit's mod-97 pass. A value of 1 means the
        /// IBAN check digits are correct.
        /// </summary>
        private int _Checksum;
        private string _FormattedRekening;
        private bool? _IsCorrectSepaControlDigit;
        private bool _IsElfProef;
        private bool _IsForeignIban;
        /// <summary>
        /// A null value means the IBAN shape has not been checked yet. SetRekeningProperties fills
        /// it on every assignment of RekeningNummer.
        /// </summary>
        private bool? _IsSepa;
        private string _LandIdentificatie;

        private bool _IsNlIban;
        /// <summary>
        /// A null value reads as '\0' through PbSpaar. AlsRekeningnummer sets it from a trailing
        /// digit.
        /// </summary>
        private char? _PbSpaar = null;
        private string _RekeningNummer;
        private string _SepaPart;
        private string _ShortRekening;
        private string _ShortRekeningWithPbSpaar;

        /// <summary>
        /// Controlegetal
        /// </summary>
        public int Checksum
        {
            get { return _Checksum; }
            set { _Checksum = value; }
        }

        /// <summary>
        /// Geformatteerd rekeningnummer
        /// </summary>
        public string FormattedRekening
        {
            get
            {
                return _FormattedRekening;
            }
            set
            {
                // The value is stored in upper case, and a null value throws. AlsRekeningnummer
                // writes _FormattedRekening directly and skips this setter.
                _FormattedRekening = value.ToUpper();
            }
        }

        /// <summary>
        /// Is controlegetal correct
        /// </summary>
        public bool IsCorrectSepaControlDigit
        {
            get
            {
                // The value is computed once and cached. SetSepaControlDigit also stores it
                // through the setter, so later reads skip the calculation.
                if (_IsCorrectSepaControlDigit.HasValue)
                    return _IsCorrectSepaControlDigit.GetValueOrDefault();
                else
                {
                    _IsCorrectSepaControlDigit = SetSepaControlDigit();
                    return _IsCorrectSepaControlDigit.GetValueOrDefault();
                }
            }
            set { _IsCorrectSepaControlDigit = value; }
        }

        /// <summary>
        /// Is buitenlandse IBAN
        /// </summary>
        public bool IsForeignIban
        {
            get { return _IsForeignIban; }
            set { _IsForeignIban = value; }
        }

        /// <summary>
        /// Is elfproef
        /// </summary>
        public bool IsElfProef
        {
            get { return _IsElfProef; }
            set { _IsElfProef = value; }
        }

        /// <summary>
        /// Is SEPA rekeningprefix
        /// </summary>
        public bool IsSepa
        {
            get
            {
                // For an empty number it returns false without caching, so the check still runs
                // once a number is assigned.
                if (_IsSepa.HasValue)
                    return _IsSepa.GetValueOrDefault();
                else
                {
                    if (string.IsNullOrEmpty(_RekeningNummer))
                        return false;
                    else
                    {
                        _IsSepa = SetIsSepa();
                        return _IsSepa.GetValueOrDefault();
                    }
                }
            }
            private set { _IsSepa = value; }
        }

        /// <summary>
        /// Land indentificatie
        /// </summary>
        public string LandIdentificatie
        {
            // Returns the stored country code in upper case, and null when none is set.
            get { return _LandIdentificatie?.ToUpper(); }
            set { _LandIdentificatie = value; }
        }

        /// <summary>
        /// Is Nederlandse Iban
        /// </summary>
        public bool IsNlIban
        {
            get { return _IsNlIban; }
            set { _IsNlIban = value; }
        }

        /// <summary>
        /// Postbusspaar controle : bestaat niet meer sinds Eurocheque verdwenen is !
        /// </summary>
        public char PbSpaar
        {
            get { return _PbSpaar.GetValueOrDefault(); }
            set { _PbSpaar = value; }
        }

        /// <summary>
        /// Rekeningnummer hoofdletter
        /// </summary>
        public string RekeningNummer
        {
            // Reads as upper case, or "" when unset. Writing runs the full parse, including a
            // possible database query for a non-NL IBAN.
            get { return _RekeningNummer?.ToUpper() ?? ""; }
            set { _RekeningNummer = SetRekeningProperties(value); }
        }

        /// <summary>
        /// Sepa deel van rekening
        /// </summary>
        public string SepaPart
        {
            get { return _SepaPart; }
            set { _SepaPart = value.ToUpper(); }
        }

        /// <summary>
        /// Afgekorte rekening
        /// </summary>
        public string ShortRekening
        {
            get { return _ShortRekening; }
            set { _ShortRekening = value; }
        }

        /// <summary>
        /// Afgekort rekeningnr met PbSpaar
        /// </summary>
        public string ShortRekeningWithPbSpaar
        {
            get { return _ShortRekeningWithPbSpaar; }
            set { _ShortRekeningWithPbSpaar = value; }
        }


        public AccountNumber(ISqlBase sqlBase)
        {
            this.sqlBase = sqlBase;
        }

        /// <summary>
        /// Standaard constructor
        /// </summary>
        public AccountNumber()
        {
            Logger.Trace("Accountnumber.Constructor()");

            new AccountNumber(string.Empty);
        }

        /// <summary>
        /// Constructor met initiele inhoud uit rekeningnummer
        /// </summary>
        /// <param name="rekeningNummer"></param>
        /// <param name="sqlBase">the database that a foreign IBAN's length is read from</param>
        public AccountNumber(string rekeningNummer, ISqlBase sqlBase = null)
        {
            Logger.Trace("AccountNumber.Constructor({0})", rekeningNummer);

            // sqlBase must be set before the assignment below, because parsing a non-NL IBAN
            // queries it. A null account number throws inside SetRekeningProperties.
            this.sqlBase = sqlBase;
            this.RekeningNummer = rekeningNummer;
        }

        /// <summary>
        /// Bepaal is sepa obv postcode
        /// </summary>
        /// <param name="rekNmr"></param>
        /// <returns></returns>
        private bool SetIsSepa(string rekNmr = "")
        {
            // The pattern is not anchored, so it matches anywhere in the text: two letters, two
            // digits, four letters or digits, then seven digits. For example, NL91ABNA0417164300
            // matches. An empty argument makes it test RekeningNummer instead.
            Logger.Trace("Accountnumber.SetIsSepa({0})", rekNmr);

            if (rekNmr != "")
                return Regex.IsMatch(rekNmr, @"[a-zA-Z]{2}[0-9]{2}[a-zA-Z0-9]{4}[0-9]{7}([a-zA-Z0-9]?){0,16}");
            else
                return Regex.IsMatch(RekeningNummer, @"[a-zA-Z]{2}[0-9]{2}[a-zA-Z0-9]{4}[0-9]{7}([a-zA-Z0-9]?){0,16}");
        }

        /// <summary>
        /// Formatteer rekeningnummer
        /// </summary>
        /// <param name="waarde"></param>
        /// <returns></returns>
        private string SetRekeningProperties(string waarde)
        {
            Logger.Trace("AccountNumber.SetRekeningProperties({0})", waarde);

            string rekening = string.Empty;

            // Removes dots and spaces. When a '<' is present, PartNr(1, "<") picks the piece that
            // is kept.
            rekening = waarde.Replace(".", "").Replace(" ", "");
            if (rekening.Contains("<"))
            {
                rekening = rekening.PartNr(1, "<"); 
            }

            // Caches the shape result, so later reads of IsSepa use this value.
            IsSepa = SetIsSepa(rekening);

            if (IsSepa)
            {
                LandIdentificatie = rekening.Left(2);

                if (LandIdentificatie == "NL")
                {
                    // A Dutch IBAN must match the whole string: NL, two digits, four capital
                    // letters and ten digits, 18 characters in all.
                    IsNlIban = Regex.IsMatch(rekening, @"^NL\d{2}[A-Z]{4}\d{10}$");
                    IsForeignIban = false;
                }
                else
                {
                    IsNlIban = false;
                    // Load IBAN length from country code
                    var length = sqlBase.RetrieveScalar<int>($"SELECT volgnummer FROM {VelraVexSession.Instance.DesignDb}a4combo WHERE comboid='IntIban' AND inhoud = {LandIdentificatie.Quote()}", 0).NullDefaultInt();

                    if (length != 0 && rekening.Length == length)
                        IsForeignIban = true;
                    else
                        IsForeignIban = false;
                }
                // The returned flag is dropped here. The call still sets Checksum and
                // IsCorrectSepaControlDigit.
                SetSepaControlDigit(rekening);

                // Keeps the last ten characters. For example, NL91ABNA0417164300 gives 0417164300.
                ShortRekening = rekening.Substring(rekening.Length - 10);
            }

            // Checks ShortRekening when it is set, otherwise the cleaned string. Only the
            // IsElfProef flag is kept, and the returned message is dropped.
            ElfProof(ShortRekening ?? rekening);

            return rekening;
        }

        /// <summary>
        /// Test op 11-proef
        /// </summary>
        /// <param name="rekeningnummer"></param>
        /// <returns></returns>
        public string ElfProof(string rekeningnummer)
        {
            // Returns "" when the number passes. Otherwise it returns a Dutch message wrapped as
            // an HTML list item.
            Logger.Trace("AccountNumber.ElfProof({0})", rekeningnummer);

            if (rekeningnummer == "")
                return "<li>Geen geldig rekeningnummer</li>";
            if(rekeningnummer != rekeningnummer.BetaalbareTekens("bankrekening"))
                return "<li>Bankrekening bevat ongeldige tekens</li>";
            else
            {
                // A single trailing non-digit is allowed on numbers of up to 11 characters. The
                // text before it must parse as an int, and that last character is then dropped
                // before the check.
                if (!int.TryParse(rekeningnummer.Substring(rekeningnummer.Length - 1), out _) && rekeningnummer.Length <= 11)
                {
                    if (!int.TryParse(rekeningnummer.Remove(rekeningnummer.Length - 1, 1), out _))
                        return "<li>Mag maar een letter op het einde bevatten</li>";
                    else
                        rekeningnummer = rekeningnummer.Substring(0, rekeningnummer.Length - 1);
                }
                else if (!int.TryParse(rekeningnummer, out _) && (!(rekeningnummer.Length >= 4 && rekeningnummer.Length <= 10) || int.TryParse(rekeningnummer.Remove(rekeningnummer.Length - 1, 1), out _)))
                    return "<li>Moet alleen cijfers bevatten</li>";

                // Parsing drops leading zeros, so 0417164300 becomes 417164300 and the check uses
                // nine digits.
                rekeningnummer = int.Parse(rekeningnummer).ToString();

                // For a digit string of eight characters, the first seven always parse, so every
                // number of eight characters or fewer passes without the weighted check.
                if (rekeningnummer.Length < 8 || (rekeningnummer.Length == 8 && int.TryParse(rekeningnummer.Remove(rekeningnummer.Length - 1, 1), out _))) // Luxemburgse rekeningen worden uitgesloten
                {
                    IsElfProef = true;
                    return "";
                }

                // elfproefcontrole
                int positie = rekeningnummer.Length;
                int som = 0;
                // Weights each digit by its distance from the right, from the number's length down
                // to 1. For 417164300 that gives 4×9 + 1×8 + 7×7 + 1×6 + 6×5 + 4×4 + 3×3 + 0×2 +
                // 0×1 = 154.
                for (int i = 0; i < rekeningnummer.Length; i++)
                {
                    som += int.Parse(rekeningnummer.Substring(i, 1)) * positie;
                    positie--;
                }

                // With 154, the remainder is 0, so the number passes.
                int rest = som % 11;

                // A remainder of 0 or 1 passes. Any other remainder passes only when the last
                // digit equals 11 minus it, so a remainder of 3 needs a final 8.
                if (rest == 0 || rest == 1)
                    IsElfProef = true;
                else
                {
                    if (11 - rest != int.Parse(rekeningnummer.Substring(rekeningnummer.Length - 1, 1)))
                    {
                        IsElfProef = false;
                        return "<li>Voldoet niet aan de 11-proef</li>";
                    }
                    else
                        IsElfProef = true;
                }
                return "";
            }
        }

        /// <summary>
        /// Formatteer als rekeningnummer
        /// </summary>
        /// <returns></returns>
        public string AlsRekeningnummer(bool oudNl = false, bool metOpzoeken = true)
        {
            Logger.Trace("AccountNumber.AlsRekeningNummer({0}, {1})", oudNl, metOpzoeken);

            string restant = string.Empty;
            // When no country code is set and the number has a letter followed by one or more '#',
            // the first two characters become the country. The rest is what this method returns;
            // otherwise it returns an empty string.
            if (string.IsNullOrEmpty(LandIdentificatie) && Regex.IsMatch(RekeningNummer, @"[A-Z]##*"))
            {
                LandIdentificatie = RekeningNummer.Left(2);
                restant = RekeningNummer.Substring(2);
            }

            // Old Dutch formatting never looks up a SEPA replacement.
            if (oudNl)
                metOpzoeken = false;

            // A number found in dogrid grid 530 as t9 is returned unchanged, without formatting.
            if (sqlBase.HasRecords($"SELECT dogid FROM dogrid WHERE gridid=530 AND t9={RekeningNummer.Quote()}"))
                return RekeningNummer;

            // Each assignment to RekeningNummer below runs the full parse again.
            if (IsSepa && metOpzoeken)
                RekeningNummer = SepaBanknummer();

            RekeningNummer = RekeningNummer.Replace(".", "");
            RekeningNummer = RekeningNummer.Replace(",", "");
            RekeningNummer = RekeningNummer.Replace("-", "");
            RekeningNummer = RekeningNummer.Replace(" ", "");
            RekeningNummer = RekeningNummer.Replace("'", "");
            RekeningNummer = RekeningNummer.Replace("\"", "");

            if (IsSepa)
            {

                // A trailing digit is kept in PbSpaar and removed before the last ten characters
                // are split off.
                if (int.TryParse(RekeningNummer.Substring(RekeningNummer.Length - 1), out _))
                {
                    PbSpaar = Convert.ToChar(RekeningNummer.Substring(RekeningNummer.Length - 1));
                    RekeningNummer = RekeningNummer.Substring(0, RekeningNummer.Length - 1); // eerst postbussspaar verwijderen i.v.m. elfproef
                }
                // Everything before the last ten characters is kept as the IBAN prefix. Old Dutch
                // formatting drops it.
                SepaPart = RekeningNummer.Substring(0, RekeningNummer.Length - 10);
                ShortRekeningWithPbSpaar = RekeningNummer.Substring(RekeningNummer.Length - 10) + PbSpaar.ToString();

                if (oudNl)
                    SepaPart = string.Empty;
            }
            else
            {
                RekeningNummer = RekeningNummer.BetaalbareTekens("bankrekening");
                SepaPart = string.Empty;
            }
            // Keeps the last ten characters for SEPA numbers, or the whole string otherwise, and
            // drops leading zeros. A value above 2147483647 makes int.Parse throw.
            RekeningNummer = int.Parse(IsSepa ? RekeningNummer.Substring(RekeningNummer.Length - 10) : RekeningNummer).ToString();

            // PbSpaar is reset to the last digit when the number has at most 11 characters, and to
            // '\0' otherwise.
            if (RekeningNummer.Length <= 11 && (int.TryParse(RekeningNummer.Substring(RekeningNummer.Length - 1), out _)))
                PbSpaar = Convert.ToChar(RekeningNummer.Substring(RekeningNummer.Length - 1));
            else
                PbSpaar = '\0';

            if (SepaPart != string.Empty)
            {
                // The account part is padded to ten digits and joined to the prefix. The result is
                // written in groups of four characters, with the tail and PbSpaar after the last
                // space.
                RekeningNummer = SepaPart + RekeningNummer.PadLeft(10, '0');
                _FormattedRekening = RekeningNummer.Left(4) + " " + RekeningNummer.Substring(4, 4) + " " +
                                        RekeningNummer.Substring(8, 4) + " " + RekeningNummer.Substring(12, 4) + " " + RekeningNummer.Substring(16) + PbSpaar.ToString();
            }
            else
            {
                //Formateer rekeningnummer
                int i = RekeningNummer.Length;
                StringBuilder gefmRekeningnummer = new StringBuilder();
                // Builds the text from the right, putting a dot before the fifth, seventh and
                // ninth digit counted from the right.
                for (int j = 0; j < i; j++)
                {
                    if ((j == 4 || j == 6 || j == 8) && RekeningNummer.Left(i - j + 1).Length > 1)
                        gefmRekeningnummer.Insert(0, ".");


                    gefmRekeningnummer.Insert(0, RekeningNummer.Substring(i - j - 1, 1));
                }
                _FormattedRekening = gefmRekeningnummer.ToString() + PbSpaar.ToString();
            }

            return restant;
        }

        /// <summary>
        /// Maak een rekeningnummer SEPA
        /// </summary>
        /// <returns></returns>
        public string SepaBanknummer(bool opnieuw = false)
        {
            Logger.Trace("AccountNumber.SepaBanknummer({0})", opnieuw);

            // An IBAN is returned as-is unless opnieuw is set. An empty number is also returned
            // as-is.
            if (IsSepa && !opnieuw || RekeningNummer == string.Empty)
                return RekeningNummer;
            
            // A number that ends in a digit is returned unchanged, so only numbers ending in a
            // letter are looked up.
            if (int.TryParse(RekeningNummer.Substring(RekeningNummer.Length - 1), out _) || RekeningNummer == string.Empty)
                return RekeningNummer;

            string foundRekening = string.Empty;
            string rekening = string.Empty;
            string sepaRekening = string.Empty;

            // Lookups run in order until one finds a number: rlrekeningnummers by sepanummer, then
            // the bank linked in dogrid grid 530, then the first adverplichting row. Each lookup
            // accepts only results longer than 14 characters.
            if (!IsSepa || opnieuw)
            {
                // Removes dots and every 'P', then drops at most one leading zero before the
                // lookups.
                foundRekening = RekeningNummer.Replace(".", "").Replace("P", "");
                if (foundRekening.Left(1) == "0")
                    foundRekening = foundRekening.Substring(1);

                sepaRekening = sqlBase.RetrieveScalar<string>("SELECT nummer FROM rlrekeningnummers WHERE len(nummer) > 14 AND sepanummer=" + foundRekening.Quote(), null, "", true);

                if (string.IsNullOrEmpty(sepaRekening))
                {
                    rekening = sqlBase.RetrieveScalar<string>("SELECT bnk.t8 FROM dogrid AS rek INNER JOIN dogrid AS bnk ON rek.l8 = bnk.dogid AND bnk.regel=1 WHERE rek.gridid=530 AND rek.nosepabanknr = " + foundRekening.Quote(), null, "", true);
                    if (rekening != string.Empty)
                    {
                        rekening = rekening.Substring(5, 2) + Checksum.ToString() + rekening.Left(4) + foundRekening.PadLeft(10);
                        sepaRekening = AlsRekeningnummer();
                    }
                }

                if (sepaRekening == string.Empty)
                    sepaRekening = sqlBase.RetrieveScalar<string>("SELECT TOP 1 bankrekening FROM adverplichting WHERE nosepabankrek=" + foundRekening.Quote() + " AND len(bankrekening) > 14", null, "", true);
            }

            if (sepaRekening != "")
                rekening = sepaRekening;

            if (rekening == string.Empty)
                rekening = AlsRekeningnummer(true);

            return rekening;
        }

        /// <summary>
        /// Maak controlecijfer voor SEPA
        /// </summary>
        /// <returns></returns>
        public bool SetSepaControlDigit(string rekeningnummer = "")
        {
            // Returns true when the mod-97 remainder is 1. Fewer than four characters make
            // Substring throw.
            Logger.Trace("AccountNumber.SetSepaControlDigit({0})", rekeningnummer);

            // An empty argument makes it check the current RekeningNummer instead.
            string rekening = string.IsNullOrEmpty(rekeningnummer) ? RekeningNummer : rekeningnummer;

            rekening = rekening.Replace(" ", string.Empty);

            // Moves the first four characters, the country and check digits, to the end before the
            // conversion.
            string rekeningDeel = rekening.Substring(4,rekening.Length-4) + rekening.Substring(0, 4);

            var sb = new System.Text.StringBuilder();
            foreach (var item in rekeningDeel)
            {
                int charValue;
                // Letters become two-digit numbers, from A = 10 to Z = 35, because 'A' is 65 and
                // 65 minus 55 gives 10. Digits stay single.
                if (Char.IsLetter(item))
                    charValue = Char.ToUpperInvariant(item) - 55;
                else
                    charValue = int.Parse(item.ToString(), CultureInfo.InvariantCulture);
                sb.Append(charValue);
            }
            string checkCijfers = sb.ToString();

            // Reduces modulo 97 one digit at a time, so the long digit string never has to fit in
            // an int.
            Checksum = int.Parse(checkCijfers.Substring(0, 1), CultureInfo.InvariantCulture);
            for (int i = 1; i < checkCijfers.Length; i++)
            {
                int cijfer = int.Parse(checkCijfers.Substring(i, 1), CultureInfo.InvariantCulture);
                Checksum *= 10;
                Checksum += cijfer;
                Checksum %= 97;
            }

            // The check passes when the remainder is 1, as it is for NL91ABNA0417164300.
            IsCorrectSepaControlDigit = (Checksum == 1);
            return (Checksum == 1);
        }
    }
}
