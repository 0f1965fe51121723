/*
 * Builds HTML fragments for a front page: a block of links for a dossier, image or file references
 * resolved from stored names, and small helpers for rows and cells. VoorpaginaLinks chooses
 * between a fixed link table and one driven by the database. In the second case it passes its
 * query to Frame2Links, which groups the rows by heading and turns each row into a link through
 * the anchor helpers and Regel2. Bestand2file works on its own and resolves directory placeholders
 * from the session's system settings. Most of the markup is table rows, which assumes an enclosing
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _selraLio.General;
using _elmeVik;

namespace _priviVel
{
    /// <summary>
    /// Descr.: General functions to identify and maintain part of a page
    /// </summary>
    [EvalClass]
    public class PageParts : EvalBaseClass
    {
        #region ctor
        /// <summary>
        /// Passes every service straight to the base class; the class keeps no state of its own.
        /// </summary>
        public PageParts(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager,
                IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        { }
        #endregion ctor

        /// <summary>
        /// Geeft de knoppen met snel zoeken en openen ferwijzingen
        /// </summary>
        /// <param name="dossierId">dossier nummer~</param>
        /// <returns></returns>
        [EvalMethod]
        public string VoorpaginaLinks(int dossierId)
        {
            // The builder holds HTML, not a query; the outer table is opened here and closed after
            // either branch.
            var unionQuery = new StringBuilder("<table width=100%>"); // Create ordered string

            // Any kanspanel value other than nee, including a missing one, selects the fixed link
            // table. With nee, links are queried for the current user's certificates (whoami),
            // limited to vanuitid 0 or this dossier and an end date not before the working date.
            // Anchor-1 dossier links then appear only when their dossier is in the #dossiers
            // temporary table, which must already exist on the connection.
            if (Instance.SystemDictionary.GetAs<string>("kanspanel").NullDefaultString("") != "nee")
            {
                // oude frames versie van platform
                unionQuery.Append(@"
                    <tr><td class=nk colspan=4>Organisatie</td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='go2([&hwnd],910)'>Kansenlijst</a></td></tr>
                    <tr><td>&nbsp;</td></tr>
                    <tr><td class=nk colspan=4>Documentatie</td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='fhandlefile(""file://N:/DOCUMENTATIE/COM/index.html"")'>Com/C# bibliotheken</a></td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='fhandlefile(""file://N:/PROJECTEN/KEI/Documentatie/Berichtenboek1950/index.html"")'>Berichtenboek Kei</a></td></tr>
                    <tr><td>&nbsp;</td></tr>
                    <tr><td class=nk colspan=4>Bibliotheken</td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='fhandlefile(""https://asprise.com/royalty-free-library/c%23-sharp.net-ocr-api-overview.html"")'>Asprise (Scannen)</a></td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='fhandlefile(""https://documentation.devexpress.com/WindowsForms/7874/WinForms-Controls"")'>WebDev (WinForms)</a></td></tr>
                    <tr><td>&raquo;</td><td colspan=3><a iref='fhandlefile(""https://www.limilabs.com/mail/samples"")'>LimiLabs (mail)</a></td></tr>
                    ");
            }
            else
            {
                // Zoek alle links voor platform
                unionQuery.Append(Frame2Links($@"
                    SELECT DISTINCT kop, vn, tekst_ as tekst, id, ankerid, extraparameters, CAST(tekst_ AS char(25)) 
                        FROM voorpaginalinks 
                        INNER JOIN ilcertificaat ON voorpaginalinks.certificaat=ilcertificaat.certificaat AND ilcertificaat.gebruikerid={(Instance.UserDictionary)["whoami"].NullDefaultInt(0)}
                        LEFT JOIN #dossiers dossiers ON voorpaginalinks.id=dossiers.dossierid and ankerid=1 
                            WHERE (vanuitid=0 OR vanuitid={dossierId}) AND ISNULL(einddatum, dbo.werkdatum())>=dbo.werkdatum() AND NOT (ankerid=1 AND dossiers.dossierid IS NULL) 
                        ORDER BY kop, vn, tekst_, CAST(tekst_ AS char(25)), ankerid, extraparameters
                    ", dossierId));
            }
            unionQuery.Append("</table>");

            // Returns one complete table in both branches, so callers can place the result
            // anywhere without wrapping it.
            return unionQuery.ToString();
        }

        /// <summary>
        /// Bestandsnaam omzetten naar map en bestandsnaam
        /// </summary>
        /// <param name="bestand">naam voor sqlserver, bestand opgeslagen als @nnnebbbbb.nnn</param>
        /// <param name="dossierid">dossierid bij bestanden opgeslagen als [dossierid]@nnnebbbbb.nnn</param>
        /// <param name="retourals">1: retourneer als img aanroep, anders bestandsnaam</param>
        /// <returns>bestandsnaam of img aanroep</returns>
        [EvalMethod]
        public string Bestand2file(string bestand, int dossierid, int retourals ,string ifnotexists)
        {
            string ret = bestand;
            string width = string.Empty;
            // Each directory placeholder is replaced only when its setting is non-empty;
            // otherwise, for example, [&documap] stays in the text. fileDir fills both [&filemap]
            // and [&filedir].
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("docuDir")))
            {
                ret = ret.Replace("[&documap]", Instance.SystemDictionary.GetAs<string>("docuDir"));
            }
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("testDir")))
            {
                ret = ret.Replace("[&testmap]", Instance.SystemDictionary.GetAs<string>("testDir"));
            }
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("fileDir")))
            {
                ret = ret.Replace("[&filemap]", Instance.SystemDictionary.GetAs<string>("fileDir"));
                ret = ret.Replace("[&filedir]", Instance.SystemDictionary.GetAs<string>("fileDir"));
            }
            // [&clientdir] is replaced unconditionally, with whatever the clientDir setting holds.
            ret = ret.Replace("[&clientdir]", Instance.SystemDictionary.GetAs<string>("clientDir"));

            // A #width suffix is split off, so logo.gif#120 gives the path logo.gif and width 120;
            // any text after a second # is dropped.
            if (ret.Contains("#"))
            {
                width = ret.Split('#')[1];
                ret = ret.Split('#')[0];
            }

            // The existence check runs on the resolved path without the width. For a missing file,
            // niks (in any case) gives an empty result, and any other value is used as the
            // replacement text; the width is dropped either way.
            if (!string.IsNullOrEmpty(ifnotexists))
            {
                if (!File.Exists(ret))
                {
                    if (ifnotexists.Equals("niks", StringComparison.OrdinalIgnoreCase))
                    {
                        ret = string.Empty;
                        width = string.Empty;
                    }
                    else
                    {
                        ret = ifnotexists;
                        width = string.Empty;
                    }
                }
            }
            // retourals 1 returns a right-aligned img tag, with a width attribute when a width was
            // given; an empty path falls through to the end and returns the empty string instead
            // of a tag.
            if (retourals == 1)
            {
                if (!string.IsNullOrEmpty(width))
                {
                    return "<img src=\"" + ret + "\" align=\"right\" width=\"" + width + "\">";
                }
                if (!string.IsNullOrEmpty(ret))
                {
                    return "<img src=\"" + ret + "\" align=\"right\">";
                }
            }
            else
            {
                // Any other retourals value returns the path with the width attached again, so
                // logo.gif#120 comes back unchanged when the file exists.
                if (!string.IsNullOrEmpty(width))
                {
                    return ret + "#" + width;
                }
            }
            return ret;
        }

        #region private methods

        /// <summary>
        /// Maakt html Article van query, optimaliseer eerst sql query: SELECT kop, vn, tekst_ as tekst, id, ankerid, extraparameters, CAST(tekst_ AS char(25)) 
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>html article</returns>
        private string Frame2Links(string query, int dossierid)
        {
            var kop = new StringBuilder();

            // Rows come back as dictionaries and are grouped on kop in the order of first
            // appearance, so the query's ORDER BY decides the order of headings and of the links
            // under each heading.
            foreach (var soort in sqlBase.RetrieveData(query, "", true).GroupBy(l => l["kop"]))
            {
                // Headers (Groupings)
                kop.Append($"<tr><td class='nk' colspan='2'>{soort.Key}</td></tr>");

                // Links in header
                foreach (Dictionary<string,object> row in soort)
                {
                    // ankerid chooses the link kind: 1, 3, 9 and 11 open content with dossier,
                    // relatie, medewerker or the raw extraparameters; 2 appends extraparameters to
                    // the content id; 4 and 5 pass extraparameters as a url; 6 and 12 call bericht
                    // or afspraakdetails; 8 and 10 set pages. Any other value adds no row.
                    switch (row["ankerid"].NullDefaultInt(0))
                    {
                        case 1:
                            kop.Append(Regel2(TwoWork("a2a", $"dossier={row["id"]}", $"{row["tekst"]}")));
                            break;
                        case 2:
                            kop.Append(Regel2(TwoWork("a2a", $"content={row["id"]}{row["extraparameters"]}", $"{row["tekst"]}")));
                            break;
                        case 3:
                            kop.Append(Regel2(TwoWork("a2a", $"relatie={row["id"]}", $"{row["tekst"]}")));
                            break;
                        case 4:
                            kop.Append(Regel2(Showurl("a2a", $"url={row["extraparameters"]}", $"{row["tekst"]}")));
                            break;
                        case 5:
                            kop.Append(Regel2(Viewer("a2a", $"url={row["extraparameters"]}", $"{row["tekst"]}")));
                            break;
                        case 6:
                            kop.Append(Regel2($"<a iref='bericht(\"berichtid={row["id"]}&amp;knoppen=geen\")'>{row["tekst"]}</a>"));
                            break;
                        case 8:
                            kop.Append(Regel2(SetPage("a2a", $"formulier.asp?id={row["id"]}", $"{row["tekst"]}")));
                            break;
                        case 9:
                            kop.Append(Regel2(TwoWork("a2a", $"medewerker={row["id"]}", $"{row["tekst"]}")));
                            break;
                        case 10:
                            // Under a heading named foto's (in any case) the image page gets the
                            // id together with the dossier id; under any other heading the id is
                            // passed as foto.
                            if (soort.Key.NullDefaultString("").Equals("foto's", StringComparison.OrdinalIgnoreCase))
                            {
                                kop.Append(Regel2(SetPage("a2a", $"afbeelding.asp?id={row["id"]}&dossierid={dossierid}", $"{row["tekst"]}")));
                            }
                            else
                            {
                                kop.Append(Regel2(SetPage("a2a", $"afbeelding.asp?foto={row["id"]}", $"{row["tekst"]}")));
                            }
                            break;
                        case 11:
                            kop.Append(Regel2(TwoWork("a2a", $"{row["extraparameters"]}", $"{row["tekst"]}")));
                            break;
                        case 12:
                            kop.Append(Regel2($"<a iref='afspraakdetails(\"afspraak={row["id"]}\")'>{row["tekst"]}</a>"));
                            break;
                    }
                }
                // Each group ends with an empty spacer row whose narrow first cell matches the
                // marker column of Regel2.
                kop.Append("<tr><td class='nt2' width='15'>&nbsp;</td><td class='nt2'>&nbsp;</td></tr>");
            }
            return kop.ToString();
        }

        /// <summary>
        /// Builds an anchor whose iref calls top.content with href inside a single-quoted string;
        /// Showurl, Viewer and SetPage below have the same form and differ only in the function
        /// they call.
        /// </summary>
        private string TwoWork(string stijl, string href, string tekst)
        {
            return $"<a class='{stijl}' iref=\"javascript:top.content('{href}')\">{tekst}</a>";
        }

        private string Showurl(string stijl, string href, string tekst)
        {
            return $"<a class='{stijl}' iref=\"javascript:top.showurl('{href}')\">{tekst}</a>";
        }

        private string Viewer(string stijl, string href, string tekst)
        {
            return $"<a class='{stijl}' iref=\"javascript:top.viewer('{href}')\">{tekst}</a>";
        }

        private string SetPage(string stijl, string href, string tekst)
        {
            return $"<a class='{stijl}' iref=\"javascript:top.setPages('{href}')\">{tekst}</a>";
        }

        /// <summary>
        /// Gives even indices a background colour, so rows 0 and 2 are shaded and row 1 is not,
        /// which makes the row colours alternate.
        /// </summary>
        private string RegelKleur(int regelIndex)
        {
            // Evens vlaggetjes op achtergrond
            if (regelIndex % 2 == 0)
            {
                return " bgcolor='#ecf1f8'";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Wraps one link in a two-cell row: a narrow cell with the » marker, and a content cell
        /// with a bottom border.
        /// </summary>
        private string Regel2(string tekst)
        {
            return "<tr><td valign='top' align='center' class='nt2' width='15'>&#187;</td><td valign='top' style='border-bottom: 1px solid #CECECE;' align='left' class='nt2'>" + tekst + "</td></tr>";
        }

        /// <summary>
        /// Voegt een cel met inputbox toe
        /// </summary>
        /// <param name="soort">soort (gebruiken om naam afbeelding te kiezen)</param>
        /// <param name="i">volgnr (gebruiken om naam afbeelding te kiezen)</param>
        /// <param name="imgid">unieke id metselement</param>
        /// <param name="tdid">unieke id cel</param>
        /// <returns>td element met input box</returns>
        private string TdBox(int soort, int i, string imgid, string tdid)
        {
            // The image name joins soort and i with no separator, so soort 2 and i 3 give
            // box23.gif, found under the images folder of the ClientDir setting.
            string img = $"box{soort}{i}.gif";
            string html = @"
                <td id='" + tdid + @"' valign=top>
                    <input class='editbox' type='image' src='" + Path.Combine(Instance.SystemDictionary.GetAs<string>("ClientDir"), "images", img) + @"' id='" + imgid + @"'>
                </td>";
            return html;
        }

        /// <summary>
        /// Tweede eerste kolom van een query scheiden met separator tot een lijst
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="separator">separator</param>
        /// <returns>string</returns>
        private string ResultList(string query, string separator)
        {
            // Takes the first entry of each row; a value that is not a string becomes null, which
            // string.Join writes as empty, so rows a, 5 and b joined with a comma give a,,b.
            return string.Join(separator, sqlBase.RetrieveData(query, out _, "", true).Select(r => r.FirstOrDefault().Value as string));
        }
        #endregion private methods

        /// <summary>
        /// Builds a right-floated question-mark span whose id is help_ followed by the keyword, so
        /// login gives help_login; it is static and needs no session or database.
        /// </summary>
        public static string KopVraagteken(string trefwoord)
        {
            return "<span id='help_" + trefwoord + "' style='cursor:hand; margin-right:5px;float:right'><a class=ka>&nbsp;?&nbsp;&nbsp;</a></span>";
        }
    }
}
