using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using _elmeVik;
using _selraLio;
using _selraLio.Attributes;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _dalsaVio
{
    /// <summary>
    /// Renders the pages 2look shows as Razor reports from the israzor tables, the way 012
    /// ReportPlugin does: the razor's parameters come from openArgs (a fixed parameterwaarde wins),
    /// each israzorsource query fills data[referentie], and a query with one row also puts its
    /// columns in the model. The dossier page is the razor named "webpagina", the year budget the
    /// one named "jaarbegroting", and a report page the razor whose id is openArgs' "content".
    /// </summary>
    public class ReportGenerator : EvalBaseClass
    {
        public ReportGenerator(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility)
        {
        }

        /// <summary>
        /// The dossier's page; asText gives the rendered text as it is, otherwise a whole html page.
        /// </summary>
        public string GenerateWebPage(string openArgs, bool asText)
        {
            return Render(RazorId("webpagina"), openArgs, !asText);
        }

        public string GenerateYearBudget(string openArgs)
        {
            return Render(RazorId("jaarbegroting"), openArgs, false);
        }

        public string GenerateReport(string openArgs)
        {
            return Render(openArgs.ToValueDictionary(false, true).GetAs("content", 0), openArgs, false);
        }

        private int RazorId(string referentie)
        {
            return sqlBase.RetrieveScalar<int>($"select razorid from {Instance.DesignDb}israzor where referentie = @referentie",
                new List<SqlParameter> { new SqlParameter("@referentie", referentie) }, 0);
        }

        private string Render(int razorId, string openArgs, bool asPage)
        {
            var id = new List<SqlParameter> { new SqlParameter("@razorid", razorId) };
            RazorRecord razor = sqlBase.RetrieveObjects<RazorRecord>($"select referentie, definitie, css from {Instance.DesignDb}israzor where razorid = @razorid", id).FirstOrDefault();
            if (razor == null)
            {
                Logger.Warn($"Definitie in israzor #{razorId} ontbreekt!");
                return string.Empty;
            }

            Dictionary<string, string> systemConstants = Instance.SystemDictionary.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key.ToString(), kv => kv.Value.ToString());
            Dictionary<string, object> dataSet = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var parameter in sqlBase.RetrieveData($"select naam, parameterwaarde from {Instance.DesignDb}israzorparameter where razorid = @razorid", Clone(id)))
            {
                string value = parameter.GetAs<string>("parameterwaarde");
                if (string.IsNullOrEmpty(value))
                {
                    value = openArgs.Request_Querystring(parameter.GetAs<string>("naam")) ?? string.Empty;
                }
                dataSet.Set(parameter.GetAs<string>("naam"), value.ReplaceVariables(systemConstants));
            }

            var data = new Dictionary<string, object>();
            foreach (var source in sqlBase.RetrieveData($"select source, referentie from {Instance.DesignDb}israzorsource where razorid = @razorid order by volgnummer", Clone(id)))
            {
                var rows = sqlBase.RetrieveData(source.GetAs<string>("source").ReplaceVariables(dataSet).ReplaceVariables(systemConstants));
                if (rows.Count == 1)
                {
                    dataSet.AddRange(rows.First());
                }
                data.Set(source.GetAs<string>("referentie"), rows);
            }
            dataSet.Set("data", data);
            dataSet.Set("AsPage", asPage);

            if (!Razor.CacheContainsKey(razor.Referentie))
            {
                Razor.Load(razor.Referentie, razor.Definitie.ReplaceVariables(systemConstants), false);
            }
            string content = Razor.Render(razor.Referentie, dataSet);

            if (!asPage)
            {
                return content;
            }
            return string.IsNullOrEmpty(razor.Css) ? utility.Wrap(content) : "<html><style>" + razor.Css + "</style><body>" + content + "</body></html>";
        }

        private static List<SqlParameter> Clone(List<SqlParameter> parameters)
        {
            return parameters.Select(p => new SqlParameter(p.ParameterName, p.Value)).ToList();
        }

        private class RazorRecord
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
