/*
 * Reads bank statement files (CAMT.053 XML, ING CSV, MT940, or zip archives of these), turns them
 * into a BankStatementCollection and stores them in the adbank and adboekregel tables, with a run
 * record in geverslag and diagnostic rows in a3analyse. ParseBankFile drives an import: it picks a
 * parser by extension, SplitOnDate regroups postings into one statement per day, WriteA3Analyse
 * dumps the result, and ProcessBankStatements skips known statements and bulk-inserts the rest.
 * All steps share the process parameter dictionary, which carries the run id under "verslagid" and
 * the counters written back to geverslag. Other entry points export stored statements to CAMT.053,
 * update intraday balances and fill payment objects.
 */
using _taltaTix.Database;
using _elmeVik;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using _velneRel.BankStatement;
using _velneRel.CAMT;
using _velneRel.CAMT.SubElements;
using _velneRel.ING.CSV;
using _velneRel.MT940;
using _ralveTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using _taltaTix.Betalen;
using _taltaTix.Objects;
using _priviVel;
using System.Data.SqlClient;

namespace _taltaTix
{
    /// <summary>
    /// Import, export and payment entry points share the injected services and the parameter
    /// dictionary held below.
    /// </summary>
    public class Bank
    {
        private readonly VelraVexSession Instance;
        private readonly IEvalManager evalManager;
        private readonly IZWorkHandler velraVexHandler;
        private readonly ISqlBase sqlBase;
        private readonly IZWorkLayout velraVexLayout;
        private readonly _selraLio.Enums.VelravexVersions destination;
        private readonly Utilities Utility;
        /// <summary>
        /// Run state shared between the steps: caller settings such as "procedureid", "repair",
        /// "verwerken" and "dossierid", plus values set here such as "verslagid", "start" and the
        /// Totaal counters that ProcessBankStatements writes to geverslag.
        /// </summary>
        Dictionary<string, object> myProcessParams;
        /// <summary>
        /// The dictionary is stored by reference, so every Set made during an import is visible to
        /// the caller that passed it in. destination defaults to Nieuw and is only used when taking
        /// record locks in ProcessBankStatements.
        /// </summary>
        public Bank(Dictionary<string, object> processParams, ISqlBase sqlBase, VelraVexSession instance,
                    IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler velraVexHandler,
                    Utilities utilities, _selraLio.Enums.VelravexVersions destination = _selraLio.Enums.VelravexVersions.Nieuw)
        {
            Instance = instance;
            this.evalManager = evalManager;
            this.velraVexHandler = velraVexHandler;
            this.sqlBase = sqlBase;
            this.velraVexLayout = velraVexLayout;
            this.destination = destination;
            Utility = utilities;
            myProcessParams = processParams;
        }

        /// <summary>
        /// Adds increase to the integer stored under key and writes it back, e.g. "TotaalPosten" at
        /// 7 with increase 3 becomes 10. ProcessAccount uses it to keep the per-run counters.
        /// </summary>
        private void IncreaseParamValue(string key, int increase)
        {
            myProcessParams.Set(key, myProcessParams.GetAs<int>(key) + increase);
        }

        /// <summary>
        /// Loads the whole file into memory and hands the bytes to the import overload below, so
        /// the file handle is closed before parsing starts.
        /// </summary>
        public void ParseBankFile(string file, int processId, int verslagId, int administratieId)
        {
            // Stored first because the overload reads "verslagid" and only creates a new geverslag
            // run record when it is 0; a nonzero id attaches this import to that existing run.
            myProcessParams.Set("verslagid", verslagId);
            byte[] data;
            using (var memoryStream = new MemoryStream())
            {
                using (var fs = new FileStream(file, FileMode.Open))
                {
                    fs.CopyTo(memoryStream);
                    data = memoryStream.ToArray();
                }
            }
            
            this.ParseBankFile(file, data, processId);
        }
        /// <summary>
        /// Round-trip check for the CAMT library: parses the XML, exports the parsed object again
        /// and writes both versions in normalised form so they can be compared line by line. Any
        /// failure in parsing, exporting or writing is rethrown as ArgumentException carrying the
        /// original exception.
        /// </summary>
        public void TestCamt(string xm, string filename)
        {
            try
            {
                var stat = CAMTDocument.Parse(xm);
                var test = CAMTDocument.Export(stat);
                XmlToFile(xm, test, Path.GetFileNameWithoutExtension(filename));
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Not CAMT format\n" + ex.Message, ex);
            }

        }

        /// <summary>
        /// Applies the same normalisation to the exported and the imported text so that differences
        /// come only from content: line breaks removed, " /&gt;" collapsed to "/&gt;", amounts
        /// padded by FixSum, whitespace after each '&gt;' stripped, then one tag per line.
        /// </summary>
        private void XmlToFile(string xm, string testXml, string name)
        {
            testXml = testXml.Replace("\n", "");
            testXml = testXml.Replace("\r", "");
            testXml = testXml.Replace(" />", "/>");
            testXml = FixSum(testXml);
            string output = "";
            // Repeats until a pass changes nothing, since one Replace pass removes only one space
            // or tab after each '>'; ">  \t<" needs three passes to become "><".
            while ( !output.Equals(testXml))
            {
                output = testXml;
                testXml = testXml.Replace("> ", ">");
                testXml = testXml.Replace(">\t", ">");
            }
            // Puts every tag boundary on its own line, so "<a><b>1</b></a>" becomes four lines and
            // a line-based diff lines up the two files.
            testXml = testXml.Replace("><", ">\r\n<");
            
            string orgXml = xm;
            orgXml = orgXml.Replace("\r", "");
            orgXml = orgXml.Replace("\n", "");
            orgXml = orgXml.Replace(" />", "/>");
            orgXml = FixSum(orgXml);
            output = "";
            while (!output.Equals(orgXml))
            {
                output = orgXml;
                orgXml = orgXml.Replace("> ", ">");
                orgXml = orgXml.Replace(">\t", ">");
            }
            orgXml = orgXml.Replace("><", ">\r\n<");

            // File names come from the source name without extension, e.g. "stmt.xml" gives
            // stmt_export.xml and stmt_Import.xml in the same folder.
            System.IO.File.WriteAllText("d:\\temp\\" + name + "_export.xml", testXml);
            System.IO.File.WriteAllText("d:\\temp\\" + name + "_Import.xml", orgXml);
        }


        /// <summary>
        /// Rewrites the XML so every amount in Sum and Amt elements has at least two decimals, and
        /// replaces the encoding name "utf-16" with "UTF-8", ignoring case. ExportBankFile also
        /// passes its output through here before writing.
        /// </summary>
        private string FixSum(string testXml)
        {
            int i = 0;
            int pass = 0;
            testXml = testXml.ReplaceCaseInsensitive("utf-16", "UTF-8");
            // Scans forward from i; each pass handles one closing Sum tag and then moves i past
            // it, so the loop ends once no closing tag remains after i.
            while (testXml.IndexOf("</Sum>", i, StringComparison.OrdinalIgnoreCase) > 0)
            {
                int index = testXml.IndexOf("</Sum>", i, StringComparison.OrdinalIgnoreCase);
                int start = testXml.LastIndexOf("<Sum>", index);
                // The text between "<Sum>" and "</Sum>" is the amount; start + 5 skips the five
                // characters of the opening tag. The opening tag is found case-sensitively, the
                // closing tag is not.
                string fout = testXml.Substring(start + 5, index - start - 5);
                string origFout = fout;
                if (fout.Contains("."))
                {
                    // Pads with zeros until at least two digits follow the last dot: "12.5" has
                    // the dot at index 2 > 5 - 3, so it becomes "12.50"; then 2 > 2 fails and the
                    // loop stops. "12.345" is left as it is, and a value without a dot, such as
                    // "12", becomes "12.00".
                    while (fout.LastIndexOf(".") > (fout.Length - 3))
                    {
                        fout += "0";
                    }
                }
                else
                {
                    fout +=  ".00"; 
                }
                if (!origFout.Equals(fout))
                {
                    // Replace changes every element with the same original text, not only the one
                    // at index; later matches of that value are then already padded and left
                    // unchanged.
                    testXml = testXml.Replace("<Sum>" + origFout + "</Sum>", "<Sum>" + fout + "</Sum>");
                }
                i = index + 6;
                pass = pass + 1;
                // Writes the current position to the console every 101 elements as a progress sign
                // on large files.
                if (pass > 100 )
                {
                    Console.Write(i.ToString() + " ");
                    pass = 0;
                }
            }
            i = 0;
            // Same padding for amount elements, found case-insensitively so an Amt tag with a Ccy
            // attribute is included; unlike Sum, the opening tag can carry attributes.
            while (testXml.IndexOf("</amt>", i, StringComparison.OrdinalIgnoreCase) > 0)
            {
                int index = testXml.IndexOf("</amt>", i, StringComparison.OrdinalIgnoreCase);
                // startAmt marks the opening tag and start the '>' that closes it, so the amount
                // is the text between that '>' and the closing tag.
                int startAmt = testXml.LastIndexOf("<amt", index, StringComparison.OrdinalIgnoreCase);
                int start = testXml.LastIndexOf(">", index);
                string fout = testXml.Substring(start + 1, index - start - 1);
                string origFout = fout;
                if (fout.Contains("."))
                {
                    while (fout.LastIndexOf(".") > (fout.Length - 3))
                    {
                        fout += "0";
                    }
                }
                else
                {
                    fout += ".00";
                }
                if (!origFout.Equals(fout))
                {
                    // The prefix is the full opening tag with its attributes, e.g. <Amt
                    // Ccy="EUR">, so the replacement only touches amounts written with that exact
                    // tag and value.
                    var prefix = testXml.Substring(startAmt, start - startAmt + 1);
                    testXml = testXml.Replace(prefix + origFout + "</amt>", prefix + fout + "</amt>");
                }
                i = index + 6;
            }
            return testXml;
        }

