// Ignore Spelling: rsm openargs rsmid hhmm Rsm ids Wustestrange timecard dd MM yyyy

using _dalsaVio;
using _elmeVik;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Attributes;
using _selraLio.Eval;
using _selraLio.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Eval module that turns selected wusrsm rows into message dictionaries, filled from each
    /// row's testScript plus defaults.
    /// </summary>
    [EvalClass]
    public class KeiTestRSM : EvalBaseClass
    {
        private readonly Random rnd;
        private readonly DocumentManagement documentManagement;
        private readonly KeiDocument keiDocument;
        private readonly int dbVersion;
        private readonly KeiMessageHelper keiMessageHelper;

        public KeiTestRSM(_selraLio.Interfaces.ISqlBase sqlBase,
                   _selraLio.Interfaces.IZWorkLayout velravexLayout,
                   _selraLio.Interfaces.IPortal parent,
                   _selraLio.Interfaces.IEvalManager evalManager,
                   _selraLio.Interfaces.IZWorkHandler velraVexHandler,
                   _selraLio.General.VelraVexSession instance,
                   _selraLio.Utilities utilities)
: base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
            rnd = new Random(Convert.ToInt32(DateTime.Now.Minute * DateTime.Now.Second));
            documentManagement = new DocumentManagement(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities);
            keiDocument = new KeiDocument(sqlBase, instance);
            // The database version is read once, when the instance is built.
            dbVersion = sqlBase.RetrieveScalar<int>("select databaseversie from a2database");
            keiMessageHelper = new KeiMessageHelper(sqlBase, instance);
        }

        /// <summary>
        /// openArgs is parsed into key/value pairs, and only "ids" is used. The method returns "OK"
        /// however many rows match, including none.
        /// </summary>
        [EvalMethod("Sendrsm2kei")]
        public string SendRSM2Kei(int taskId,
            string server,
            string openArgs)
        {
            // The connection owner must end with the server name, ignoring case. A mismatch is
            // only logged (and breaks into an attached debugger), and processing then continues.
            if (!sqlBase.Owner.EndsWith(server, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Info("wrong sqlbase link for this request");
                System.Console.WriteLine("wrong sqlbase link for this request");
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }

            var dict = openArgs.ToValueDictionary();

            var ids = dict.GetAs("ids", "");
            // Trims each entry and keeps only those that parse as int, so " 5, x,7" becomes "5,7".
            // Only numeric text reaches the SQL. If nothing valid is left, the where clause is
            // dropped and every wusrsm row is read.
            var safeIds = string.Join(",", (ids ?? "").Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out _)));

            sqlBase.RetrieveScalar<int>("select max( eindvolgnummer) from wustestrange");

            var data = sqlBase.RetrieveData("select * from wusrsm" + (!string.IsNullOrEmpty(safeIds) ? $" where rsmid in ({safeIds})" : ""));

            foreach (var row in data)
            {
                // Only rows whose inveld equals this exact string, compared with case, are
                // processed. All other rows are skipped.
                if ( row.GetAs<string>("inveld") == "3fd72499dd2446aca6a14a7547828821")
                {
                    Dictionary<string, object> messageDict = new Dictionary<string, object>();

                    // Pairs from testScript go in first, so they take precedence over the defaults
                    // below.
                    if(!string.IsNullOrEmpty(row.GetAs<string>("testScript"))) 
                    {
                        messageDict.AddRange(row.GetAs<string>("testScript").ToValueDictionary());
                    }
                    // Each default is added only when testScript did not supply that key.
                    if (! messageDict.ContainsKey("inberichtid"))
                    {
                        messageDict.Set("inberichtid", 3515);
                    }
                    if (!messageDict.ContainsKey("dossierid"))
                    {
                        messageDict.Set("dossierid", 200);
                    }
                    if (!messageDict.ContainsKey("zaakid"))
                    {
                        messageDict.Set("zaakid", 200);
                    }
                    if (!messageDict.ContainsKey("verzoek"))
                    {
                        // For example, rsmid 12 gives "Verzoek om respons via rsmid#12".
                        messageDict.Set("verzoek", "Verzoek om respons via rsmid#" + row.GetAs<int>("rsmid"));
                    }
                    if (!messageDict.ContainsKey("toelichting"))
                    {
                        messageDict.Set("toelichting", "AutoRSM: " + row.GetAs<string>("waarde"));
                    }

                    sqlBase.RetrieveScalar<int>("select zaakid from rlzaak where zaakid = " + messageDict.GetAs<int>("zaakid"));

                    // Loops over a snapshot of the entries, so the dictionary can be updated
                    // inside the loop.
                    foreach (var val in messageDict.ToList())
                    {
                        // Only string values go through ReplaceVerbs. Numeric defaults such as
                        // 3515 pass through unchanged.
                        if (val.Value is string)
                        {
                            messageDict.Set(val.Key, Instance.ReplaceVerbs(val.GetAs<string>()));
                        }
                    }

                    // These are set after the ReplaceVerbs pass, so they always override
                    // testScript values and are never rewritten by it.
                    messageDict.Set("indienen", System.DateTime.Now);
                    messageDict.Set("referentie", "AutoRSM");
                    messageDict.Set("stijl", "2SHOW");
                    messageDict.Set("beheerderreferentie", "ikke");
                    messageDict.Set("Identificatie", "");

                    CreateTempMessage(messageDict);
                }
            }
            return "OK";
        }

        private int CreateTempMessage(Dictionary<string, object> messageDict)
        {
            return 0;
        }
    }
}
