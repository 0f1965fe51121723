/*
 * Produces HTML fragments and small result tables for script-callable methods: a version
 * comparison, a keyword mind map and a fixed update notice. The mind map path starts in SetMindMap
 * or MindMapPage, which both call MindMap. MindMap queries the keyword table for the word's direct
 * links, sorts them into header, concept, system and link sections, and records each linked word
 * at level 1 in a dictionary. That dictionary is then passed by reference to MindmapAssociations,
 * which expands it level by level over the whole keyword table to build the further-association
 * columns. All queries go through the shared sqlBase and use the session's design database prefix.
 */
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _ralveTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using _elmeVik;
using _selraLio.General;
using _2WorkResources;

namespace _priviVel
{
    /// <summary>
    /// Descr.: Legacy functions (mindmap, version check, page updates)
    /// </summary>
    [EvalClass]
    public class Legacy : EvalBaseClass
    {
        #region ctor
        /// <summary>
        /// Passes every service straight to the base class; the class keeps no fields of its own,
        /// so each call works only from its arguments, the session and the database.
        /// </summary>
        public Legacy(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager,
                IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        { }
        #endregion ctor

        /// <summary>
        /// Vergelijkt het versienummer uit het opgegeven bestand met de huidige versie
        /// </summary>
        /// <param name="path">pad naar het versiebestand</param>
        [EvalMethod]
        public VelraVexTable CompareVersionInfo(string path)
        {
            // The table stays empty unless the file holds a higher version; in that case it gets
            // one row with teller 1 and the file's version as text in groep.
            var ret = VelraVexTable.Create(new Dictionary<string, Type>() { { "teller", typeof(int) }, { "groep", typeof(string) } });
            int versie = 0;
            // Any read or parse failure leaves versie at 0, so a missing, unreadable or
            // non-numeric file never adds a row.
            try
            {
                string versieFile = path;
                if (File.Exists(versieFile))
                {
                    int.TryParse(File.ReadAllText(versieFile), out versie);
                }

            }
            catch { }

            // The current version is made comparable by appending 0800 and then removing the dots.
            // For example, a versienummer of 5.2 becomes 5.20800 and then 520800, so the file must
            // hold a number in that same dotless form for the comparison to mean anything.
            if (versie > int.Parse((Instance.SystemDictionary.GetAs<string>("versienummer") + "0800").Replace(".", "")))
            {
                ret.AddRow(new Dictionary<object, object> { { "teller", 1 }, { "groep", versie.ToString() } });
            }
            return ret;
        }

        /// <summary>
        /// Toont de mindmap voor het opgegeven trefwoord
        /// </summary>
        /// <param name="trefwoord">string</param>
        /// <returns>string</returns>
        [EvalMethod]
        public string SetMindMap(string trefwoord)
        {
            // Renders the same map as MindMapPage, but for an explicit keyword; no window state is
            // read or written.
            return MindMap(trefwoord);
        }

        /// <summary>
        /// Maakt een mindmap om trefwoorden met elkaar te associeren
        /// </summary>
        /// <param name="hwnd">integer</param>
        /// <param name="parameters">string</param>
        /// <returns>string</returns>
        [EvalMethod]
        public string MindMapPage(IsLayout layout, int hwnd, string panel, string parameters = "")
        {
            // Reads the window's registered variables under var plus the handle, so hwnd 12 gives
            // var12. The selected row's woord picks the keyword, and inloggen is used when no row
            // is selected.
            var trefWoorden = Instance.GetRegisteredDictionary($"var{hwnd}");
            var trefWoord = trefWoorden.GetAs<string>("row.woord").NullDefaultString("inloggen");
            // Stores the chosen word as actiefTrefwoord, which lets later calls on the same window
            // know which keyword is shown.
            trefWoorden.Set("actiefTrefwoord", trefWoord);

            return MindMap(trefWoord);
        }

        /// <summary>
        /// Helper method to get c:2work mindmap text
        /// </summary>
        /// <param name="trefWoord"></param>
        /// <returns></returns>
        private string MindMap(string trefWoord)
        {
            // agroepering holds the original input only when that input is found as the associatie
            // of a grouping entry; it is used afterwards just to highlight matching concept rows.
            string agroepering = string.Empty;

            //zoek associatie
            var trefwAss = sqlBase.RetrieveScalar<string>($@"SELECT trefwoord FROM {Instance.DesignDb}a5trefwoord
                                                            WHERE associatie = {trefWoord.Quote()} AND (soortid=5 OR soortid=6)",null,"",true).NullDefaultString("");
            // If the input is the associatie of a soortid 5 or 6 entry, the map is centred on that
            // entry's trefwoord instead. For example, input X linked under Y makes Y the heading,
            // and X becomes the word to highlight.
            if (trefwAss != string.Empty)
            {
                agroepering = trefWoord;
                trefWoord = trefwAss;
            }

            // Two queries are unioned. Rows with wat 1 are links from the keyword, where woord is
            // the associatie and soortid 6 is excluded. Rows with wat 2 are links to the keyword,
            // where woord is the trefwoord.
            var strSQL = new List<string>();
            strSQL.Add($"SELECT isnull(t.associatie,'') AS woord, t.omdat, s.inhoud AS element, 1 AS wat, isnull(soortid,0) AS soortid, trefwoordid AS tid,0 AS treftid, cast(gewicht as varchar) AS g " +
                $" FROM {Instance.DesignDb}a5trefwoord t LEFT JOIN {Instance.DesignDb}a4combo s ON t.soortid=s.cid AND s.comboid='trefwoordsoort' " +
                $"WHERE t.soortid <> 6 AND t.trefwoord = " + trefWoord.Quote());
            strSQL.Add($"SELECT isnull(t.trefwoord,'') AS woord, t.omdat, s.inhoud AS element, 2 AS wat, isnull(soortid,0) AS soortid, trefwoordid AS tid,0 AS treftid, cast(gewicht as varchar) AS g " +
                $" FROM {Instance.DesignDb}a5trefwoord t LEFT JOIN {Instance.DesignDb}a4combo s ON t.soortid=s.cid AND s.comboid='trefwoordsoort' " +
                $"WHERE t.associatie = " + trefWoord.Quote());
            var table = new VelraVexTable(sqlBase.ExecuteQueryUnion(strSQL, 40, "", true));
            // Rows are ordered by weight g and then by woord before rendering, and this fixes the
            // order of rows within each section.
            if (table.Any())
                table.OrderBy("g, woord");

            // Each section is collected in its own builder and joined after the loop, so the
            // output order is header, concepts, system entries and further associations, whatever
            // the row order.
            var result = new StringBuilder();
            var word = new StringBuilder();
            var associations = new StringBuilder();
            var attributes = new StringBuilder();
            var help = new StringBuilder();
            // foundWords maps each word linked here, in lower case, to level 1;
            // MindmapAssociations uses these entries as its starting set.
            var foundWords = new ComDictionary();
            if (table.Any())
            {
                foreach (var row in table)
                {
                    // Both the anchor and the visible marker carry the row's direction and keyword
                    // id; for example, wat 2 with tid 37 renders mindmaptreffer(2,37) and #2/37.
                    var helpLinkString = $"<span class=hekje> #{row["wat"].NullDefaultInt(0)}/{row["tid"].NullDefaultInt(0)}</span>";
                    var elementType = $"<nobr><a iref='mindmaptreffer({row["wat"].NullDefaultInt(0)},{row["tid"].NullDefaultInt(0)})'>{row["element"].NullDefaultString()}</a>{helpLinkString}</nobr>";

                    // A soortid 1 row with no linked word is treated as the keyword's description:
                    // its omdat text is quoted, encoded and shown centred above the sections. Here
                    // trefwAss is only reused as a scratch variable.
                    if (row["soortid"].NullDefaultInt(0) == 1 && row["woord"].NullDefaultString("") == string.Empty) // of kolommen hebben geen tekst 
                    {
                        trefwAss = row["omdat"].NullDefaultString("");
                        word.Append("<tr><td colspan=3 class=nt style='text-align:center'>" + WebUtility.HtmlEncode(trefwAss.Quote()) + "</td><td class=kl>" + elementType + "</td></tr>");
                    }
                    else if (row["wat"].NullDefaultInt(3) == 3) // 3 is trefwoordhelp
                    {
                        var woord = row["woord"].NullDefaultString("").ToLower();
                        if (row["element"].NullDefaultString("").ToLower() == "help")
                        {
                            attributes.Append($"<tr><td class=nt><a id='help#{row["treftid"].NullDefaultInt(0)}'><i>Handleiding</i></a>");
                            attributes.Append("</td><td>&nbsp;&nbsp;</td><td class=kt>" + WebUtility.HtmlEncode(row["omdat"].NullDefaultString()) + "</td><td class=kl>" + elementType + "</td></tr>");
                        }
                        else
                        {
                            attributes.Append("<tr><td class=nt>" + WebUtility.HtmlEncode(woord));
                            attributes.Append("</td><td>&nbsp;&nbsp;</td><td class=kt>" + WebUtility.HtmlEncode(row["omdat"].NullDefaultString()) + "</td><td class=kl>" + elementType + "</td></tr>");
                        }
                    }
                    else
                    {   // 5 = Begrip, 6 = groep
                        // Concept rows (soortid 5) go into the Begrippen section and are marked
                        // active when agroepering, the original input, contains the word as a
                        // substring.
                        if (row["soortid"].NullDefaultInt(4) == 5)
                        {
                            var woord = row["woord"].NullDefaultString("").ToLower();
                            associations.Append("<tr ");
                            if (agroepering.Contains(woord))
                            {
                                associations.Append("class='tableRow active'");
                            }
                            associations.Append("><td class=nt><nobr>" + WebUtility.HtmlEncode(woord) + "</nobr></td><td>&nbsp;&nbsp;</td><td class=kt>" + WebUtility.HtmlEncode(row["omdat"].NullDefaultString()) + "</td><td class=kl>" + elementType + "</td></tr>");
                            foundWords.Set(woord, 1);
                        }
                        else if (row["wat"].NullDefaultInt(3) <= 2)
                        {
                            var woord = row["woord"].NullDefaultString("").ToLower();
                            // Backslashes and quotes are escaped before HTML encoding so the word
                            // stays intact inside the single-quoted setMindmap argument; clicking
                            // it centres the map on that word.
                            result.Append("<tr><td><nobr><a iref=\"setMindmap('" + WebUtility.HtmlEncode(woord.Replace("\\", "\\\\").Replace("'", "\\'")) + "')\">" + WebUtility.HtmlEncode(woord) + "</a></nobr></td><td>&nbsp;&nbsp;</td><td width=90%  class=kt>" + WebUtility.HtmlEncode(row["omdat"].NullDefaultString()) + "</td><td class=kl>" + elementType + "</td></tr>");
                            foundWords.Set(woord, 1);
                        }
                    }
                }
            }

            // The heading and description rows are inserted at the front after the loop, because
            // the description row may come anywhere in the sorted rows.
            result.Insert(0, $"<table width=100%><h1>{WebUtility.HtmlEncode(trefWoord)}</h1>" +
                "<tr><td>&nbsp;</td></tr>" +
                $"{word}");
            // toon begrippen
            if (associations.Length > 0)
            {
                associations.Insert(0, "<tr><td>&nbsp;</td></tr>" +
                "<tr><td colspan=3><p class=grn>Begrippen</p></td></tr>");
                result.Append(associations);
            }
            // toon attributen
            if (attributes.Length > 0)
            {
                attributes.Insert(0, "<tr><td>&nbsp;</td></tr>" +
                "<tr><td colspan=3><p class=grn>Systeem(inrichting)</p></td></tr>");
                result.Append(attributes);
            }
            // The further-associations block needs a keyword to expand from. It nests the columns
            // from MindmapAssociations in their own table, and that call can add more words to
            // foundWords.
            if (trefWoord != "")
            {
                result.Append("<tr><td>&nbsp;</td></tr>" +
                "<tr><td colspan=2><p class=grn><nobr>Verdere associaties</nobr></p></td>");
                result.Append("<td colspan=6><table id=\"mindmapAssociations\" cellspacing=2 width=100%>");

                result.Append(MindmapAssociations(trefWoord, ref foundWords));

                result.Append("</table></td></tr>");
            }
            if (help.Length > 0)
            {
                result.Append($"<tr><td colspan=10>{help}</td></tr>");
            }

            // When Arceer returns an empty string the HTML is returned as built; otherwise the
            // whole fragment is passed through ArceerEnOfOf together with that value.
            var arceer = utility.Arceer(false);
            if (arceer == "")
            {
                return result.ToString();
            }
            else
            {
                var wordWrapped = utility.ArceerEnOfOf(result.ToString(), arceer);
                return wordWrapped;
            }
        }

        /// <summary>
        /// Haalt alleen de join uit de opgegeven layout en haalt de verving eruit
        /// </summary>
        /// <param name="layoutId">Id van de layout</param>
        /// <returns>Query string</returns>
        private string GetSQLQueryFromLayout(int layoutId)
        {
            // Reads the layout's stored query text and keeps the part from the first lowercase
            // from onward; the search is ordinal, so FROM in capitals is not matched.
            var query = sqlBase.RetrieveScalar<string>($"SELECT sqlsqlserver FROM islayout WHERE layoutid = {layoutId}",null,"",true);

            var fromIndex = query.Substring(query.IndexOf("from", StringComparison.Ordinal));

            // Only the text from the last order by onward is removed, so an order by that appears
            // earlier in the text stays in place.
            if (fromIndex.Contains("order by"))
                fromIndex = fromIndex.Substring(0, fromIndex.LastIndexOf("order by", StringComparison.Ordinal));

            // Verb placeholders are replaced for the parent window, so the returned text depends
            // on that window's current state.
            fromIndex = Instance.ReplaceVerbs(fromIndex, parent.hWnd);

            return fromIndex;
        }

        /// <summary>
        /// Evaluates a boolean expression with the DataTable expression engine: the computed column
        /// produces its value when the row is read, so the new row needs no data. For example, "1
        /// &lt; 2 AND 3 = 3" returns true, while a syntax error throws when the expression is
        /// assigned.
        /// </summary>
        public static bool EvaluateLogicalExpression(string logicalExpression)
        {
            var table = new DataTable();

            // Add a dummy column to which we can apply the logical expression
            table.Columns.Add("", typeof(bool));

            // Set the expression for the dummy column
            table.Columns[0].Expression = logicalExpression;

            // Evaluate the logical expression
            var row = table.NewRow();
            table.Rows.Add(row);

            var result = (bool)row[0];
            return result;
        }
        #region private methodes

        /// <summary>
        /// Walks outward from foundWords for four levels. At each level it lists the words stored
        /// with that level and gives every partner of such a word that has no level yet the next
        /// level.
        /// </summary>
        private string MindmapAssociations(string trefWoord, ref ComDictionary foundWords)
        {

            var dataTable = sqlBase.RetrieveDataTable($@"SELECT * FROM {Instance.DesignDb}a5trefwoord", 40, "", true);

            VelraVexTable allWords = new VelraVexTable(dataTable);

            // Only the id and both sides of each pair are read; the code relies on fields 1 and 2
            // of the subtable being trefwoord and associatie in this order.
            var associationList = new List<string>
            {
                "trefwoordid",
                "trefwoord",
                "associatie"
            };

            var currentWord = string.Empty;

            var recursiveScope = new StringBuilder();
            // All level columns are cells of this single row, opened here and closed after the
            // loop.
            recursiveScope.Append("<tr>");  // First row of wat we zo gaan bevolken met opeenvolgende colommen

            // Voor elke colom te weten voor elke relatielaag
            for (int level = 1; level <= 4; level++)
            {
                var colom = new StringBuilder();

                // From level 3 on, the previous column's cell is closed before a new one opens;
                // the last cell is closed by the final closing tags.
                if (level > 2)      // In light of continuation columns
                    recursiveScope.Append("</td>");

                // The left border gets thinner with distance: 3px at level 2, 2px at level 3 and
                // 1px at level 4.
                colom.Append($"<td style='border-left: {5-level}px solid #33579B'>");

                foreach (var key in foundWords.DKeys)
                {
                    currentWord = key.ToString();

                    // If it's the one we already have, skip
                    if (string.Equals(trefWoord, currentWord, StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    // Only words stored exactly at this level are listed; the centre keyword is
                    // skipped case-insensitively just above, so it is never listed even when it
                    // turns up as a partner.
                    if (int.Parse(foundWords.Get(currentWord).ToString()) != level)
                        continue;

                    colom.Append("<nobr><a class=ak id=\"setmindmap#" + WebUtility.HtmlEncode(currentWord) + "\">" + WebUtility.HtmlEncode(currentWord) + "</a></nobr></br>");

                    // Matches rows where the word is on either side. The partner is the opposite
                    // column, compared exactly, so a difference in case gives no partner.
                    var sr = allWords.SubTable(associationList, $"trefwoord={currentWord.Quote()} OR associatie={currentWord.Quote()}");
                    for (int rowNr = 0; rowNr < sr.GetRowCount(); rowNr++)
                    {
                        var nextTrefWoord = string.Empty;

                        //Haal de word pair uit de tabel
                        if (sr.GetField(rowNr, 1).ToString() == currentWord)
                        {
                            // Other associations
                            nextTrefWoord = sr.GetField(rowNr, 2).ToString();
                        }
                        else if (sr.GetField(rowNr, 2).ToString() == currentWord)
                        {
                            // Main associations
                            nextTrefWoord = sr.GetField(rowNr, 1).ToString();
                        }

                        // A partner gets level+1 only when it has no level yet (read as 0), so
                        // each word keeps the lowest level at which it was reached. Partners found
                        // at level 4 get 5 and are never shown.
                        if (nextTrefWoord != string.Empty)
                            if (int.Parse(foundWords.Get(nextTrefWoord).NullDefaultInt(0).ToString()) == 0)
                                foundWords.Set(nextTrefWoord, level + 1);
                    }
                }
                // Level 1 words are already listed by MindMap, so their column is built only to
                // find the level 2 words and is not written out.
                if (level > 1) recursiveScope.Append(colom.ToString());
            }
            recursiveScope.Append("</td></tr>");   
            return recursiveScope.ToString();   // Zou hier als het goed is niks meer moeten toekomen, behalve HTML
        }
        #endregion private methodes

        /// <summary>
        /// Bijwerken van platform pagina
        /// </summary>
        /// <param name="hWnd">Het venster</param>
        /// <param name="panel">Het paneel</param>
        /// <param name="sqlBase">De database verbinding</param>
        /// <returns></returns>
        [EvalMethod]
        public string UpdatePagina(int hWnd, string panel, SqlBase sqlBase)
        {
            var ret = string.Empty;
            // Always returns the same notice with an install link that calls getBuildfull(),
            // whatever arguments are given.
            ret = "<span class=mh1>Er is een nieuwe com:2work beschikbaar</span><br><a iref = 'getBuildfull()' > installeer deze versie</a>";
            return ret;
        }


        /// <summary>
        /// Legacy 2work method
        /// </summary>
        [EvalMethod]
        public void refreshhelp()
        {
            // Only logs a warning, so script calls to this method complete without any other
            // effect.
            Logger.Warn("[refreshhelp] NotImplementedException");
        }

        /// <summary>
        /// Legacy 2work method
        /// </summary>
        [EvalMethod]
        public void writenieuws()
        {
            // Logs a warning and plays the notice sound; nothing else happens.
            Logger.Warn("[writenieuws] NotImplementedException");
            Resources.PlaySound("notice");
        }

    }
}