        /// <summary>
        /// Accepts one CAMT document or several documents concatenated in one text, parses each and
        /// merges the results into the first collection. Blank text gives an empty collection; a
        /// part that fails to parse aborts the whole call with an ArgumentException.
        /// </summary>
        public BankStatementCollection ParseCamt(string text, int processId)
        {
            if (text.IsBlank()) return new BankStatementCollection();
            var texts = new List<string>();
            // Each "<?xml ... ?>" declaration marks the start of a document; with zero or one
            // declaration the whole text is treated as one document.
            var xmlTagPositons = Regex.Matches(text, "<\\?xml.*\\?>").OfType<Match>().Select(x => x.Index).ToList();
            if (xmlTagPositons.Count == 0 || xmlTagPositons.Count == 1)
            {
                texts.Add(text);
            }
            else
            {
                // Each part runs from its declaration to the next declaration, or to the end of
                // the text for the last one; any text before the first declaration is dropped.
                for (int i = 0; i < xmlTagPositons.Count; i++)
                {
                    var start = xmlTagPositons[i];
                    if (i == xmlTagPositons.Count - 1)
                    {
                        // Trims spaces and the 0x1A control character (the Ctrl-Z end-of-file
                        // marker) that can sit between or after concatenated documents.
                        texts.Add(text.Substring(start, text.Length - start).Trim('\u001A', ' '));
                    }
                    else
                    {
                        texts.Add(text.Substring(start, xmlTagPositons[i + 1] - start).Trim('\u001A', ' '));
                    }
                }
            }
            List<BankStatementCollection> collections = new List<BankStatementCollection>();
            foreach (var xm in texts)
            {
                CAMTDocument stats;
                try
                {
                    stats = CAMTDocument.Parse(xm);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Not CAMT format\n" + ex.Message, ex);
                }
                collections.Add(BankStatementCollection.FromCAMT(stats));
            }
            // Merge folds every later collection into the first one, so the returned object is the
            // first document's collection with the others added.
            var firstResult = collections.FirstOrDefault();
            if (firstResult != null)
            {
                for (int i = 1; i < collections.Count; i++)
                {
                    firstResult.Merge(collections[i]);
                }
            }
            return firstResult;
        }

