// Ignore Spelling: etal Openargs Ftp Rlxluchthaven Rlxprovincie Rlxwaterschap Postcodenl

using _elmeVik;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Types;
using System;
using System.IO;
using System.Linq;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Eval module that imports a postcode file made of SQL statements. It then records the import
    /// month in the database bookkeeping tables.
    /// </summary>
    [EvalClass]
    public class PostCodeFunctions : EvalBaseClass
    {
        public PostCodeFunctions(_selraLio.Interfaces.ISqlBase sqlBase,
                   _selraLio.Interfaces.IZWorkLayout velravexLayout,
                   _selraLio.Interfaces.IPortal parent,
                   _selraLio.Interfaces.IEvalManager evalManager,
                   _selraLio.Interfaces.IZWorkHandler velraVexHandler,
                   _selraLio.General.VelraVexSession instance,
                   _selraLio.Utilities utilities)
: base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
        }

        /// <summary>
        /// openArgs supplies fileName and ftpid. Returns either a "fout:" message or the file name
        /// followed by " ingelezen".
        /// </summary>
        [EvalMethod("PostcodesInlezen")]
        public string InlezenPostcode(int taskId,
                                      string environment,
                                      string openArgs)
        {
            var dict = openArgs.ToValueDictionary();

            var fileName = dict.GetAs<string>("fileName");
            // When ftpid is greater than 0, the matching udftplog row is stamped after a
            // successful import.
            int ftpid = dict.GetAs<int>("ftpid");

            fileName = utility.MapToUncPath(fileName);
            string transFerMap = GetTransferMap();
            // The mapped path is tried first, then the same name under the transfer folder. If
            // fileName is absolute, Path.Combine returns it unchanged, so the second check looks
            // at the same file.
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(transFerMap, fileName);
                if (!File.Exists(fileName))
                {
                    Logger.Warn("fout: Bestand " + fileName + " niet gevonden!");
                    System.Console.WriteLine("fout: Bestand " + fileName + " niet gevonden!");
                    return "fout: Bestand " + fileName + " niet gevonden!";
                }
            }

            // Takes the six characters at index 9 to 14 of the file name and appends "05". A name
            // shorter than 15 characters makes Substring throw.
            string maandPostcode = Path.GetFileName(fileName).Substring(9, 6) + "05";

            var postCodeDateTime = maandPostcode.DetermineDateTime();

            // A missing postcodemaand counts as 20000101. The import is refused only when the
            // file's month is strictly older, so the same month can be imported again.
            if (postCodeDateTime < sqlBase.RetrieveScalar<DateTime>(@"select isnull(postcodemaand,'20000101') from a2database
"))
            {
                Logger.Warn("fout: Er is al een recentere postcodetabel ingelezen");
                return "fout: Er is al een recentere postcodetabel ingelezen";
            }

            // The line total is read in advance so a percentage can be reported; this means the
            // file is read twice.
            int totaalregels = File.ReadAllLines(fileName).Length;
            var rownr = 0; ;
            foreach (var line in File.ReadLines(fileName))
            {
                rownr++;
                var trimedLine = line.Trim();
                // Blank lines are skipped but still counted in rownr, so the percentage stays in
                // step with the file position.
                if (!trimedLine.IsBlank())
                {
                    var progres = Convert.ToInt32((rownr / (double)totaalregels) * 100);

                    System.Console.WriteLine($"{progres}");

                    // Each non-blank line is executed as its own SQL statement.
                    sqlBase.ExecuteQuery(trimedLine);
                        
                    // The null-conditional call means no progress is reported when no callback is
                    // set.
                    Instance.InformProgress?.Invoke(taskId, _selraLio.Enums.ProgressBarType.Default, progres, "postcode");
                }

            }
            // For each of the three postcode tables, a8tabel gets the import month and the table's
            // current row count.
            sqlBase.ExecuteQuery("update a8tabel set wijziging = " + maandPostcode.Quote() + ", [records]=(select count(*) from rlxprovincienl) where tabel = 'rlxprovincienl'");
            sqlBase.ExecuteQuery("update a8tabel set wijziging = " + maandPostcode.Quote() + ", [records]=(select count(*) from rlxgemeente) where tabel = 'rlxgemeente'");
            sqlBase.ExecuteQuery("update a8tabel set wijziging = " + maandPostcode.Quote() + ", [records]=(select count(*) from rlxpostcodenl) where tabel = 'rlxpostcodenl'");

            // Storing the month makes the check above refuse any later file with an older month.
            sqlBase.ExecuteQuery("update a2database set postcodemaand = " + maandPostcode.Quote());

            // Runs only after all statements and bookkeeping updates have been executed.
            sqlBase.ExecuteQuery("exec setPlaatsidInAdres");

            if( ftpid > 0) 
            {
                sqlBase.ExecuteQuery(@$"update udftplog set wat = {Path.GetFileName(fileName).Quote()}, uitgevoerd = getdate() where ftpid = {ftpid}");
            }
            return Path.GetFileName(fileName) + " ingelezen";
        }



        /// <summary>
        /// Uses "downloadmap" from the system dictionary, or else a temp folder under "bestanden",
        /// and creates the folder if it is missing.
        /// </summary>
        private string GetTransferMap()
        {
            var transferMap = Instance.SystemDictionary.GetAs<string>("downloadmap");

            if (string.IsNullOrEmpty(transferMap))
            {
                transferMap = Path.Combine(Instance.SystemDictionary.GetAs<string>("bestanden"), @"temp\");
            }
            if (!Directory.Exists(transferMap))
            {
                // Makes sure the folder exists before the caller combines a file name with it.
                Directory.CreateDirectory(transferMap);
            }
            return transferMap;
        }
    }
}
