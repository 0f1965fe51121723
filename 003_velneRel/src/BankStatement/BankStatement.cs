/*
 * Turns parsed bank data from four sources (camt.053 and camt.052 documents, MT940 files and ING
 * CSV rows) into one common BankStatement shape with signed balances and posts. Each static
 * factory builds statements with object initializers, so properties are assigned in the order they
 * are written. That order matters because the BIC, BankName and IBAN setters read and rewrite one
 * another's backing fields. For example, the IBAN setter looks at BankName and OtherId, and the
 * BIC setter may build an IBAN from OtherId. For camt.053 and MT940, every post's free text also
 * goes through AnalyseRawMt940, which fills gaps from an embedded MT940 :86: description.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using _selraLio;
using _velneRel.CAMT;
using _velneRel.MT940;
using _velneRel.ING.CSV;

namespace _velneRel.BankStatement
{
    /// <summary>
    /// Holds one account statement: its account identity, its balances keyed by ISO 20022 balance
    /// codes, and its posts. Several getters are computed from Balances and Posts on each call
    /// rather than stored.
    /// </summary>
    public class BankStatement
    {
        #region Properties

        public string Id { get; set; }
        /// <summary>
        /// Backing field that the BankName setter also writes directly, so BIC can change without
        /// going through its own setter.
        /// </summary>
        private string _bic;
        public string BIC {
            get => _bic;
            set {
                // Null and empty are both stored as "", so the getter returns null only before BIC
                // is first assigned.
                if (String.IsNullOrEmpty(value))
                {
                    _bic = "";
                }
                else
                {
                    _bic = value;
                }

                // Runs only while BankName is still empty. For the BIC "ABNANL2A" (in any case),
                // assigning BankName goes through that setter, which sets "ABNA" and rewrites _bic
                // to "ABNANL2A". The IBAN repair below uses whatever BankName is at this point,
                // even when the switch matched nothing.
                if (String.IsNullOrEmpty(this.BankName) && !String.IsNullOrEmpty(_bic))
                {
                    //determine bankname?
                    switch (_bic.ToLower())
                    {
                        case "abnanl2a": this.BankName = "ABNA"; break;
                    }

                    // Trace: OtherId "123 456 789" becomes "123456789", is padded to "0123456789",
                    // and yields an IBAN of NL, two check digits, the bank name and that number.
                    if (String.IsNullOrEmpty(_iban) && !String.IsNullOrEmpty(OtherId))
                    {
                        _iban = GetIBAN("NL", this.BankName, OtherId.Replace(" ", "").PadLeft(10, '0'));
                        // Inserts a space after every full group of four characters. An
                        // 18-character value such as "NL00ABNA0123456789" becomes "NL00 ABNA 0123
                        // 4567 89", with the trailing pair left unspaced.
                        _iban = Regex.Replace(_iban, ".{4}", "$0 ");
                    }
                    else if (!String.IsNullOrEmpty(_iban) && _iban.Length < 12)
                    {
                        _iban = GetIBAN("NL", this.BankName, _iban.Replace(" ", "").PadLeft(10, '0'));
                        _iban = Regex.Replace(_iban, ".{4}", "$0 ");
                    }
                }
            }
        }
        public DateTime CreationDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int SequenceNumber { get; set; }
        /// <summary>
        /// Signed amount of the opening balance, or 0 when Balances holds neither an OPBD nor a
        /// PRCD entry.
        /// </summary>
        public Decimal OpeningsBalance => InitialBalance?.Amount ?? 0m;
        public Decimal ClosingBalance => CurrentBalance?.Amount ?? 0m;
        /// <summary>
        /// The cast truncates toward zero: 12.345 gives 1234, and -0.019 gives -1. An amount of
        /// about 21.5 million or more in either direction is outside the Int32 range, and the
        /// explicit decimal-to-int conversion then throws OverflowException.
        /// </summary>
        public Int32 OpeningsBalanceCents => (int)(OpeningsBalance * 100);
        public Int32 ClosingBalanceCents => (int)(ClosingBalance * 100);
        private string _bankname;
        public string BankName
        {
            get => _bankname; 
            set {
                // Null, as for a CAMT statement whose BIC names no bank here, is kept as is. Any
                // name starting with "ABN" is normalised to "ABNA" and also fixes the BIC,
                // bypassing the BIC setter.
                if(value?.StartsWith("ABN", StringComparison.Ordinal) == true)
                {
                    _bankname = "ABNA";
                    _bic = "ABNANL2A";
                }
                else
                {
                    _bankname = value;
                }
            }
        }
        public DateTime ClosingDate => CurrentBalance?.Date ?? default(DateTime);
        /// <summary>
        /// Set by the IBAN setter to the raw, spaced value when an INGB account string contains a
        /// space.
        /// </summary>
        public string InleesLabel { get; set; }
        public string AccountName { get; set; }
        public bool HasIBAN => !string.IsNullOrEmpty(IBAN);
        private string _iban;
        public string IBAN {

            get
            {
                return _iban;
            }
            set
            {
                // Null, as for an account identified by OtherId only, counts as an empty string:
                // the case that can still derive an IBAN from OtherId.
                if (value == null)
                {
                    value = "";
                }

                // INGB branch: reached when BankName was assigned before IBAN, as in FromIngCSV,
                // and the value contains a space.
                if (!string.IsNullOrEmpty(BankName) && BankName == "INGB" && value != null && value.Contains(" "))
                {
                    InleesLabel = value;
                    _iban = value.Replace(" ", "");
                    // Length is measured on the raw value, spaces included. Such a short string is
                    // turned into an INGB IBAN without padding.
                    if (value.Length < 10)
                    {
                        _iban = GetIBAN("NL", "INGB", value.Replace(" ", ""));
                    }

                    // The pattern is unanchored, so it only asks whether an IBAN-like run (two
                    // letters, two digits, four alphanumerics, seven digits) appears anywhere.
                    // Otherwise the text before the first space is treated as the account number.
                    // The branch guarantees a space is present, so IndexOf cannot return -1.
                    // Example: "1234567 J Smith" becomes "0001234567", and then NL, check digits,
                    // INGB and 0001234567.
                    if (!Regex.IsMatch(_iban, "[a-zA-Z]{2}[0-9]{2}[a-zA-Z0-9]{4}[0-9]{7}([a-zA-Z0-9]?){0,16}"))
                    {
                        _iban = GetIBAN("NL", "INGB", value.Substring(0, value.IndexOf(" ", System.StringComparison.OrdinalIgnoreCase))
                                    .PadLeft(10, '0'));
                    }

                    BankName = "INGB";
                }
                else if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(OtherId) && !string.IsNullOrEmpty(BankName))
                {
                    _iban = GetIBAN("NL", BankName, OtherId.Replace(" ", "").PadLeft(10, '0'));
                }
                else if (!string.IsNullOrEmpty(_iban))
                {
                    _iban = value.Replace(" ", "");
                }
                else if (!string.IsNullOrEmpty(OtherId))
                {
                    _iban = OtherId.Replace(" ", "");
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    _iban = value.Replace(" ", "");
                }
                
            }
        }
        public string OtherId { get; set; }
        public string OtherOrIBAN => HasIBAN ? IBAN : OtherId;
        /// <summary>
        /// Returns IBAN when present, else OtherId, with spaces and dots removed. Returns "" when
        /// both are missing.
        /// </summary>
        public string AccountId
        {
            get
            {
                if (OtherOrIBAN == null)
                {
                    return "";
                }
                else
                {
                    string accountId = OtherOrIBAN.Replace(" ", "").Replace(".", "");
                    return accountId;
                }
            }
        }
        /// <summary>
        /// Without posts, the date falls back to the balances, and without such a balance (a camt.052
        /// report carries interim balances only) to CreationDate.
        /// </summary>
        public DateTime LastPostDate => Posts?.Count > 0 ? Posts.OrderByDescending(x => x.BookingDate).FirstOrDefault().BookingDate : LastBalance?.Date ?? CreationDate;
        /// <summary>
        /// Earliest BookingDate among the posts. Without posts, it falls back to the opening (OPBD
        /// or PRCD) balance date, then to CreationDate.
        /// </summary>
        public DateTime FirstPostDate => Posts?.Count > 0 ? Posts.OrderBy(x => x.BookingDate).FirstOrDefault().BookingDate : InitialBalance?.Date ?? CreationDate;
        /// <summary>
        /// Returns rekeningNr unchanged when the validator accepts it. Otherwise it computes ISO
        /// 13616 check digits: bank code and account as digits, then the country code as digits,
        /// then "00". It takes that number modulo 97 and returns country, check digits, bank code
        /// and account.
        /// </summary>
        private string GetIBAN(string Land, string bankCode, string rekeningNr)
        {
            var ibanValidator = new IbanValidator();
            var result = ibanValidator.Validate(rekeningNr);

            if (result == ValidationResult.IsValid)
            {
                return rekeningNr;
            }

            // Letters become two-digit numbers through character code minus 55. "INGB" becomes
            // "18231611" and "NL" becomes "2321", so the whole string can be reduced as a decimal
            // number.
            var checkDigits = "00";
            var all = BbanToNumber(bankCode + rekeningNr) + CountryCodeToNumber(Land) + checkDigits;
            var test = string.Empty;
            // The number is too long for any integer type, so it is reduced piecewise. Digits
            // accumulate until there are nine, then the string is replaced by its remainder mod 97
            // plus the next digit. Every parsed chunk therefore fits in an int.
            for (var i = 0; i < all.Length; i++)
            {
                if (test.Length < 9)
                {
                    test = test + all[i];
                }
                else
                {
                    test = (int.Parse(test) % 97) + all[i].ToString();
                }
            }
            // 98 minus the final remainder gives the two check digits. PadLeft keeps a single
            // digit such as 7 as "07".
            test = (98 - (int.Parse(test) % 97)).ToString();
            return Land + test.PadLeft(2, '0') + bankCode + rekeningNr;
        }
        /// <summary>
        /// A purely numeric BBAN is returned as is. Otherwise each character that is not a digit is
        /// replaced by its code minus 55, so 'A' becomes 10 and 'Z' becomes 35.
        /// </summary>
        private string BbanToNumber(string bban)
        {
            if (long.TryParse(bban, out _))
            {
                return bban;
            }
            else
            {
                var temp = string.Empty;
                for (var i = 0; i < bban.Length; i++)
                {
                    if ((long.TryParse(bban[i].ToString(), out _)))
                    {
                        temp += bban[i].ToString();
                    }
                    else
                    {
                        temp += ((int)bban[i] - 55);
                    }
                }
                return temp;
            }
        }
        private string CountryCodeToNumber(string countryCode)
        {
            var temp = string.Empty;
            for (var i = 0; i < countryCode.Length; i++)
            {
                temp += ((int)countryCode[i] - 55);
            }

            return temp;
        }
        public List<BankBalance> Balances { get; set; }
        public List<BankPost> Posts { get; set; }
        /// <summary>
        /// Sum of negative post amounts, returned as a positive number. Posts must be set.
        /// FromCAMT052 leaves it null, and LINQ then throws on a null source.
        /// </summary>
        public Decimal TotalDebet => Math.Abs(Posts.Where(x => x.Amount < 0).Sum(x => x.Amount));
        public Decimal TotalCredit => Posts.Where(x => x.Amount > 0).Sum(x => x.Amount);
        /// <summary>
        /// The opening balance is the first OPBD entry in list order, or failing that the first
        /// PRCD (previously closed booked) entry.
        /// </summary>
        public BankBalance InitialBalance => Balances?.FirstOrDefault(x => x.Balans == "OPBD") ?? Balances?.FirstOrDefault(x => x.Balans == "PRCD");
        /// <summary>
        /// First CLBD in list order, not by date, so it can differ from LastBalance when several
        /// CLBD entries exist.
        /// </summary>
        public BankBalance CurrentBalance => Balances?.FirstOrDefault(x => x.Balans == "CLBD");
        /// <summary>
        /// Latest-dated CLBD when any exists, otherwise the latest-dated CLAV. OrderBy is stable,
        /// so among entries with equal dates the last one in list order is chosen.
        /// </summary>
        public BankBalance LastBalance => Balances?.FirstOrDefault(x => x.Balans == "CLBD") != null ? Balances.OrderBy(x => x.Date).LastOrDefault(x => x.Balans == "CLBD") : Balances?.OrderBy(x=>x.Date).LastOrDefault(x => x.Balans == "CLAV");
        public int Status { get; set; }

        private string _bank;
        /// <summary>
        /// Keeps at most the first three characters, so "ABNANL2A" is stored as "ABN".
        /// </summary>
        public string Bank
        {
            get => _bank;
            set { 
                _bank = value;
                if(_bank?.Length > 3)
                {
                    _bank = _bank.Substring(0, 3);
                }
            }
        }

        public int Stmt { get; set; }
        #endregion Properties

        #region Static Methods
        /// <summary>
        /// Maps every camt.052 report to a statement with balances only; no posts are built. Stmt
        /// and Bal are zero-based here, while FromCAMT numbers from one. Bedrag keeps the unsigned
        /// amount next to the signed Amount.
        /// </summary>
        public static List<BankStatement> FromCAMT052(CAMT052Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            List<BankStatement> statements = new List<BankStatement>();

            // Initializer order: OtherId is set before IBAN, so the IBAN setter can fall back to
            // OtherId. BIC is set last so its setter can rebuild a short IBAN once the bank is
            // known.
            statements = doc.Data.Reports.Select((CAMT052Document.Report statement, int si) =>
                                          new BankStatement
                                          {
                                              Stmt = si,
                                              CreationDate = statement.CreationDateTime,
                                              AccountName = statement.Account?.Name,
                                              OtherId = statement.Account.ID.Other?.ID,
                                              IBAN = statement.Account.ID.IBAN,
                                              BIC = statement.Account.SVCR?.FinancialInstitutionIdentification.BIC,
                                              Id = statement.ID,
                                              Balances =
                                                statement.Balances?.Select((x, i) =>
                                                        new BankBalance
                                                        {
                                                            Bal = i,
                                                            Balans = x.Type?.CodeOrPropietary?.Code,
                                                            Currency = x.Amount?.Currency,
                                                            Bedrag = x.Amount.Value,
                                                            Amount = x.CreditDebitIndicator == "DBIT" ? x.Amount.Value * -1 : x.Amount.Value,
                                                            Date = x.DateVal.DateVal,
                                                            Teken = x.CreditDebitIndicator
                                                        })
                                                        .ToList()
                                          }).ToList();

            return statements;
        }
        /// <summary>
        /// Builds one statement per camt.053 statement, with signed balances and posts. Amounts
        /// flagged DBIT are negated. The three-letter code taken from the message id drives
        /// SNS-specific date and description handling.
        /// </summary>
        public static List<BankStatement> FromCAMT(CAMTDocument doc)
        {
            var bank = string.Empty;
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            List<BankStatement> statements = new List<BankStatement>();

            var messageId = doc.Data.Header?.MessageId;

            // For a message id starting with "camt053", the next three characters are taken as a
            // bank code, for example "camt053SNS..." gives "SNS". Ids shorter than ten characters
            // make Substring throw.
            if(messageId?.StartsWith("camt053", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                bank = messageId.Substring(7, 3);
            }
            // Bank prefers the servicer BIC, cut to three characters by its setter, and falls back
            // to the code from the message id. The local bank variable itself stays the message-id
            // code.
            statements = doc.Data.Statements.Select((CAMTDocument.Statement statement, int si) =>
                                          new BankStatement
                                          {
                                              Stmt = si + 1,
                                              CreationDate = statement.CreationDateTime,
                                              AccountName = statement.Account?.Name,
                                              OtherId = statement.Account.ID.Other?.ID,
                                              IBAN = statement.Account.ID.IBAN,
                                              Bank = statement.Account.SVCR?.FinancialInstitutionIdentification.BIC ?? bank,
                                              BIC = statement.Account.SVCR?.FinancialInstitutionIdentification.BIC,
                                              Id = statement.ID,
                                              SequenceNumber = statement.SequenceNumber,
                                              Balances =
                                                statement.Balances?.Select((x, i) =>
                                                        new BankBalance
                                                        {
                                                            Bal = i + 1,
                                                            Balans = x.Type?.CodeOrPropietary?.Code,
                                                            Currency = x.Amount?.Currency,
                                                            Amount = x.CreditDebitIndicator == "DBIT" ? x.Amount.Value * -1 : x.Amount.Value,
                                                            Date = x.DateVal.DateVal,
                                                            Teken = x.CreditDebitIndicator
                                                        })
                                                        .ToList(),
                                              Posts =
                                                statement.Entries?.Select((x, i) =>
                                                {
                                                    var endToEndId = x.EntryDetails?.FirstOrDefault()?.TransactionDetails?.FirstOrDefault()?.References?.EndToEndIdentification ?? "";
                                                    // EndToEndId accepts "P" or "p" followed by digits,
                                                    // so "P12345" gives 12345 and anything else gives 0.
                                                    // A bare "P" passes the check with an empty
                                                    // remainder, which parseint maps to 0. BookingDate
                                                    // clamps years before 1900 to 1 January 1900, while
                                                    // Date keeps the raw booking date.
                                                    var bp = new BankPost
                                                    {
                                                        ntry = i + 1,
                                                        Type = x.BankTransactionCode.Propietary.Code,
                                                        EndToEndId = endToEndId.ToLower().StartsWith("p") && endToEndId.Substring(1).All(char.IsDigit) ? parseint(endToEndId.Substring(1)) : 0,
                                                        Amount = x.Amount != null ? (x.CreditDebitIndicator == "DBIT" ? x.Amount.Value * -1 : x.Amount.Value) : 0m,
                                                        Currency = x.Amount?.Currency,
                                                        BookingDate = x.BookingDate.DateVal.Year < 1900 ?new DateTime(1900,1,1): x.BookingDate.DateVal,
                                                        ValueDate = x.ValueDate.DateVal,
                                                        UniqueId = x.EntryReference,
                                                        TransActionCode = x.BankTransactionCode.Propietary.Code,
                                                        Date = x.BookingDate.DateVal
                                                    };

                                                    // For SNS, the first eight characters of the entry
                                                    // reference are parsed into the post's Date,
                                                    // replacing the booking date.
                                                    if (bank.Equals("sns", System.StringComparison.OrdinalIgnoreCase) && !bp.UniqueId.IsBlank())
                                                    {
                                                        bp.Date = ExtensionMethodsDateTime.DetermineDateTime(bp.UniqueId.Substring(0, 8)).Value.Date;
                                                    }

                                                    // Only the first transaction of the first entry
                                                    // detail is read for parties and remittance
                                                    // information.
                                                    var relp = x.EntryDetails?.FirstOrDefault()?.TransactionDetails?.FirstOrDefault()?.RelatedParties;

                                                    if (relp != null)
                                                    {
                                                        if (relp.Creditor != null)
                                                        {
                                                            bp.Name = relp.Creditor.Name.Trim();
                                                            if (relp.CreditorAccount != null)
                                                            {
                                                                bp.OtherId = relp.CreditorAccount?.Identification?.Other?.ID;
                                                                bp.IBAN = relp.CreditorAccount?.Identification?.IBAN;
                                                            }
                                                        }
                                                        // Checked after the creditor, so when both parties
                                                        // are present the debtor's name, and its account if
                                                        // given, win.
                                                        if (relp.Debtor != null)
                                                        {
                                                            bp.Name = relp.Debtor.Name.Trim();
                                                            if (relp.DebtorAccount != null)
                                                            {
                                                                bp.OtherId = relp.DebtorAccount?.Identification?.Other?.ID;
                                                                bp.IBAN = relp.DebtorAccount?.Identification?.IBAN;
                                                            }
                                                        }
                                                    }
                                                    var description = String.Empty;
                                                    // Starts from the unstructured remittance lines; a
                                                    // missing list gives an empty one.
                                                    var aUnstructured = x.EntryDetails?.FirstOrDefault()?.TransactionDetails?.FirstOrDefault()?.RemittanceInformation?.Unstructured?.ToList() ?? new List<string>();
                                                    // When the entry description contains one of these
                                                    // lines, either raw or after CleanSpaces, the first
                                                    // such line is dropped and the full description is
                                                    // added at the end instead.
                                                    if (string.IsNullOrEmpty(x.Description) == false && aUnstructured.Any(q=>x.Description.Contains(q) || x.Description.Contains(q.CleanSpaces())))
                                                    {
                                                        // unstructed bevat een fout, voeg de nette toe
                                                        var aReplaced = aUnstructured.First(q => x.Description.Contains(q) || x.Description.Contains(q.CleanSpaces()));
                                                        aUnstructured.Remove(aReplaced);
                                                        aUnstructured.Add(x.Description);

                                                    }

                                                    // Otherwise, a description that neither matches nor
                                                    // contains any line is appended. After the
                                                    // replacement above this test is false, so the
                                                    // description is never added twice.
                                                    if (string.IsNullOrEmpty(x.Description) == false && !aUnstructured.Contains(x.Description) && !aUnstructured.Any(q => x.Description.Contains(q) || x.Description.Contains(q.CleanSpaces())))
                                                    {
                                                        aUnstructured.Add(x.Description);
                                                    }

                                                    // Structured creditor references are joined with
                                                    // newlines and become the base Description.
                                                    var aStructured = x.EntryDetails?.FirstOrDefault()?.TransactionDetails?.FirstOrDefault()?.RemittanceInformation?.Structured;
                                                    var desc = string.Join(Environment.NewLine, aStructured?.Select(q => q.CreditorReferenceInformation.Reference).ToList() ?? new List<string>());
                                                    if (aUnstructured != null && aUnstructured.Count > 0)
                                                    {
                                                        description = string.Join(", ", aUnstructured.ToArray());
                                                    }
                                                    // DescriptionRest combines both parts. For example,
                                                    // lines ["Invoice 12"] and reference "REF1" give
                                                    // "Invoice 12|||REF1".
                                                    description += "|||" + desc;
                                                    bp.Description = desc ?? "";
                                                    bp.DescriptionRest = description;
                                                    
                                                    // Each unstructured line may fill IBAN, EndToEndId
                                                    // and Name or extend Description, so the result
                                                    // depends on line order.
                                                    foreach (string unstructured in aUnstructured)
                                                    {
                                                        AnalyseRawMt940(bp, unstructured);
                                                    }

                                                    // For SNS, everything built above for Description is
                                                    // discarded in favour of the entry's own
                                                    // description.
                                                    if (bank.Equals("sns", System.StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        bp.Description = x.Description;
                                                    }

                                                    return bp;
                                                }).ToList()
                                          }).ToList();

            return statements;
        }

        /// <summary>
        /// Merges one free-text line into a post without overwriting what it already has. IBAN,
        /// EndToEndId and Name are filled only when blank or zero, and description text is added
        /// only when it is not already covered.
        /// </summary>
        private static void AnalyseRawMt940(BankPost bp, string unstructured)
        {
            // A line that Mt940Post recognises as an MT940 description is parsed into fields. Any
            // other non-empty line is handled as plain text below.
            if (Mt940Post.IsMT940Description(unstructured))
            {
                Mt940Post post = Mt940Post.Parse("", unstructured, "");
                // Unlike the factories, this EndToEndId fallback takes Eref only when it is a
                // plain integer, without a "P" prefix.
                if (string.IsNullOrWhiteSpace(bp.IBAN) && !string.IsNullOrEmpty(post.IBAN))
                {
                    bp.IBAN = post.IBAN;
                }

                if (bp.EndToEndId == 0 && !string.IsNullOrEmpty(post.Eref) && post.Eref.IsInt())
                {
                    bp.EndToEndId = int.Parse(post.Eref);
                }

                //als de descriptie leeg is of niet ligt ingebed in de rest dan kopieer, als het niet gelijk is dan moeten we het goed aan elkaar plakken
                if (String.IsNullOrEmpty(bp.Description) || (!String.IsNullOrEmpty(post.Description) && !post.Description.Replace("\r\n", "/").Contains(bp.Description) && !bp.Description.Contains(post.Description.Replace("\r\n", "/"))))
                {
                    // Reached when Description is empty, or when neither it nor the parsed
                    // description contains the other once CRLF is read as "/". Parsed text is
                    // appended on a new line with every CRLF turned into "/".
                    if (!String.IsNullOrEmpty(bp.Description))
                    {
                        bp.Description += Environment.NewLine;
                    }
                    bp.Description += (post.Description + post.DescriptionRest).Replace("\r\n", "/");
                }

                if (string.IsNullOrWhiteSpace(bp.Name) && !string.IsNullOrEmpty(post.Name))
                {
                    bp.Name = post.Name;
                }
            }
            else if (!string.IsNullOrEmpty(unstructured))
            {
                // A line containing the current description, including any line when the
                // description is empty, replaces it. Any other line is appended on a new line.
                if (unstructured.Contains(bp.Description))
                {
                    bp.Description = unstructured;
                }
                else
                {
                    if (!String.IsNullOrEmpty(bp.Description))
                    {
                        bp.Description += Environment.NewLine;
                    }
                    bp.Description += unstructured;
                }
            }
        }
        /// <summary>
        /// Builds one statement per MT940 statement. BankName is assigned first so an "ABN..." name
        /// is normalised to "ABNA". BIC is then overwritten with the first three characters of the
        /// name, for example "ABN". Because BankName is already set, the BIC setter does nothing
        /// more. The IBAN can then be built from OtherId. statement.BankName must not be null.
        /// </summary>
        public static List<BankStatement> FromMT940(Mt940Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // Balances with indicator "C" stay positive and all others are negated. StartDate and
            // EndDate are set by this factory only.
            var bankstatements = doc.Statements.Select(statement =>
                                          new BankStatement
                                          {
                                              AccountName = null,
                                              BankName = statement.BankName,
                                              OtherId = statement.OtherId,
                                              StartDate = statement.OpeningBalanceDate,
                                              CreationDate = statement.OpeningBalanceDate,
                                              EndDate = statement.ClosingBalanceDate,
                                              BIC = statement.BankName.Substring(0, Math.Min(3, statement.BankName.Length)),
                                              IBAN = statement.IBAN,
                                              SequenceNumber = statement.SequenceNumber,
                                              Balances =
                                                statement.Balances?.Select(x => new BankBalance
                                                {
                                                    Balans = x.Code,
                                                    Currency = x.Currency,
                                                    Amount = (x.Indicator == "C" ? x.Amount : -x.Amount),
                                                    Date = x.Date,
                                                    Teken = x.Indicator
                                                }).ToList(),
                                              Posts =
                                                statement.Posts?.Select(x =>
                                                {
                                                    // Currency is fixed to EUR and Amount takes the
                                                    // mutation unchanged. EndToEndId takes a
                                                    // "P"-prefixed Eref, or for SNSB an all-digit Eref;
                                                    // otherwise it is 0.
                                                    var bp = new BankPost
                                                    {
                                                        Raw86 = x.RawMt86,
                                                        IBAN = x.IBAN,
                                                        Type = x.Type,
                                                        TransActionCode = x.Type,
                                                        Amount = x.Mutation,
                                                        Currency = "EUR",
                                                        Name = x.Name,
                                                        Description = x.Description,
                                                        DescriptionRest = x.Description,
                                                        BookingDate = x.Date.Year < 1900 ? new DateTime(1900, 1, 1) : x.Date,
                                                        ValueDate = x.Date,
                                                        Date = x.Date,
                                                        EndToEndId = (x.Eref?.ToLower().StartsWith("p") ?? false) ? parseint(x.Eref.Substring(1)) : statement.BankName == "SNSB" && x.Eref?.All(char.IsDigit) == true ? parseint(x.Eref) : 0,
                                                        PaymentReference = x.PaymentReference
                                                    };
                                                    // The raw :86: text goes through the same
                                                    // gap-filling as camt lines, so parsed IBAN, Eref
                                                    // and name are kept when already set.
                                                    AnalyseRawMt940(bp, x.RawMt86);

                                                    return bp;
                                                }).ToList()
                                          }).ToList();

            return bankstatements;
        }

        /// <summary>
        /// Returns the number for an all-digit string and 0 otherwise. Failures return 0 and write
        /// the message to the console: an empty string (All is true but int.Parse rejects it) and
        /// values above 2147483647 both do this.
        /// </summary>
        private static int parseint(string v)
        {
            try
            {
                if (v.All(char.IsDigit))
                {
                    return int.Parse(v);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Groups rows by account and then by date, producing one statement per account per day.
        /// BankName is set before IBAN so the setter's INGB branch applies to spaced account
        /// strings.
        /// </summary>
        public static List<BankStatement> FromIngCSV(List<INGStatement> statements)
        {
            List<BankStatement> bankList = new List<BankStatement>();
            foreach (var bank in statements.GroupBy(x => x.IBAN))
            {
                foreach (var datum in bank.GroupBy(x => x.Date))
                {
                    // Every row with a balance after mutation adds a CLBD balance, in row order.
                    // CurrentBalance, and so ClosingBalance, is the first row's balance of the
                    // day, while LastBalance is the last row's, because stable ordering keeps row
                    // order within one date.
                    bankList.Add(new BankStatement
                    {
                        BankName = "INGB",
                        IBAN = bank.Key,
                        Posts = datum.Select(x => new BankPost
                        {
                            IBAN = x.ToIBAN,
                            Name = x.Name,
                            Description = x.Description,
                            Currency = "EUR",
                            BookingDate = x.Date.Year < 1900 ? new DateTime(1900, 1, 1) : x.Date,
                            ValueDate = x.Date,
                            Date = x.Date,
                            Type = x.Code,
                            Amount = x.Mutation
                        }).ToList(),
                        Balances = datum.Where(x => x.SaldoNaMutatie != null).Select(x => new BankBalance {  Balans = "CLBD", Amount = x.SaldoNaMutatie.Value, Date = x.Date, Teken = x.MutationType, Currency = "EUR" }).ToList()
                    });
                }
            }
            return bankList;
        }
        #endregion Static Methods
    }
}
