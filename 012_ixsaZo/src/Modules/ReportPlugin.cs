/*
 * Builds HTML reports from Razor definitions stored in design-database tables keyed by razorId,
 * and turns HTML into printable PDFs on letterhead. MakeRazorReport loads the definition,
 * parameters, data sources and blocks. It resolves parameter values, runs each source query,
 * substitutes block placeholders, compiles the template into a Razor cache under its reference,
 * and renders it with the collected dataset. MakeRazorReportToFile reduces that result to a bool
 * for the eval layer. Html2PrintPdf lifts header and footer sections out of the HTML and passes
 * them, with margins and letterhead from isbriefpapier, to PDF.HtmlToPDFDetailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _elmeVik;
using _selraLio;
using _selraLio.Attributes;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _ixsaZo.Modules
{
    [EvalClass]
    public class ReportPlugin : EvalBaseClass
    {
        public ReportPlugin(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
        }
        public ComPdf Html2PrintPdf(string html, int briefpapierId = 0, bool rapport = false)
        {
            // The pattern [&pagina] needs "]" directly after "pagina", so it never matches
            // [&paginas]; the order of these two replacements does not matter.
            html = Regex.Replace(html, @"\[&pagina\]", "{page_number}", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"\[&paginas\]", "{total_pages}", RegexOptions.IgnoreCase);

            // Each Splits call yields the HTML to keep and, through the out argument, the part
            // belonging to the given tags; the four parts become the first-page and regular header
            // and footer arguments below.
            html = html.Splits("<firstheader>", "</firstheader>", out string firstHeaderHtml);
            html = html.Splits("<firstfooter>", "</firstfooter>", out string firstFooterHtml);

            html = html.Splits("<header>", "</header>", out string headerHtml);
            html = html.Splits("<footer>", "</footer>", out string footerHtml);

            // If no isbriefpapier row matches briefpapierId, briefpaper is null. The margins then
            // fall back to 15 top, 25 left, 25 right and 15 bottom, and both letterhead arguments
            // are empty.
            BriefpapierRecord briefpaper = sqlBase.RetrieveObjects<BriefpapierRecord>(string.Format("SELECT * FROM isbriefpapier WHERE briefpapierid = {0}", briefpapierId)).FirstOrDefault();

            // Entries with a null value are dropped so ToString on the value cannot fail.
            Dictionary<string, string> systemConstants = Instance.SystemDictionary.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key.ToString(), kv => kv.Value.ToString());

            // Because of operator precedence, ReplaceVariables applies only to Briefpapier; with
            // rapport set, Rapportpapier is passed unchanged and the follow-on paper is empty.
            return new ComPdf(PDF.HtmlToPDFDetailed(html, headerHtml, footerHtml,
                new PDF.Margins(briefpaper?.Boven ?? 15, briefpaper?.Links ?? 25, briefpaper?.Rechts ?? 25, briefpaper?.Onder ?? 15)
                , false, 1, 1,
                briefpaper == null ? string.Empty : rapport ? briefpaper.Rapportpapier : briefpaper.Briefpapier.ReplaceVariables(systemConstants),
                briefpaper == null ? string.Empty : rapport ? string.Empty : briefpaper.Vervolgpapier.ReplaceVariables(systemConstants),
                firstHeaderHtml, firstFooterHtml));
        }
        /// <summary>
        /// Exposed to eval as makerazorreport. It returns true only when neither an exception nor
        /// error text results; the rendered HTML and file name are discarded.
        /// </summary>
        [EvalMethod("makerazorreport")]
        public bool MakeRazorReportToFile(int razorId, string parameterString, bool test = false, bool overrideTemplate = false)
        {
            string error;
            try
            {
                MakeRazorReport(razorId, parameterString, out string filename, out error, test, overrideTemplate);
                if (!string.IsNullOrEmpty(error))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Problems with creating Razor Report");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the finished HTML, or an empty string with error set when the definition is
        /// missing or compiling or rendering fails.
        /// </summary>
        public string MakeRazorReport(int razorId, string parameterString, out string fileName, out string error, bool test = false, bool overrideTemplate = false)
        {
            fileName = "";
            error = "";
            string content;

            Dictionary<string, string> systemConstants = Instance.SystemDictionary.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key.ToString(), kv => kv.Value.ToString());

            List<RazorSourceRecord> razorSources = sqlBase.RetrieveObjects<RazorSourceRecord>(
                string.Format(@"SELECT source, referentie FROM {0}israzorsource WHERE razorid = {1} ORDER BY volgnummer", Instance.DesignDb, razorId));

            List<RazorParameterRecord> razorParameters = sqlBase.RetrieveObjects<RazorParameterRecord>(
                string.Format(@"SELECT naam, parameterwaarde,testwaarde FROM {0}israzorparameter WHERE razorid = {1}", Instance.DesignDb, razorId));

            RazorDefinitionRecord razor = sqlBase.RetrieveObjects<RazorDefinitionRecord>(
                string.Format(@"SELECT referentie, definitie, css FROM {0}israzor WHERE razorid = {1}", Instance.DesignDb, razorId)).FirstOrDefault();

            if (razor == null)
            {
                error = string.Format("Definitie in israzor #{0} ontbreekt!", razorId);
                content = "";
                return content;
            }

            // Test mode clears the whole template cache so the stored definition is compiled
            // again. Outside test mode, overrideTemplate drops only this report's cached template.
            if (test)
            {
                Razor.ClearCache();
            }

            if (overrideTemplate && !test)
            {
                Razor.RemoveCachedItem(razor.Referentie);
            }

            // In test mode a non-empty test value replaces the stored value. Otherwise an empty
            // stored value is taken from parameterString by the parameter's name, defaulting to an
            // empty string. System constants are then substituted in either case.
            foreach (RazorParameterRecord parameter in razorParameters)
            {
                if (test)
                {
                    if (!string.IsNullOrEmpty(parameter.TestWaarde)) { parameter.Waarde = parameter.TestWaarde; }
                }
                else
                {
                    if (string.IsNullOrEmpty(parameter.Waarde))
                    {
                        parameter.Waarde = parameterString.Request_Querystring(parameter.Naam) ?? string.Empty;
                    }
                }
                parameter.Waarde = parameter.Waarde.ReplaceVariables(systemConstants);
            }

            // ToDictionary throws if two parameters share a name.
            Dictionary<string, object> dataSet = razorParameters.ToDictionary(p => p.Naam, p => (object)p.Waarde);

            // Uses day of month plus hour and minute: reference "rpt" at 14:05 on the 3rd gives
            // "rpt_03_1405.html".
            fileName = $"{razor.Referentie}_{DateTime.Now:dd_HHmm}.html";

            foreach (RazorSourceRecord source in razorSources)
            {
                source.Source = source.Source.ReplaceVariables(dataSet).ReplaceVariables(systemConstants);
                // Each query overwrites error, so an error from the last source query survives
                // into the returned error even when rendering succeeds.
                source.Data = sqlBase.RetrieveData(source.Source, out error);
                // A source returning exactly one row has its columns merged into dataSet. Sources
                // run in volgnummer order, so later sources and the blocks can use those values.
                if (source.Data.Count() == 1)
                {
                    dataSet.AddRange(source.Data.First());
                }
            }

            List<RazorBlocks> razorBlocks = sqlBase.RetrieveObjects<RazorBlocks>(
                string.Format(@"SELECT blok, aansturing FROM {0}israzorblok WHERE razorid = {1}", Instance.DesignDb, razorId));

            // Each [&blok] placeholder in the definition is replaced by the scalar result of that
            // block's query, with system constants substituted before dataset values. The Contains
            // check skips the loop when no placeholder appears at all.
            if (razorBlocks.Count > 0)
            {
                if (razor.Definitie.Contains(@"[&"))
                {
                    foreach (RazorBlocks block in razorBlocks)
                    {
                        razor.Definitie = razor.Definitie.Replace(
                            @"[&" + block.Block + @"]",
                            sqlBase.RetrieveScalar<string>(
                                block.Definition.ReplaceVariables(systemConstants).ReplaceVariables(dataSet)
                                )
                            );
                    }
                }
            }

            razor.Definitie = razor.Definitie.ReplaceVariables(systemConstants);

            // Templates are cached by Referentie, so a changed definition is only recompiled after
            // test mode or overrideTemplate removes the cached entry.
            if (!Razor.CacheContainsKey(razor.Referentie))
            {
                try
                {
                    Razor.Load(razor.Referentie, razor.Definitie, false);
                }
                catch (Exception ex)
                {
                    error = string.Format("Compilatie israzor #{0} mislukt met {1} \r\nDataset: {2}", razorId, ex.Message, Json.ToJson(dataSet));
                    content = "";
                    return content;
                }
            }

            // These entries are added only after compilation, for rendering. "data" maps each
            // source reference to its rows, and ToDictionary throws on duplicate references.
            dataSet.Set("data", razorSources.ToDictionary(k => k.Referentie, v => v.Data));
            dataSet.Set("AsPage", true);

            content = string.Empty;

            try
            {
                content = Razor.Render(razor.Referentie, dataSet);
            }
            catch (Exception ex)
            {
                error = string.Format("Render israzor #{0} mislukt met {1} \r\nDataset: {2}", razorId, ex.Message, Json.ToJson(dataSet));
                content = "";
                return content;
            }

            // Keeps the source rows on the session instance after a successful render.
            Instance.RazorData = razorSources.ToDictionary(k => k.Referentie, v => v.Data);

            // Content without a <header> tag and without CSS is passed to utility.Wrap; otherwise
            // it is wrapped in a minimal html element with the report's CSS in a style tag.
            if (!content.Contains("<header>", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(razor.Css))
            {
                return utility.Wrap(content);
            }

            return "<html><style>" + razor.Css + "</style><body>" + content + "</body></html>";
        }
        /// <summary>
        /// Letterhead row; the four margin columns and the three paper texts feed Html2PrintPdf.
        /// </summary>
        private class BriefpapierRecord
        {
            [Column("briefpapier")]
            public string Briefpapier { get; set; }

            [Column("vervolgpapier")]
            public string Vervolgpapier { get; set; }

            [Column("rapportpapier")]
            public string Rapportpapier { get; set; }

            [Column("velden")]
            public string Fields { get; set; }

            [Column("brieflinks")]
            public int Links { get; set; }

            [Column("brieftop")]
            public int Boven { get; set; }

            [Column("briefrechts")]
            public int Rechts { get; set; }

            [Column("briefonder")]
            public int Onder { get; set; }
        }
        private class RazorSourceRecord
        {
            [Column("source")]
            public string Source { get; set; }
            [Column("referentie")]
            public string Referentie { get; set; }
            /// <summary>
            /// Not a mapped column; MakeRazorReport fills it with the rows returned by Source.
            /// </summary>
            public IEnumerable<Dictionary<string, object>> Data { get; set; }
        }
        /// <summary>
        /// Maps a placeholder name to the query whose scalar result replaces [&amp;name] in the
        /// definition.
        /// </summary>
        private class RazorBlocks
        {
            [Column("blok")]
            public string Block { get; set; }
            [Column("aansturing")]
            public string Definition { get; set; }
        }

        /// <summary>
        /// Waarde is rewritten in place while parameters are resolved, before dataSet is built from
        /// it.
        /// </summary>
        private class RazorParameterRecord
        {
            [Column("naam")]
            public string Naam { get; set; }
            [Column("parameterwaarde")]
            public string Waarde { get; set; }
            [Column("testwaarde")]
            public string TestWaarde { get; set; }
        }
        private class RazorDefinitionRecord
        {
            [Column("referentie")]
            public string Referentie { get; set; }
            [Column("definitie")]
            public string Definitie { get; set; }
            [Column("css")]
            public string Css { get; set; }
        }
    }
}