        /// <summary>
        /// Rewinds the source stream, so it must be seekable, and decodes it with StreamReader's
        /// default detection (UTF-8 unless a byte order mark says otherwise) before parsing as
        /// CAMT.
        /// </summary>
        public BankStatementCollection ParseCamtFromStream(Stream stream, int processId)
        {
            string text = string.Empty;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(memoryStream))
                {
                    text = reader.ReadToEnd();
                }
            }
            return this.ParseCamt(text, processId);
        }

        /// <summary>
        /// Main import path. Ensures a geverslag run record exists, parses the bytes by extension,
        /// splits statements per posting day, rewrites the a3analyse rows, optionally links posts
        /// to existing booking lines, and stores the statements. Any exception is logged and
        /// swallowed, so the caller gets whatever result was produced before the failure, or null.
        /// </summary>
        public BankStatementCollection ParseBankFile(string path, byte[] content, int processId, int administratieId=1)
        {
            BankStatementCollection result = null;
            var filename = Path.GetFileName(path);
            //Write a started record
            try
            {
                // Werkmoment of the session's work date becomes the start time of a new run
                // record.
                myProcessParams.Set("start", Instance.WorkDate.Werkmoment());

                var verslagId = myProcessParams.GetAs<int>("verslagid");
 
                // With no run id yet, a geverslag row is inserted with resultaat 3 and the new
                // verslagid is read back through OUTPUT; ProcessBankStatements can later set
                // resultaat 1 and fill in the totals for this id.
                if (verslagId == 0)
                {
                    var parameters = new List<System.Data.SqlClient.SqlParameter>
                                            {
                                                new System.Data.SqlClient.SqlParameter("@bestand",filename),
                                                new System.Data.SqlClient.SqlParameter("@userid",Instance.UserId),
                                                new System.Data.SqlClient.SqlParameter("@procedureid",myProcessParams.GetAs<int>("procedureid")),
                                                new System.Data.SqlClient.SqlParameter("@StartTime",myProcessParams.GetAs<DateTime>("start"))
                                            };
					verslagId = sqlBase.RetrieveScalar<int>(@"insert into geverslag(dossierid, procedureid,  betreft, door, start, klaar, resultaat) output inserted.verslagid
                                   values (0, @procedureid, @bestand, @userid, @StartTime, null, 3)", parameters, out var error);
					myProcessParams.Set("verslagid", verslagId);
                }
                Console.Write(" r ");
                // The extension decides the parser: containing "xml" means CAMT, "csv" ING CSV,
                // "zip" an archive of these, anything else MT940.
                var srt = Path.GetExtension(path).ToLower().Trim('.');
                if (srt.Contains("xml"))
                {
                    result = ParseCamtFromFile(path, content, processId);
                }
                else if (srt.Contains("csv"))
                {
                    result = ParseIngCSVFromFile(content, processId);
                }
                else if (srt.Contains("zip"))
                {
                    result = ParseZip(path, content, processId);
                }
                else
                {
                    result = ParseMT940FromFile(path, content, processId);
                }
                Console.Write(" p ");
                // A null result from a parser (ParseCamtFromFile returns null for XML without a
                // camt namespace) makes SplitOnDate throw, which ends up in the catch below.
                result = SplitOnDate(result);

                WriteA3Analyse(result, processId);

                // With "repair" set, each post is looked up in #postids and gets its BoekRegelId;
                // this runs after WriteA3Analyse, so the analysis rows are written before the ids
                // are set.
                if (myProcessParams.GetAs<bool>("repair") == true)
                {
                    LookupBankPosts(result, processId);
                }

                // Stores the split statements; this step writes adbank and adboekregel and closes
                // the geverslag record.
                ProcessBankStatements(myProcessParams.GetAs<bool>("verwerken"),result, processId);
            }
            catch (Exception ex)
            {
                // Logs with the file name and returns normally; the geverslag record then keeps
                // resultaat 3 unless ProcessBankStatements already updated it.
                Logger.Error(ex, "fout bij inlezen bankbestand " + filename + ": " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the collection so each statement covers exactly one posting day, carrying a
        /// running balance from day to day within each source statement. Account fields are copied;
        /// the posts themselves are the same objects.
        /// </summary>
        private BankStatementCollection SplitOnDate(BankStatementCollection sourceData)
        {
            BankStatementCollection result = new BankStatementCollection()
            {
                 Date = sourceData.Date,
                 Format = sourceData.Format,
                 ID = sourceData.ID
            };
            if (Debugger.IsAttached)
                Debugger.Break();
            foreach (var sourceRekening in sourceData.Accounts)
            {
                var targetRekening = new BankAccount()
                {
                    Bank = sourceRekening.Bank,
                    Id = sourceRekening.Id,
                    BankPk = sourceRekening.BankPk,
                    DownLoadDate = sourceRekening.DownLoadDate,
                    InleesLabel = sourceRekening.InleesLabel,
                    FirstDate = sourceRekening.FirstDate,
                    LastDate = sourceRekening.LastDate,
                    IBAN = sourceRekening.IBAN,
                    BIC = sourceRekening.BIC,
                    AccountId = sourceRekening.AccountId,
                    ExtraDays = sourceRekening.ExtraDays,
                    OtherId = sourceRekening.OtherId,
                    Status = sourceRekening.Status,
                    Statements = new List<BankStatement>()
                };
                result.Accounts.Add(targetRekening);

                foreach (var sourceStmt in sourceRekening.Statements)
                {
                    // The opening balance is the OPBD balance, else PRCD; the variable is then
                    // reused as the opening balance of each following day.
                    var closingBalance = sourceStmt.Balances.FirstOrDefault(x => x.Balans.Equals("OPBD",StringComparison.OrdinalIgnoreCase));
                    if (closingBalance == null)
                    {
                        closingBalance = sourceStmt.Balances.FirstOrDefault(x => x.Balans.Equals("PRCD",StringComparison.OrdinalIgnoreCase));
                    }

                    // GroupBy keeps the order in which dates first occur in the posts; days
                    // without posts get no statement, and a source statement without posts
                    // disappears from the result.
                    foreach (var postGroup in sourceStmt.Posts.GroupBy(x=>x.Date.Date))
                    {
                        var stmt = new BankStatement()
                        {
                            Balances = closingBalance == null ? new List<BankBalance>() : new List<BankBalance>() {closingBalance},
                            AccountName = sourceStmt.AccountName,
                            Bank = sourceStmt.Bank,
                            BankName = sourceStmt.BankName,
                            Status = sourceStmt.Status,
                            CreationDate = sourceStmt.CreationDate,
                            BIC = sourceStmt.BIC,
                            EndDate = postGroup.Key,
                            IBAN = sourceStmt.IBAN,
                            Id = sourceStmt.Id,
                            InleesLabel = sourceStmt.InleesLabel,
                            OtherId = sourceStmt.OtherId,
                            SequenceNumber = sourceStmt.SequenceNumber,
                            StartDate = postGroup.Key,
                            Stmt = sourceStmt.Stmt,
                            Posts = new List<BankPost>()
                        };
                        // Running balance: opening 100.00 with posts +20.00 and -5.00 on one day
                        // gives a CLBD of 115.00; with no opening balance the sum starts at 0.
                        var newBalanceAmount = closingBalance?.Amount ?? 0.00M;
                        foreach (var post in postGroup)
                        {                           
                            stmt.Posts.Add(post);
                            newBalanceAmount += post.Amount;
                        }
                        // Teken is DBIT only for a negative amount, so a zero closing balance is
                        // marked CRDT.
                        stmt.Balances.Add(new BankBalance()
                        {
                            Amount = newBalanceAmount, 
                            Date = postGroup.Key,
                            Teken = newBalanceAmount < 0 ? "DBIT" : "CRDT",
                            Balans = "CLBD"
                        });

                        targetRekening.Statements.Add(stmt);

                        // The day's closing amount becomes the OPBD of the next day's statement,
                        // so in the example above the next day starts at 115.00. Each source
                        // statement starts again from its own OPBD or PRCD.
                        closingBalance = new BankBalance()
                        {
                            Amount = newBalanceAmount,
                            Date = postGroup.Key,
                            Teken = newBalanceAmount < 0 ? "DBIT" : "CRDT",
                            Balans = "OPBD"
                        };
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets BoekRegelId on every post from the session temp table #postids, which must already
        /// exist on the same connection. A match needs the same account, date, amount in cents,
        /// counter account and description; postidentificatie and endtoendid only have to match
        /// when filled in the table.
        /// </summary>
        private void LookupBankPosts(BankStatementCollection result, int processId)
        {
            foreach (var account in result.Accounts)
            {
                foreach (var statement in account.Statements)
                {
                    foreach (var post in statement.Posts)
                    {
                        // The amount is compared as an integer: 12.34 becomes 1234.
                        // Convert.ToInt32 rounds half to even, so 0.125 * 100 = 12.5 becomes 12.
                        var boekregelid = sqlBase.RetrieveScalar<int>($"select boekregelid from #postids where rekening= {statement.IBAN.Quote()} and datum={post.Date.Quote()} and bedrag={Convert.ToInt32(post.Amount * 100)}  and tegenrekening={post.IBAN.Quote()} and toelichting ={post.Description.Quote()}" +
                                              $"  and (isnull(postidentificatie,'')='' or postidentificatie={post.UniqueId.Quote()}) "+
                                              $" and (isnull(endtoendid,0)=0 or endtoendid={post.EndToEndId.Quote()})");
                        post.BoekRegelId = boekregelid;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the balans, post and afschrift rows in a3analyse with one row per balance, per
        /// post and per statement of the collection. sleutel1 numbers statements across the whole
        /// collection from 1, and statement rows store in L1 the account number counted from 1.
        /// </summary>
        private void WriteA3Analyse(BankStatementCollection result, int processId)
        {
            int rekeningCtr = 1;
            int afschriftCtr = 1;
            //cleanup
    
            sqlBase.ExecuteQuery("delete from a3analyse where betreft='balans' or betreft='post' or betreft='afschrift'");
    
            // All rows go through one bulk builder; each AddRecord value tuple must match the
            // eleven listed columns.
            using (SqlBulkBuilder analyseBuilder = new SqlBulkBuilder("insert into a3analyse ( betreft, sleutel1, bedrag1, L1, t1, t2, d1, m1, t5, l2, t4) values",sqlBase))
            {
                foreach (var account in result.Accounts)
                {
                    foreach (var statement in account.Statements)
                    {
                        // Restarts per statement, so balance rows carry their position within
                        // their statement in L1.
                        int balanceCtr = 1;
                        foreach (var balance in statement.Balances)
                        {
                            // The m1 column gets the balance fields as a key=value&... string; the
                            // date here uses d-M-yyyy while d1 uses yyyy-MM-dd.
                            var origDic = new Dictionary<string, object>();
                            origDic.Set("stmt",afschriftCtr);
                            origDic.Set("volgnummer",balanceCtr);
                            origDic.Set("teken",balance.Teken);
                            origDic.Set("datum",balance.Date.ToString("d-M-yyyy"));
                            origDic.Set("bedrag",balance.Amount);
                            origDic.Set("balans",balance.Balans);
                            analyseBuilder.AddRecord($"( 'balans', {afschriftCtr}, {Convert.ToInt32(balance.Amount*100)}, {balanceCtr++}, {statement.AccountId.Quote()}, {balance.Balans.Quote()}, '{balance.Date:yyyy-MM-dd}', {origDic.ToValueString("=", "&", "").Quote()}, '', null, null) ");
                        }

                        foreach (var post in statement.Posts)
                        {
                            var origDic = new Dictionary<string, object>();
                            // For posts and statements the m1 string is built by reflection from
                            // the public instance properties declared on the class itself, so
                            // inherited properties are left out.
                            origDic = Tools.ClassToDictionary(post,
                                                            System.Reflection.BindingFlags.DeclaredOnly |
                                                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                            var value = Convert.ToInt32(post.Amount * 100);
                            // Post rows store the amount in cents, post.ntry in L1, the statement
                            // and counter IBANs, the post date and the UniqueId in t4.
                            analyseBuilder.AddRecord($"( 'post', {afschriftCtr}, {value}, {post.ntry}, {statement.IBAN.Quote()}, {post.IBAN.Quote()}, {post.Date.Quote()}, {origDic.ToValueString("=", "&", "").Quote()}, '',  0, {post.UniqueId.Quote()}  )");
                        }
                        var origDic2 = Tools.ClassToDictionary(statement,
                            System.Reflection.BindingFlags.DeclaredOnly |
                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        // Statement rows leave bedrag1 null and store the account counter in L1
                        // and the statement Id in t4; afschriftCtr then moves on to the next
                        // statement.
                        analyseBuilder.AddRecord($"( 'afschrift', {afschriftCtr}, null,  {rekeningCtr}, {statement.IBAN.Quote()}, '', {statement.CreationDate.Quote()}, {origDic2.ToValueString("=", "&", "").Quote()}, '', 0, {statement.Id.Quote()})");
                        afschriftCtr++;
                    }
                    rekeningCtr++;
                }
            }
        }

        /// <summary>
        /// Checks the root element's namespace before parsing: camt 053 goes to ParseCamt, camt 052
        /// and other camt versions throw NotImplementedException, and XML whose namespace lacks
        /// "camt" returns null. Malformed XML already throws in LoadXml.
        /// </summary>
        public BankStatementCollection ParseCamtFromFile(string path, byte[] fileData, int processId)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(fileData)))
            {
                string text = reader.ReadToEnd();
                //This is some first rudimentary check on the content
                var filexml = new XmlDocument();
                filexml.LoadXml(text);
                var namespaceValue = filexml.DocumentElement.NamespaceURI;
                if (namespaceValue.Contains("camt", StringComparison.OrdinalIgnoreCase))
                {
                    // For "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02" the text after "camt"
                    // is ".053.001.02", which splits into "053", "001" and "02"; only the first
                    // part is tested.
                    var subs = namespaceValue.Substring(namespaceValue.IndexOf("camt", StringComparison.OrdinalIgnoreCase) + 4).Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (subs[0] == "053")
                    {
                        return ParseCamt(text, processId);
                    }
                    else if (subs[0] == "052")
                    {
                        // Breaks into the debugger only when one is attached, before the exception
                        // is thrown.
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                        throw new NotImplementedException("no implementation for camt version " + String.Join(".", subs)  + " yet");
                    }
                    else
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                        throw new NotImplementedException("no implementation for " + namespaceValue.Substring(namespaceValue.IndexOf("camt", StringComparison.OrdinalIgnoreCase) + 4) + " yet");
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the bytes with StreamReader's default decoding and parses them as ING CSV.
        /// </summary>
        public BankStatementCollection ParseIngCSVFromFile(byte[] fileData, int processId)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(fileData)))
            {
                string text = reader.ReadToEnd();
                return ParseIngCSV(text, processId);
            }
        }
        /// <summary>
        /// Decodes as UTF-8 (a byte order mark still takes precedence) and disposes the
        /// StreamReader, which also disposes the passed stream.
        /// </summary>
        public BankStatementCollection ParseIngCSVFromStream(Stream stream, int processId)
        {
            string text = string.Empty;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            return ParseIngCSV(text, processId);
        }

        /// <summary>
        /// INGStatement parses the text and FromIngCSV maps it onto the common model used by the
        /// rest of the import.
        /// </summary>
        public BankStatementCollection ParseIngCSV(string text, int processId)
        {
            var stats = INGStatement.Parse(text);
            var results = BankStatementCollection.FromIngCSV(stats);
            return results;

        }

        /// <summary>
        /// Unpacks an archive in memory and parses each entry by its extension, combining all
        /// entries into one collection, then runs rule set 2210 for the current run. An empty path
        /// returns an empty collection without reading the data.
        /// </summary>
        public BankStatementCollection ParseZip(string path, byte[] fileData, int processId)
        {
            BankStatementCollection result = new BankStatementCollection();
            if (string.IsNullOrEmpty(path)) return result;
            using (MemoryStream memoryStream = new MemoryStream(fileData))
            {
                using (MemoryStream memoryStream2 = new MemoryStream())
                {
                    // The second copy is used only to list the entry names, so the first stream is
                    // still at its start for UnzipEntries; both are rewound explicitly.
                    memoryStream.CopyTo(memoryStream2);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStream2.Seek(0, SeekOrigin.Begin);

                    var entries = _elmeVik.Zip.ZipGetEntries(memoryStream2).Keys.ToList();

                    var entryStreams = _elmeVik.Zip.UnzipEntries(memoryStream, entries);
                    foreach (var entry in entryStreams)
                    {
                        // The last three characters of the lower-cased entry name pick the parser:
                        // "xml" CAMT, "csv" ING CSV, anything else MT940. Names shorter than three
                        // characters make Substring throw.
                        switch (entry.Key.ToLower().Substring(entry.Key.Length - 3))
                        {
                            case "xml":
                                // The first XML entry replaces the start collection while that has
                                // no accounts; later entries are merged into it.
                                if (result.Accounts == null || result.Accounts.Count == 0)
                                {
                                    result = ParseCamtFromStream(entry.Value, processId);
                                }
                                else
                                {
                                    result.Merge(ParseCamtFromStream(entry.Value, processId));
                                }
                                break;
                            case "csv":
                                // A new collection already has an Accounts list (SplitOnDate adds
                                // to one directly), so CSV and MT940 entries are normally merged
                                // into the start collection instead of replacing it.
                                if (result.Accounts == null)
                                {
                                    result = ParseIngCSVFromStream(entry.Value, processId);
                                }
                                else
                                {
                                    result.Merge(ParseIngCSVFromStream(entry.Value, processId));
                                }
                                break;
                            default:
                                if (result.Accounts == null)
                                {
                                    result = ParseMT940FromStream(entry.Value, processId);
                                }
                                else
                                {
                                    result.Merge(ParseMT940FromStream(entry.Value, processId));
                                }
                                break;
                        }
                    }
                    //Hier de regels draaien

                    var evalu = new SqlFunctions(sqlBase, velraVexLayout, null, null, null, Instance, Utility);


                    // Runs rule set 2210 with the run id passed as a string, after all entries are
                    // parsed and before the caller splits and stores them.
                    evalu.HandleRules(2210, "", myProcessParams.GetAs<string>("verslagid"), processId);

                }
            }
            return result;
        }
        /// <summary>
        /// Parses MT94x text and maps it onto the common model; a null parse result is reported as
        /// ArgumentException.
        /// </summary>
        public BankStatementCollection ParseMT940(string text, int processId)
        {
            Mt940Document stats = Mt940Document.Parse(text);
            if (stats == null)
            {
                throw new ArgumentException("Not MT94x format");
            }
            BankStatementCollection results = BankStatementCollection.FromMT940(stats);
            return results;
        }

        /// <summary>
        /// Decodes the bytes with StreamReader's default detection and parses them as MT940.
        /// </summary>
        public BankStatementCollection ParseMT940FromFile(string path, byte[] fileData, int processId)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(fileData)))
            {
                string text = reader.ReadToEnd();
                return ParseMT940(text, processId);
            }

        }

        /// <summary>
        /// Updates the intraday balance (dagsaldo and dagsaldomoment) of accounts in rlbankrekening
        /// from a CAMT.052 XML file or an MT940 file. Returns the number of update statements run,
        /// not the number of rows they changed; a missing file or empty path returns 0.
        /// </summary>
        public int ReadIntraDag(string path)
        {

            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return 0;
            var contents = File.ReadAllText(path);
            var rowsAffected = 0;
            var queries = new List<string>();
            if(Path.GetExtension(path).ToLower() == ".xml")
            {                
                var document = CAMT052Document.Parse(contents);

                // Account numbers are matched with a space after each group of four characters, so
                // "NL91ABNA0417164300" becomes "NL91 ABNA 0417 1643 00". For CAMT.052 the first
                // balance of each report becomes dagsaldo, written with invariant culture so the
                // decimal separator is a dot.
                queries.AddRange(document.Data.Reports.Select(statement => new
                {
                    statement,
                    rekening = Regex.Replace(statement.Account.ID.IBAN, @"(.{4})", "$1 ")
                }).Select(a => "UPDATE rlbankrekening SET dagsaldo = " + a.statement.Balances[0].Amount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
                                    dagsaldomoment = " + Instance.WorkDate.Werkmoment().Quote() + @"
                                    WHERE rekeningnummer = " + a.rekening.Quote()));
            }
            else
            {
                var document = Mt940Document.Parse(contents);

                // For MT940 only statements flagged Intrastat are used, and dagsaldo is computed
                // in SQL from the stored saldo: saldo 500.00 with IntraCredit 20.00 and IntraDebet
                // 5.00 gives 515.00.
                queries.AddRange(document.Statements.Where(statement => statement.Intrastat).Select(statement => new
                {
                    statement,
                    rekening = Regex.Replace(statement.IBAN, @"(.{4})", "$1 ")
                }).Select(a => "UPDATE rlbankrekening SET dagsaldo = saldo + " + a.statement.IntraCredit.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - " + a.statement.IntraDebet.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
                                    dagsaldomoment = " + Instance.WorkDate.Werkmoment().Quote() + @"
                                    WHERE rekeningnummer = " + a.rekening.Quote()));
            }

            if(queries.Count > 0)
            {
                // All updates go through one ExecuteQueriesSafely call.
                sqlBase.ExecuteQueriesSafely(queries);
                rowsAffected = queries.Count;
            }
            return rowsAffected;
        }

        /// <summary>
        /// Same as the CSV stream variant: UTF-8 decoding, the stream is disposed, then MT940
        /// parsing.
        /// </summary>
        public BankStatementCollection ParseMT940FromStream(Stream stream, int processId)
        {
            string text = string.Empty;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            return ParseMT940(text, processId);
        }


        /// <summary>
        /// Fills a BetaalAdvies from the process parameters. "bankcontracten" must be a comma list
        /// of integers without empty items, since each item goes through int.Parse.
        /// </summary>
        public void AanmakenRun()
        {
            BetaalAdvies betaalAdivies = new BetaalAdvies(sqlBase, Utility);
            betaalAdivies.DossierId = myProcessParams.GetAs<int>("dossierId");
            betaalAdivies.MetDatum = myProcessParams.GetAs<DateTime>("datum");
            betaalAdivies.RunId = myProcessParams.GetAs<int>("verslagid");
            betaalAdivies.BankContracten = myProcessParams.GetAs<string>("bankcontracten").Split(',').Select(v => int.Parse(v)).ToList();
            betaalAdivies.BedrijfID = myProcessParams.GetAs<int>("bedrijfid");
            betaalAdivies.onProgress = null;

            // For an existing run, the bank contracts stored in column t5 of its geverslag row
            // replace the list from the parameters, with empty items dropped. The table must have
            // a row, as Rows[0] is read directly.
            if (betaalAdivies.RunId != 0)
            {
                var table = sqlBase.RetrieveDataTable($"SELECT * FROM geverslag WHERE verslagid = {betaalAdivies.RunId}");
                if (table != null)
                {
                    var row = table.Rows[0];
                    betaalAdivies.BankContracten = row["t5"].NullDefaultString("").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                }
            }

        }


        /// <summary>
        /// Exports the adbank statements selected by whereClause, with their adboekregel posts, as
        /// one CAMT.053 document written to filename, and returns a message with the number of
        /// statements. whereClause is inserted as SQL text, so it must be a valid condition over
        /// adbank, rlbankrekening and dossier. Stored amounts are in cents and divided by 100.
        /// </summary>
        public string ExportBankFile(int taskId, string whereClause, string filename, int organisationId)
        {
            string result = string.Empty;
            var afschriten = 0;
            var rethals = sqlBase.RetrieveDataTable($@"SELECT adbank.*, inleeslabel, rlbankrekening.rekening as aanduiding, dossier.dossier FROM adbank LEFT JOIN rlbankrekening ON adbank.rekdogid = rlbankrekening.bankrekeningid 
  LEFT JOIN dossier ON adbank.dossierid = dossier.dossierid WHERE " + whereClause);
            var document = new CAMTDocument();
            if (rethals.Rows.Count > 0)
            {
                var end = string.Empty;
                // The message id carries a bank code from characters 5 to 7 of the first
                // statement's account when IsSepa holds: "NL91RABO..." gives "RAB", mapped to
                // "RBB", so the id becomes "CAMT053RBB" followed by taskId. Otherwise the code
                // part is empty.
                var firstrek = rethals.Rows[0].GetAs<string>("rekening");
                if (firstrek.IsSepa())
                {
                    end = firstrek.Substring(4, 3);
                    if (end.Equals("RAB", StringComparison.OrdinalIgnoreCase))
                        end = "RBB";
                }
                document.Data = new CAMTDocument.DocumentStatements()
                {
                    Header = new CAMTDocument.GroupHeader
                    {
                        CreationDateTime = DateTime.Now,
                        MessageId = "CAMT053" + end + taskId.ToString(),
                        Page = new MessagePage()
                        {
                            PageNumber = 1,
                            IsLastPage = true
                        }
                    },
                    Statements = new List<CAMTDocument.Statement>()
                };
                foreach (DataRow item in rethals.Rows)
                {
                    var posten = sqlBase.RetrieveDataTable($@"Select afschriftid, volgnummer, rekendatum, bedrag, tegenrekening, naamstelling, toelichting, af, bij, datum, verwerkteposten, verwerktbedrag, transactiecode, endtoendid, verwerking, postidentificatie from adboekregel where afschriftId = {item.Field<int>("AfschriftId")}");

                    // Totals per statement: a post with bedrag 1500, bij 1500 and one with bedrag
                    // -400, af 400 give credit 1 entry 15.00, debit 1 entry 4.00, total 19.00 over
                    // 2 entries, and net |1100| / 100 = 11.00 marked CRDT; a net of 0 is marked
                    // DBIT. The BIC field is filled with characters 5 to 8 of the account.
                    var statem = new CAMTDocument.Statement
                    {
                        ID = "CAMT053" + item.Field<int>("afschriftid").ToString(),
                        SequenceNumber = item.Field<int>("nummer"),
                        CreationDateTime = item.Field<DateTime>("boekdatum"),
                        Account = new CAMTDocument.Account
                        {
                            ID = new Identification { IBAN = item.Field<string>("rekening") },
                            Name = item.Field<string>("dossier"),
                            Currency = "EUR",
                            SVCR = new Svcr
                            {
                                FinancialInstitutionIdentification = new Svcr.FinInstnId()
                                {
                                    BIC = (item.Field<string>("rekening")).Substring(4, 4)
                                }
                            }
                        },
                        Entries = new List<CAMTDocument.Entry>(),
                        Balances = new List<CAMTDocument.Balance>(),
                        TransactionSum = new TransactionSum
                        {
                            TotalCreditEntries = new Entries
                            {
                                NumberOfEntries = posten.Rows.Cast<DataRow>().Count(x => x.Field<int>("bij") > 0),
                                Sum = posten.Rows.Cast<DataRow>().Sum(x => x.Field<int>("bij")) / 100.00
                            },
                            TotalDebitEntries = new Entries
                            {
                                NumberOfEntries = posten.Rows.Cast<DataRow>().Count(x => x.Field<int>("af") > 0),
                                Sum = posten.Rows.Cast<DataRow>().Sum(x => x.Field<int>("af")) / 100.00
                            },
                            TotalEntries = new TotalEntries
                            {
                                NumberOfEntries = posten.Rows.Count,
                                Sum = posten.Rows.Cast<DataRow>().Sum(x => Math.Abs(x.Field<int>("bedrag"))) / 100.00,
                                TotalNetEntryAmount = Math.Abs(posten.Rows.Cast<DataRow>().Sum(x => x.Field<int>("bedrag"))) / 100.0M,
                                CreditDebitIndicator = posten.Rows.Cast<DataRow>().Sum(x => x.Field<int>("bedrag")) > 0 ? "CRDT" : "DBIT"
                            }
                        }


                    };
                    // Amounts are written as absolute values with the sign in
                    // CreditDebitIndicator: CRDT for a positive beginsaldo, DBIT for zero or less.
                    // Both balances are dated on the statement's boekdatum.
                    statem.Balances.Add(new CAMTDocument.Balance
                    {
                        Type = new BalanceType
                        {
                            CodeOrPropietary = new CodeOrPropietary
                            {
                                Code = "OPBD"
                            }
                        },
                        Amount = new Amount
                        {
                            Value = Math.Abs(item.Field<int>("beginsaldo")) / 100.0M,
                            Currency = "EUR"
                        },
                        DateVal = new Date
                        {
                            DateVal = item.Field<DateTime>("boekdatum")
                        },
                        CreditDebitIndicator = item.GetAs<int>("beginSaldo") > 0 ? "CRDT" : "DBIT"
                    });

                    // Closing balance from eindsaldo, with the same absolute-value and indicator
                    // rule.
                    statem.Balances.Add(new CAMTDocument.Balance
                    {
                        Type = new BalanceType
                        {
                            CodeOrPropietary = new CodeOrPropietary
                            {
                                Code = "CLBD"
                            }
                        },
                        Amount = new Amount
                        {
                            Value = Math.Abs(item.Field<int>("Eindsaldo")) / 100.0M,
                            Currency = "EUR"
                        },
                        DateVal = new Date
                        {
                            DateVal = item.Field<DateTime>("boekdatum")
                        },
                        CreditDebitIndicator = item.GetAs<int>("eindSaldo") > 0 ? "CRDT" : "DBIT"
                    });
                    document.Data.Statements.Add(statem);
                    foreach (DataRow post in posten.Rows)
                    {
                        // Each post becomes one booked entry: CRDT when its af column is 0,
                        // booking date from rekendatum, value date from datum, and
                        // postidentificatie as entry reference.
                        var entry = new CAMTDocument.Entry
                        {
                            EntryReference = post.GetAs("postidentificatie", ""),
                            Amount =
                                new Amount
                                {
                                    Value = Math.Abs(post.GetAs<int>("bedrag")) / 100.0M,
                                    Currency = "EUR"
                                },
                            Status = "BOOK",
                            CreditDebitIndicator = post.GetAs<int>("af") == 0 ? "CRDT" : "DBIT",
                            BookingDate = new Date
                            {
                                DateVal = post.GetAs<DateTime>("rekendatum")
                            },
                            ValueDate = new Date
                            {
                                DateVal = post.GetAs<DateTime>("datum")
                            },
                            BankTransactionCode = GetBankTransactionCode(item.Field<string>("rekening"), post),
                            EntryDetails = new List<EntryDetail>()
                            {
                                new EntryDetail
                                {
                                    TransactionDetails = new List<TransactionDetail>
                                    {
                                        new TransactionDetail
                                        {
                                            // The stored endtoendid is written with a leading "p".
                                            References = new References
                                            {
                                                EndToEndIdentification = "p" + post.GetAs<string>("endtoendid")
                                            },
                                            AmountDetails = new AmountDetails
                                            {
                                                TransActionAmount = new TransActionAmount
                                                {
                                                    Amount =
                                                        new Amount
                                                        {
                                                            Value = Math.Abs(post.GetAs<int>("bedrag")) /
                                                                    100.0M,
                                                            Currency = "EUR"
                                                        }
                                                }
                                            },
                                            BankTransactionCode = GetBankTransactionCode(item.Field<string>("rekening"), post),
                                            RelatedParties = GetRelatedParty(post),
                                            RelatedDates = new RelatedDates
                                            {
                                                InternetbankSettlementDate = item.Field<DateTime>("boekdatum")
                                            },
                                            RemittanceInformation = new RemittanceInformation
                                            {
                                                Unstructured = new List<string>
                                                {
                                                    post.GetAs<string>("toelichting")
                                                }
                                            },
                                            ReturnInformation = new ReturnInformation()
                                        }
                                    }
                                }
                            }
                        };
                        statem.Entries.Add(entry);
                    }
                    afschriten++;
                }
            }

            Console.WriteLine("done");
            // The exported XML goes through FixSum so every Sum and Amt value has two decimals.
            // With no matching statements the document is written without Data being set and the
            // count is 0.
            File.WriteAllText(filename, FixSum(CAMTDocument.Export(document)));
            result = $"{afschriten} bank afschriften geexporteerd";
            return result;
        }

        /// <summary>
        /// Names the counter party from naamstelling: as creditor when the amount is negative,
        /// otherwise as debtor.
        /// </summary>
        private RelatedParties GetRelatedParty(DataRow post)
        {
            if (post.GetAs<int>("bedrag") < 0)
            {
                return new RelatedParties
                {
                    Creditor = new Creditor { Name = post.GetAs<string>("naamstelling") }
                };
            }
            return new RelatedParties
            {
                Debtor = new Debtor { Name = post.GetAs<string>("naamstelling") }
            };

        }

        /// <summary>
        /// Builds a proprietary transaction code from the stored transactiecode, with the issuer
        /// derived from the statement's account.
        /// </summary>
        private BankTransactionCode GetBankTransactionCode(string account, DataRow post)
        {
            return new BankTransactionCode
            {
                Propietary = new Propietary
                {
                    Code = post.GetAs<string>("transactiecode"),
                    Issuer = GetBankName(account)
                }
            };
        }

        /// <summary>
        /// Uses characters 5 to 8 of the account: "SNSB" gives "SNSBANK", "RABO" gives "RABOBANK",
        /// any other code gets "BANK" appended, e.g. "INGB" gives "INGBBANK". The account must have
        /// at least eight characters.
        /// </summary>
        private string GetBankName(string account)
        {
            var prefix = account.Substring(4, 4).ToUpper();
            switch (prefix)
            {
                case "SNSB":
                    return "SNSBANK";
                case "RABO":
                    return "RABOBANK";
                default:
                    return $"{prefix}BANK";
            }
        }

        /// <summary>
        /// Stores a parsed collection: loads known statements and, for SNS, known posts for the
        /// collection's date range, disables triggers 27, 39 and 40, locks and processes each
        /// account into two bulk builders, re-enables the triggers and closes the geverslag record
        /// with the totals. The collection needs at least one account, since Min and Max throw on
        /// an empty sequence.
        /// </summary>
        public void ProcessBankStatements(bool verwerken, BankStatementCollection statements, int processId)
        {
            var firstDateSearch = statements.Accounts.Min(ba=>ba.FirstDate);
            var lastDateSearch = statements.Accounts.Max(ba=>ba.LastDate);
            List<BankStatementInfo> existingStatements = null;

            // Bank identity for the post lookup: the first distinct nonempty BIC, or, when no
            // account has a BIC, the first account's Bank value.
            IEnumerable<string> uniqueBics = statements.Accounts.DistinctBy(x => x.BIC).Select(x => x.BIC).Where(bic => !string.IsNullOrEmpty(bic));
            if (uniqueBics == null || uniqueBics.Count() == 0)
            {
                uniqueBics = statements.Accounts.DistinctBy(x => x.Bank).Select(x => x.Bank);
            }
            var existingPosts = CollectBankPosts(uniqueBics.First(), firstDateSearch, lastDateSearch);
            existingStatements = CollectBankStatements(firstDateSearch, lastDateSearch);
            List<Fail> failures = new List<Fail>();

            // prog is one percent of the account count, so count / prog is a percentage: with 4
            // accounts prog is 0.04 and the first account reports 25.
            double prog = statements.Accounts.Count() / 100d;
            int count = 0;
            var totPosts = statements.Accounts.Sum(x =>
                 x.Statements.Sum(y => y.Posts.Count));

            // bankCode is the first account's Bank, else the first nonempty BIC; ProcessAccount
            // compares it with "SNS" to switch on post-level duplicate checks.
            var bankCode = statements.Accounts.FirstOrDefault().Bank;
            if (string.IsNullOrEmpty(bankCode))
            {
                bankCode = statements.Accounts.FirstOrDefault(x => !string.IsNullOrEmpty(x.BIC))?.BIC;
            }

            List<Task<BankResultStatistics>> tasks = new List<Task<BankResultStatistics>>();
            string query = string.Empty;
            var verslagId = myProcessParams.GetAs<int>("verslagid");
            // These counters start at 0 here and are raised per statement by ProcessAccount
            // through IncreaseParamValue.
            myProcessParams.Set("TotaalAfschriften", 0);
            myProcessParams.Set("TotaalPosten", 0);
            myProcessParams.Set("TotaalReedsAanwezig", 0);
            myProcessParams.Set("DoorFoutNietOpgeslagen", 0);
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Triggers are off only during the bulk inserts and are switched back on after both
            // builders are disposed.
            Utility.SetTriggers("action=disable&ids=27,39,40");

            // The builder with the adboekregel insert receives posts and the one with the adbank
            // insert receives statements.
            using (SqlBulkBuilder bankAccountBulk = new SqlBulkBuilder("INSERT INTO adboekregel (afschriftid, volgnummer, rekendatum, bedrag, tegenrekening, naamstelling, toelichting, af, bij, datum, verwerkteposten, verwerktbedrag, transactiecode, endtoendid, verwerking, postidentificatie) VALUES ", sqlBase, query))
            {
                using (SqlBulkBuilder bankPostBulk = new SqlBulkBuilder("INSERT INTO adbank (afschriftid, rekening, rekdogid, nummer, eindsaldo,  boekdatum, inleesdogid, methode, probleemid, laatste, beginsaldo, aantalposten, credit, debet) VALUES ", sqlBase, query))
                {
                    foreach (var account in statements.Accounts)
                    {

                        // Each account is processed under a record lock named after its IBAN; when
                        // the lock fails, the account gets status 3 and a Fail entry and none of
                        // its statements are stored.
                        using (var locker = new RecordLock(sqlBase, destination).TryLock(0,
                                   "ProcessBankStatements" + account.IBAN, 0, 0))
                        {
                            if (locker != null && locker.Failed)
                            {
                                failures.Add(new Fail(account.AccountId, $"Account {account.IBAN} is gelocked"));
                                account.Status = 3;
                            }
                            else
                            {
                                count++;
                                Instance.InformProgress?.Invoke(processId, _selraLio.Enums.ProgressBarType.Main,
                                    Convert.ToInt32(count / prog), "");
                                // The builders are passed in crossed order, so inside
                                // ProcessAccount and ProcessStatement the parameter
                                // bankAccountBulk holds the adbank builder and bankPostBulk the
                                // adboekregel builder.
                                totPosts += ProcessAccount(account, verslagId, statements.Format, bankCode, processId,
                                    existingStatements, existingPosts,  bankPostBulk, bankAccountBulk);
                            }
                        }
                        Console.Write(".");
                    }
                }
            }
            Utility.SetTriggers("action=enable&ids=27,39,40");
            sw.Stop();
            // The run record is closed only when at least one account has a first date other than
            // the 1900 default set by ProcessAccount; such accounts are also ignored for the start
            // of the period. It gets resultaat 1, the period in d1 and d2, the counters in l1, l2,
            // l8, l6 and l5, and the duration in whole seconds.
            if (statements.Accounts.Count > 0 && statements.Accounts.Any(y => y.FirstDate != new DateTime(1900, 01, 01)))
            {
                var fromdate = statements.Accounts.Where(y => y.FirstDate != new DateTime(1900, 01, 01)).OrderBy(x => x.FirstDate).First()?.FirstDate.NullDefaultDateTime();
                var todate = statements.Accounts.OrderByDescending(x => x.LastDate).First()?.LastDate.NullDefaultDateTime();
                var elapsed = sw.Elapsed;
                sqlBase.ExecuteQuery($"UPDATE geverslag SET resultaat = 1, klaar = getdate(), d1={fromdate.Quote()}, d2={todate.Quote()}, l1={myProcessParams.GetAs<int>("TotaalAfschriften")},"+
                    $" l2={myProcessParams.GetAs<int>("TotaalPosten")}, l8={myProcessParams.GetAs<int>("TotaalReedsAanwezig")}, l6 = {myProcessParams.GetAs<int>("skippedposten")}, " +
                    $" l5={myProcessParams.GetAs<int>("DoorFoutNietOpgeslagen")}, duur = {Convert.ToInt32(elapsed.TotalSeconds)} WHERE verslagid = {verslagId}");
            }
        }

        /// <summary>
        /// Only a bank identity starting with "sns" (any case) loads the stored posts of the date
        /// range; these feed the SNS checks in ProcessAccount and ProcessStatement. Other banks get
        /// an empty list.
        /// </summary>
        private List<BankPostInfo> CollectBankPosts(string bank, DateTime firstDate, DateTime lastDate)
        {
            if (bank?.StartsWith("sns", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                return sqlBase.RetrieveObjects<BankPostInfo>($@"select tegenrekening, rekendatum, bedrag, toelichting, postIdentificatie  
from adBoekRegel where rekendatum between @firstDate and @lastDate",new List<SqlParameter>(2)
                {
                    new SqlParameter("@firstDate",firstDate),
                    new SqlParameter("@lastDate",lastDate)
                },out _);
                }
            return new List<BankPostInfo>();
        }

        /// <summary>
        /// Loads stored statements in the date range. The vind key joins the account label
        /// (inleeslabel if set, else rekening, with dots and spaces removed), boekdatum as yyyyMMdd
        /// and the statement number with '|', e.g. "NL12ABCD0123456789|yyyyMMdd|5". A null result
        /// becomes an empty list so callers can search it directly.
        /// </summary>
        private List<BankStatementInfo> CollectBankStatements(DateTime firstDate,DateTime lastDate)
        {
            var result = sqlBase.RetrieveObjects<BankStatementInfo>(@"select concat(replace(replace(coalesce(nullif(r.inleeslabel,''), a.rekening),'.',''),' ',''),'|',format(boekdatum,'yyyyMMdd'),'|',a.nummer) as vind, afschriftid, a.rekening as bankrekening, boekdatum as afschriftdatum, probleemid as signaalid,  a.aantalposten  
from adbank a left join rlbankrekening r on a.rekening = r.rekeningnummer or a.rekening = r.inleeslabel 
where boekdatum between @firstDate and @lastDate",new List<SqlParameter> {
                    new SqlParameter("@firstDate",firstDate), new SqlParameter("@lastDate",lastDate) }, out _);
            return result ?? new List<BankStatementInfo>();
        }

        /// <summary>
        /// Stores the statements of one account. Missing balances get zero placeholders, each
        /// statement is checked against the known statements, new ones go to ProcessStatement, and
        /// the run counters are updated for every statement, including failed ones.
        /// </summary>
        private int ProcessAccount(BankAccount account, int verslagId, int format, string bank, int processId, List<_taltaTix.Objects.BankStatementInfo> existing, List<BankPostInfo> currentPostInfos, SqlBulkBuilder bankAccountBulk, SqlBulkBuilder bankPostBulk)
        {
            Instance.SetProgress?.Invoke(processId, _selraLio.Enums.ProgressBarType.Detail, account.Statements.Count, "", false);
            var returnTotalPosten = 0;
            // Dates before year 1900, such as DateTime.MinValue, are set to the 1900 default,
            // which ProcessBankStatements treats as no date.
            if (account.FirstDate.Year < 1900) { account.FirstDate = new DateTime(1900, 01, 01); }
            if (account.LastDate.Year < 1900) { account.LastDate = new DateTime(1900, 01, 01); }
            int totAf = 0;
            foreach (var statement in account.Statements)
            {
                IImportedStatement importStatus = null;
                if (statement.Balances == null)
                {
                    statement.Balances = new List<BankBalance>();
                }
                // A missing opening or closing balance becomes a zero balance dated on the
                // earliest or latest post booking date, so later code can read InitialBalance and
                // CurrentBalance without null checks. This needs at least one post.
                if (statement.InitialBalance == null)
                {
                    statement.Balances.Add(new BankBalance() { Amount = 0.00M, Date = statement.Posts.OrderBy(x=>x.BookingDate).FirstOrDefault().BookingDate, Balans = "OPBD", Currency = "EUR" });
                }
                if (statement.CurrentBalance == null)
                {
                    statement.Balances.Add(new BankBalance() { Amount = 0.00M, Date = statement.Posts.OrderBy(x => x.BookingDate).LastOrDefault().BookingDate, Balans = "CLBD", Currency = "EUR" });
                }

                totAf++;
                Instance.InformProgress?.Invoke(processId, _selraLio.Enums.ProgressBarType.Detail, totAf, "");
                try
                {
                    // A statement counts as known when a stored statement has the same account
                    // (IBAN without spaces and dots) and its date equals the statement's last
                    // balance date.
                    var existsAlready = existing == null ? null : existing.FirstOrDefault(bp => bp.RekeningNumber == account.IBAN?.Replace(" ", "").Replace(".", "") && bp.StatementDate == statement.LastBalance?.Date);
                    // && binds tighter than ||, so a statement is stored when it is unknown, or
                    // when the bank is SNS and at least one of its posts has a UniqueId not yet
                    // stored.
                    if (existsAlready == null || bank.Equals("SNS", StringComparison.OrdinalIgnoreCase) && statement.Posts.Any(x => !currentPostInfos.Any(y => y.PostIdentification == x.UniqueId)))
                    {

                        importStatus = ProcessStatement(account, verslagId, statement, format, bank, currentPostInfos, bankAccountBulk, bankPostBulk);
                        // The stored statement is added to the in-memory list, so another
                        // statement with the same account and date later in this run is treated as
                        // already present.
                        existing.Add(new BankStatementInfo { RekeningNumber = account.IBAN.Replace(" ", "").Replace(".", ""), StatementDate = importStatus.BoekDatum, NumberofEntries = importStatus.AantalPosten });
                        statement.Status = 0;

                    }
                    else if (existsAlready.SignalId > 0)
                    {
                        // Status 2 means already stored and flagged with a signal, status 1
                        // already stored without one; status 0 is set after a new import.
                        statement.Status = 2;
                    }
                    else
                    {
                        importStatus = new ImportedStatementXp();
                        statement.Status = 1;
                        IncreaseParamValue("TotaalReedsAanwezig", 1);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one statement is written to the console and counted in
                    // DoorFoutNietOpgeslagen; the loop continues with the next statement.
                    Console.WriteLine(ex.Message);
                    IncreaseParamValue("DoorFoutNietOpgeslagen", 1);
                }
                // Runs for every statement; TotaalPosten and SkippedPosten stay unchanged when
                // importStatus is null, after a failure or for a signalled statement.
                IncreaseParamValue("TotaalAfschriften", 1);
                IncreaseParamValue("TotaalPosten", importStatus?.AantalPosten ?? 0);
                IncreaseParamValue("SkippedPosten", importStatus?.Skipped ?? 0);
            }
            return returnTotalPosten;
        }

        /// <summary>
        /// Adds one adbank row and its adboekregel rows for a statement. For SNS only posts with an
        /// unknown UniqueId are written, and the statement's opening balance and totals are
        /// corrected for the posts already stored. Returns the counts used by ProcessAccount;
        /// AfschriftID stays -1 when there is nothing to write.
        /// </summary>
        private IImportedStatement ProcessStatement(BankAccount account, int verslagId, BankStatement statement, int format, string bank, List<BankPostInfo> currentPostInfos, SqlBulkBuilder bankAccountBulk, SqlBulkBuilder bankPostBulk)
        {
            int newAfschriftId = -1;
            // Booking date of the stored statement: the CLBD balance date, or the latest balance
            // date when there is no CLBD.
            var lastBalanceDate = statement.Balances.FirstOrDefault(x => x.Balans == "CLBD")?.Date;
            if (!lastBalanceDate.HasValue)
            {
                lastBalanceDate = statement.Balances.OrderBy(x => x.Date).LastOrDefault().Date;
            }
            List<BankPost> postsToProcess = statement.Posts;
            if (bank?.Equals("SNS", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                postsToProcess = statement.Posts.Where(x => !currentPostInfos.Any(y => y.PostIdentification == x.UniqueId)).ToList();
            }
            decimal beginSaldo = statement.InitialBalance.Amount;
            if (postsToProcess.Count > 0)
            {
                decimal totalCredit = statement.TotalCredit;
                decimal totalDebet = statement.TotalDebet;
                // The statement id is taken from the adbank key before any rows are added, so post
                // rows can reference it. When it is 0 no posts are written, but the adbank row is
                // still added with 0 posts.
                newAfschriftId = sqlBase.GetPrimaryKey("adbank");
                int recordNum = 1;
                if (newAfschriftId != 0)
                {
                    foreach (var post in statement.Posts)
                    {
                        // skip true means the post is written; it becomes false only for an SNS
                        // post whose UniqueId is already stored.
                        var skip = true;
                        if (bank.Equals("SNS", StringComparison.OrdinalIgnoreCase) &&
                            currentPostInfos.Any(x => x.PostIdentification == post.UniqueId))
                        {
                            var bpi =
                                currentPostInfos.FirstOrDefault(x => x.PostIdentification == post.UniqueId);
                            if (bpi != null)
                            {
                                // Known post amounts are in cents: a stored credit of 2500 lowers
                                // totalCredit by 25.00 and raises beginSaldo by 25.00, so the new
                                // statement starts after the posts already stored; a stored debit
                                // of -400 lowers totalDebet by 4.00 and beginSaldo by 4.00.
                                totalCredit -= bpi.Amount > 0 ? bpi.Amount / 100.0M : 0.00M;
                                totalDebet -= bpi.Amount < 0 ? -1.00M * (bpi.Amount / 100.0M) : 0.00M;
                                beginSaldo += bpi.Amount / 100.0M;
                            }

                            skip = bpi == null;
                        }

                        if (skip)
                        {
                            // Written posts are numbered from 1 in statement order, and all get
                            // the statement's first post date as rekendatum.
                            bankPostBulk.AddRecord(ProcessBankPost(post, newAfschriftId, recordNum,
                                statement.FirstPostDate, 0, bank));
                            recordNum++;
                        }
                    }
                }

                // nummer is the SequenceNumber or, when that is 0, the day of the year of the
                // creation date; aantalposten is recordNum - 1, the number of post rows written.
                // The account is stored without spaces and dots.
                var toAdd = $" ({newAfschriftId}, {account.IBANOrOtherId.Replace(" ", "").Replace(".", "").Quote()}, 0, {(statement.SequenceNumber == 0 ? statement.CreationDate.DayOfYear : statement.SequenceNumber)}, " +
                            $" {statement.CurrentBalance.Amount.InCents()}, {lastBalanceDate.Value.Quote()}, {verslagId}, 0, 0, " +
                            $" 0, {beginSaldo.InCents()}, {recordNum - 1}, {totalCredit.InCents()}, {totalDebet.InCents()})";
                bankAccountBulk.AddRecord(toAdd);
            }
            // Skipped counts SNS posts left out as already stored; for other banks it is 0.
            IImportedStatement importResult = new ImportedStatementXp()
            {
                AfschriftID = newAfschriftId,
                AantalPosten = postsToProcess.Count,
                StartSaldo = beginSaldo,
                EndSaldo = statement.CurrentBalance?.Amount ?? 0.00M,
                BoekDatum = statement.CurrentBalance?.Date ?? new DateTime(1900, 1, 1),
                ProbleemID = 0,
                Skipped = statement.Posts.Count - postsToProcess.Count
            };
            return importResult;
        }

        /// <summary>
        /// Builds the value tuple for one adboekregel row: rekendatum from afDate, datum from the
        /// post's booking date, verwerking as passed and verwerkteposten 0.
        /// </summary>
        private string ProcessBankPost(BankPost post, long newAfschriftId, int postNr, DateTime afDate, int verwerking, string bank)
        {
            // The locals are inserted in crossed order: column af gets the size of a negative
            // amount and column bij a positive amount, so -12.50 fills af with 12.50 and bij with
            // 0, while bedrag keeps the sign.
            decimal af = post.Amount > 0 ? post.Amount : 0.00M;
            decimal bij = post.Amount < 0 ? post.Amount * -1.00M : 0.00M;
            var result = $"({newAfschriftId}, {postNr}, " +
                         $"{afDate.ToString("yyyy-MM-dd").Quote()}, {post.Amount.InCents()}, {post.IBAN.Quote()}, {post.Name.Quote()}, " +
                         $"{post.Description.Quote()}, {bij.InCents()}, {af.InCents()}, {post.BookingDate.ToString("yyyy-MM-dd").Quote()}, "+
                         $" 0, null, {post.TransActionCode.Quote()}, {post.EndToEndId.Quote()}, {verwerking}, {post.UniqueId.Quote()}) ";
            return result;



        }

        /// <summary>
        /// Fills a BetaalDossier from the process parameters "dossierid", "bankrekeningid",
        /// "slimadvies", "runDatum" and "betaalrunid", then calls Setfiateringen followed by
        /// SetBetalingen.
        /// </summary>
        public void ReDetermine()
        {            
            BetaalDossier betaalDossier = new BetaalDossier(sqlBase);
            betaalDossier.DossierId = myProcessParams.GetAs<int>("dossierid");
            betaalDossier.BankRekeningId = myProcessParams.GetAs<int>("bankrekeningid");
            betaalDossier.SlimAdvies = myProcessParams.GetAs<bool>("slimadvies");
            betaalDossier.RunDatum = myProcessParams.GetAs<DateTime>("runDatum");
            betaalDossier.Runid = myProcessParams.GetAs<int>("betaalrunid");
            betaalDossier.Setfiateringen();
            betaalDossier.SetBetalingen();
        }

    }
}
